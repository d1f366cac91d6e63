/*
 * Plain data holder for one building's four introduction texts and their id.
 */
using UnityEngine;

public class KKBuildingUpgradeDescribeInfo
{
	public int m_buildIntroduceId;
	public string m_introduceoOne;
	public string m_introduceTwo;
	public string m_introduceThree;
	public string m_introduceFour;
}
