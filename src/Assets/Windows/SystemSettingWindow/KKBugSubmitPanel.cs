/*
 * Collects bug feedback text and submits it. Create instantiates the panel and registers it with
 * the window manager, destroying it if registration is refused. Submit sends only non-empty text.
 * While the panel is enabled it listens for network replies: success clears the input and shows a
 * message, and failure shows the server's error text.
 */
using UnityEngine;

using KKNetworkProtocol;
using protocol;

public class KKBugSubmitPanel : KKUIWindow 
{
	public GameObject m_coverBg;
	public GameObject m_cancelBtn;
	public GameObject m_submitBtn;
	public UIInput m_bugFeedbackInput;

	void Start()
	{
		UIEventListener.Get(m_coverBg).onClick = CloseBugPanelListen;
		UIEventListener.Get(m_cancelBtn).onClick = CloseBugPanelListen;
		UIEventListener.Get(m_submitBtn).onClick = SubmitBugListen;
	}

	void OnEnable()
	{
		// The listener is added on enable and removed on disable, so a re-enabled panel never
		// holds two handlers and a hidden panel does not react.
		Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
	}

	void OnDisable()
	{
		Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
	}
	
	void CloseBugPanelListen(GameObject go)
	{
		KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_BUGPANEL);
	}

	void SubmitBugListen(GameObject go)
	{
		if(!string.IsNullOrEmpty(m_bugFeedbackInput.value))
		{
			SendBugMsgCS csMsg = new SendBugMsgCS();
			csMsg.bugStr = m_bugFeedbackInput.value;
			HttpMgr.HttpCmdRequest<SendBugMsgCS>(ProtocolId.E_SUBNIT_BUG_MSG_6201, csMsg, true);
		}
		else
			KKPopupWindow.ShowPopupWindow( Localization.Get ("PLESSE_INPUT_BUG") );
	}

	public static void Create()
	{
		GameObject bugPanel = (GameObject)(UnityEngine.Object.Instantiate(Resources.Load("Windows/BugFeedBackPanel")));
		bugPanel.transform.localPosition = new Vector3(0,-20,0);
		if(!KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_BUGPANEL,bugPanel) )
		{
			Destroy(bugPanel);
		}
	}

	void NetworkProc(KKProtocol.RspMsgCntx msgCntx)
	{
		// Replies of any other message type pass through untouched.
		switch(msgCntx.msgType)
		{
		case ProtocolId.E_SUBNIT_BUG_MSG_6201: 
		{
			if(msgCntx.code != ErrorCode.E_SUCCESS)
			{
				protocol.ErrSC errSc = KKProtocol.GetErrorMsg(msgCntx.cmd);
				KKPopupWindow.ShowPopupWindow(errSc.msg);
			}
			else
			{
				SendBugMsgSC scMsg = new SendBugMsgSC();
				KKProtocol.PBDeserialize<SendBugMsgSC>(scMsg , msgCntx.cmd);
				m_bugFeedbackInput.value = string.Empty;
				KKPopupWindow.ShowPopupWindow(Localization.Get("SUBMIT_BUG_SUCCESS"));
			}
			break;
		}
		}
	}

}
