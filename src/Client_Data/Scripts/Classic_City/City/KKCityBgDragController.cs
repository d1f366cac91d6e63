/*
 * Gives the city background a parallax effect. Each frame the far and mid layers follow the
 * target's local position at fixed fractions. A click broadcasts the show-default-button message.
 */
using UnityEngine;

public class KKCityBgDragController : MonoBehaviour
{
	public GameObject farBg;
	public GameObject midBg;
	
	public GameObject targetObj;
	
	public float farBGSpeed = 0.1f;
	public float midBGSpeed = 0.3f;
	public float nearBGSpeed;
	
	// Use this for initialization
	void Start() 
	{

	}

	void OnClick()
	{
		Messenger.Broadcast(KKMacro.CST_CITY_SHOW_DEFAULT_BTN);
	}
	
	// Update is called once per frame
	void Update() 
	{

		// A target at x 100 puts the far layer at 10 and the mid layer at 30.
		farBg.transform.localPosition = targetObj.transform.localPosition * 0.1f;
		midBg.transform.localPosition = targetObj.transform.localPosition * 0.3f;
	}
}
