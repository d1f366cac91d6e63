/*
 * Shows one reward task, selected from a KKRewardTaskPanelItem, or an empty state, and drives its
 * two buttons from the task's state. Selection goes through ShowTastInfo(item), which moves the
 * highlight and then calls ShowTastInfo(data, model). That overload stores m_data and m_model and
 * rebuilds the view in ResetView, and both button handlers read those fields back.
 */
using LocalDataProto;
using protocol;
using UnityEngine;

// 任务窗口右侧的奖励（森林）任务详情：描述、奖励；完成领奖或花钻石快速完成
public class KKRewardTaskPanel : MonoBehaviour
{
    private TaskData m_data;
    private KKTaskModel m_model;

    public UILabel m_textLabel;
    public UIButton m_getAwardBtn;
    public UIButton m_quickFinishBtn;
    public GameObject m_awardGrid;

    private KKRewardTaskPanelItem m_prevItem;

    public TaskData showData
    {
        get { return m_data; }
    }

    public bool isEmpty
    {
        get { return m_data == null; }
    }

    void Awake()
    {
        UIEventListener.Get(m_getAwardBtn.gameObject).onClick = OnGetAward;
        UIEventListener.Get(m_quickFinishBtn.gameObject).onClick = OnQuickFinish;
    }

    public bool ShowTastInfo(KKTaskItem taskItem)
    {
        // The old highlight is always cleared first, even when the new item is then rejected; in
        // that case m_data and the view keep the previous task.
        if (m_prevItem != null)
        {
            m_prevItem.m_clickSprite.gameObject.SetActive(false);
            m_prevItem = null;
        }

        if (taskItem == null)
        {
            // Clearing the data makes isEmpty true, and both click handlers then return early.
            m_data = null;
            m_model = null;
            m_textLabel.text = Localization.Get("TASK_TEXT_NULL");
            KKCommon.DestroyAllChildren(m_awardGrid);
            m_getAwardBtn.isEnabled = false;
            m_quickFinishBtn.isEnabled = false;
            return true;
        }

        KKRewardTaskPanelItem rewardItem = taskItem as KKRewardTaskPanelItem;
        if (rewardItem == null)
        {
            return false;
        }
        rewardItem.m_clickSprite.gameObject.SetActive(true);
        m_prevItem = rewardItem;

        return ShowTastInfo(taskItem.data, taskItem.model);
    }

    public bool ShowTastInfo(TaskData data, KKTaskModel model)
    {
        if (data == null)
        {
            return false;
        }
        if (model == null)
        {
            // Callers that hold only TaskData can pass a null model, which is then looked up by
            // taskId.
            model = KKTaskModelManager.GetInstance().Get(data.taskId);
        }

        m_data = data;
        m_model = model;
        ResetView();
        return true;
    }

    private void ResetView()
    {
        m_textLabel.text = m_model.questDescription;

        KKCommon.DestroyAllChildren(m_awardGrid);
        GameObject awardObj = KKCommon.CreateAwardView(m_model.questDrop, 95, 0);
        awardObj.transform.parent = m_awardGrid.transform;
        awardObj.transform.localScale = Vector3.one;
        awardObj.transform.localPosition = Vector3.zero;

        // There are three cases. A task that is not running disables both buttons. A running,
        // complete task shows the get button as claimable and disables quick finish. A running,
        // incomplete task enables both, with the get button in its normal look.
        bool running = m_data.state == KKTaskItem.taskState_run;
        bool done = running && KKTaskItem.CheckTaskComponent(m_data);
        m_getAwardBtn.isEnabled = running;
        KKTaskBtn.setBtnActive(m_getAwardBtn.gameObject, done ? KKTaskBtn.btnState_canGet : KKTaskBtn.btnState_normat);
        m_quickFinishBtn.isEnabled = running && !done;
    }

    // 完成则领奖，否则前往
    private void OnGetAward(GameObject go)
    {
        if (m_data == null)
        {
            return;
        }

        KKTaskController controller = KKTaskController.GetInstance();
        // Checks completion, not state, so it relies on ResetView having disabled this button for
        // tasks that are not running.
        if (KKTaskItem.CheckTaskComponent(m_data))
        {
            controller.CompleteRewardTask(KKItemDataMgr.SharedInstance().GetDropInfo(m_model.questDrop));
        }
        else
        {
            controller.TaskPathFinding(m_data);
            // Closes the window after starting pathfinding, matching
            // KKRewardTaskPanelItem.OnBtnClick_Running.
            KKTaskWindow.GetInstance().CloseWindow(null);
        }
    }

    private void OnQuickFinish(GameObject go)
    {
        if (m_data == null)
        {
            return;
        }
        KKTaskController.GetInstance().SendQuickFinishTask(KKItemDataMgr.SharedInstance().GetDropInfo(m_model.questDrop));
    }
}
