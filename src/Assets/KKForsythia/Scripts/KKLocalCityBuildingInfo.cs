/*
 * Plain data records for building configuration: an upgrade condition with its required level,
 * gold, ore, crystal, time and account level, and a building entry with level bounds and a list of
 * int level conditions.
 */
using UnityEngine;
using System.Collections.Generic;

public class KKLocalBuildingLevelCondInfo
{
	public int m_condId;
	public int m_needLevel;
	public int m_needGold;
	public int m_needOre;
	public int m_needCrystal;
	public int m_time;
	public int m_accountLv;
	public List<string> m_m_buildingLevelUpTextList = new List<string>();
}


public class KKLocalCityBuildingInfo 
{
	public int m_id;
	public string m_name;
	public int m_descrip;
	public string m_detail;
	public int m_sys;
	public int m_initLevel;
	public int m_maxLevel;
	public int m_enableCond;
	public List<int> m_levelCondList = new List<int>();
	public int m_buildingRecoverCondition;
}
