/*
 * Shows the arena result screen. Score and honor changes are worked out as the server's new totals
 * minus the values still cached locally, so they are only meaningful while the cache holds
 * pre-battle figures. A win either reports promotion to the next rank or shows a progress tip for
 * the current one. A loss either reports demotion or shows the same progress tip. The back button
 * returns to the map.
 */
using UnityEngine;

public class KKBattleResultArenaPanel : MonoBehaviour 
{

    public GameObject m_winPanel;
    public GameObject m_losePanel;

    //奖励
    public UILabel m_scoreLabel;
    public UILabel m_honorLabel;

    public UISprite m_currRankSprite;

    public GameObject m_rankChangeSet;

    public GameObject m_backBtn;

    public UILabel m_leftTipLabel;
    public UILabel m_rightTipLabel;

    public KKBattleUICtrl m_battleUICtrl;

    void Awake()
    {
        UIEventListener.Get(m_backBtn).onClick = Goback;
    }

    private void Goback(GameObject go)
    {
        m_battleUICtrl.BackToMap();
    }

    private void ShowWinPanel(protocol.EndChallengeSC result)
    {
        // Example: cached integral 1200 and result score 1230 give +30.
        int m_addScore = result.score - KKSingleton<KKUISystem>.Instance.m_KKArenaMgr.GetArenaData().m_ArenaIntegral;
        int addHonor = (int)result.glory - KKPlayer.sharedInstance().GetPvpBook();
        m_winPanel.SetActive(true);

        // The result level is higher than the cached rank, so it is a promotion: the tip names the
        // arena and the sprite shows the next rank.
        if (KKSingleton<KKUISystem>.Instance.m_KKArenaMgr.GetArenaData().m_Dan<result.level)
        {
            m_leftTipLabel.text = Localization.Get("BATTLE_RS_ARENA_TIP_1");
            m_rightTipLabel.text = KKSingleton<KKUIDataMgr>.Instance.GetArenaName(true);
            m_currRankSprite.spriteName = KKSingleton<KKUISystem>.Instance.m_KKArenaMgr.GetArenaData().m_NextDanName;
        }
        else
        {
            m_leftTipLabel.text = Localization.Get("BATTLE_RS_ARENA_TIP_1");

            // A positive value from GetArenaNextLvNum for the new score and current rank is put
            // into the TIP_2 text; zero or less uses TIP_3.
            int tipValue = KKSingleton<KKUIDataMgr>.Instance.GetArenaNextLvNum((int)result.score, KKSingleton<KKUISystem>.Instance.m_KKArenaMgr.GetArenaData().m_Dan);
            if (tipValue>0)
            {
                m_rightTipLabel.text = string.Format(Localization.Get("BATTLE_RS_ARENA_TIP_2"), tipValue);
            }
            else
            {
                m_rightTipLabel.text = Localization.Get("BATTLE_RS_ARENA_TIP_3");
            }

            m_currRankSprite.spriteName = KKSingleton<KKUISystem>.Instance.m_KKArenaMgr.GetArenaData().m_NowDanName;


        }

        //当前积分=[00ff00]+X[-]
        //荣誉 +Y

        m_scoreLabel.text = string.Format("{0} [00ff00](+{1})[-]",
                                string.Format(Localization.Get("BATTLE_RS_SCORE_TIP"), result.score),
                                m_addScore);
        // The honor change is passed to the localized template as is, with no sign or color added
        // here, unlike the score line above, which wraps "+N" in an NGUI green color tag.
        m_honorLabel.text = string.Format(Localization.Get("BATTLE_RS_HONOR_TIP"), addHonor);
    }

    private void ShowLosePanel(protocol.EndChallengeSC result)
    {
        int m_addScore = result.score - KKSingleton<KKUISystem>.Instance.m_KKArenaMgr.GetArenaData().m_ArenaIntegral;
        int addHonor = (int)result.glory - KKPlayer.sharedInstance().GetPvpBook();
        m_losePanel.SetActive(true);

        // Shows the size of the score change in red after a minus sign; for example, cached 1200
        // and new 1180 show "(-20)".
        m_scoreLabel.text = string.Format("{0} [ff0000](-{1})[-]",
                       string.Format(Localization.Get("BATTLE_RS_SCORE_TIP"), result.score),
                       Mathf.Abs(m_addScore));
        m_honorLabel.text = string.Format(Localization.Get("BATTLE_RS_HONOR_TIP"), addHonor);

        // The result level is below the cached rank, so it is a demotion: the failure tip and the
        // previous rank's sprite are shown.
        if (result.level<KKSingleton<KKUISystem>.Instance.m_KKArenaMgr.GetArenaData().m_Dan)
        {
            m_leftTipLabel.text = Localization.Get("BATTLE_RS_ARENA_TIP_FAIL");
            m_rightTipLabel.text = KKSingleton<KKUIDataMgr>.Instance.GetArenaName(true);
            m_currRankSprite.spriteName = KKSingleton<KKUISystem>.Instance.m_KKArenaMgr.GetArenaData().m_FrontDanName;
        }
        else
        {
            m_leftTipLabel.text = Localization.Get("BATTLE_RS_ARENA_TIP_1");

            int tipValue = KKSingleton<KKUIDataMgr>.Instance.GetArenaNextLvNum((int)result.score, KKSingleton<KKUISystem>.Instance.m_KKArenaMgr.GetArenaData().m_Dan);
            if (tipValue>0)
            {
                m_rightTipLabel.text = string.Format(Localization.Get("BATTLE_RS_ARENA_TIP_2"), tipValue);
            }
            else
            {
                m_rightTipLabel.text = Localization.Get("BATTLE_RS_ARENA_TIP_3");
            }
           
            m_currRankSprite.spriteName = KKSingleton<KKUISystem>.Instance.m_KKArenaMgr.GetArenaData().m_NowDanName;
        }
    }

    /// <summary>
    /// Activates the panel and then only turns the matching win or lose sub-panel on; the other one
    /// is never turned off here.
    /// </summary>
    public void ShowResult(protocol.EndChallengeSC result, bool isWin)
    {
        this.gameObject.SetActive(true);
        if (isWin)
        {
            ShowWinPanel(result);
        }
        else
        {
            ShowLosePanel(result);
        }
    }

}
