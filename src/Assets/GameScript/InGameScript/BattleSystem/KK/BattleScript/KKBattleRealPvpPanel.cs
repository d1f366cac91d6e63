/*
 * Drives the real-time PvP turn timer. When real PvP is active, two broadcast messages switch
 * between the player's own countdown and a window showing that the opponent is deciding. The own
 * countdown ticks once per second from 10, switches from the yellow label to the red one at 5, and
 * broadcasts a time-out message when it reaches 0. Hiding the own window hands over to the
 * opponent window, which counts down from whatever time remained.
 */
using UnityEngine;
using System.Collections;

public class KKBattleRealPvpPanel : MonoBehaviour 
{
    public GameObject m_selfWaitingSet;
    public GameObject m_opponentWaitingSet;

    public UILabel m_selfRedTimeLabel;
    public UILabel m_selfYellowTimeLabel;

    public UILabel m_opponentRedTimeLabel;
    public UILabel m_opponentYellowTimeLabel;

    /// <summary>
    /// Length of a turn countdown in seconds.
    /// </summary>
    private const int CST_MAX_COUNT_DOWN = 10;

    private bool isShowingCountDown = false;

    private int m_countDown = CST_MAX_COUNT_DOWN;
    private void Awake()
    {
        // Listeners are added only in real PvP. OnDestroy repeats the same check so the add and
        // remove calls pair up.
        if(KKBattleDataMgr.SharedInstance().IsRealPvp())
        {
            Messenger.AddListener<bool>(KKMacro.RTP_SHOW_SELF_COUNT_DOWN, ShowSelfWaitingWindow);
            Messenger.AddListener<bool>(KKMacro.RTP_SHOW_OPPONENT_COUNT_DOWN, ShowOpponentWaitingWindow);
        }
    }

    private void OnDestroy()
    {
        if (KKBattleDataMgr.SharedInstance().IsRealPvp())
        {
            Messenger.RemoveListener<bool>(KKMacro.RTP_SHOW_SELF_COUNT_DOWN, ShowSelfWaitingWindow);
            Messenger.RemoveListener<bool>(KKMacro.RTP_SHOW_OPPONENT_COUNT_DOWN, ShowOpponentWaitingWindow);
        }
    }

    private string GetTimeStr(int countDown)
    {
        // Formats seconds as mm:ss; for example, 75 gives "01:15".
        return string.Format("{0:D2}:{1:D2}", countDown / 60, countDown % 60);
    }

    private void TurnStart(int turnCount)
    {
        m_countDown = CST_MAX_COUNT_DOWN;
        CancelInvoke("DoTurnStartCountDown");
        InvokeRepeating("DoTurnStartCountDown", 1 * Time.timeScale, 1 * Time.timeScale);
        ShowSelfWaitingWindow(true);
    }

    private void DoTurnStartCountDown()
    {
        --m_countDown;
        if (m_countDown<0)
        {
            m_countDown = 0;
        }
    }

    private void ShowSelfWaitingWindow(bool isShow)
    {
        // Restarts the countdown at 10 and cancels any earlier repeating tick first, so ticks
        // never run twice per second. It also stops a pending opponent-window coroutine.
        if (isShow)
        {
            isShowingCountDown = true;
            m_countDown = CST_MAX_COUNT_DOWN;
            m_selfWaitingSet.SetActive(true);
            m_opponentWaitingSet.SetActive(false);
            m_selfYellowTimeLabel.text = m_countDown.ToString();
            m_selfRedTimeLabel.text = string.Empty;
            CancelInvoke("UpdateSelfCountDown");
            // Invoke timing runs on scaled game time, so multiplying by the current Time.timeScale
            // keeps ticks about one real second apart at that scale.
            InvokeRepeating("UpdateSelfCountDown", 1 * Time.timeScale, 1 * Time.timeScale);
            StopCoroutine("DoOpponentWaitingProc");
        }
        else
        {

            // Hiding the own timer keeps m_countDown as it stands, and the opponent window then
            // counts down from that value.
            isShowingCountDown = false;
            CancelInvoke("UpdateSelfCountDown");
            m_selfWaitingSet.SetActive(false);
            ShowOpponentWaitingWindow(true);
        }
    }

    /// <summary>
    /// Decrements with a floor of 0. From 10 the labels show 9..6 in yellow and 5..0 in red; at 0
    /// the tick stops and the time-out is broadcast once.
    /// </summary>
    private void UpdateSelfCountDown()
    {
        --m_countDown;
        if (m_countDown<0)
        {
            m_countDown = 0;
        }
        if (m_countDown>5)
        {
            m_selfYellowTimeLabel.text = m_countDown.ToString();
            m_selfRedTimeLabel.text = string.Empty;
        }
        else
        {
            m_selfRedTimeLabel.text = m_countDown.ToString();
            m_selfYellowTimeLabel.text = string.Empty;
        }

        if (m_countDown==0)
        {
            CancelInvoke("UpdateSelfCountDown");
            Messenger.Broadcast(KKMacro.RTP_OP_TIME_OUT);
        }
    }

    private void ShowOpponentWaitingWindow(bool isShow)
    {
        m_selfWaitingSet.SetActive(false);
        if (isShow)
        {
            // Stop-then-start keeps a single running instance of the coroutine.
            StopCoroutine("DoOpponentWaitingProc");
            StartCoroutine("DoOpponentWaitingProc");
            
        }
        else
        {
            m_opponentWaitingSet.SetActive(false);
            m_selfWaitingSet.SetActive(false);
            CancelInvoke("UpdateSelfCountDown");
            StopCoroutine("DoOpponentWaitingProc");
        }
    }

    /// <summary>
    /// After a 0.3 s delay, the window counts down from a snapshot of m_countDown and shows each
    /// value for one second down to 0. The coroutine never hides the window; that happens only in
    /// ShowOpponentWaitingWindow(false). If no time remained, the window is not shown.
    /// </summary>
    IEnumerator DoOpponentWaitingProc()
    {

        yield return new WaitForSeconds(0.3f);
        if (m_countDown>0)
        {
            m_opponentWaitingSet.SetActive(true);
            int tempTime = m_countDown;
            while (true)
            {
                if (tempTime>5)
                {
                    m_opponentRedTimeLabel.text = string.Empty;
                    m_opponentYellowTimeLabel.text = tempTime.ToString();
                }
                else
                {
                    m_opponentRedTimeLabel.text = tempTime.ToString();
                    m_opponentYellowTimeLabel.text = string.Empty;
                }
                    
                yield return new WaitForSeconds(1);
                --tempTime;

                if (tempTime<0)
                {
                    break;
                }

            }
            
        }
            
    }
}
