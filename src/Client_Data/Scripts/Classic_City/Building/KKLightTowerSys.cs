/*
 * Holds one light tower entry's ids, name, description, resource index and buff id.
 */
using UnityEngine;

public class KKLightTowerListInfo
{
	public int			m_lightId;
	public int			m_orderId;
	public string		m_lightName;
	public string		m_lightDescription;
	public string		m_lightResIndex;
	public int			m_lightBuffId;
}
