/*
 * Offers one portrait choice whose sprite name is its number. A click asks for confirmation, and
 * on yes it stores the number string on the settings window and sends a reset-icon request using
 * that string as the icon URL.
 */
using UnityEngine;
using protocol;

public class KKModifyPortrait : MonoBehaviour 
{
	public int m_portraitNum;
	public UISprite m_portrait;
	void Start()
	{
		m_portrait.spriteName = m_portraitNum.ToString();
		m_portrait.MakePixelPerfect ();
	}

	void OnClick()
	{
		// This object name is overwritten with the number string if the player confirms.
		KKSystemSettingWindow.GetInstance().m_portraitName = gameObject.name;
		KKQueryWindow.ShowQueryWindow(Localization.Get("MODIFY_PORTRAIT"),Localization.Get("ASK_MODIFY_PORTRAIT"),Localization.Get("YES"),Localization.Get("NO"),ModifyPortraitListen,null,false);
	}

	void ModifyPortraitListen()
	{
		string portraitName = m_portraitNum.ToString ();
		if(!string.IsNullOrEmpty(portraitName))
		{
			ResetIconCS cs = new ResetIconCS();
            cs.iconUrl = portraitName;
			KKSystemSettingWindow.GetInstance().m_portraitName = portraitName;
			HttpMgr.HttpCmdRequest<ResetIconCS>(KKNetworkProtocol.ProtocolId.E_MODIFY_PORTRAIT_MSG_6003, cs, true);
		}
		else
			KKPopupWindow.ShowPopupWindow( Localization.Get("PLEASE_CHOOSE_PORTRAIT") );
	}

}
