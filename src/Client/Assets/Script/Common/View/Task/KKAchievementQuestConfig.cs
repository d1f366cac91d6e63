/*
 * Exposes achievement quest rows as indexed models: KKAchievementQuestConfig loads one
 * KKAchievementQuestConfigModel per row of KKTaskDataMgr's achievement info list, keys each model
 * by its row position and tracks the highest index tried in maxIndex.
 */
using UnityEngine;
using System.Collections.Generic;

public class KKAchievementQuestConfigModel : IKKModel {
	public int index;//序号
	public int achievementPoint;//奖励成就点数
	public int achivementSpeDrop;//广告加倍过的掉落包

	public KKAchievementQuestConfigModel() {

	}

	public bool Load (int index)
	{
		List<LocalDataProto.KKLocalAchievementInfo> achievementInfoList = KKTaskDataMgr.SharedInstance().GetAchievementInfoList();
		if (index < achievementInfoList.Count) {
			achievementPoint = achievementInfoList[index].achievementPoint;
			achivementSpeDrop = achievementInfoList[index].achivementSpeDrop;
			return true;
		}
		return false;
	}
	
	public override string ToString ()
	{
		string str = string.Empty;
		str += achievementPoint + " ";
		str += achivementSpeDrop + " ";
		return str;
	}
	
	public int GetId ()
	{
		return index;
	}
}

public class KKAchievementQuestConfig : KKModelManager<KKAchievementQuestConfigModel, KKAchievementQuestConfig> {
	
	private int _maxIndex;
	public int maxIndex{
		get{
			return _maxIndex;
		}
	}
	protected override bool InitLoad ()
	{
		LoadData();
		return true;
	}
	protected override KKAchievementQuestConfigModel  LoadModel (int index, out bool ret)
	{
		// This runs before the load result is known, so the failing index past the last row counts
		// too. With 3 rows, indices 0 to 3 are tried and maxIndex ends at 3.
		_maxIndex = Mathf.Max(_maxIndex, index);
		KKAchievementQuestConfigModel model = base.LoadModel (index, out ret);
		// This is set after Load, so GetId, and thus the map key, is the row position.
		model.index = index;
		return model;
	}
}
