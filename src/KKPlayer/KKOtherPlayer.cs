/*
 * Lazily created singleton holding another player's buildings, formation, cards and profile as
 * plain references set by callers. Each getter returns exactly what was last set, or null before
 * any set. Nothing here clears it, so values remain until overwritten.
 */
using UnityEngine;
using System.Collections.Generic;
using protocol;
public class KKOtherPlayer
{
	private List<Building> m_buildingList;
	private Formation m_formation;
	private List<Card> m_cardList;
	private protocol.PlayerInfo m_playerInfo;

	private static KKOtherPlayer m_self;
	
	public static KKOtherPlayer SharedInstance()
	{
		if (m_self == null)
		{
			m_self = new KKOtherPlayer();
		}
		return m_self;
	}

	public void SetBuildingList(List<Building> buildingList)
	{
		m_buildingList = buildingList;
	}
	public List<Building> GetBuildingList()
	{
		return m_buildingList;
	}

	public void SetFormation(Formation formation)
	{
		m_formation = formation;
	}
	public Formation GetFormation()
	{
		return m_formation;
	}

	public void SetCardList(List<Card> cardList)
	{
		m_cardList = cardList;
	}
	public List<Card> GetCardList()
	{
		return m_cardList;
	}

	public void SetPlayerInfo(PlayerInfo playerInfo)
	{
		m_playerInfo = playerInfo;
	}
	public PlayerInfo GetPlayerInfo()
	{
		return m_playerInfo;
	}
}
