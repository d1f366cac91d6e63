using UnityEngine;
using protocol;

// PVE（关卡、NPC、冠军之路）战斗结算：胜负与星级
public class KKBattleResultPvePanel : MonoBehaviour
{
    public GameObject m_winPanel;
    public GameObject m_losePanel;

    public GameObject[] m_starList;     // 亮起的星星，按顺序

    public GameObject m_backBtn;
    public GameObject m_rechallengeBtn;
    public GameObject m_nextStageBtn;

    public KKBattleUICtrl m_battleUICtrl;

    void Awake()
    {
        UIEventListener.Get(m_backBtn).onClick = Goback;
        UIEventListener.Get(m_rechallengeBtn).onClick = Rechallenge;
        UIEventListener.Get(m_nextStageBtn).onClick = GotoNextStage;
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
        for (int i = 0; i < m_starList.Length; i++)
        {
            m_starList[i].SetActive(i < star);
        }
    }
}
