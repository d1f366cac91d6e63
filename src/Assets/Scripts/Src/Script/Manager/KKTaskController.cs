/*
 * Keeps the player's task list in step with the server and drives the task window, its red points
 * and the hand-in flow. Responses for protocols 8001 to 8009 are routed to handler methods that
 * merge tasks into the store and record the counters. Each handler then refreshes red points and
 * pushes sorted, filtered lists into the window. Handing in a normal task runs in order:
 * CompleteTask stores the model and the player level, and the server reply starts the optional
 * pre-dialog. Then comes the reward window, then a level-up check, and then the post-dialog.
 * Reward-task finishes instead use drop info that the caller stores before sending the request.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LocalDataProto;

/// <summary>
/// 任务面板
/// </summary>
public class KKTaskController : KKController<KKTaskWindow, KKTaskController>
{
    /// <summary>
    /// Rebuilt from scratch on every task list response and holds only the reward tasks in that
    /// response. It is the payload broadcast on the reward-task update message.
    /// </summary>
    private List<protocol.TaskData> m_RewardTaskDataList = new List<protocol.TaskData>();
    /// <summary>
    /// Reward tasks keyed by server id. Unlike the list above, entries carry over between responses
    /// and are replaced by id. It is emptied only in ClearDatas, so the reward views read from
    /// here.
    /// </summary>
    private Dictionary<int, protocol.TaskData> m_RewardTaskDict = new Dictionary<int, protocol.TaskData>();

    #region delegate && field

    #region delegate && field 任务列表
    /// <summary>
    /// Store of every known task. Responses merge into it with AddOrReplace, and a full 8001 list
    /// clears it first.
    /// </summary>
    protected KKTaskList taskList;

    /// <summary>
    /// 每日任务自动刷新次数
    /// </summary>
    protected int taskCount;
    /// <summary>
    /// 每日任务领取宝箱纪录
    /// </summary>
    protected int taskIndex;

    /// <summary>
    /// 档案自动刷新次数
    /// </summary>
    protected int achCount;
    /// <summary>
    /// 档案领取宝箱纪录
    /// </summary>
    protected int achIndex;
    #endregion

    /// <summary>
    /// Public flag returned by IsActiveTaskPanel; this class only reads it.
    /// </summary>
    public bool m_isActive;
    /// <summary>
    /// Ids sent with the last CompleteTask call. FinishShowReward removes those cards after the
    /// reward window closes. It is replaced only when a non-empty list is passed.
    /// </summary>
    private List<long> m_UsingIds;

    /// <summary>
    /// Player level captured when a hand-in is sent. FinishShowReward compares against it to decide
    /// whether to open the upgrade window.
    /// </summary>
    private int m_LastLv;
    /// <summary>
    /// Model of the task last sent through CompleteTask. The dialog ids and the drop id read in the
    /// hand-in flow all come from it.
    /// </summary>
    private KKTaskModel m_currentModel;
    /// <summary>
    /// Drop info the caller gives before a finish or quick-finish request. OnGetRewardAward shows
    /// it when the reply arrives, because the reply itself is not used for items.
    /// </summary>
    private LocalDataProto.KKLocalItemDrop m_TaskDropList;
    #endregion
    
    #region constructor && destructor

    /// <summary>
    /// Runs once, on creation. Protocols 8001 and 8003 share OnTaskUpdate, which tells them apart
    /// by msgType. Protocols 8007 and 8009 share OnGetRewardAward.
    /// </summary>
    public KKTaskController()
    {
        taskList = new KKTaskList();

        // Subscribes the inherited NetworkProc to the shared network command message. The AddEvent
        // calls then bind each protocol id to its handler.
        Messenger.AddListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
        processor.AddEvent<protocol.GetTaskListSC>((int)KKNetworkProtocol.ProtocolId.E_GET_TASKLIST_8001, OnTaskUpdate);
        processor.AddEvent<protocol.GetTaskListSC>((int)KKNetworkProtocol.ProtocolId.E_UPDATE_TASKLIST_8003, OnTaskUpdate);
        processor.AddEvent<protocol.GetTaskTotalAwardSC>((int)KKNetworkProtocol.ProtocolId.E_GET_AWARD_TOTLALTASK_8004, OnGetTaskAward);
        processor.AddEvent<protocol.GetAchTotalAwardSC>((int)KKNetworkProtocol.ProtocolId.E_GET_AWARD_TOTLALACH_8005, OnGetAchAward);
        processor.AddEvent<protocol.CompleteTaskSC>((int)KKNetworkProtocol.ProtocolId.E_SUBMIT_TASK_8002, OnCompleteTesk);
        processor.AddEvent<protocol.CompleteOptionalTaskSC>((int)KKNetworkProtocol.ProtocolId.E_FINISH_REWARD_TASK_8007, OnGetRewardAward);
        processor.AddEvent<protocol.CompleteOptionalTaskSC>((int)KKNetworkProtocol.ProtocolId.E_QUICK_FINISH_TASK_8009, OnGetRewardAward);

        // Each tab key is registered under the task icon key with false, so all four tabs start
        // without a red point.
        KKRedPoint.Register(KKRedPoint.RedKey.taskMainBtn, KKRedPoint.RedKey.taskIcon, false);
        KKRedPoint.Register(KKRedPoint.RedKey.taskDayBtn, KKRedPoint.RedKey.taskIcon, false);
        KKRedPoint.Register(KKRedPoint.RedKey.taskAchBtn, KKRedPoint.RedKey.taskIcon, false);
        KKRedPoint.Register(KKRedPoint.RedKey.taskRewardBtn, KKRedPoint.RedKey.taskIcon, false);
    }

    #endregion

    #region public

    /// <summary>
    /// Model set by the most recent CompleteTask call, or null if the task id had no model.
    /// </summary>
    public KKTaskModel CurrentModel
    {
        get { return m_currentModel; }
    }

    public List<protocol.TaskData> rewardTaskDataList { get { return m_RewardTaskDataList; } }

    /// <summary>
    /// 玩家完成的奖励任务数
    /// </summary>
    public int rewardTaskDoneCount { get; private set; }

    /// <summary>
    /// Taken from optionalRefreshCount on each task list response.
    /// </summary>
    public int refreshCount { get; private set; }

    /// <summary>
    /// Only drops the data; the window, if open, keeps what it shows until the next ResetView.
    /// </summary>
    public override bool Reset()
    {
        ClearDatas();

        return true;
    }
    /// <summary>
    /// 清除数据
    /// </summary>
    protected void ClearDatas()
    {
        // Must run before taskList.ClearAll because ClearRedPoint walks taskList to build each
        // task's key. After clearing, those keys could no longer be unregistered. The counters and
        // m_RewardTaskDataList are not touched here.
        ClearRedPoint();
        taskList.ClearAll();
        m_RewardTaskDict.Clear();
    }
    #region view interface

    public override bool Open()
    {
      // Builds the window first, because ResetView returns false while _view is null.
      InitView();
      ResetView();
      return true;
    }

    protected void InitView()
    {
        // If CreateWindow refuses the window, the new instance is destroyed and _view is left
        // unchanged.
        GameObject shopObj = UnityEngine.Object.Instantiate(Resources.Load("Windows/TaskWindow")) as GameObject;
        if (!KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_TASK, shopObj))
        {
            UnityEngine.Object.Destroy(shopObj);
            return;
        }

        _view = shopObj.GetComponent<KKTaskWindow>();
    }

    // override
    public override bool Close()
    {
        // Clears _view before closing the window, so later ResetView calls from network handlers
        // return early instead of touching the closed window.
        if (view != null)
        {
            _view = null;
            KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_TASK);
        }
        return true;
    }

    #endregion

    /// <summary>
    /// 是否打开任务界面 true代表是
    /// </summary>
    public bool IsActiveTaskPanel(){
        return m_isActive;
    }

    #region private

    public override bool ResetView()
    {
        // Full refresh: rebuilds all four lists and both detail panels.
        return ResetView(true, true, true, true);
    }

    /// <summary>
    /// Each flag rebuilds only that list. The reward and main detail panels below are refreshed on
    /// every call. Returns false and does nothing when no window is open.
    /// </summary>
    public bool ResetView(bool mainTaskChange, bool dayTaskChange, bool achTaskChange, bool rewardTaskChange)
    {
        if (view == null) { return false; }

        // The box panels get the current counters before the lists are filled.
        view.m_taskPanel.InitView(taskCount, taskIndex);
        view.m_achPanel.InitView(achCount, achIndex);

        // 排序
        Comparison<protocol.TaskData> sorter = (x, y) =>
          {
              if (x.state != y.state)
              {
                  // Rank lookup indexed by state: state 0 maps to 1, state 2 to 2 and state 1 to
                  // 3. Ascending order therefore gives state 0 first, then 2, then 1.
                  int[] tStates = { 1, 3, 2, };
                  int a = tStates[x.state];
                  int b = tStates[y.state];
                  return TorvoNia.ListUtils.compare(a, b);
              }
              else if (x.state == 0)
              {
                  // Within state 0, the task with more progress comes first, since b and a are
                  // swapped. For example, 3/4 = 0.75 sorts before 1/5 = 0.2.
                  float a = (float)x.progress / (float)x.target;
                  float b = (float)y.progress / (float)y.target;

                  return TorvoNia.ListUtils.compare(b, a);
              }

              // All other same-state pairs order by descending id.
              if (x.id == y.id)
              {
                  return 0;
              }
              else
              {
                  return x.id > y.id ? -1 : 1; // 后接受的在前面
              }
          };
        List<protocol.TaskData> list = null;
        if (mainTaskChange)
        {
            // Main tasks in state 1 are left out, the same filter getCurrentMainTesk uses.
            list = taskList.FindAll((data) => {

                if (data.type != KKTaskItem.KKTaskType.MainTask)
                {
                    return false;
                }
                if (data.state == 1)
                {
                    return false;
                }

                return true;
            } );
            list.Sort(sorter);
            view.m_mainTaskList.ResetItemList(list.ToArray());
        }
        if(dayTaskChange)
        {
            list = taskList.FindAllOfType(KKTaskItem.KKTaskType.EverydayTask);
            list.Sort(sorter);
            view.m_taskList.ResetItemList(list.ToArray());
        }
        if(achTaskChange)
        {
            list = taskList.FindAllOfType(KKTaskItem.KKTaskType.AchievementsTask);
            list.Sort(sorter);
            view.m_achList.ResetItemList(list.ToArray());
        }

        // At 10 or more completed reward tasks, the reward list is emptied and the remind panel
        // later shows its finished layout. CanAcceptRewardTask uses the same limit.
        bool isFinish = rewardTaskDoneCount >= 10;
        if(rewardTaskChange)
        {
            // Only dictionary entries not in state 1 or 2 are listed. The remind panel is hidden
            // whenever this branch runs, even if the filtered list ends up empty.
            if (m_RewardTaskDict != null && m_RewardTaskDict.Count > 0&& !isFinish)
            { 
                list = GetAllRewardTask();
                List<protocol.TaskData> newList = new List<protocol.TaskData>();
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].state == 2 || list[i].state == 1) continue;
                    newList.Add(list[i]);
                }
                view.m_rewardList.ResetItemList(newList.ToArray());
                Transform remind = view.m_rewardList.transform.FindChild("RemindPanel");
                if (remind != null)
                {
                    remind.gameObject.SetActive(false);
                }
            }
            else
            {
                 view.m_rewardList.ResetItemList(new protocol.TaskData[0]);
            }
        }

        // With nothing shown in the reward detail, the first list item is shown. If there is none,
        // or it cannot be shown, the remind panel is set up instead.
        if (view.m_rewardPanel.isEmpty)
        {
            KKRewardTaskPanelItem taskItem = view.m_rewardList.GetTaskItem<KKRewardTaskPanelItem>(0);
            bool retappear = view.m_rewardPanel.ShowTastInfo(taskItem);
            if (!retappear || taskItem == null)
            {
                SetRewardTaskState(isFinish);
            }
        }
        else
        {
            // Keeps the displayed reward task only while its id is still in the dictionary in
            // state 0. Otherwise the detail is cleared and the remind panel appears.
            int id = view.m_rewardPanel.showData.id;
            protocol.TaskData data = GetRewardTaskForId(id);
            if (data != null && data.state == 0)
            {
                view.m_rewardPanel.ShowTastInfo(data, null);
            }
            else
            {
                view.m_rewardPanel.ShowTastInfo((KKTaskItem)null);
                SetRewardTaskState(isFinish);
            }
        }

        // Same idea for the main task detail: show the first list item when empty, otherwise fetch
        // the shown id again so its progress is current.
        if (view.m_mainTaskPanel.isEmpty)
        {
            KKMainTaskItem mainTaskItem = view.m_mainTaskList.GetTaskItem<KKMainTaskItem>(0);
            view.m_mainTaskPanel.ShowTastInfo(mainTaskItem);
        }
        else
        {
            int id = view.m_mainTaskPanel.showData.id;
            protocol.TaskData data = taskList.FindOfId(id);
            view.m_mainTaskPanel.ShowTastInfo(data, null);
        }

        return true;
    }

    /// <summary>
    /// 当完成森林任务时 没有任务可领时候的状态
    /// </summary>
    /// <param name="isFinish"></param>
    private void SetRewardTaskState(bool isFinish)
    {
        // Skips everything if the list has no RemindPanel child. Otherwise the panel is shown, and
        // isFinish picks between the go button with background and the finished sprite.
        Transform remind = view.m_rewardList.transform.FindChild("RemindPanel");
        if (remind != null)
        {
            remind.gameObject.SetActive(true);
            GameObject goBtn = remind.transform.Find("GoBtn").gameObject;
            goBtn.SetActive(!isFinish);
            if (!isFinish)
            {
                remind.transform.Find("NullFight").gameObject.SetActive(false);
                remind.transform.Find("BgSprite").gameObject.SetActive(true);
                // The click handler is attached only in the not-finished layout, because the
                // button is hidden otherwise.
                UIEventListener.Get(goBtn).onClick = OnClickGoBtn;
            }
            else
            {
                remind.transform.Find("NullFight").gameObject.SetActive(true);
                remind.transform.Find("BgSprite").gameObject.SetActive(false);
            }
        }
    }

    private void OnClickGoBtn(GameObject go)
    {
        // Closes the task window after starting the NPC search.
        KKSceneDataMgr.SeekNpc(119900005);
        Close();
    }

    #endregion

    #region task info

    /// <summary>
    /// 查询指定任务是否完成
    /// </summary>
    public bool isCompleted(int taskId)
    {
        // Looks up by taskId (config id), not by server id. Only state 1 counts as completed, and
        // an unknown task gives false.
        var data = taskList.FindOfTaskId(taskId);
        if(data == null)
        {
            return false;
        }

        if(data.state == 1)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 是否包含了该任务
    /// </summary>
    public bool IsContainsTask(int taskType)
    {
        // Uses the store's own type filter.
        return taskList.FindAllOfType(taskType).Count > 0;
    }

    /// <summary>
    /// 知道指定类型的任务
    /// </summary>
    public List<protocol.TaskData> GetTaskDataForType(int taskType)
    {
        // Index scan over the store, returning a new list the caller may change.
        List<protocol.TaskData> list = new List<protocol.TaskData>();
        for (int i = 0; i < taskList.count; i++)
        {
            if (taskList[i].type != taskType) { continue; }

            list.Add(taskList[i]);
        }

        return list;
    }

    public protocol.TaskData getCurrentMainTesk()
    {
        // First main task, in store order, that is not in state 1. The store is sorted after every
        // task list response. Returns null when none is left.
        protocol.TaskData task = taskList.FindOne((data) =>
            {
                if (data.type != KKTaskItem.KKTaskType.MainTask)
                {
                    return false;
                }

                if(data.state == 1)
                {
                    return false;
                }

                return true;
            } );

        return task;
    }

    #endregion

    #region red_point
    private static void ResetTaskRedPoint(protocol.TaskData taskData)
    {
        // Adds a per-task red point under the tab for the task's type. Types other than the four
        // listed are ignored.
        if(taskData == null){ return; }

        bool canComplete = KKTaskItem.CheckRedPoint(taskData);

        // Key is built from the server id, for example "taskItem_42" for id 42. CleanTaskRedPoint
        // must build the same string to unregister it.
        string taskKey = string.Format("taskItem_{0:d}", taskData.id);
        if(taskData.type == KKTaskItem.KKTaskType.MainTask)
        {
            KKRedPoint.Register(taskKey, KKRedPoint.RedKey.taskMainBtn, canComplete);
        }
        else if(taskData.type == KKTaskItem.KKTaskType.EverydayTask)
        {
            KKRedPoint.Register(taskKey, KKRedPoint.RedKey.taskDayBtn, canComplete);
        }
        else if (taskData.type == KKTaskItem.KKTaskType.AchievementsTask)
        {
            KKRedPoint.Register(taskKey, KKRedPoint.RedKey.taskAchBtn, canComplete);
        }
        else if (taskData.type == KKTaskItem.KKTaskType.RewardTask)
        {
            KKRedPoint.Register(taskKey, KKRedPoint.RedKey.taskRewardBtn, canComplete);
        }
    }

    private static void CleanTaskRedPoint(protocol.TaskData taskData)
    {
        if (taskData == null) { return; }

        string taskKey = string.Format("taskItem_{0:d}", taskData.id);
        KKRedPoint.Unregister(taskKey);
    }

    /// <summary>
    /// 更新红点状态
    /// </summary>
    public void UpdataRedPoint()
    {
        // Re-registers every task's key with its current state. Then it recomputes the two
        // box-claim keys under the day and achievement tabs.
        int count = taskList != null ? taskList.count : 0;
        for (int i = 0; i < count; i++)
        {
            protocol.TaskData data = taskList[i];
            if (data == null) { continue; }

            ResetTaskRedPoint(data);
        }

        KKRedPoint.Register(KKRedPoint.RedKey.taskDayGet, KKRedPoint.RedKey.taskDayBtn, KKTaskPanel.CheckDayCanGet(taskCount));
        KKRedPoint.Register(KKRedPoint.RedKey.taskAchGet, KKRedPoint.RedKey.taskAchBtn, KKAchPanel.CheckAchCanGet(achCount, achIndex));
    }
    /// <summary>
    /// 清空红点
    /// </summary>
    public void ClearRedPoint()
    {
        // Removes only the per-task keys. The box-claim keys stay registered.
        int count = taskList != null ? taskList.count : 0;
        for (int i = 0; i < count; i++)
        {
            protocol.TaskData data = taskList[i];
            if (data == null) { continue; }

            CleanTaskRedPoint(data);
        }
    }
    #endregion

    #endregion

    #region delegate && function

    /// <summary>
    /// Ignores failed responses. Otherwise it merges the tasks, saves the counters and server time,
    /// refreshes red points and broadcasts any reward changes. It then rebuilds only the lists
    /// whose type appeared in this response.
    /// </summary>
    protected bool OnTaskUpdate(KKNetworkProtocol.KKProtocol.RspMsgCntx msgCtx, protocol.GetTaskListSC instance)
    {
        if (msgCtx.code != 0)
        {
            return false;
        }

        // Protocol 8001 carries the full list, so local data is cleared first. Protocol 8003 is
        // merged into what is already held.
        bool isFirst = (msgCtx.msgType == KKNetworkProtocol.ProtocolId.E_GET_TASKLIST_8001);
        if (isFirst)
        {
            ClearDatas();
        }

        // The current main task is captured before merging so the loop can tell whether this
        // response touched it.
        int roleTaskId = 0;
        protocol.TaskData roleTask = getCurrentMainTesk();
        roleTaskId = roleTask != null ? roleTask.id : 0;

        bool roleTaskChanged = false;
        bool mainTaskChange = false;
        bool dayTaskChange = false;
        bool achTaskChange = false;
        bool rewardTaskChange = false;

        // Cleared on every response, so after an 8003 update that has no reward tasks the
        // broadcast list is empty. The broadcast itself is skipped in that case.
        m_RewardTaskDataList.Clear();

        // This local shadows the field. The store is reached as this.taskList inside the loop.
        List<protocol.TaskData> taskList = instance.taskList;
        for (int i = 0, imax = taskList.Count; i < imax; i++)
        {
            protocol.TaskData task = taskList[i];

            bool change = this.taskList.AddOrReplace(task);
            switch (task.type)
            {
                case KKTaskItem.KKTaskType.EverydayTask:
                    dayTaskChange = true;
                    break;
                case KKTaskItem.KKTaskType.MainTask:
                    mainTaskChange = true;
                    break;
                case KKTaskItem.KKTaskType.AchievementsTask:
                    achTaskChange = true;
                    break;
                case KKTaskItem.KKTaskType.RewardTask:  // 加入奖励任务记录
                    rewardTaskChange = true;
                    m_RewardTaskDataList.Add(task);

                    // Replaced by id, so a reward task sent again overwrites its older entry.
                    m_RewardTaskDict[task.id] = task;
                    break;
            }
            // Flags the response as touching the main task that was current before the merge.
            if (task.id == roleTaskId)    // 加入玩家主角的主线任务记录
            {
                roleTaskChanged = true;
            }
        }
        // These two values are used later by the reward-limit check at 10 and the refreshCount
        // property.
        rewardTaskDoneCount = instance.optionalCount;   // 玩家完成奖励任务数量
        refreshCount = instance.optionalRefreshCount;   // 玩家刷新任务次数
        
        CheckRedPoint();
        // The main task is looked up again after the merge. If the old one reached state 1, the
        // city panel receives the next one, or null.
        if(roleTaskChanged)
        {
            roleTask = getCurrentMainTesk();

            if (KKCityTaskWindow.getInstance() != null)
            {
                KKCityTaskWindow.getInstance().ShowCityTaskPanel(roleTask);
            }
        }

        // Sorted after merging so getCurrentMainTesk and the index loops see the store's ordering.
        this.taskList.Sort();
        taskCount = instance.taskCount;
        taskIndex = instance.taskIndex;
        achCount = instance.achCount;
        achIndex = instance.achIndex;

        // 服务器时间
        long servertime = instance.serverTime;
        // Every task list response also resets the client's server time.
        KKServerTime.getInstance().SetServerTime(servertime);

        UpdataRedPoint();

        // 森林任务更新就广播出去
		if (rewardTaskChange)
			Messenger.Broadcast<List<protocol.TaskData>>(KKMacro.CST_UPDATE_REWARD_TASK, m_RewardTaskDataList);
                
        // Runs after the counters and red points are updated, so the panels show this response's
        // values.
        ResetView(mainTaskChange, dayTaskChange, achTaskChange, rewardTaskChange);
        return true;
    }

    /// <summary>
    /// 更新普通任务-每日任务-和档案任务红点
    /// </summary>
    public void CheckRedPoint()
    {
        // One combined flag: any day, achievement or reward task in state 0 that
        // CheckTaskComponent accepts, or either claimable box. It is broadcast as a single bool on
        // the task red-point message.
        bool isCanComplete = false;

        List<protocol.TaskData> dayTask = taskList.FindAllOfType(KKTaskItem.KKTaskType.EverydayTask);
        List<protocol.TaskData> achTask = taskList.FindAllOfType(KKTaskItem.KKTaskType.AchievementsTask);

        if (dayTask != null && dayTask.Count != 0)
        {
            for (int i = 0; i < dayTask.Count; i++)
            {
                if (KKTaskItem.CheckTaskComponent(dayTask[i]) && dayTask[i].state == 0)
                {
                    isCanComplete = true;
                }
            }
        }

        if (achTask != null && achTask.Count != 0)
        {
            for (int i = 0; i < achTask.Count; i++)
            {
                if (KKTaskItem.CheckTaskComponent(achTask[i]) && achTask[i].state == 0)
                {
                    isCanComplete = true;
                }
            }
        }

        foreach (var v in m_RewardTaskDict)
        {
            if (KKTaskItem.CheckTaskComponent(v.Value) && v.Value.state == 0)
            {
                isCanComplete = true;
            }
        }

        if (KKTaskPanel.CheckDayCanGet(taskCount))
        {
            isCanComplete = true;
        }

        if (KKAchPanel.CheckAchCanGet(achCount, achIndex))
        {
            isCanComplete = true;
        }

        Messenger.Broadcast<bool>(KKMacro.CST_UPDATE_TASK_RED_POINT, isCanComplete);
    }

    /// <summary>
    /// Box claim reply. It stores the new count, refreshes the whole view and shows the tip. It
    /// also recomputes the day box key and the combined flag.
    /// </summary>
    protected bool OnGetTaskAward(KKNetworkProtocol.KKProtocol.RspMsgCntx msgCtx, protocol.GetTaskTotalAwardSC instance)
    {
        if(msgCtx.code != 0)
        {
            return false;
        }

        taskCount = instance.taskCount;
        ResetView();
        KKPopupWindow.ShowPopupWindow(Localization.Get("TASK_TIP_01"));

        // 刷新按钮红点
        KKRedPoint.Register(KKRedPoint.RedKey.taskDayGet, KKRedPoint.RedKey.taskDayBtn, KKTaskPanel.CheckDayCanGet(taskCount));

        CheckRedPoint();

        return true;
    }

    /// <summary>
    /// Same as the day box, but the achievement box needs both the count and the index.
    /// </summary>
    protected bool OnGetAchAward(KKNetworkProtocol.KKProtocol.RspMsgCntx msgCtx, protocol.GetAchTotalAwardSC instance)
    {
        if (msgCtx.code != 0)
        {
            return false;
        }

        achCount = instance.achCount;
        achIndex = instance.achIndex;
        ResetView();
        KKPopupWindow.ShowPopupWindow(Localization.Get("TASK_TIP_02"));

        // 刷新按钮红点
        KKRedPoint.Register(KKRedPoint.RedKey.taskAchGet, KKRedPoint.RedKey.taskAchBtn, KKAchPanel.CheckAchCanGet(achCount, achIndex));

        CheckRedPoint();

        return true;
    }

    /// <summary>
    /// Shared by normal and quick finish. The lock screen is hidden on any successful reply. The
    /// reward window shows m_TaskDropList and is queued. Closing it calls FinishToNext so the next
    /// queued event can run. Returns false if no drop info was stored.
    /// </summary>
    protected bool OnGetRewardAward(KKNetworkProtocol.KKProtocol.RspMsgCntx msgCtx, protocol.CompleteOptionalTaskSC instance)
    {
        if(msgCtx.code != 0)
        {
            return false;
        }

        KKLockScreenWindow.Hide();

		if (m_TaskDropList == null)
		{
			return false;
		}
		
		// 添加到事件处理列表
		TorvoNia.Singleton<KKEventQueue>.GetInstance().Push(delegate()
		{
			KKTaskRewardWindow.Create(m_TaskDropList.m_dropInfoList, delegate()
			{
				TorvoNia.Singleton<KKEventQueue>.GetInstance().FinishToNext();
			});
			return true;
		});
        return true;
    }

    /// <summary>
    /// On failure, the player state returns to Normal so the player is not stuck in a waiting
    /// state. On success, the hand-in flow continues.
    /// </summary>
    protected bool OnCompleteTesk(KKNetworkProtocol.KKProtocol.RspMsgCntx msgCtx, protocol.CompleteTaskSC instance)
    {
        if (msgCtx.code != 0)
        {
            KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.Normal;
            return false;
        }
        FinishTaskItem();

        return true;
    }

    #endregion

    #region send event

    public void SendUpdataTaskList()
    {
        // Clears locally right away; the 8001 reply clears again before merging.
        ClearDatas();
        protocol.GetTaskListCS proto = new protocol.GetTaskListCS();
        HttpMgr.HttpCmdRequest<protocol.GetTaskListCS>(KKNetworkProtocol.ProtocolId.E_GET_TASKLIST_8001, proto);
    }

    /// <summary>
    /// 放弃一个任务 然后替换
    /// </summary>
    public void SendRenounceOrAcceptTask(int indenId = 0)
    {
        // The index defaults to 0 when the caller gives none.
        protocol.AcquireOptionalTaskCS  proto = new protocol.AcquireOptionalTaskCS();
        proto.index = indenId;
		HttpMgr.HttpCmdWaitingRequest<protocol.AcquireOptionalTaskCS>(KKNetworkProtocol.ProtocolId.E_RENOUNCE_REWARD_TASK_8006, proto);
    }

    /// <summary>
    /// 快速完成
    /// </summary>
    public void SendQuickFinishTask(LocalDataProto.KKLocalItemDrop dropInfo)
    {
        // Stored before sending because OnGetRewardAward reads it when the reply arrives.
        m_TaskDropList = dropInfo;
        protocol.FastFinishOptionalTaskCS proto = new protocol.FastFinishOptionalTaskCS();
        HttpMgr.HttpCmdWaitingRequest<protocol.FastFinishOptionalTaskCS>(KKNetworkProtocol.ProtocolId.E_QUICK_FINISH_TASK_8009, proto);
    }

    /// <summary>
    /// 完成任务
    /// </summary>
    public void CompleteRewardTask(LocalDataProto.KKLocalItemDrop dropInfo)
    {
        // Same pattern as quick finish, using protocol 8007.
        m_TaskDropList = dropInfo;
        protocol.CompleteOptionalTaskCS proto = new protocol.CompleteOptionalTaskCS();
		HttpMgr.HttpCmdWaitingRequest<protocol.CompleteOptionalTaskCS>(KKNetworkProtocol.ProtocolId.E_FINISH_REWARD_TASK_8007, proto);
    }

    public bool IsShowBackCityBtn()
    {
        // Visible only when a current main task exists and CheckTaskComponent accepts it.
        protocol.TaskData roleTask = getCurrentMainTesk();
        if (roleTask == null)
        {
            return false;
        }

        return KKTaskItem.CheckTaskComponent(roleTask);
    }

	public void CompleteTask(protocol.TaskData taskData, bool remove = true, List<long> _usingIds = null)
	{
        // Level is saved before the request so FinishShowReward can detect a level gained from
        // this hand-in.
        m_LastLv = KKPlayer.sharedInstance().GetLv();
        protocol.CompleteTaskCS proto = new protocol.CompleteTaskCS();
        // The request uses the server id, while the model is looked up below by taskId.
        proto.id = taskData.id;
        if(_usingIds != null && _usingIds.Count>0){
            // The ids are stored as well as copied into the request, so the cards can be removed
            // after the reward is shown.
            m_UsingIds = _usingIds;
            for(int i = 0; i<_usingIds.Count;i++){
                proto.usingIds.Add(_usingIds[i]);
            }
        }

        // m_currentModel is replaced on every call, even when the model lookup gives null.
        KKTaskModel taskModel = taskData != null ? KKModelManager<KKTaskModel, KKTaskModelManager>.GetInstance().Get(taskData.taskId) : null;
        m_currentModel = taskModel;
        
		HttpMgr.HttpCmdWaitingRequest<protocol.CompleteTaskCS>(KKNetworkProtocol.ProtocolId.E_SUBMIT_TASK_8002, proto);
        // Red points refresh right away from local data, before any reply.
        UpdataRedPoint();
	}

	private void FinishTaskItem()
	{
        // A questDialogBefore of 0 means no pre-dialog, so the reward is created at once.
        // Otherwise this method only opens the dialog and puts the player in the Dialog state.
        if(m_currentModel.questDialogBefore == 0)
        {
            CreateRewardPanel();
            return;
        }
        List<string> dialogEntity = KKStoryChatDataMgr.SharedInstance().GetDialogContent(m_currentModel.questDialogBefore);	
        KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.Dialog;
        KKTopDialog.Instance.ShowTopDialogPanel(dialogEntity, KKSceneDataMgr.currentInteraction.ShowPoint, null, true);
	}
    
    public void CreateRewardPanel()
    {
        // The lock screen is hidden even when the drop lookup below fails and no window follows.
        KKLockScreenWindow.Hide();
        int questDrop = m_currentModel.questDrop;
        KKLocalItemDrop dropList = KKItemDataMgr.SharedInstance().GetDropInfo(questDrop);
        if (dropList == null)
            return;
        
        // 添加到事件处理列表
        TorvoNia.Singleton<KKEventQueue>.GetInstance().Push(delegate()
        {
            KKTaskRewardWindow.Create(dropList.m_dropInfoList, delegate()
            {
                FinishShowReward();
            });
            return true;
        });
    }

    private void FinishShowReward()
    {
        // The queue is released first, so the next event can start while the rest of the flow
        // below runs.
        TorvoNia.Singleton<KKEventQueue>.GetInstance().FinishToNext();
		if(m_UsingIds!=null&& m_UsingIds.Count>0){
			for(int i = 0;i<m_UsingIds.Count;i++){
				KKCharacterDataMgr.SharedInstance().RemovePbCard(m_UsingIds[i]);
			}
		}

        int playerlv = KKPlayer.sharedInstance().GetLv();
        // Example: sent at level 9, now at level 10. The afterTaskDialog flag is set and the
        // upgrade window opens instead of the post-dialog. Otherwise AfterTaskDialog runs right
        // away.
        if (playerlv > m_LastLv)
        {
            KKSceneDataMgr.afterTaskDialog = true;
            KKUserAccountUpgradeWindow.Create();
        }
        else
        {
            AfterTaskDialog();
        }

        // npcId is reset to 0 on both paths.
        KKSceneDataMgr.npcId = 0;	
    }

    public void AfterTaskDialog()
    {
        // A questDialogAfter of 0 means no post-dialog. In that case the player returns to Normal
        // and the tutorial-finished message is broadcast. A post-dialog id with empty content
        // shows nothing and changes no state.
        if (m_currentModel.questDialogAfter != 0)
        {
            List<string> dialogEntityNext = KKStoryChatDataMgr.SharedInstance().GetDialogContent(m_currentModel.questDialogAfter);
            if (dialogEntityNext != null && dialogEntityNext.Count > 0)
            {
                KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.Dialog;
                KKTopDialog.Instance.ShowTopDialogPanel(dialogEntityNext, KKSceneDataMgr.currentInteraction.ShowPoint, null);
            }
        }
        else
        {
            // The fishing states are kept so finishing a task does not end fishing.
            if (KKSceneDataMgr.playerState != KKSceneDataMgr.PlayerState.FishingReady && KKSceneDataMgr.playerState != KKSceneDataMgr.PlayerState.IsFishing)
            {
                KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.Normal;
            }

            Messenger.Broadcast<KKTutorialInfo>(KKMacro.CST_FINISHED_TUTORIAL, null);
        }

        if (KKSceneDataMgr.afterTaskDialog)
        {
            // Cleared here, because setting it in FinishShowReward sent the flow through the
            // upgrade window.
            KKSceneDataMgr.afterTaskDialog = false;
        }
        KKSceneDataMgr.isAfterDialog = true;
    }

    public void GetTaskAward()
    {
        // The reply is handled by OnGetTaskAward.
        protocol.GetTaskTotalAwardCS proto = new protocol.GetTaskTotalAwardCS();
        HttpMgr.HttpCmdRequest<protocol.GetTaskTotalAwardCS>(KKNetworkProtocol.ProtocolId.E_GET_AWARD_TOTLALTASK_8004, proto);
    }

    public void GetAchAward()
    {
        // The reply is handled by OnGetAchAward.
        protocol.GetAchTotalAwardCS proto = new protocol.GetAchTotalAwardCS();
        HttpMgr.HttpCmdRequest<protocol.GetAchTotalAwardCS>(KKNetworkProtocol.ProtocolId.E_GET_AWARD_TOTLALACH_8005, proto);
    }

    public void TaskPathFinding(protocol.TaskData data)
    {
        // A null task does nothing. While fishing, a tip is shown instead of moving the player.
        if (data == null) return;

        // 钓鱼时不传送-滑动
        if (KKSceneDataMgr.playerState == KKSceneDataMgr.PlayerState.IsFishing)
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("FISHING_NOT_TRANSMIT"));
            return;
        }

        KKTaskModel taskModel = KKModelManager<KKTaskModel, KKTaskModelManager>.GetInstance().Get(data.taskId);

        // Only the Normal state, a raw state of 0, or FishingReady can start pathfinding. Any
        // other state ends the call silently.
        if (KKSceneDataMgr.playerState == KKSceneDataMgr.PlayerState.Normal || (int)KKSceneDataMgr.playerState == 0
            || KKSceneDataMgr.playerState == KKSceneDataMgr.PlayerState.FishingReady)
        {
			bool completed = KKTaskItem.CheckTaskComponent(data);
			int npcId = 0;
			// A completed task with completeNpc of 0 is handed in directly with no travel.
			// Otherwise the target is completeNpc.
			if (completed) // 完成-真正的寻路->判断完成是否有NPC
			{
				if (taskModel.completeNpc == 0)
				{
					CompleteTask(data);
					return;
				}
				npcId = taskModel.completeNpc;
			}
			else
			{
				// For an unfinished task, conditionArgs is tried as an NPC id. If no such NPC
				// exists, conditionArgs2 is treated as a scene id. A scene id of 0, or the current
				// scene, falls back to the task's tip text.
				LocalDataProto.KKLocalNpc npcInfo = KKSceneDataMgr.SharedInstance().GetNpcInfo(taskModel.conditionArgs);
				if (npcInfo == null)
				{
					int sceneId = taskModel.conditionArgs2;
					if (sceneId != 0 && sceneId != KKSceneDataMgr.SharedInstance().currentSceneId)
					{
						// IsShowTransmitTips chooses between asking first, with the target stored
						// for ShowTransmit, and moving straight to the scene.
						if (KKSceneDataMgr.SharedInstance().IsShowTransmitTips)
						{
							KKSceneDataMgr.targetSceneId = sceneId;
							KKSceneDataMgr.SharedInstance().ShowTransmit();
						}
						else
						{
							KKSceneDataMgr.TransmitToTargetForSceneId(sceneId, 0);
						}
					}
					else
					{
						string tips = KKStoryChatDataMgr.SharedInstance().GetContent(taskModel.questTips);
						KKPopupWindow.ShowPopupWindow(tips);
					}
					return;
				}
				npcId = taskModel.conditionArgs;
			}			

			// 寻路 or 物体(Collider)
			KKNpc npc = KKSceneMgr.Instance.GetNpc(npcId);
			if (npc != null)
			{
				KKPlayerControllerEntity player = KKSceneDataMgr.SharedInstance().Player;
				float distance = Vector3.Distance(npc.transform.position, player.gameObject.transform.position);
				// Within 1.5 units the NPC is triggered directly, with the interaction button
				// hidden. Farther away, or with no NPC found in the scene, SeekNpc walks to it.
				if (distance < 1.5)
				{
					KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.TaskPathfinding;
					KKInteractionController.Instance.HideInteractionBtn(true);
					player.TriggerNpc(npc.gameObject);
					return;
				}
			}
            KKSceneDataMgr.SeekNpc(npcId);
        }
    }

    public bool IsCompleteTask(int taskId)
    {
        // Unlike isCompleted, this asks CheckTaskComponent rather than testing for state 1.
        var taskData = taskList.FindOfTaskId(taskId);
        if (taskData == null)
        {
            return false;
        }

        return KKTaskItem.CheckTaskComponent(taskData);
    }

    /// <summary>
    /// 是否需要跳转
    /// </summary>
    public static bool ChechJump(KKTaskModel model)
    {

        // Every condition type accepted here has a matching case in JumpToTaskTarget.
        switch (model.conditionType)
        {
            case "QuestType_06":
            case "QuestType_11":
            case "QuestType_13":
            case "QuestType_14":
            case "QuestType_15":
            case "QuestType_16":
            case "QuestType_25":
            case "QuestType_37":
            case "QuestType_38":
            case "QuestType_39":
            case "QuestType_40":
            case "QuestType_41":
            case "QuestType_42":
            case "QuestType_46":
            case "QuestType_47":
            case "QuestType_49":
            case "QuestType_50":
            case "QuestType_51":
            case "QuestType_52":
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// 跳转到对应的
    /// </summary>
    public static bool JumpToTaskTarget(KKTaskModel model)
    {
        // True means the jump was started in the scene or the feature was available. Branches that
        // only open a window leave ret false.
        bool ret = false;
        switch (model.conditionType)
        {
            case "QuestType_06":
            case "QuestType_46":
            case "QuestType_49":
                // Only taskId and target are filled in; the other fields keep their defaults. It
                // exists just to drive TaskPathFinding.
                protocol.TaskData taskData = new protocol.TaskData();
                taskData.taskId = model.questId;
                taskData.target = 1000000;
                TorvoNia.Singleton<KKTaskController>.GetInstance().TaskPathFinding(taskData);
                ret = true;
                break;
            case "QuestType_11": // 悬赏
            case "QuestType_14":
                KKPvePrePareWindow.Create();
                break;
            case "QuestType_13": // 抽卡
                KKSceneDataMgr.SeekNpc(119900004);
                ret = true;
                break;
            case "QuestType_15":  // 集市
            case "QuestType_51": // 药铺
                KKSceneDataMgr.SeekNpc(119900006);
                ret = true;
                break;
            case "QuestType_16": // 冶炼
                KKSceneDataMgr.SeekNpc(119900003);
                ret = true;
                break;
            case "QuestType_25": // 培养
            case "QuestType_37": // 提升属性
                KKSceneDataMgr.SeekNpc(119900001);
                ret = true;
                break;
            case "QuestType_38": // 商贸
                KKSceneDataMgr.SeekNpc(119900002);
                ret = true;
                break;
            case "QuestType_40": // 百宝树
                KKBuyGoldWindow._Create();
                break;
            case "QuestType_41": // 兑换卡
                ret = KKSingleton<KKUIDataMgr>.Instance.GetActivityOpenLv(800300010);
                if (ret)
                {
                    KKCharacterExchangeWindow.Create();
                }
                else
                {
                    KKPopupWindow.ShowPopupWindow(string.Format(Localization.Get("FUNCTION_OPEN"), Localization.Get("WONDER_EXCHANGE"), KKSingleton<KKUIDataMgr>.Instance.GetActivityOpenLvs(800300010)));
                }
                ret = false;
                break;
            case "QuestType_42": // 风险商店
                KKRiskerShopWindow.Create();
                break;
            case "QuestType_39":
            case "QuestType_47":
                // ret follows the activity check. The UI opens only when the check passes;
                // otherwise a tip names the required level.
                ret = KKSingleton<KKUIDataMgr>.Instance.GetActivityOpenLv(800300013);
                if (ret)
                {
                    KKSingleton<KKUIDataMgr>.Instance.OpenUI(OpenUIStyle.OPENUI_EGG);
                }
                else
                {
                    KKPopupWindow.ShowPopupWindow(string.Format(Localization.Get("FUNCTION_OPEN"), Localization.Get("WONDER_EXCHANGE"), KKSingleton<KKUIDataMgr>.Instance.GetActivityOpenLvs(800300013)));
                }
                break;
            case "QuestType_52": // 茶艺师
                KKSceneDataMgr.SeekNpc(119900005);
                ret = true;
                break;
            case "QuestType_50":
                // Transfers only when outside a town area, yet returns true in both cases.
                if (KKSceneMgr.Instance.AreaInfo.m_areaType != (int)KKSceneAreaType.KKSceneAreaTypeTown)
                {
                    KKSceneDataMgr.TransmitToTargetForSceneId(110000999, 0);
                }
                ret = true;
                break;
        }
        return ret;
    }

    public protocol.TaskData isAcceptRewardTask()
    {
        // Returns the first entry, in dictionary enumeration order, that is in neither state 1 nor
        // state 2, or null.
        var e = m_RewardTaskDict.GetEnumerator();
        while (e.MoveNext())
        {
            if (e.Current.Value.state != 2 && e.Current.Value.state != 1)
            {
                return e.Current.Value;
            } 
        }
        return null;
    }

    public List<protocol.TaskData> GetAllRewardTask()
    {
        // A copy of the dictionary values, in enumeration order.
        List<protocol.TaskData> list = new List<protocol.TaskData>();
        var e = m_RewardTaskDict.GetEnumerator();
        while (e.MoveNext())
        {
            list.Add(e.Current.Value);
        }
        return list;
    }

    public protocol.TaskData GetRewardTaskForId(int taskId)
    {
        // Returns null for ids not seen in any response since the last clear.
        if (m_RewardTaskDict.ContainsKey(taskId))
        {
            return m_RewardTaskDict[taskId];
        }
        return null;
    }

    public  bool CanAcceptRewardTask()
    {
        // Shows the all-finished tip and refuses at 10 or more completed reward tasks.
        if (rewardTaskDoneCount >= 10)
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("TASK_ALL_FINISH_TIPS"));
            return false;
        }
        return true;
    }
    #endregion
}
