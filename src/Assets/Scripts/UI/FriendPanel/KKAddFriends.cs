/*
 * Switches between the wait-receive and wait-request friend pages and keeps a static reference to
 * the live component. Start wires the clicks and adds a red point when incoming requests are
 * pending. Opening the request page destroys the old request items and sends a fresh server
 * request.
 */
using UnityEngine;
using protocol;

public class KKAddFriends : MonoBehaviour
{
	public GameObject m_waitReceiveBtn;													//等待接收按钮
	public GameObject m_waitRequestBtn;													//等待请求按钮
	public GameObject m_waitReceivePanel;												//等待接收页面
	public GameObject m_waitRequestPanel;												//等待请求页面

	private static KKAddFriends m_self;

	public GameObject m_waitReceiveBtnRedPoint;											//等待接收红点

//	=============================================================	加载相关


	void Start()
	{
		UIEventListener.Get(m_waitReceiveBtn).onClick = WaitReceiveListen;
		UIEventListener.Get(m_waitRequestBtn).onClick = WaitRequestListen;

		//提示红点
		if( KKFriendDataManager.GetInstance().m_waitReceiveFriendList.Count > 0 )
		{
			m_waitReceiveBtnRedPoint = KKSetRedPoint.GetInstance().InitOperationRedPoint( m_waitReceiveBtn, new Vector3( 78, 14, 0 ) );
		}

		// m_self is also set in OnEnable and cleared in OnDestroy; GetInstance falls back to a
		// scene search.
		m_self = this;
	}

	void OnEnable()
	{
		m_self = this;
	}

	void OnDestroy()
	{
		m_self = null;
	}

	public static KKAddFriends GetInstance()
	{
		if( m_self == null )
		{
			m_self = (KKAddFriends)FindObjectOfType( typeof( KKAddFriends ) );
		}

		return m_self;
	}

//	=============================================================	监听事件
	/// <summary>
	/// 显示等待接收好友
	/// </summary>
	/// <param name="go">Go.</param>
	public void WaitReceiveListen( GameObject go )
	{
		m_waitReceivePanel.SetActive( true );
		m_waitRequestPanel.SetActive( false );
	}

	/// <summary>
	/// 显示等待请求好友
	/// </summary>
	/// <param name="go">Go.</param>
	void WaitRequestListen( GameObject go )
	{
		// Acts only while the request page is hidden, so repeated clicks neither rebuild it nor
		// resend.
		if( !m_waitRequestPanel.active )
		{
			KKFriendListWindow m_requestComponent = GameObject.Find( "FriendPanel(Clone)" ).GetComponent<KKFriendListWindow>();
			
			if( m_requestComponent.m_waitRequestItemList.Count > 0 )
			{
				for( int i = 0; i < m_requestComponent.m_waitRequestItemList.Count; i ++ )
				{
					// Each item object is destroyed before the list is cleared, so no items are
					// left behind.
					Destroy( m_requestComponent.m_waitRequestItemList[i] );
				}
				
				m_requestComponent.m_waitRequestItemList.Clear();
			}
			
			m_waitRequestPanel.SetActive( true );
			m_waitReceivePanel.SetActive( false );
			
			GetSendFriendMsgCS friendMsg = new GetSendFriendMsgCS();

			// Sends an empty request message; the reply repopulates the request list.
			HttpMgr.HttpCmdRequest<GetSendFriendMsgCS>( KKNetworkProtocol.ProtocolId.E_SEND_FRIEND_MSG_5205, friendMsg );
		}
	}
}
