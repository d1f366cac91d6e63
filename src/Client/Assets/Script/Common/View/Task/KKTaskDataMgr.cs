/*
 * Owns the quest context read from a protobuf file and serves its task, daily and achievement
 * lists to the model classes. The three managers' Load methods read from these lists, so the file
 * must be read before the managers are touched; that ordering is what gives them data.
 */
using UnityEngine;
using System.Collections.Generic;
using protocol;
using LocalDataProto;

public class KKTaskDataMgr  {
	private static KKTaskDataMgr m_self;
	KKLocalQuestCntx m_questCntx = new KKLocalQuestCntx();//本地数据

	List<KKLocalTaskInfo> taskInfoList = new List<KKLocalTaskInfo>();
	
	public static KKTaskDataMgr SharedInstance() {
		if (m_self == null) {
			m_self = new KKTaskDataMgr();
		}
		return m_self;
	}

	/// <summary>
	/// 读取任务活动相关配表
	/// </summary>
	public void LoadLocalData() {
		m_questCntx = new KKLocalQuestCntx();
		KKFileUtils.ReadPbFile<KKLocalQuestCntx>("/Xml/RC2/allQuest.pb", m_questCntx);
		
		// The first GetInstance of each manager already loads through InitLoad. The explicit
		// LoadData calls below are what refresh managers that existed before this call.
		KKModelManager<KKTaskModel, KKTaskModelManager>.GetInstance ();
		KKModelManager<KKDailyQuestConfig ,KKDailyQuestConfig>.GetInstance ();
		KKModelManager<KKAchievementQuestConfigModel ,KKAchievementQuestConfig >.GetInstance();
		
		KKModelManager<KKTaskModel, KKTaskModelManager>.GetInstance ().LoadData ();
		KKModelManager<KKDailyQuestConfig ,KKDailyQuestConfig>.GetInstance ().LoadData ();
		KKModelManager<KKAchievementQuestConfigModel ,KKAchievementQuestConfig >.GetInstance().LoadData();

		// GetTaskItemInfo searches this cached list, so it sees no tasks until LoadLocalData has
		// run.
		taskInfoList = m_questCntx.m_taskList;
	}

	/// <summary>
	/// 获取任务信息列表
	/// </summary>
	/// <returns></returns>
	public List<KKLocalTaskInfo> GetTaskInfoList() {
		return m_questCntx.m_taskList;
	}

	/// <summary>
	/// 获取每日任务信息列表
	/// </summary>
	/// <returns></returns>
	public List<KKLocalDailyQuestInfo> GetDailyInfoList() {
		return m_questCntx.m_dailyList;
	}

	/// <summary>
	/// 获取成就任务信息列表
	/// </summary>
	/// <returns></returns>
	public List<KKLocalAchievementInfo> GetAchievementInfoList() {
		return m_questCntx.m_achievementList;
	}

	/// <summary>
	/// 根据任务Id获取单个任务的本地信息
	/// </summary>
	/// <returns>The task item info.</returns>
	/// <param name="taskId">Task identifier.</param>
	public KKLocalTaskInfo GetTaskItemInfo(int taskId) {
		// A linear scan returns the first row whose questId matches, or null when none does.
		for (int i=0; i<taskInfoList.Count; i++) {
			if (taskInfoList[i].questId == taskId) {
				return taskInfoList[i];
			}
		}
		return null;
	}


	/// <summary>
	/// 获取每日派遣任务完成上限
	/// </summary>
	/// <returns>The reward finish count.</returns>
	public int GetRewardFinishCount() {
		// A file without a reward config gives 0.
		return m_questCntx.m_rewardConfig != null ? m_questCntx.m_rewardConfig.m_rewardFinishNum : 0;
	}
}
