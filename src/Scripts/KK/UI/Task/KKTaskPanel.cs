/*
 * A daily-task reward panel that shows how many daily tasks are done out of a configured total,
 * the reward drop for the current stage, and a countdown to the next server midnight. InitView
 * stores the count and stage index, picks the drop, and ResetView redraws the label, award icon
 * and claim button. The claim button calls GetTaskAward on the task controller only once the count
 * has reached the total. Update runs RefreshTime every frame, which asks the controller for a new
 * task list when the countdown wraps past midnight.
 */
using System;
using LocalDataProto;
using protocol;
using UnityEngine;

public class KKTaskPanel : MonoBehaviour 
{
	public UIButton m_getAwardBtn;
    public UILabel m_tastAwardCount;
    public GameObject m_awardGrid;

    public UILabel m_taskTimeText;
    /// <summary>
    /// 锁住时显示
    /// </summary>
    public GameObject m_lockPanel;

    private long prevTime = 0;

    private int m_taskCount;
    private int m_taskIndex;
    private int m_taskDrop;

    /// <summary>
    /// 定义任务最大量，如果在预设上未使用模型数据设置，则使用此值
    /// </summary>
    private int m_taskMaxCount = 56;

	void Awake()
	{
        // The config total replaces the default of 56 here; a total of zero or less means the
        // panel never counts as full.
        m_taskMaxCount = KKModelManager<KKDailyQuestConfig, KKDailyQuestConfig>.GetInstance().dailyQuestTotalCount;
		UIEventListener.Get(m_getAwardBtn.gameObject).onClick = OnBtnClick;
	}

	public virtual void OnBtnClick(GameObject obj) 
	{
        // Same full test as ResetView; for example, 10 of 10 claims the award and 9 of 10 does
        // nothing.
        bool isfull = (m_taskMaxCount > 0) ? (m_taskCount >= m_taskMaxCount) : false;
        if (isfull)
        {
            TorvoNia.Singleton<KKTaskController>.GetInstance().GetTaskAward();
        }
    }
    /// <summary>
    /// 刷新倒计时
    /// </summary>
    protected void RefreshTime()
    {
        if (m_taskTimeText == null)
        {
            return;
        }

        DateTime serNow = KKServerTime.getInstance().GetServerDateTime();
        // Next midnight is built by formatting tomorrow's date and parsing it with a zero time, so
        // lss is the time left in the current server day.
        DateTime nextss = DateTime.Parse(serNow.AddDays(1).ToShortDateString() + " 00:00:00");
        TimeSpan lss = nextss - serNow;

        // The remaining seconds fall from frame to frame; a value larger than last frame's means
        // midnight has passed, for example 1 followed by 86399.
        long nss = (int)(lss.TotalSeconds);

        // 计时结束，重新获取任务列表
        if (prevTime != 0 && prevTime < nss)
        {
            TorvoNia.Singleton<KKTaskController>.GetInstance().SendUpdataTaskList();
        }
        // prevTime starts at 0, so the first frame only records the value and never triggers a
        // refresh.
        prevTime = nss;

        // Uses Hours rather than TotalHours, which is enough because lss is under one day.
        m_taskTimeText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", 
            lss.Hours, lss.Minutes, lss.Seconds);
    }

    void Update()
    {
        RefreshTime();
    }

    /// <summary>
    /// 创建界面视图
    /// </summary>
    public void InitView(int taskCount, int taskIndex)
    {
        m_taskCount = taskCount;
        m_taskIndex = taskIndex;

        // Indexes 0 and 1 pick the first two special drops; every other index, negatives included,
        // uses the third.
        switch (m_taskIndex)
        {
            case 0:
                m_taskDrop = KKModelManager<KKDailyQuestConfig, KKDailyQuestConfig>.GetInstance().dailyQuestSpeDrop_1;
                break;
            case 1:
                m_taskDrop = KKModelManager<KKDailyQuestConfig, KKDailyQuestConfig>.GetInstance().dailyQuestSpeDrop_2;
                break;
            default:
                m_taskDrop = KKModelManager<KKDailyQuestConfig, KKDailyQuestConfig>.GetInstance().dailyQuestSpeDrop_3;
                break;
        }

        ResetView();
    }

    public void ResetView()
    {
        // Renders, for example, "7/10".
        m_tastAwardCount.text = string.Concat("", m_taskCount, "/", m_taskMaxCount); 
        m_tastAwardCount.enabled = false;//强制刷新的方式
        m_tastAwardCount.enabled = true;

        // Old award icons are destroyed before one new icon is created, so repeated calls leave a
        // single child.
        KKCommon.DestroyAllChildren(m_awardGrid.gameObject);
        GameObject getDropItem = KKCommon.CreateAwardView(m_taskDrop, 95, 0);
        getDropItem.transform.parent = m_awardGrid.transform;
        getDropItem.transform.localScale = m_awardGrid.transform.localScale;
        getDropItem.transform.localPosition = new Vector3(0, 0, 0);

        
        bool isFull = (m_taskMaxCount > 0) ? (m_taskCount >= m_taskMaxCount) : false;

        // state follows KKTaskBtn numbering, where 3 is canGet and 1 is normat; the lock panel is
        // hidden only when the count is full.
        int state = 1;
        bool click = false;
        if (isFull)
        {
            if (m_lockPanel != null)
            {
                m_lockPanel.SetActive(false);
            }
            click = true;
            state = 3;  //可领取
        }
        else
        {
            if (m_lockPanel != null)
            {
                m_lockPanel.SetActive(true);
            }
            state = 1;      //未完成
        }
        KKTaskBtn.setBtnActive(m_getAwardBtn.gameObject, state);

        // 设置灰度
        m_getAwardBtn.isEnabled = click;
        KKRedPoint redp = m_getAwardBtn.GetComponent<KKRedPoint>();
        // When claimable, the red point is refreshed and gray is removed from the icon and the
        // button; otherwise both are grayed.
        if (state == 3) //已经完成
        {
            if (redp != null)
            {
                redp.Update();
            }
            KKCommon.ResetAllSpriteGray(getDropItem, null);
            KKCommon.ResetAllSpriteGray(m_getAwardBtn.gameObject, "RedPoint");
        }
        else
        {
            KKCommon.SetAllSpriteGray(getDropItem, null);
            KKCommon.SetAllSpriteGray(m_getAwardBtn.gameObject, "RedPoint");
        }

    }

    /// <summary>
    /// Static form of the full test that reads the total straight from config; a total of 0 or less
    /// returns false.
    /// </summary>
    public static bool CheckDayCanGet(int taskCount)
    {
        int totalTask = KKModelManager<KKDailyQuestConfig, KKDailyQuestConfig>.GetInstance().dailyQuestTotalCount;

        if (totalTask <= 0)
        {
            return false;
        }

        return (taskCount >= totalTask);
    }
}
