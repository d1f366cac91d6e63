/*
 * Shows the end of a PvE battle: the win or lose panel, a row of three star sprites rebuilt from a
 * template on each call, and, on a win, the reward list held by the battle data manager. Buttons
 * route back to the map, to a retry or to the next stage through the battle UI controller. The
 * next-stage button is shown only after a win.
 */
using UnityEngine;
using System.Collections.Generic;
using protocol;

// PVE（关卡、NPC、冠军之路）战斗结算：胜负、星级与本关奖励
public class KKBattleResultPvePanel : MonoBehaviour
{
    private const int CST_MAX_STAR = 3;

    public GameObject m_winPanel;
    public GameObject m_losePanel;

    public UIGrid m_starGrid;           // 三颗星：得到的亮 (star_01)，其余暗 (star_05)
    public UISprite m_starItem;
    public UIGrid m_rewardGrid;         // 胜利时本关的奖励 (开始关卡时服务器给出)

    public GameObject m_backBtn;
    public GameObject m_rechallengeBtn;
    public GameObject m_nextStageBtn;

    public KKBattleUICtrl m_battleUICtrl;

    void Awake()
    {
        UIEventListener.Get(m_backBtn).onClick = Goback;
        UIEventListener.Get(m_rechallengeBtn).onClick = Rechallenge;
        UIEventListener.Get(m_nextStageBtn).onClick = GotoNextStage;
        // The template star stays hidden; only its clones added to the grid are shown.
        m_starItem.gameObject.SetActive(false);
    }

    private void Goback(GameObject go)
    {
        m_battleUICtrl.BackToMap();
    }

    private void Rechallenge(GameObject go)
    {
        m_battleUICtrl.Rechallenge();
    }

    private void GotoNextStage(GameObject go)
    {
        m_battleUICtrl.GotoNextStage();
    }

    public void ShowResult(PassLevelSC result, bool isWin)
    {
        this.gameObject.SetActive(true);
        m_winPanel.SetActive(isWin);
        m_losePanel.SetActive(!isWin);
        m_nextStageBtn.SetActive(isWin);

        // score 为通关星数
        int star = isWin ? result.score : 0;
        NGUITools.DestroyChildren(m_starGrid.transform);
        for (int i = 0; i < CST_MAX_STAR; i++)
        {
            GameObject go = NGUITools.AddChild(m_starGrid.gameObject, m_starItem.gameObject);
            go.SetActive(true);
            go.GetComponent<UISprite>().spriteName = i < star ? "star_01" : "star_05";
        }
        m_starGrid.repositionNow = true;

        // Rewards are cleared even on a loss, so items from an earlier win do not remain.
        NGUITools.DestroyChildren(m_rewardGrid.transform);
        List<ItemMsg> rewardList = KKBattleDataMgr.SharedInstance().GetRewardList();
        if (isWin && rewardList != null)
        {
            for (int i = 0; i < rewardList.Count; i++)
            {
                KKUIItemRewardSlot.Create(rewardList[i].itemId, rewardList[i].itemCount, m_rewardGrid.transform);
            }
            m_rewardGrid.repositionNow = true;
        }
    }
}
