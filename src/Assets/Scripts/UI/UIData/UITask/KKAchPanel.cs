/*
 * Shows progress toward an achievement reward tier. InitView stores the achievement count and tier
 * index, clamps the index to the config's maxIndex, and reads the required points and drop id from
 * KKAchievementQuestConfigModel. ResetView then rebuilds the labels, reward icons, lock panel,
 * button skin and gray state. The reward button asks KKTaskController for the award only when the
 * count meets the requirement. CheckAchCanGet makes the same comparison from config without
 * touching the UI.
 */
using UnityEngine;
using LocalDataProto;

public class KKAchPanel : MonoBehaviour
{
    public UIButton m_getAwardBtn;
    public UIButton m_showBtn;
    public UIButton m_rankingBtn;

    public UILabel m_achCountLabel;
    public UILabel m_needCountLabel;

    /// <summary>
    /// 锁
    /// </summary>
    public GameObject m_lockPanel; 
    /// <summary>
    /// 成就任务奖励
    /// </summary>
    public GameObject m_awardGrid;

    private int achCount;
    private int achIndex;
    private int achDrop;

    /// <summary>
    /// Placeholder requirement until InitView replaces it from config.
    /// </summary>
    private int achMaxCount = 100;

    // Use this for initialization
    void Start()
    {
        // Assigning onClick replaces any handler already set on the button's listener.
        UIEventListener.Get(m_getAwardBtn.gameObject).onClick = OnBtnClick;
    }

    public virtual void OnBtnClick(GameObject obj)
    {

        // Rechecks the threshold ResetView uses to enable the button before requesting the award.
        bool isMaxAch = (achCount >= achMaxCount);
        if (isMaxAch)
        {
             KKTaskController.GetInstance().GetAchAward();
        }
    }

    // Update is called once per frame
	void Update () 
    {
	}


    //通过countconfig 表获取 配置表查找
    public void InitView(int achCount, int achIndex)
    {
        this.achCount = achCount;
        this.achIndex = achIndex;

        int maxIndex = KKModelManager<KKAchievementQuestConfigModel, KKAchievementQuestConfig>.GetInstance().maxIndex;


        // An index beyond the last tier shows the last tier: index 12 with maxIndex 10 becomes 10.
        this.achIndex = Mathf.Min(this.achIndex, maxIndex);

        KKAchievementQuestConfigModel model = KKModelManager<KKAchievementQuestConfigModel, KKAchievementQuestConfig>.GetInstance().Get(this.achIndex);

        achMaxCount = model.achievementPoint;
        achDrop = model.achivementSpeDrop;

        ResetView();
    }
    public void ResetView()
    {
        m_achCountLabel.text = "" + this.achCount;
        m_needCountLabel.text = "" + this.achMaxCount;

        // Old reward icons are cleared before the new row is built; Destroy takes effect at the
        // end of the frame.
        KKCommon.DestroyAllChildren(m_awardGrid.gameObject);

        //奖励道具
        GameObject awardView = KKCommon.CreateAwardView(achDrop, 95);
        awardView.transform.parent = m_awardGrid.transform;
        awardView.transform.localScale = m_awardGrid.transform.localScale;
        awardView.transform.localPosition = new Vector3(0, 0, 0);
 
        int btnType = KKTaskBtn.ACCEPT;

        //如果满足数量要求 不显示锁
        bool isMaxAch = (achCount >= achMaxCount);
        if (isMaxAch)
        {
            if (m_lockPanel != null)
            {
                m_lockPanel.SetActive(false);
            }
            m_getAwardBtn.isEnabled = true;
            btnType = KKTaskBtn.COMPLETE;
        }
        else
        {
            if (m_lockPanel != null)
            {
                m_lockPanel.SetActive(true);
            }
            m_getAwardBtn.isEnabled = false;
            btnType = KKTaskBtn.ACCEPT;
        }

        // “完成”或“领取奖励”按钮换皮肤
        KKTaskBtn.setBtnActive(m_getAwardBtn.gameObject, btnType);
                
        KKRedPoint redPoint = m_getAwardBtn.GetComponent<KKRedPoint>();
        
        // Below the requirement, the rewards and the button are grayed except the child named
        // RedPoint. At or above it, the red point is refreshed and all colours are restored.
        if (!isMaxAch)
        {
            KKCommon.SetAllSpriteGray(awardView);
            KKCommon.SetAllSpriteGray(m_getAwardBtn.gameObject, "RedPoint");
        } 
        else
        {
            if (redPoint != null)
            {
                redPoint.Update();
            }
           
            KKCommon.ResetAllSpriteGray(awardView);
            KKCommon.ResetAllSpriteGray(m_getAwardBtn.gameObject, "RedPoint");
		}
    }

    /// <summary>
    /// 成就任务领取条件
    /// </summary>
    public static bool CheckAchCanGet(int achCount, int achIndex)
    {
        // Clamps the index the same way InitView does, so the check matches what the panel
        // displays. For example, 120 points against a tier needing 100 returns true.
        int maxIndex = KKModelManager<KKAchievementQuestConfigModel, KKAchievementQuestConfig>.GetInstance().maxIndex;
        achIndex = Mathf.Min(achIndex, maxIndex);
        KKAchievementQuestConfigModel model = KKModelManager<KKAchievementQuestConfigModel, KKAchievementQuestConfig>.GetInstance().Get(achIndex);  
        int maxAchCount = model.achievementPoint;
        
        return (achCount >= maxAchCount);
    }


}
