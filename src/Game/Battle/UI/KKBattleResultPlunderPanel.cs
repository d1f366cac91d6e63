/*
 * Shows the plunder or fight-back result by activating this panel and then toggling the win or
 * lose child. Both ShowResult overloads ignore the server message and differ only in its type. The
 * back button returns to the map.
 */
using UnityEngine;
using protocol;

// 掠夺 / 掠夺反击战斗结算
public class KKBattleResultPlunderPanel : MonoBehaviour
{
    public GameObject m_winPanel;
    public GameObject m_losePanel;

    public GameObject m_backBtn;

    public KKBattleUICtrl m_battleUICtrl;

    void Awake()
    {
        UIEventListener.Get(m_backBtn).onClick = Goback;
    }

    private void Goback(GameObject go)
    {
        m_battleUICtrl.BackToMap();
    }

    public void ShowResult(EndPlunderSC result, bool isWin)
    {
        Show(isWin);
    }

    public void ShowResult(EndFightBackSC result, bool isWin)
    {
        Show(isWin);
    }

    private void Show(bool isWin)
    {
        this.gameObject.SetActive(true);
        m_winPanel.SetActive(isWin);
        m_losePanel.SetActive(!isWin);
    }
}
