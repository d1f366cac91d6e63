/*
 * Pairs a recover condition id with a list of crystal costs that starts empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class KKBuildingRecoverInfo
{
	public int m_recoverConditionId;
	public List<int> m_crystalCostList = new List<int>();
}
