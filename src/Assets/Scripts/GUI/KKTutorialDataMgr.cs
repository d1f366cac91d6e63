/*
 * Loads tutorial guide definitions from a protobuf file and sorts them by trigger event into four
 * lists. It then answers which guide may start next in the city, at battle start or at battle end.
 * A lazily created singleton holds both the loaded definitions and the player's progress: finished
 * guide ids and finished key step ids, filled from a server message and by the Add methods.
 * LoadData must run before GetStep, GetFirstStep or any selector, because the step list stays null
 * until then. Each selector scans its list in file order and returns the first entry that passes
 * every filter, so file order sets priority.
 */
using System.Collections.Generic;
using UnityEngine;
using TorvoNia;
using LocalDataProto;
using protocol;

public class KKTutorialDataMgr
{
    /// <summary>
    /// Guide id that IsAllForceGuideFinished and IsFinalForceGuide compare against.
    /// </summary>
    public const int CST_FINAL_FORCE_GUIDE = 800100026;

    /// <summary>
    /// Values match an info record's m_eventType; LoadData casts that int to this enum to pick a
    /// bucket, and E_MAX or any unlisted value falls to the default branch.
    /// </summary>
    private enum GuideEventType
    {
        E_UNLIMITED = 0,
        E_CITY,
        E_BATTLE_END,
        E_BATTLE_START,
        E_MAX
    }

    /// <summary>
    /// Compared against info.m_type; a record whose m_type is neither value passes both the force
    /// and the non-force filter in the city and battle start selectors.
    /// </summary>
    private enum GuideForceType
    {
        E_FORCE = 1,
        E_WEAK,
        E_MAX
    }

    [HideInInspector]
    public bool IsSkipTutorial = false;

    private static KKTutorialDataMgr m_self = null;

    /// <summary>
    /// Stays null until LoadData runs; GetStep walks it without a null check, so every step lookup
    /// depends on LoadData having run.
    /// </summary>
    private List<LocalDataProto.KKTutorialStep> m_stepList;
    private List<LocalDataProto.KKTutorialInfo> m_cityTrlInfoList = new List<LocalDataProto.KKTutorialInfo>();
    private List<LocalDataProto.KKTutorialInfo> m_battleStartTrlInfoList = new List<LocalDataProto.KKTutorialInfo>();
    private List<LocalDataProto.KKTutorialInfo> m_battleEndTrlInfoList = new List<LocalDataProto.KKTutorialInfo>();
    private List<LocalDataProto.KKTutorialInfo> m_unlimitedTrlInfoList = new List<LocalDataProto.KKTutorialInfo>();

    /// <summary>
    /// Lookups are linear scans, and appends are unchecked, so repeated ids can collect here
    /// without changing any answer.
    /// </summary>
    private List<int> m_finishedTrlIdList = new List<int>();
    private List<int> m_finishedKeyStepIdList = new List<int>();

    /// <summary>
    /// Maps a window id to the m_actionScene number that a first step must carry for
    /// CheckIfFirstStepCanDo to accept that window as the starting screen.
    /// </summary>
    private Dictionary<KKWindowID, int> m_windowSceneDict = new Dictionary<KKWindowID, int>();

    public KKTutorialDataMgr()
    {

    }

    /// <summary>
    /// Seeds the window map only on first creation (world map to 2, arena to 3); an instance made
    /// with the public constructor has an empty map.
    /// </summary>
    public static KKTutorialDataMgr SharedInstance()
    {
        if (m_self == null)
        {
            m_self = new KKTutorialDataMgr();
            m_self.m_windowSceneDict.Add(KKWindowID.E_WINDOW_ID_WORLD_MAP, 2);
            m_self.m_windowSceneDict.Add(KKWindowID.E_WINDOW_ID_ARENA, 3);
        }

        return m_self;
    }

    public bool IsTutorialFinished(int guideId)
    {
        for (int i = 0; i < m_finishedTrlIdList.Count; i++)
        {
            if (m_finishedTrlIdList[i] == guideId)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 加载数据
    /// </summary>
    public void LoadData()
    {
        LocalDataProto.KKTutoriaContext ctx = new LocalDataProto.KKTutoriaContext();
        // ReadPbFile fills ctx in place from the given path.
        KKFileUtils.ReadPbFile<LocalDataProto.KKTutoriaContext>("/Xml/RC2/guide.pb", ctx);

        // The step list is taken by reference; the buckets are cleared so a repeated LoadData does
        // not duplicate entries, while finished progress is left untouched.
        m_stepList = ctx.m_stepList;
        m_unlimitedTrlInfoList.Clear();
        m_cityTrlInfoList.Clear();
        m_battleStartTrlInfoList.Clear();
        m_battleEndTrlInfoList.Clear();

        for (var i = 0; i < ctx.m_infoList.Count; i++)
        {
            // For example, m_eventType 2 maps to E_BATTLE_END; 4 (E_MAX) or an unknown value is
            // logged and the record is dropped, so GetInfo can never return it.
            GuideEventType temp = (GuideEventType)ctx.m_infoList[i].m_eventType;
            switch (temp)
            {
                case GuideEventType.E_UNLIMITED:
                    m_unlimitedTrlInfoList.Add(ctx.m_infoList[i]);
                    break;
                case GuideEventType.E_CITY:
                    m_cityTrlInfoList.Add(ctx.m_infoList[i]);
                    break;
                case GuideEventType.E_BATTLE_START:
                    m_battleStartTrlInfoList.Add(ctx.m_infoList[i]);
                    break;
                case GuideEventType.E_BATTLE_END:
                    m_battleEndTrlInfoList.Add(ctx.m_infoList[i]);
                    break;
                default:
                    Debug.LogError("GuildEventType....Wrong!!!!---" + ctx.m_infoList[i].m_eventType);
                    break;
            }
        }
    }

    public LocalDataProto.KKTutorialStep GetStep(int stepId)
    {
        for (var i = 0; i < m_stepList.Count; i++)
        {
            if (m_stepList[i].m_id == stepId)
            {
                return m_stepList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Searches city, battle start, battle end, then unlimited, so if an id sits in more than one
    /// bucket the earlier bucket wins; returns null when none match.
    /// </summary>
    public LocalDataProto.KKTutorialInfo GetInfo(int infoId)
    {
        for (var i = 0; i < m_cityTrlInfoList.Count; i++)
        {
            if (m_cityTrlInfoList[i].m_id == infoId)
            {
                return m_cityTrlInfoList[i];
            }
        }

        for (var i = 0; i < m_battleStartTrlInfoList.Count; i++)
        {
            if (m_battleStartTrlInfoList[i].m_id == infoId)
            {
                return m_battleStartTrlInfoList[i];
            }
        }

        for (var i = 0; i < m_battleEndTrlInfoList.Count; i++)
        {
            if (m_battleEndTrlInfoList[i].m_id == infoId)
            {
                return m_battleEndTrlInfoList[i];
            }
        }

        for (var i = 0; i < m_unlimitedTrlInfoList.Count; i++)
        {
            if (m_unlimitedTrlInfoList[i].m_id == infoId)
            {
                return m_unlimitedTrlInfoList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the first city guide not yet finished, applying none of the level, quest, type or
    /// predecessor filters used by GetCityCanDoInfo.
    /// </summary>
    public LocalDataProto.KKTutorialInfo GetCityUnfinishedInfo()
    {
        for (var i = 0; i < m_cityTrlInfoList.Count; i++)
        {
            if (this.IsTutorialFinished(m_cityTrlInfoList[i].m_id) == false)
            {
                return m_cityTrlInfoList[i];
            }
        }

        return null;
    }

    /// 检查第一步是否满足条件
    public bool CheckIfFirstStepCanDo(KKTutorialInfo info)
    {
        LocalDataProto.KKTutorialStep firstStep = this.GetStep(info.m_startStepId);
        if (firstStep.m_actionScene > 0)
        {
            // 1表示进入战斗前
            if (firstStep.m_actionScene == 1)
            {
                if (KKUIWindowMgr.SharedInstance().IsEmpty())
                {
                    return true;
                }
                return false;
            }
            else
            {
                // 如果不是战斗前，则根据起始界面判断
                int scene;
                if (m_windowSceneDict.TryGetValue(KKUIWindowMgr.m_staCurrWindowId, out scene) && firstStep.m_actionScene == scene)
                {
                    return true;
                }

                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Filters run cheapest first and any failure moves on to the next record. A first step is
    /// resolved only when m_activeSystemId is positive and that system is active; with
    /// m_activeSystemId 0 the step is not checked here.
    /// </summary>
    public LocalDataProto.KKTutorialInfo GetCityCanDoInfo(bool isForce)
    {
        LocalDataProto.KKTutorialInfo info;

        List<LocalDataProto.KKTutorialInfo> list = m_cityTrlInfoList;
        for (int i = 0; i < list.Count; i++)
        {
            info = null;
            info = list[i];

            if (info == null)
            {
                continue;
            }

            if (info.m_startStepId <= 0)
            {
                continue;
            }

            // 强制引导
            if (isForce == true)
            {
                // With isForce true only weak guides are excluded, so force guides and untyped
                // records remain candidates.
                if (info.m_type == (int)GuideForceType.E_WEAK)
                {
                    continue;
                }
            }
            else
            {
                if (info.m_type == (int)GuideForceType.E_FORCE)
                {
                    continue;
                }
            }

            if (info.m_eventType != (int)GuideEventType.E_CITY)
            {
                continue;
            }

            if (this.IsTutorialFinished(info.m_id))
            {
                continue;
            }

            // The player's level must reach m_characterLvNeed; with a need of 10, a level 9 player
            // skips the guide.
            if (KKPlayer.sharedInstance().GetLv() < info.m_characterLvNeed)
            {
                continue;
            }

            // A m_passQuestNeed of 0 or less means no quest prerequisite.
            if (info.m_passQuestNeed > 0 && TorvoNia.Singleton<KKTaskController>.GetInstance().isCompleted(info.m_passQuestNeed) == false)
            {
                continue;
            }

            if (info.m_activeSystemId > 0)
            {
                if (KKFunctionOpen.GetInstance().IsSystemActive(info.m_activeSystemId))
                {
                    LocalDataProto.KKTutorialStep firstStep = this.GetFirstStep(info);
                    if (firstStep == null)
                    {
                        continue;
                    }
                }
                else
                {
                    continue;
                }
            }

            // Chains guides: one waits until its predecessor's id appears in the finished list.
            if (info.m_prevGuideId > 0 && this.IsTutorialFinished(info.m_prevGuideId) == false)
            {
                continue;
            }

            return info;
        }

        return null;
    }

    /// <summary>
    /// Applies the city chain plus two checks: the battle quest must be in the current task, and a
    /// positive m_enterBattleLevel must equal levelId. The first step is always resolved here.
    /// </summary>
    public LocalDataProto.KKTutorialInfo GetBattleStartCanDoInfo(int levelId, bool isForce)
    {
        LocalDataProto.KKTutorialInfo info;

        for (var i = 0; i < m_battleStartTrlInfoList.Count; i++)
        {
            info = null;
            info = m_battleStartTrlInfoList[i];

            if (info == null)
            {
                continue;
            }

            if (info.m_startStepId <= 0)
            {
                continue;
            }

            // 强制引导
            if (isForce == true)
            {
                if (info.m_type == (int)GuideForceType.E_WEAK)
                {
                    continue;
                }
            }
            else
            {
                if (info.m_type == (int)GuideForceType.E_FORCE)
                {
                    continue;
                }
            }

            if (info.m_eventType != (int)GuideEventType.E_BATTLE_START)
            {
                continue;
            }

            if (this.IsTutorialFinished(info.m_id))
            {
                continue;
            }

            if (KKPlayer.sharedInstance().GetLv() < info.m_characterLvNeed)
            {
                continue;
            }

            // 开始关卡之前，玩家要求的任务要完成
            if (info.m_passQuestNeed > 0 && TorvoNia.Singleton<KKTaskController>.GetInstance().isCompleted(info.m_passQuestNeed) == false)
            {
                continue;
            }

            if (info.m_battleQuestNeed > 0 && KKTaskItem.CheckIsInCurrentTask(info.m_battleQuestNeed) == false)
            {
                continue;
            }
            
            if (info.m_activeSystemId > 0 && KKFunctionOpen.GetInstance().IsSystemActive(info.m_activeSystemId) == false)
            {
                continue;
            }
            
            // For example, m_enterBattleLevel 1003 with levelId 1002 skips the guide, while 0
            // matches any level.
            if (info.m_enterBattleLevel > 0 && info.m_enterBattleLevel != levelId)
            {
                continue;
            }

            LocalDataProto.KKTutorialStep firstStep = this.GetFirstStep(info);
            if (firstStep == null)
            {
                continue;
            }
    
            if (info.m_prevGuideId > 0 && this.IsTutorialFinished(info.m_prevGuideId) == false)
            {
                continue;
            }

            return info;
        }

        return null;
    }

    /// <summary>
    /// Takes no isForce flag and always excludes weak guides. Only a start step id of exactly 0 is
    /// rejected, unlike the at-most-0 test in the other selectors, and no first step is resolved.
    /// </summary>
    public LocalDataProto.KKTutorialInfo GetBattleEndCanDoInfo()
    {
        bool isFinished = false;

        LocalDataProto.KKTutorialInfo info;

        for (var i = 0; i < m_battleEndTrlInfoList.Count; i++)
        {
            isFinished = false;
            info = null;
            info = m_battleEndTrlInfoList[i];
            if (info == null)
            {
                continue;
            }

            if (info.m_startStepId == 0 ||
                info.m_type == (int)GuideForceType.E_WEAK)
            {
                continue;
            }

            if (info.m_eventType != (int)GuideEventType.E_BATTLE_END)
            {
                continue;
            }

            // 已完成
            for (var j = 0; j < m_finishedTrlIdList.Count; j++)
            {
                if (info.m_id == m_finishedTrlIdList[j])
                {
                    isFinished = true;
                    break;
                }
            }

            if (isFinished == true)
            {
                continue;
            }

            if (KKPlayer.sharedInstance().GetLv() < info.m_characterLvNeed)
            {
                continue;
            }

            if (info.m_passQuestNeed > 0 && TorvoNia.Singleton<KKTaskController>.GetInstance().isCompleted(info.m_passQuestNeed) == false)
            {
                continue;
            }

            if (info.m_activeSystemId > 0 && KKFunctionOpen.GetInstance().IsSystemActive(info.m_activeSystemId) == false)
            {
                continue;
            }

            if (info.m_prevGuideId > 0 && this.IsTutorialFinished(info.m_prevGuideId) == false)
            {
                continue;
            }

            return info;
        }

        return null;
    }

    /// <summary>
    /// Appends locally without a duplicate check; nothing here sends the id anywhere.
    /// </summary>
    public void AddFinishedTrlId(int guideId)
    {
        m_finishedTrlIdList.Add(guideId);
    }

    public void AddFinishedKeyStepId(int stepId)
    {
        m_finishedKeyStepIdList.Add(stepId);
    }

    /// <summary>
    /// Clears only progress; loaded definitions and IsSkipTutorial keep their values.
    /// </summary>
    public void ClearData()
    {
        m_finishedTrlIdList.Clear();
        m_finishedKeyStepIdList.Clear();
    }

    public bool IsStepFinished(int recordStep)
    {
        for (int i = 0; i < m_finishedKeyStepIdList.Count; i++)
        {
            if (recordStep == m_finishedKeyStepIdList[i])
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Appends to the current progress rather than replacing it, so ids already held remain and
    /// repeats are kept; the skip flag is overwritten with the server value.
    /// </summary>
    public void UpdateFinishedList(protocol.GuideInfoSC data)
    {
        for (int i = 0; i < data.guideIds.Count; i++)
        {
            m_finishedTrlIdList.Add(data.guideIds[i]);
        }

        for (int i = 0; i < data.setpIds.Count; i++)
        {
            m_finishedKeyStepIdList.Add(data.setpIds[i]);
        }

        this.IsSkipTutorial = data.skipGuide;
    }

    /// <summary>
    /// When the start step has scene 1 and CheckAreaType(0) returns true, the step after it is
    /// returned instead, which is null if m_nextStepId has no match; otherwise the start step
    /// itself is returned.
    /// </summary>
    public LocalDataProto.KKTutorialStep GetFirstStep(LocalDataProto.KKTutorialInfo info)
    {
        LocalDataProto.KKTutorialStep step = this.GetStep(info.m_startStepId);
        if (step.m_actionScene > 0)
        {
            bool isSpecialScene = KKSceneDataMgr.SharedInstance().CheckAreaType(0);
            LocalDataProto.KKTutorialStep temp = null;
            if (step.m_actionScene == 1 && isSpecialScene == true)
            {
                temp = this.GetStep(step.m_nextStepId);
                return temp;
            }
        }

        return step;
    }

    /// <summary>
    /// True only for one fixed guide id; a null info gives false.
    /// </summary>
    public bool CheckIfCanDoNextGuideWhenFinished(LocalDataProto.KKTutorialInfo info)
    {
        if (info != null && info.m_id == 800100011)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True as soon as CST_FINAL_FORCE_GUIDE is in the finished list, whatever else is missing.
    /// </summary>
    public bool IsAllForceGuideFinished()
    {
        for (int i = 0; i < m_finishedTrlIdList.Count; i++)
        {
            //最后一个强制引导引导完成，后续可以随便点击任何按钮
            if (m_finishedTrlIdList[i] == KKTutorialDataMgr.CST_FINAL_FORCE_GUIDE)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Same test as IsAllForceGuideFinished but against a different fixed guide id.
    /// </summary>
    public bool IsAllGuideFinished()
    {
        for (int i = 0; i < m_finishedTrlIdList.Count; i++)
        {
            //最后一个引导
            if (m_finishedTrlIdList[i] == 800100034)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Static and null-tolerant, so it can be called without an instance or a loaded record.
    /// </summary>
    public static bool IsFinalForceGuide(LocalDataProto.KKTutorialInfo info)
    {
        if (info != null && info.m_id == KKTutorialDataMgr.CST_FINAL_FORCE_GUIDE)
        {
            return true;
        }
        return false;
    }
}
