/*
 * Shows the real-time PvP result. A draw code in the server result overrides the isWin flag, so
 * exactly one of the draw, win or lose panels is active. The back button returns to the city.
 */
using UnityEngine;
using protocol;

// 实时PVP战斗结算
public class KKBattleResultRealPvpPanel : MonoBehaviour
{
    private const int CST_RESULT_DRAW = 3;  // result:1赢2输3平

    public GameObject m_winPanel;
    public GameObject m_losePanel;
    public GameObject m_drawPanel;

    public GameObject m_backBtn;

    public KKBattleUICtrl m_battleUICtrl;

    void Awake()
    {
        UIEventListener.Get(m_backBtn).onClick = Goback;
    }

    private void Goback(GameObject go)
    {
        m_battleUICtrl.BackToCity();
    }

    public void ShowResult(PVPBattleResult result, bool isWin)
    {
        this.gameObject.SetActive(true);
        bool isDraw = result.result == CST_RESULT_DRAW;
        m_drawPanel.SetActive(isDraw);
        m_winPanel.SetActive(!isDraw && isWin);
        m_losePanel.SetActive(!isDraw && !isWin);
    }
}
