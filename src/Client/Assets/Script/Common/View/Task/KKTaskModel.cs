/*
 * Maps each row of KKTaskDataMgr's task info list onto a KKTaskModel, and KKTaskModelManager
 * collects those models so quests can be fetched by quest id. Loading walks the rows from index 0,
 * with each model copying one row's fields. The first index past the end returns false and ends
 * the walk.
 */
using UnityEngine;

/// <summary>
/// 任务模型
/// </summary>
public class KKTaskModel : IKKModel {
	public int questId;
	public int preQuestId;//先决条件任务
	public int nextQuestId;//下一个任务
	public string questName;
	public int questNeedLv;
	public int questType;
	public int questAchivementPoint;//做此任务可获得的成就点数
	public int questQuality;
	public string questDescription;
	public string conditionType;
	public int conditionArgs;
	public int conditionArgsNum;
	public int questDrop;
	public int completeNpc;
	public int questDialogBefore;//任务前对话
	public int questDialogMiddle;//任务中
	public int questDialogAfter;//任务之后
	public bool isAutoComplete;
	public int questTips;
	public int conditionArgs2;
	public KKTaskModel() {

	}

	public bool Load (int index)
	{
		System.Collections.Generic.List<LocalDataProto.KKLocalTaskInfo> taskInfoList = KKTaskDataMgr.SharedInstance().GetTaskInfoList();
		// Only the upper bound is checked; LoadData starts at 0 and counts up, so it never passes
		// a negative index.
		if (index < taskInfoList.Count) {
			questId = taskInfoList[index].questId;
			preQuestId = taskInfoList[index].preQuestId;
			nextQuestId = taskInfoList[index].nextQuestId;
			questName = taskInfoList[index].questName;
			questNeedLv = taskInfoList[index].questNeedLv;
			questType = taskInfoList[index].questType;
			questAchivementPoint = taskInfoList[index].questAchivementPoint;
			questQuality = taskInfoList[index].questQuality;
			questDescription = taskInfoList[index].questDescription;
			conditionType = taskInfoList[index].conditionType;
			conditionArgs = taskInfoList[index].conditionArgs;
			conditionArgsNum = taskInfoList[index].conditionArgsNum;
			completeNpc= taskInfoList[index].completeNpc;
			questDialogAfter = taskInfoList[index].questDialogAfter;
			questDialogMiddle = taskInfoList[index].questDialogMiddle;
			questDialogBefore = taskInfoList[index].questDialogBefore;
			questDrop = taskInfoList[index].questDrop;
			isAutoComplete = taskInfoList[index].isAutoComplete;
			questTips = taskInfoList[index].questTips;
			conditionArgs2 = taskInfoList[index].conditionArgs2;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Lists the fields up to questDrop only; the dialog, NPC, tips and auto-complete values are
	/// left out.
	/// </summary>
	public override string ToString ()
	{
		string str = string.Empty;
		str += questId + " ";
		str += preQuestId + " ";
		str += nextQuestId + " ";
		str += questName + " ";
		str += questNeedLv + " ";
		str += questType + " ";
		str += questAchivementPoint + " ";
		str += questQuality + " ";
		str += questDescription + " ";
		str += conditionType + " ";
		str += conditionArgs + " ";
		str += conditionArgsNum + " ";
		str += questDrop + " ";
		return str;
	}
	
	/// <summary>
	/// The manager keys its map by this value, so Get(questId) returns the model. Two rows sharing
	/// a questId make LoadData throw.
	/// </summary>
	public int GetId ()
	{
		return questId;
	}
}

public class KKTaskModelManager : KKModelManager<KKTaskModel, KKTaskModelManager> {

	public KKTaskModelManager()
	{
	}

	/// <summary>
	/// Runs once when GetInstance first builds the manager, loading whatever task rows
	/// KKTaskDataMgr currently holds.
	/// </summary>
	protected override bool InitLoad ()
	{
		LoadData();
		return true;
	}
}
