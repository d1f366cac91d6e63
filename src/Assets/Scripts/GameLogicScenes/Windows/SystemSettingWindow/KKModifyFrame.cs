/*
 * Clicking stores this frame number on the settings window and then runs its frame-change confirm
 * handler.
 */
using UnityEngine;

public class KKModifyFrame : MonoBehaviour 
{
	public int m_frameNum;

	void Start () 
	{
	
	}

	void Update () 
	{
	
	}
	
	void OnClick() 
	{
		KKSystemSettingWindow.GetInstance().m_frameUrl = m_frameNum;
		KKSystemSettingWindow.GetInstance().ConfirmModifyFrameListen(gameObject);
	}
}
