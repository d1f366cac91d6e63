/*
 * Plain data holders with public fields and no methods. Every instance is usable as soon as it is
 * built, since each string field starts as string.Empty and each array, dictionary and nested
 * object is created in its initializer.
 */
using UnityEngine;
using System.Collections.Generic;
using protocol;

public class ArenaXmlData
{
	/// <summary>
	/// The length is fixed at 9, so valid indices run from 0 to 8.
	/// </summary>
	public int[] XmlData = new int[9]; //表格数据表
};

public class ArenaPeopleXmlData
{
	public int XmlData_1;
	public string XmlData_2 = string.Empty;
	public int XmlData_3;
	public string XmlData_4 = string.Empty;
	public int XmlData_5;
	public int XmlData_6;
	public int XmlData_7;
	public int XmlData_8;
	public int XmlData_9;
	public int XmlData_10;
	public int XmlData_11;
	public int XmlData_12;
	/// <summary>
	/// A new nested object is created for each instance, so this field is not null after
	/// construction.
	/// </summary>
	public ArenaFormationXmlData m_ArenaFormationXmlData = new ArenaFormationXmlData();
	/// <summary>
	/// Starts empty, and as a Dictionary each int key can appear only once.
	/// </summary>
	public Dictionary<int, Card> m_ArenaCard = new Dictionary<int, Card>();
};

public class ArenaFormationXmlData
{
	public int XmlData_1;
	public string XmlData_2 = string.Empty;
}

public class ArenaXml
{
	public int XnlDate_1;
	public string XnlDate_2 = string.Empty;
	public int XnlDate_3;
	public int XnlDate_4;
	public int XnlDate_5;
	public int XnlDate_6;
	public int XnlDate_7;
	public int XnlDate_8;
	public int XnlDate_9;
}

public class ArenaChartData
{
	public int XnlDate_1;
	public int XnlDate_2;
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
	public int XnlDate_13;
	public string XnlDate_14 = string.Empty;
	public int XnlDate_15;
	public int XnlDate_16;
}

public class ArenaRecord
{
	/// <summary>
	/// The three lengths (9, 4 and 1) are fixed here. The four string slots in the next array start
	/// as null, not string.Empty.
	/// </summary>
	public int[] m_XmlData_1 = new int[9];
	public string[] m_XmlData_2 = new string[4];
	public bool[] m_XmlData_3 = new bool[1];
}

public class ArenaData
{
	public int m_ArenaIntegral;
	public int m_Dan;
	/// <summary>
	/// Each ArenaData builds its own UIAtlas at construction.
	/// </summary>
	public UIAtlas m_ArenaDanAtlas = new UIAtlas();
	public string m_NowDanName = string.Empty;
	public string m_NextDanName = string.Empty;
	public string m_FrontDanName = string.Empty;
};
