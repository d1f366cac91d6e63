/*
 * Holds the daily quest settings as a single-row config: the KKConfig base makes the instance its
 * own model, so loading copies the first row of KKTaskDataMgr's daily info list into these fields.
 */
using UnityEngine;
using System.Collections.Generic;

public class KKDailyQuestConfig : KKConfig<KKDailyQuestConfig> {
	public int dailyQuestRefreshTime;
	public int dailyQuestRefreshNum;
	public int dailyQuestTotalCount;
	public int dailyQuestSpeDrop_1;
	public int dailyQuestSpeDrop_2;
	public int dailyQuestSpeDrop_3;
	
	public override string ToString ()
	{
		string str = string.Empty;
		str += dailyQuestRefreshTime + " ";
		str += dailyQuestRefreshNum + " ";
		str += dailyQuestTotalCount + " ";
		str += dailyQuestSpeDrop_1 + " ";
		str += dailyQuestSpeDrop_2 + " ";
		str += dailyQuestSpeDrop_3 + " ";
		return str;
	}
	
	public override bool Load (int index)
	{
		List<LocalDataProto.KKLocalDailyQuestInfo> dailyInfoList = KKTaskDataMgr.SharedInstance().GetDailyInfoList();
		// An empty list returns false and leaves every field at its previous value, which is zero
		// on a fresh instance.
		if (index < dailyInfoList.Count) {
			dailyQuestRefreshTime = dailyInfoList[index].dailyQuestRefreshTime;
			dailyQuestRefreshNum = dailyInfoList[index].dailyQuestRefreshNum;
			dailyQuestTotalCount = dailyInfoList[index].dailyQuestTotalCount;
			dailyQuestSpeDrop_1 = dailyInfoList[index].dailyQuestSpeDrop_1;
			dailyQuestSpeDrop_2 = dailyInfoList[index].dailyQuestSpeDrop_2;
			dailyQuestSpeDrop_3 = dailyInfoList[index].dailyQuestSpeDrop_3;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// This is called once from GetInstance on first access, and it ignores the result of LoadData.
	/// </summary>
	protected override bool InitLoad ()
	{
		LoadData();
		return true;
	}
}
