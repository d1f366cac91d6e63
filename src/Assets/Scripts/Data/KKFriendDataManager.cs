using System.Collections.Generic;
using protocol;
using UnityEngine;

public class KKFriendDataManager
{
	private static KKFriendDataManager m_self;

	public List< FriendMsg > m_waitReceiveFriendList = new List< FriendMsg >();		//等待接收的好友列表
	public FriendMsg m_midwayReceiveFriend;											//临时储存接收的好友消息
	
	public static KKFriendDataManager GetInstance()
	{
		if( m_self == null )
		{
			m_self = new KKFriendDataManager();
		}
		
		return m_self;
	}

	/// <summary>
	/// Removes the friend with the given id from the wait receive friend list.
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void RemoveWaitReceiveFriendList( int id )
	{
		for( int i = 0; i < m_waitReceiveFriendList.Count; i ++ )
		{
			if( m_waitReceiveFriendList[i].friendId == id )
			{
				m_waitReceiveFriendList.Remove( m_waitReceiveFriendList[i] );
			}
		}
	}

	/// <summary>
	/// Determines whether this instance is friend button redpoint.
	/// </summary>
	/// <returns><c>true</c> if this instance is friend button redpoint; otherwise, <c>false</c>.</returns>
	public bool IsFriendBtnRedPoint()
	{
		if( m_waitReceiveFriendList.Count > 0 )
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// ListAdd接收好友数据
	/// </summary>
	public void AddMidWayReceiveFriend()
	{
		if( m_midwayReceiveFriend == null )
		{
			return;
		}

		for( int j = 0; j < m_waitReceiveFriendList.Count; j ++ )
		{
			if( m_waitReceiveFriendList[j].friendId == m_midwayReceiveFriend.friendId )
			{
				m_waitReceiveFriendList[j] = m_midwayReceiveFriend;
				m_midwayReceiveFriend = null;
				
				return;
			}
		}
		
		m_waitReceiveFriendList.Add( m_midwayReceiveFriend );
		m_midwayReceiveFriend = null;
	}

	/// <summary>
	/// 添加好友按钮红点
	/// </summary>
	public void AddFriendBtnRedPoint()
	{
		if( Application.loadedLevelName == "City" )
		{
			if( m_waitReceiveFriendList.Count > 0 && KKCityMainUICtrl.GetInstance().m_friendBtnRedPoint == null && KKCityMainUICtrl.GetInstance().m_foldBtnRedPoint == null )
			{
				KKCityMainUICtrl.GetInstance().RedPointRemind();
			}
		}
	}
}
