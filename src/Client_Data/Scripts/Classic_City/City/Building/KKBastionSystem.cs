/*
 * Per-level bastion settings: character capacity, formation amount, other buildings' level cap and
 * mercenary list id.
 */
using UnityEngine;

public class KKBastionSysInfo
{
	public int m_bastionLv;
	public int m_characterCapacity;
	public int m_onFormationAmount;
	public int m_otherBuildingMaxLv;
	public int m_mercenaryListId;
}
