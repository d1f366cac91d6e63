/*
 * Plain data holders with public fields and no methods. Two of them nest a second type in an
 * int-keyed dictionary: DragonDate1 holds DragonDate2, and ActivityStarData_1 holds
 * ActivityStarData_2. String fields start as empty strings, not null.
 */
using System.Collections.Generic;

public class ActivityXml
{
	public int XnlDate_1;
	public string XnlDate_2 = string.Empty;
	public string XnlDate_3 = string.Empty;
	public int XnlDate_4;
	public int XnlDate_5;
	public int XnlDate_6;
	public int XnlDate_7;
	public string XnlDate_8 = string.Empty;
	public int XnlDate_9;
	public int XnlDate_10;
	public int XnlDate_11;
	public int XnlDate_12;
}
public class DragonDate1
{
	public int remainingBattleNum = 1;
	/// <summary>
	/// Starts with six entries, each 10; only this initializer sets the length, so readers should
	/// check it before indexing.
	/// </summary>
	public int[] openingIds = new int[] { 10, 10, 10, 10, 10, 10 };
	/// <summary>
	/// Created empty with each object, so entries can be added without a null check; nothing here
	/// keeps the key equal to DragonDate2.id.
	/// </summary>
	public Dictionary<int, DragonDate2> m_DragonDate2 = new Dictionary<int, DragonDate2>();

}
public class DragonDate2
{
	public int id = 1;
	public int difficultyLevel = 1;
}
public class ActivityStarXml_1
{
	public int m_XnlDate_1;
	public string m_XnlDate_2 = string.Empty;
	public string m_XnlDate_3 = string.Empty;
	public int m_XnlDate_4;
	public int m_XnlDate_5;
	public int m_XnlDate_6;
	public int m_XnlDate_7;
	public int m_XnlDate_8;
	public int m_XnlDate_9;
	public int m_XnlDate_10;
	public int m_XnlDate_11;
	public int m_XnlDate_12;
	public int m_XnlDate_13;
	public int m_XnlDate_14;
}
public class ActivityStarXml_2
{
	public int m_XnlDate_1;
	public int m_XnlDate_2;
	public int m_XnlDate_3;
	public int m_XnlDate_4;
	public int m_XnlDate_5;
	public int m_XnlDate_6;
}
public class ActivityStarData_1
{
	public int m_XnlDate_1;
	public Dictionary<int, ActivityStarData_2> m_XnlDate_2 = new Dictionary<int, ActivityStarData_2>();
}
public class ActivityStarData_2
{
	public int m_XnlDate_1;
	public int m_XnlDate_2;
	public int m_XnlDate_3;
	public int m_XnlDate_4;
	/// <summary>
	/// Created empty per instance, so no two ActivityStarData_2 objects share entries.
	/// </summary>
	public Dictionary<int, int> m_XnlDate_5 = new Dictionary<int, int>();
	public int m_XnlDate_6;
	public bool m_XnlDate_7;
	public int m_XnlDate_8;

	/// <summary>
	/// Starts as an empty list, so callers can append without creating it.
	/// </summary>
	public List<int> m_attackTimes = new List<int>();
}
