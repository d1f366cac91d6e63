/*
 * Stores a building's id, level, logo position and a converted 2D position; SetPosition runs raw
 * coordinates through ConvertPosition before storing them.
 */
using UnityEngine;

public class KKCityBuildingCoor
{
	public int m_buildingId;
	public int m_level;
	public Vector3 m_logoPosition;
	private Vector2 m_position = Vector2.zero;

	public static Vector2 ConvertPosition(Vector2 pos)
	{
		// Scales by 1.25, shifts x by -1920 and flips y about 360, so (0, 0) becomes (-1920, 360)
		// and (100, 100) becomes (-1795, 235).
		Vector2 a = new Vector2(-1920f + pos.x * 1.25f, -(pos.y * 1.25f - 360f));

		return a;
	}

	public void SetPosition(Vector2 pos)
	{
		m_position = ConvertPosition(pos);
	}

	public Vector2 GetPosition()
	{
		return m_position;
	}
}
