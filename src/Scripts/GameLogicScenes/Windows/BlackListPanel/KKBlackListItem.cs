/*
 * Shows one blacklisted player row with "LV." plus the level, the name and the portrait sprite.
 * Its remove button records this row and sends a request with enable set to 0 for this player.
 */
using UnityEngine;
using protocol;


public class KKBlackListItem : MonoBehaviour 
{
	[HideInInspector]
	public int m_playerId;
	[HideInInspector]
	public string m_playerName;
	[HideInInspector]
	public string m_playerPortrait;
	[HideInInspector]
	public int m_playerFrame;
	[HideInInspector]
	public int m_playerLv;
	public GameObject m_blackListPortrait;
	public UILabel m_blackListLevel;
	public UILabel m_blackListName;
	public GameObject m_removeBtn;
	
	/// <summary>
	/// One static slot shared by all rows holds the last row whose remove was pressed. Destroying
	/// any row clears it.
	/// </summary>
	public static GameObject m_blackSeleteItem;
	public GameObject m_redBackground;
	public int m_indexNum;

	public UISprite m_portrait;

	void Start () 
	{
		UIEventListener.Get(m_removeBtn).onClick = RemoveBlackListListen;
		m_blackListLevel.text = "LV." + m_playerLv.ToString();
		m_blackListName.text = m_playerName;
		m_portrait.spriteName = m_playerPortrait;
	}
	
	void Update () 
	{
	
	}
	
	void OnDestroy()
	{
		m_blackSeleteItem = null;
	}
	
	
	void RemoveBlackListListen(GameObject go)
	{
		
		m_blackSeleteItem = gameObject;
		
        SetBlacklistCS cs = new SetBlacklistCS();
        cs.playerId = this.m_playerId;
        cs.enable = 0;
        HttpMgr.HttpCmdRequest<SetBlacklistCS>(KKNetworkProtocol.ProtocolId.E_SEND_BLACKLIST_MSG_5003, cs, true);
		
	}
}
