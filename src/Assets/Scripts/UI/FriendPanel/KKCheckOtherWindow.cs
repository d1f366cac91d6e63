/*
 * Shows a popup with another player's portrait, name and level, plus buttons to chat privately,
 * blacklist, send a friend request or view their city. Create instantiates the prefab from
 * Resources and calls InitPlayData at once, before Unity runs Start. Start then binds the click
 * handlers, which read the stored id and name. The blacklist, friend and view buttons only send an
 * HTTP request and leave the popup open; private chat and the background close it.
 */
using UnityEngine;
using System;
using protocol;
using LitJson;

public class KKCheckOtherWindow : MonoBehaviour
{
	public enum Type
	{
		E_CHAT,
		E_FRIEND,
		E_RANKING,
	}
	
	public UISprite m_portrait;
	public UILabel m_playNameLabel;
	public UILabel m_playLevelLabel;
	
	private int m_playId;
	private string m_playName;
	
	public GameObject m_privateBtn;				//私聊按钮
	public GameObject m_blackListBtn;			//黑名单按钮
	public GameObject m_addFriendBtn;			//添加好友按钮
	public GameObject m_checkOtherBtn;			//查看他人角色
	public GameObject m_coverBackGround; 		//背景

	void Start()
	{
		UIEventListener.Get( m_privateBtn ).onClick = PriveteListen;
		UIEventListener.Get( m_blackListBtn ).onClick = BlackListen;
		UIEventListener.Get( m_addFriendBtn ).onClick = AddFriendListen;
		UIEventListener.Get( m_coverBackGround ).onClick = CloseListen;
		UIEventListener.Get( m_checkOtherBtn ).onClick = CheckListen;
	}
	
//	=============================================================	加载相关
	
	public static void Create( string portrait, string playName, int playLevel, int playId, Type type )
	{
		GameObject magicField = (GameObject)GameObject.Instantiate( Resources.Load( "CityPrefab/Friends/CheckOtherWindow_UI Root" ) );
		magicField.transform.localPosition = new Vector3( 50f, 0.0f, -2000.0f );
		magicField.transform.localScale = Vector3.one;
		
		KKCheckOtherWindow checkOther = magicField.GetComponent< KKCheckOtherWindow >();
		
		checkOther.InitPlayData( portrait, playName, playLevel, playId, type );
	}
	
	void InitPlayData( string portrait, string playName, int playLevel, int playId, Type type )
	{
		m_portrait.spriteName = portrait;
		m_portrait.MakePixelPerfect();
		
		m_playNameLabel.text = playName;
		// The level shows as "LV.12" for level 12.
		m_playLevelLabel.text = "LV." + playLevel.ToString();
		
		m_playId = playId;
		m_playName = playName;

		// Only the chat type shows the blacklist button; the friend and ranking types show the
		// view-city button instead.
		if( type == Type.E_CHAT )
		{
			m_blackListBtn.SetActive( true );
			m_checkOtherBtn.SetActive( false );
		}
		else
		{
			m_blackListBtn.SetActive( false );
			m_checkOtherBtn.SetActive( true );
		}
	}
	
//	=============================================================	监听相关

	/// <summary>
	/// 私聊监听
	/// </summary>
	/// <param name="go">Go.</param>
	void PriveteListen( GameObject go )
	{
		// The chat panel is created when none exists and then found by its clone name, so the
		// lookup works whether it was just created or was already open.
		if( KKChatPanel.GetInstance() == null )
		{
			GameObject chatPanelObj = KKChatPanel.Create();
		}
		
		KKChatPanel chatPanelComponent = GameObject.Find( "ChatPanel(Clone)" ).GetComponent< KKChatPanel >();
		chatPanelComponent.PrivateChatting( m_playId, m_playName );
		
		// The player name is set on the private input before Change is called on it.
		GameObject.Find( "PrivateInput" ).GetComponent< KKPrivateInputLb >().m_privateHeroName = m_playName;
		GameObject.Find( "PrivateInput" ).GetComponent< KKPrivateInputLb >().Change();

		// The popup closes only after the chat panel has been told which player to chat with.
		Destroy( this.gameObject );
	}

	/// <summary>
	/// 黑名单监听
	/// </summary>
	/// <param name="go">Go.</param>
	void BlackListen( GameObject go )
	{
		SetBlacklistCS blackList = new SetBlacklistCS();
		blackList.playerId = m_playId;
		blackList.enable = 1;
		
		HttpMgr.HttpCmdRequest<SetBlacklistCS>( KKNetworkProtocol.ProtocolId.E_SEND_BLACKLIST_MSG_5003, blackList );
	}

	/// <summary>
	/// 添加好友监听
	/// </summary>
	/// <param name="go">Go.</param>
	void AddFriendListen( GameObject go )
	{
		ApplyFriendCS applyFriendMsg = new ApplyFriendCS();
		applyFriendMsg.friendId = m_playId;

		HttpMgr.HttpCmdRequest<ApplyFriendCS>( KKNetworkProtocol.ProtocolId.E_APPLY_FRIENDS_MSG_5203, applyFriendMsg );
	}

	/// <summary>
	/// 关闭监听
	/// </summary>
	/// <param name="go">Go.</param>
	void CloseListen( GameObject go )
	{
		Destroy( this.gameObject );
	}

	/// <summary>
	/// 查看他人角色
	/// </summary>
	/// <param name="go">Go.</param>
	void CheckListen( GameObject go )
	{
		// 发布请求数据
		protocol.GetMainCityCS instance = new protocol.GetMainCityCS();
		instance.playerId = m_playId;

		HttpMgr.HttpCmdRequest<protocol.GetMainCityCS>( KKNetworkProtocol.ProtocolId.E_GET_FRIENDCITY_MSG_1111, instance );
	}
}
