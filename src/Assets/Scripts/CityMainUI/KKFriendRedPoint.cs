/*
 * Shows or hides the friend red-point badge, first from the saved PlayerPrefs integer and then
 * from each social red-point message, where zero hides it and any other value shows it.
 */
using UnityEngine;

public class KKFriendRedPoint : MonoBehaviour {

	public GameObject m_redPoint;

	void Awake()
	{
		Messenger.AddListener<int> (KKMacro.SOCIAL_RED_POINT, HandleRedPointShow);
	}

	// Use this for initialization
	void Start () {
		int showFriendRedPoint = 0;
		showFriendRedPoint = PlayerPrefs.GetInt (KKPerferKeys.SocalKeyRedPoint);
		m_redPoint.SetActive (showFriendRedPoint == 0 ? false : true);
	}

	void OnDestroy()
	{
		Messenger.RemoveListener<int> (KKMacro.SOCIAL_RED_POINT, HandleRedPointShow);
	}
	
	void HandleRedPointShow (int show) 
	{
		m_redPoint.SetActive (show == 0 ? false : true);
	}
}
