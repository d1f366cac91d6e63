/*
 * Main-quest row in the city task panel, built on KKTaskItem. Clicking the row passes the row
 * itself to the task panel view so the view can show its details. The overridden button handlers
 * either complete the task or jump to it. ResetView changes the button's appearance according to
 * the task state. GetLockString builds the text that explains why a task is locked, using its
 * prerequisite quest and its required level.
 */
using UnityEngine;
using TorvoNia;
using LocalDataProto;

public class KKCityMainTaskItem : KKTaskItem
{
    
    public UISprite m_lockSprite = null;//锁住Icon
    public UILabel m_lockText = null;
    public UISprite m_clickSprite = null;//点击进入

    public override void OnClick(GameObject obj)
    {
        base.OnClick(obj);

        // The view may be absent when the panel is not open; the click then does only the base
        // handling.
        if (KKTaskController.GetInstance().view != null)
        {
            KKTaskController.GetInstance().view.m_mainTaskPanel.ShowTastInfo(this);
        }
        
    }

    public override void Start()
    {
        base.Start();
    }

    //装备任务
    protected override void OnBtnClick_DoComponent(GameObject obj)
    {
        KKTaskController.GetInstance().CompleteTask(m_data, true, null);
        // KKTaskRewardWindow clears this flag again when it is closed.
        KKTaskController.GetInstance().m_isActive = true;
    }

    //进行任务
    protected override void OnBtnClick_Running(GameObject obj)
    {
        OnJump();
    }

    //点击主线任务按钮
    public override void OnBtnClick(GameObject obj)
    {
        if( data == null)
        {
            return;
        }
        KKTaskController.GetInstance().TaskPathFinding(data);
        
    }


    //界面刷新
    public override bool ResetView()
    {
        // A false result from the base class skips the state-specific button setup entirely.
        if( base.ResetView() == false )
        {
            return false;
        }

        // States other than the two listed leave the button as the base class set it.
        switch (m_data.state)
        {
            //未完成
            case (int)KKTaskStatus.TASK_STATUS_UNCOMPLETE:
                KKTaskBtn.setBtnActive(m_taskBtn.gameObject, 0);
                break;

            //完成（包括完成任务未领奖）
            case (int)KKTaskStatus.TASK_STATUS_COMPLETE:
                KKTaskBtn.setBtnActive(m_taskBtn.gameObject, 2);
                break;
        }
        ChangeContext();
        return true;
    }


    /// <summary>
    /// 获取锁 原因
    /// </summary>
    /// <param name="taskId"></param>
    /// <returns></returns>
    public static string GetLockString(int taskId)
    {
        KKTaskModel taskModel = KKTaskModelManager.GetInstance().Get(taskId);
        if( taskModel == null )
        {
            // An unknown task id returns fixed text instead of building a reason.
            return "不可开启。";
        }
        int preQuestTaskId = taskModel.preQuestId;
        int preQuestLevel = taskModel.questNeedLv;

        string str = "需";
        int lockCount = 0;
        if( preQuestTaskId > 0)
        {
            KKTaskModel preQuestModel = KKTaskModelManager.GetInstance().Get(preQuestTaskId);
            if (preQuestModel != null)
            {
                // If the prerequisite's model is missing, that part is skipped silently. Example:
                // prerequisite "A" and level 10 give 需完成"A"和角色等级10级; level only gives 需角色等级10级;
                // with neither, only 需 is returned.
                str += "完成\"" + preQuestModel.questName  + "\"";
                lockCount++;
            }
        }

        if( preQuestLevel > 0)
        {
            if( lockCount > 0 )
            {
                str += "和";
            }
            str = str + "角色等级" + preQuestLevel + "级";
            lockCount++;
        }

        return str;
    }
}
