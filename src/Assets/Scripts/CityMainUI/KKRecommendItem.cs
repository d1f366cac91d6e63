/*
 * Drives one recommended-player entry in the friend list. On start it draws the portrait from the
 * stored icon name and wires three click handlers. Clicking the portrait requests that player's
 * info. The add button sends a friend application, unless that player id already appears among the
 * friend panel's waiting-request items, in which case a popup shows instead. The check button
 * fills the friend panel's detail view and leaves the name and id on the panel. Each handler finds
 * the panel by its clone object name.
 */
using UnityEngine;
using protocol;

public class KKRecommendItem : MonoBehaviour 
{	
	public UISprite m_portrait;
	public string m_friendIcon;
	public int m_friendLevel;
	public string m_friendName;
	public int m_friendVIPNum;
	public int m_friendFightNum;
	public int m_friendId;
	public int m_iconFrame;
	public GameObject m_friendAddBtn;
	public GameObject m_checkBtn;

	private uint m_Addtime;
	
	//Recommend属性进入时赋值
	public GameObject m_waitRequestGrid;

	/// <summary>
	/// Copies the given values into the public fields; Start later reads m_friendIcon from here.
	/// </summary>
	public KKRecommendItem (string Icon, int Level, string Name, int VIPNum, int FightNum, int Id, int Frame)
	{
		m_friendIcon = Icon;
		m_friendLevel = Level;
		m_friendName = Name;
		m_friendVIPNum = VIPNum;
		m_friendFightNum = FightNum;
		m_friendId = Id;
		m_iconFrame = Frame;
	}
	
	// Use this for initialization
	void Start () 
    {
		m_portrait.spriteName = m_friendIcon;
		m_portrait.MakePixelPerfect ();
		// The scale is set after MakePixelPerfect, so the sprite ends at 80% of its native size,
		// with z set to zero.
		m_portrait.transform.localScale = new Vector3(0.8f, 0.8f, 0);
		
		//点击按钮监听
		UIEventListener.Get(m_friendAddBtn).onClick = AddFriends;
		UIEventListener.Get(m_checkBtn).onClick = CheckListen;
		UIEventListener.Get(m_portrait.gameObject).onClick = SendIdGetInfo;
	}
	
	void SendIdGetInfo(GameObject go)
	{
		SeeOtherPlayerInfoCS request = new SeeOtherPlayerInfoCS();
		request.playerId = m_friendId;
		
		HttpMgr.HttpCmdRequest<SeeOtherPlayerInfoCS>(KKNetworkProtocol.ProtocolId.E_PLAYER_INFO_8100, request, true);
	}

	//添加好友
	void AddFriends(GameObject go)
	{
		KKFriendListWindow friendPanel = GameObject.Find("FriendPanel(Clone)").GetComponent<KKFriendListWindow>();
		
		// This is a linear scan by player id, and a match returns before any request is sent.
		for (int index = 0; index < friendPanel.m_waitRequestItemList.Count; index ++)
		{
			if (friendPanel.m_waitRequestItemList[index].GetComponent<KKWaitRequestItem>().m_friendId == m_friendId)
			{
				KKPopupWindow.ShowPopupWindow(Localization.Get("ADDED_FRIEND"));

				return;
			}
		}
		
		ApplyFriendCS request = new ApplyFriendCS();
		request.friendId = m_friendId;
		
		HttpMgr.HttpCmdRequest<ApplyFriendCS>(KKNetworkProtocol.ProtocolId.E_APPLY_FRIENDS_MSG_5203, request, true);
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
	}
}
