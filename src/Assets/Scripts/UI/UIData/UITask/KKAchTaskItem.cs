/*
 * Task list entry for achievement tasks, built on KKTaskItem. ResetView first lets the base class
 * refresh, then rebuilds the reward icons in a left-aligned row. It also picks the frame sprite on
 * the task button from the quest quality and shows the quest's achievement points. A click in the
 * completable state completes the task directly, while a click in the running state does nothing.
 */
using UnityEngine;
using LocalDataProto;

public class KKAchTaskItem : KKTaskItem
{

    //获取任务奖励
    public UIGrid m_awardGrid;
    public UISprite m_awardSprite; //成就任务外框
    //成就等级
    public UILabel awardCountLabel;

    protected override void Awake()
    {
        base.Awake();
    }


    /// <summary>
    /// Calls CompleteTask on the controller right away with m_data and true.
    /// </summary>
    protected override void OnBtnClick_DoComponent(GameObject obj)
    {
        //直接完成任务
		KKTaskController.GetInstance().CompleteTask(m_data, true);
    }
    /// <summary>
    /// Clicks while the task is running have no effect.
    /// </summary>
    protected override void OnBtnClick_Running(GameObject obj)
    {

    }
    /// <summary>
    /// Resets the view.数据
    /// </summary>
    public override bool ResetView()
    {
        // A false result from the base refresh stops the rebuild and is passed on to the caller.
        if (!base.ResetView())
        {
            return false;
        }

        KKCommon.DestroyAllChildren(m_awardGrid.gameObject);

        //奖励道具
        GameObject awardView = KKCommon.CreateAwardView((int)model.questDrop, 130, 1);
        awardView.transform.parent = m_awardGrid.transform;
        awardView.transform.localScale = new Vector3(1, 1, 1);
        awardView.transform.localPosition = m_awardGrid.transform.localPosition;

		int quality = m_model.questQuality;
		// Any quality not matched below keeps the silver frame.
		string qualityName = "task_ach_silver";

		if( quality == (int)QUALITY.QUALITY_GREEN ){
			qualityName = "task_ach_bronze";
		} else if( quality == (int)QUALITY.QUALITY_BLUE ){
			qualityName = "task_ach_gold";
		} else if( quality == (int)QUALITY.QUALITY_ORANGE ){
			qualityName = "task_ach_platina";
		} else if( quality == (int)QUALITY.QUALITY_PURPLE ){
			qualityName = "task_ach_diamond";
		}

		// The frame is the UISprite on the task button itself.
		UISprite achSprite = m_taskBtn.GetComponent<UISprite>();
		achSprite.spriteName = qualityName;

        //等级
        if (awardCountLabel != null)
        {
            // The label is optional; when it is set, it shows the quest's achievement points.
            awardCountLabel.text = "" + m_model.questAchivementPoint;
        }

        ChangeContext();

        return true;
    }

}
