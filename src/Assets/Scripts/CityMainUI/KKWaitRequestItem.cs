/*
 * Drives one outgoing friend-request entry that the player has sent: Start draws the portrait and
 * wires the cancel, check and portrait buttons. Cancel first opens a yes/no query window, and only
 * its confirm callback sends the reject request with this entry's message id. Check fills the
 * friend panel's detail view. The static m_CannelSeleteItem is shared by all instances and tracks
 * the entry last started, confirmed for cancel, or checked.
 */
using UnityEngine;
using protocol;

public class KKWaitRequestItem : MonoBehaviour 
{
	public UISprite m_portrait;
	public string m_friendIcon;
	public int m_friendLevel;
	public int m_friendMsgId;
	public string m_friendName;
	public int m_friendVIPNum;
	public int m_friendFightNum;
	public int m_friendId;
	public int m_iconFrame;
	public ulong m_friendMsgTime;
	public GameObject m_friendCancelBtn;
	public GameObject m_checkBtn;
	public static GameObject m_CannelSeleteItem;
	// Use this for initialization
	void Start () {
		m_portrait.spriteName = m_friendIcon;
		m_portrait.MakePixelPerfect ();
		m_portrait.transform.localScale = new Vector3(0.8f, 0.8f, 0);
		// Each item overwrites the shared slot as it starts, so once a list is built the slot
		// holds whichever item started last.
		m_CannelSeleteItem = gameObject;
		//点击按钮监听
		UIEventListener.Get(m_friendCancelBtn).onClick = CancelFriends;
		UIEventListener.Get(m_checkBtn).onClick = CheckListen;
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
		m_CannelSeleteItem = null;
	}
	
	void CancelFriends(GameObject go)
	{
		// The request is sent only from CancelRequestListen, the confirm callback passed here.
		KKQueryWindow.ShowQueryWindow(Localization.Get("CANCEL_REQUEST"), Localization.Get("ASK_CANCEL_REQUEST"), 
		                              Localization.Get("YES"), Localization.Get("NO"), 
		                              CancelRequestListen, null, false);
	}
	
	void CancelRequestListen ()
	{
		RejectFriendMsgCS request = new RejectFriendMsgCS();
		request.msgId = m_friendMsgId;
		
		// The slot is set again here because other items may have taken it since this one started.
		m_CannelSeleteItem = gameObject;
		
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
		
		m_CannelSeleteItem = gameObject;
	}
}
