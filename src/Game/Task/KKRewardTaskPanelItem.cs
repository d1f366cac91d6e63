/*
 * Clicking a reward-task list entry runs the base handling, then shows this item in the task
 * view's m_rewardPanel when that view exists. Its two button overrides do what that panel's
 * get-award button does for complete and incomplete tasks.
 */
using UnityEngine;

// 奖励（森林）任务列表中的一项
public class KKRewardTaskPanelItem : KKTaskItem
{
    public UISprite m_clickSprite;

    public override void OnClick(GameObject obj)
    {
        base.OnClick(obj);

        if (KKTaskController.GetInstance().view != null)
        {
            KKTaskController.GetInstance().view.m_rewardPanel.ShowTastInfo(this);
        }
    }

    protected override void OnBtnClick_DoComponent(GameObject obj)
    {
        KKTaskController.GetInstance().CompleteRewardTask(KKItemDataMgr.SharedInstance().GetDropInfo(model.questDrop));
    }

    protected override void OnBtnClick_Running(GameObject obj)
    {
        KKTaskController.GetInstance().TaskPathFinding(data);
        KKTaskWindow.GetInstance().CloseWindow(null);
    }

    public override bool ResetView()
    {
        if (!base.ResetView())
        {
            return false;
        }

        // The button look follows completion alone, and is set only after base.ResetView succeeds.
        KKTaskBtn.setBtnActive(m_taskBtn.gameObject, CheckTaskComponent(m_data) ? KKTaskBtn.btnState_canGet : KKTaskBtn.btnState_normat);
        ChangeContext();
        return true;
    }
}
