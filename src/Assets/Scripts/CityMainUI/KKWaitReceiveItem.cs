/*
 * Drives one incoming friend-request entry: Start draws the portrait and wires four click
 * handlers. Accept and refuse send confirm or reject requests carrying the message id, and accept
 * also sends the sender's id. The check button fills the friend panel's detail view. Accept,
 * refuse and check each record this item in the static m_staCurrSelectedItem, so the entry clicked
 * last stays reachable from outside after the request is sent.
 */
using UnityEngine;
using protocol;

public class KKWaitReceiveItem : MonoBehaviour 
{
	public string m_friendIcon;
	public int m_friendLevel;
	public int m_friendMsgId;
	public string m_friendName;
	public int m_friendVIPNum;
	public int m_friendFightNum;
	public int m_friendId;
	public int m_iconFrame;
	public ulong m_friendMsgTime;
	public UISprite m_portrait;
	public GameObject m_receiveBtn;
	public GameObject m_refuseBtn;
	public GameObject m_checkBtn;
	public UILabel m_nameLabel;
	/// <summary>
	/// This field is static, so a single slot is shared by every instance, and each instance clears
	/// it in OnDestroy.
	/// </summary>
	public static GameObject m_staCurrSelectedItem;
	// Use this for initialization
	void Start () {
		m_portrait.spriteName = m_friendIcon;
		m_portrait.MakePixelPerfect ();
		// The scale is set after MakePixelPerfect, giving 80% of the sprite's native size.
		m_portrait.transform.localScale = new Vector3(0.8f, 0.8f, 0);
		
		//点击按钮监听
		UIEventListener.Get (m_receiveBtn).onClick = ReceiveListen;
		UIEventListener.Get (m_refuseBtn).onClick = RefuseListen;
		UIEventListener.Get (m_checkBtn).onClick = CheckListen;
		UIEventListener.Get(m_portrait.gameObject).onClick = SendIdGetInfo;
	}

	void SendIdGetInfo(GameObject go)
	{
		SeeOtherPlayerInfoCS request = new SeeOtherPlayerInfoCS();
		request.playerId = m_friendId;
		
		HttpMgr.HttpCmdRequest<SeeOtherPlayerInfoCS>(KKNetworkProtocol.ProtocolId.E_PLAYER_INFO_8100, request, true);
	}
	
	void OnDestroy()
	{
		m_staCurrSelectedItem = null;
	}

	void ReceiveListen(GameObject go)
	{
		ConfirmFriendMsgCS request = new ConfirmFriendMsgCS();
		request.msgId = m_friendMsgId;
		request.friendId = m_friendId;
		// The item is recorded before the request goes out, so the slot is already set when the
		// send call returns.
		m_staCurrSelectedItem = gameObject;
		HttpMgr.HttpCmdRequest<ConfirmFriendMsgCS>(KKNetworkProtocol.ProtocolId.E_CONFIRM_FRIEND_MSG_5207, request, true);
	}
	
	void RefuseListen(GameObject go)
	{
		RejectFriendMsgCS request = new RejectFriendMsgCS();
		request.msgId = m_friendMsgId;
		m_staCurrSelectedItem = gameObject;
		HttpMgr.HttpCmdRequest<RejectFriendMsgCS>(KKNetworkProtocol.ProtocolId.E_REFUSE_FRIEND_MSG_5206, request, true);
	}
	
	void CheckListen(GameObject go)
	{
		KKFriendListWindow friendPanel = GameObject.Find("FriendPanel(Clone)").GetComponent<KKFriendListWindow>();
		
		friendPanel.m_checkFriendPanel.SetActive(true);
		friendPanel.m_checkFriendPanel.transform.FindChild("FriendName").GetComponentInChildren<UILabel>().text = m_friendName;
		friendPanel.m_checkFriendPanel.transform.FindChild("FriendLel").GetComponentInChildren<UILabel>().text = m_friendLevel.ToString();
		friendPanel.m_checkFriendPanel.transform.FindChild("FriendIcon").GetComponent<UISprite>().spriteName = m_friendIcon;
		friendPanel.m_checkFriendPanel.transform.FindChild("FriendIcon").GetComponent<UISprite>().MakePixelPerfect();
		friendPanel.m_friendPrivateChatName = m_friendName;
		friendPanel.m_friendPrivateChatId = m_friendId;
		m_staCurrSelectedItem = gameObject;
	}
}
