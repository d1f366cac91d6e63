/*
 * An NGUI row behaviour that binds one TaskData record to its KKTaskModel config and to widgets,
 * and decides what the action button does. InitWith stores the record, looks up the model by
 * taskId, tags the button's red point and calls the virtual ResetView; subclasses override
 * ResetView and the empty OnBtnClick_* hooks to fill the row and act. OnBtnClick routes by state
 * and, for running tasks, by whether progress has reached target. The static helpers judge
 * completion and red-point need from TaskData alone, so they work without a row instance.
 */
using System;
using UnityEngine;
using protocol;

public class KKTaskItem : MonoBehaviour
{

    public const int taskQuality_normal = 0;
    public const int taskQuality_qintong = 1;
    public const int taskQuality_baiyin = 2;
    public const int taskQuality_huanjin = 3;
    public const int taskQuality_baijin = 4;
    public const int taskQuality_zuansi = 5;

    /// <summary>
    /// Compared against TaskData.state by OnBtnClick, ChangeContext and CheckRedPoint.
    /// </summary>
    public const int taskState_run = 0;
    public const int taskState_complete = 1;
    public const int taskState_lock = 2;
    public const int taskState_reward = 3;      // 完成并且领取了

    /// <summary>
    /// Compared against TaskData.type; in value order, main is 1, task is 2, achievement is 3 and
    /// reward is 4.
    /// </summary>
    public const int taskType_task = 2;
    public const int taskType_ach = 3;
    public const int taskType_main = 1;
    public const int taskType_reward = 4;       // 宝箱在此

    // 任务类型（与 TaskData.type 一致）
    public static class KKTaskType
    {
        /// <summary>
        /// Aliases of the taskType_* constants, so both names give the same values.
        /// </summary>
        public const int MainTask = taskType_main;
        public const int EverydayTask = taskType_task;
        public const int AchievementsTask = taskType_ach;
        public const int RewardTask = taskType_reward;
    }

    //------------------------------------------

    protected protocol.TaskData m_data;
    /// <summary>
    /// m_data and m_model stay null until InitWith. m_model also stays null when the manager
    /// returns null for the taskId, and then ResetView returns false and OnBtnClick does nothing.
    /// </summary>
    protected KKTaskModel m_model;

    public UISprite m_itemIcon;
    public UILabel m_taskTitle;
    public UILabel m_taskText;
    public UISlider m_taskProgress;
    public UIButton m_taskBtn;
    public UIButton m_selfBtn;
    public GameObject m_okSprite;
    public UIGrid m_rewardItemNode;

    /// <summary>
    /// Looked up once in Awake from m_taskProgress's child labels.
    /// </summary>
    protected UILabel progressLabel;

    //------------------------------------------

    public protocol.TaskData data
    {
        get
        {
            return m_data;
        }
    }

    public KKTaskModel model
    {
        get
        {
            return m_model;
        }
    }

    public KKTaskListView taskList
    {
        get
        {
            // Looks only at the direct parent; returns null when the row has no parent or the
            // parent has no KKTaskListView.
            if (transform.parent == null)
            {
                return null;
            }

            KKTaskListView table = transform.parent.gameObject.GetComponent<KKTaskListView>();
            return table;
        }
    }

    protected virtual void Awake()
    {
        // m_taskProgress and m_taskBtn must be assigned, since both are used without a null check;
        // m_selfBtn is optional.
        progressLabel = m_taskProgress.GetComponentInChildren<UILabel>();

        if (m_selfBtn != null)
        {
            UIEventListener.Get(m_selfBtn.gameObject).onClick = OnClick;
        }
        UIEventListener.Get(m_taskBtn.gameObject).onClick = OnBtnClick;
    }

    void Update()
    {

    }

    public virtual void Start()
    {

    }

    public virtual void OnClick(GameObject obj)
    {
        
    }

    public virtual void OnBtnClick(GameObject obj)
    {
        // Clicks are ignored before InitWith, or when the model lookup gave null.
        if (data == null || model == null)
        {
            return;
        }
        int state = m_data.state;
        // Only the running state acts. Complete and reward break without doing anything, and lock
        // or any other value matches no case.
        switch (state)
        {
            // 进行中
            case taskState_run:
                {
                    // 完成任务
                    bool c = CheckTaskComponent(m_data);
                    // A running task whose progress has reached its target goes to the claim hook,
                    // otherwise to the jump hook; for example, progress 4 of target 5 calls
                    // OnBtnClick_Running.
                    if (c)
                    {
                        // 向服务器发送领取奖励的请求
                        OnBtnClick_DoComponent(obj);
                    }
                    // 未完成
                    else
                    {
                        // 跳转...
                        OnBtnClick_Running(obj);
                    }

                    break;
                }
            // 已完成，但未领取奖励
            case taskState_complete:
                {
                    break;
                }
            // 已领取
            case taskState_reward:
                {
                    break;
                }
        }
    }

    /// <summary>
    /// 完成了目标，准备做领取
    /// </summary>
    /// <param name="obj"></param>
    protected virtual void OnBtnClick_DoComponent(GameObject obj)
    {
        
    }

    /// <summary>
    /// 只是一些跳转
    /// </summary>
    /// <param name="obj"></param>
    protected virtual void OnBtnClick_Running(GameObject obj)
    {
    }

    /// <summary>
    /// 执行任务跳转
    /// </summary>
    protected virtual void OnJump()
    {
        // The task controller is closed only when DoJump returns true; otherwise the window stays
        // open.
        bool up = KKTaskJump.DoJump(data);
        if (up)
        {
            TorvoNia.Singleton<KKTaskController>.GetInstance().Close();
        }
    }

    // ------------------------------------------------------

    public bool InitWith(TaskData data)
    {
        if (data == null)
        {
            return false;
        }
        
        m_data = data;
        // The config is keyed by taskId, not by the record id.
        m_model = KKModelManager<KKTaskModel, KKTaskModelManager>.GetInstance().Get(data.taskId);

        if (m_taskBtn != null)
        {
            // The red point id comes from the record id; for example, id 12 gives "taskItem_12".
            string redPid = string.Format("taskItem_{0:d}", m_data.id);

            KKRedPoint redP = m_taskBtn.GetComponent<KKRedPoint>();
            if (redP != null)
            {
                redP.setRedId(redPid);
            }
        }

        // InitWith returns what ResetView returns: false when the model is missing, or whatever a
        // subclass override gives.
        return ResetView();
    }

    public virtual bool ResetView()
    {
        if (m_data == null || m_model == null)
        {
            return false;
        }

        return true;
    }

    protected void ChangeContext()
    {
        // Sets m_taskText by the model's questType. Types 1 and 2 pick a format by conditionType,
        // 3 shows progress and fills the slider, and 4 shows the quest name. A questType or
        // conditionType that is not listed leaves the text unchanged.
        bool com = CheckTaskComponent(data);
        switch (m_model.questType)
        {
            // 1：每日，2：成就
            case 1:
            case 2:
                switch (m_model.conditionType)
                {
                    //***每日任务类型***(满足类型1、3、5、6、7、8、9、10、19、20、21、26、28、34、35、36、43、44),该类型用于每日任务
                    case "QuestType_01":        //进行N次探险、
                    case "QuestType_03":        //获得N点体力、
                    case "QuestType_05":        //打败怪物N次、
                    case "QuestType_06":        //竞技场参加N场比赛、
                    case "QuestType_07":        //竞技场获得N次胜利、
                    case "QuestType_08":        //竞技场获得N次连胜、
                    case "QuestType_09":        //抢夺N次、
                    case "QuestType_10":        //卡牌达到N张、
                    case "QuestType_19":        //复活沉睡的魔王N次、
                    case "QuestType_20":        //击败星之宫M功防习得N次、
                    case "QuestType_21":        //击败魔王的N个梦魇守护、
                    case "QuestType_26":        //神话副本中获得N件装备、
                    case "QuestType_28":        //打破副本纪录N次、
                    case "QuestType_34":        //个人77boss挑战N次、
                    case "QuestType_35":        //70级打败龙堡的N个敌人，打通N关龙廊的任务
                    case "QuestType_36":        //某等级卡牌达到N张
                    case "QuestType_43":        // 获得N点奖杯
                    case "QuestType_44":        // 神秘龙蛋连续点击摇晃
                    //***成就类型***（满足类型2、11、13、14、16、17、22、37、38、39、40、41、42、50、51、52）该类型用于成就
                    case "QuestType_11":        //通过N层塔、
                    case "QuestType_13":        //卡牌强化至N级、
                    case "QuestType_14":        //卡牌进化至N个、
                    case "QuestType_16":        //卡牌总共达到N级、
                    case "QuestType_17":        //累计竞技之王N次、
                    case "QuestType_22":        //通过X龙堡副本至N级、
                    case "QuestType_37":        //挑战77boss的个人伤害超过N、
                    case "QuestType_38":        //一次龙堡比赛中挑战龙堡成功N次、
                    case "QuestType_39":        //一次龙堡比赛中挑战龙堡失败N次、
                    case "QuestType_40":        //一次龙堡比赛中挑战圣杯成功N次、
                    case "QuestType_41":        //一次龙堡比赛中挑战圣杯失败N次、
                    case "QuestType_42":        //连续M次挑战龙堡成功后，再连续M次挑战圣杯成功，其中M等于N的任务类型、
                    case "QuestType_50":        //尊者掠夺奖杯达到N个
                    case "QuestType_51":        //徽章蜡烛灌到一级、
                    case "QuestType_52":        //尊者擂台之王N次
                        // 是否完成 
                        string k = String.Format(" ({0} / {1})", m_data.progress, m_model.conditionArgsNum);
                        // Completion wins over lock, so a locked task whose progress already meets
                        // its target still shows TXT_FINISH. The counter uses the model's
                        // conditionArgsNum, not TaskData.target; for example, progress 3 with
                        // conditionArgsNum 10 gives " (3 / 10)".
                        if (com)
                            this.m_taskText.text = m_model.questDescription + k + Localization.Get("TXT_FINISH");
                        else if (data.state == taskState_lock)
                            this.m_taskText.text = m_model.questDescription + k + Localization.Get("TXT_NOT_CONDITION");
                        else
                            this.m_taskText.text = m_model.questDescription + k;
                        break;
                    // Same finish and lock suffixes as above, but without a progress counter.
                    case "QuestType_02":        //70级后进入北极圈，开启第一个任务、
                        if (com)
                            this.m_taskText.text = m_model.questDescription + Localization.Get("TXT_FINISH");
                        else if (data.state == taskState_lock)
                            this.m_taskText.text = m_model.questDescription + Localization.Get("TXT_NOT_CONDITION");
                        else
                            this.m_taskText.text = m_model.questDescription;
                        break;
                }
                break;
            // 3：主线
            case 3:
                // 是否完成 
                string l = String.Format(" ({0} / {1})", m_data.progress, m_model.conditionArgsNum);
                this.m_taskText.text = m_model.questDescription + l;

                int curNum = m_data.progress;
                int tarNum = data.target;
                // Progress is clamped to target before dividing, so the slider never goes past 1,
                // and a target of zero gives 0 instead of a division by zero. For example, 7 of 5
                // gives 1.0 and 2 of 5 gives 0.4.
                curNum = Mathf.Min(curNum, tarNum);
                float num = (tarNum > 0) ? ((float)curNum / (float)tarNum) : 0f;
                m_taskProgress.value = num;
                break;
            // 4：称号
            case 4:
                // Title quests show questName instead of the description and have no lock text.
                if (com)
                    this.m_taskText.text = m_model.questName + Localization.Get("TXT_FINISH"); 
                else 
                    this.m_taskText.text = m_model.questName;
                break;
        }
    }

    #region static others logic

    /// <summary>
    /// 检查任务是否完成
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public static bool CheckTaskComponent(TaskData data)
    {
        if (data == null)
        {
            return false;
        }

        // 简单任务
        // 目前的类型，都是做目标的数量
        int target = data.target;
        int progress = data.progress;
        // Completion is only progress >= target, so a target of 0 or less counts as complete at
        // once; for example, 5 of 5 gives true.
        if (progress >= target)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 判断是否是当前的任务
    /// </summary>
    /// <param name="taskId"></param>
    /// <returns></returns>
    public static bool CheckIsInCurrentTask(int taskId)
    {
        // Returns false when the city task window or its MainTask is missing; otherwise compares
        // the main task's taskId, not its id.
        if (KKCityTaskWindow.getInstance() == null || KKCityTaskWindow.getInstance().MainTask == null)
        {
            return false;
        }
        return (KKCityTaskWindow.getInstance().MainTask.data.taskId == taskId);
    }

    /// <summary>
    /// 检查红点
    /// </summary>
    /// <param name="data"></param>
    public static bool CheckRedPoint(TaskData data)
    {
        if (data == null)
        {
            return false;
        }
        bool com = CheckTaskComponent(data);
        if (!com)
        {
            return false;
        }
        // True only for a task that is complete by count and still in the run state. For example,
        // 5/5 with state 0 gives true, while 5/5 with state 3 gives false.
        bool down = (data.state == taskState_run);
        return down;
    }

    #endregion
}
