/*
 * Runs the battle screen's HUD: it wires the pause, speed and auto-play buttons, reacts to battle
 * events sent through Messenger, and turns server battle-result replies into the result panel.
 * Awake subscribes every listener and stores the instance in m_self, and OnDestroy removes them
 * and resets global state. Start restores auto-play and speed from PlayerPrefs, gated by player
 * level, then SetBattleSpeed applies Time.timeScale, audio pitch and the speed effect. The
 * CalcTime coroutine counts elapsed seconds, which other code reads through the static
 * GetBattleElapsedTime. Gold and item drops update the loot labels, and the gold label counts up
 * over frames.
 */
using UnityEngine;
using System.Collections;
using KKNetworkProtocol;
using protocol;
using System.Collections.Generic;

public class KKBattleUICtrl : MonoBehaviour
{

    #region field

    /// <summary>
    /// The "2x" setting is a timeScale of 1.5 and "3x" is 2. SpeedBtnEvent and SetBattleSpeed
    /// compare m_currSpeed to these exact values, so changing them also changes which saved speeds
    /// get a label.
    /// </summary>
    private const float  CST_GAME_SPEED_X2= 1.5f; 
    private const float  CST_GAME_SPEED_X3 = 2f;  

    public GameObject m_pauseBtnGO;
    public GameObject m_speedBtnGO;
    private UIButton m_speedBtnCS;
    public GameObject m_autoPlayBtnGO;
    private UIButton m_autoPlayBtnCS;

    public UILabel m_speedLabel;
    public UILabel m_timeLabel;

    public UILabel m_autoPlayLabel;
    public UILabel m_itemAmountLabel;
    public UILabel m_goldAmountLabel;

    public Camera m_camera;
    public UIPanel m_battleUiPanel;
    public GameObject m_battleResultPanel;
    public GameObject m_autoPlayBtnLight;
    public UILabel m_stageNameLabel;
    public GameObject m_readyBattleSet;

    public GameObject m_battleEndWinEff;
    public GameObject m_battleEndLostEff;
    
    public GameObject m_pausePanel;
    public GameObject m_continueBtn;
    public GameObject m_settingBtn;
    public GameObject m_backToCityBtn;
    public GameObject m_backToMapBtn;
    public GameObject m_autoPlayEff;
    public GameObject m_speedUpEff;
    public GameObject m_lootPanel;
    public GameObject m_battleUIPanel;
    public TweenPosition m_btnsTw;
    public TweenPosition m_dialogsTw;

    private bool m_isPause;

    /// <summary>
    /// Whole seconds counted by CalcTime and shown as mm:ss.
    /// </summary>
    private int m_elapsedTime;
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so GetBattleElapsedTime only has an instance to read
    /// between those two calls.
    /// </summary>
    static KKBattleUICtrl m_self;
    /// <summary>
    /// Static, so OnDestroy resets it to keep it from carrying over into the next battle. While it
    /// is true, loot effects are skipped and HideBattleUIProc fades out instead of in.
    /// </summary>
    public static bool m_staIsHide = false;

    /// <summary>
    /// Running gold total from drops; DoGoldLabelAnim counts the label up towards this value.
    /// </summary>
    private int m_currRewardGold;

    /// <summary>
    /// Gates the auto-play button, not speed. Start sets it true only at player level 5 or higher,
    /// and AutoPlayBtnEvent shows a popup instead of toggling while it is false.
    /// </summary>
    private bool m_isOpenSpeedUp;
    /// <summary>
    /// Start replaces this default in every battle except the first. On the first battle
    /// SetBattleSpeed is never called, so this class leaves Time.timeScale unchanged.
    /// </summary>
    private float m_currSpeed = CST_GAME_SPEED_X2;
    /// <summary>
    /// Post-incremented on each press, so the first escape broadcast carries 1, the second 2, and
    /// so on.
    /// </summary>
    private int m_escapeTime = 1;
    
    #endregion

    #region Unity interface

    /// <summary>
    /// On the first battle, the pause, speed and auto-play buttons, the loot panel and the stage
    /// name are hidden, and play is forced to manual. Otherwise the saved auto-play and speed are
    /// restored, subject to level gates. In both cases the timer starts and the stage name is
    /// filled in.
    /// </summary>
    void Start()
    {
        RegBtnsEvent();
        m_speedBtnCS = m_speedBtnGO.GetComponent<UIButton>();
        m_autoPlayBtnCS = m_autoPlayBtnGO.GetComponent<UIButton>();
        if (KKAppManager.m_staIsFirstBattle)
        {
            KKBattleEntityManager.m_staIsAutoPlay = false;
            m_pauseBtnGO.SetActive(false);
            m_speedBtnGO.SetActive(false);
            m_autoPlayBtnGO.SetActive(false);
            m_lootPanel.SetActive(false);
            m_stageNameLabel.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            // A missing "AutoPlay" key reads as 0, which means manual.
            KKBattleEntityManager.m_staIsAutoPlay = PlayerPrefs.GetInt("AutoPlay") > 0 ? true : false;
            // Below level 5 the saved flag is also reset to 0, so later battles start in manual
            // too.
            if (KKPlayer.sharedInstance().GetLv() < 5)
            {
                KKBattleEntityManager.m_staIsAutoPlay = false;
                PlayerPrefs.SetInt("AutoPlay", 0);
                m_isOpenSpeedUp = false;
            }
            else
            {
                m_isOpenSpeedUp = true;
            }
            

            // Even when saved as on, auto-play stays off in real-time PvP, PvP and guide
            // instances; the else branch forces the flag to false.
            if (KKBattleEntityManager.m_staIsAutoPlay && 
                KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_type != KKInstanceType.E_REAL_PVP &&
                KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_type != KKInstanceType.E_PVP && 
                KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_type != KKInstanceType.E_TYPEY_GUIDE)
            {
                m_autoPlayLabel.text = string.Format("[a8ffff]{0}[-]", Localization.Get("AUTO"));
                KKUtils.ActiveGameObject(m_autoPlayBtnLight, true);
                KKUtils.ActiveGameObject(m_autoPlayEff, true);
                KKBattleEntityManager.m_staIsAutoPlay = true;
            }
            else
            {

                m_autoPlayLabel.text = string.Format("[fffad0]{0}[-]", Localization.Get("MANUAL"));
                KKUtils.ActiveGameObject(m_autoPlayBtnLight, false);
                KKUtils.ActiveGameObject(m_autoPlayEff, false);
                KKBattleEntityManager.m_staIsAutoPlay = false;
            }
            // At level 1 the speed is fixed at 1. A missing "BattleSpeed" key reads as 0, which
            // the next check maps to 1.
            if (KKPlayer.sharedInstance().GetLv()>1)
            {
                m_currSpeed =  PlayerPrefs.GetFloat("BattleSpeed");
            }
            else
            {
                m_currSpeed = 1f;
            }
            if(m_currSpeed == 0)
            {
                m_currSpeed = 1f;
            }
                // Applies the restored speed to timeScale, label, pitch and effect, and writes it
                // back to PlayerPrefs.
                SetBattleSpeed();
        }
        // Started by name so that PauseTimeCounter and BattleFinished can stop it with
        // StopCoroutine("CalcTime").
        StartCoroutine("CalcTime");
        if (KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_localLevelInfo != null)
        {
            m_stageNameLabel.text = KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_localLevelInfo.m_name;
        }
        else
        {
            m_stageNameLabel.text = string.Empty;
        }
    }

    /// <summary>
    /// Assigns onClick rather than adding to it, so calling this again after UnRegBtnsEvent
    /// restores the same handlers without stacking duplicates. The pause-dialog buttons are
    /// optional and null-checked; the three main buttons are not.
    /// </summary>
    void RegBtnsEvent()
    {
        UIEventListener.Get(m_pauseBtnGO).onClick = PauseBtnEvent;
        UIEventListener.Get(m_speedBtnGO).onClick = SpeedBtnEvent;
        UIEventListener.Get(m_autoPlayBtnGO).onClick = AutoPlayBtnEvent;
        //pause dialog event
        if (m_continueBtn != null)
        {
            UIEventListener.Get(m_continueBtn).onClick = ContinuePlayBtnEvent;
        }

        if (m_settingBtn != null)
        {
            UIEventListener.Get(m_settingBtn).onClick = SystemSettingBtnEvent;
        }
        if (m_backToCityBtn != null)
        {
            UIEventListener.Get(m_backToCityBtn).onClick = BackToCityBtnEvent;
        }
        if (m_backToMapBtn != null)
        {
            UIEventListener.Get(m_backToMapBtn).onClick = BackToMapBtnEvent;
        }
    }

    /// <summary>
    /// Mirrors RegBtnsEvent; clearing onClick leaves the HUD buttons inert while the UI is hidden.
    /// </summary>
    void UnRegBtnsEvent()
    {
        UIEventListener.Get(m_pauseBtnGO).onClick = null;
        UIEventListener.Get(m_speedBtnGO).onClick = null;
        UIEventListener.Get(m_autoPlayBtnGO).onClick = null;
        //pause dialog event
        if (m_continueBtn != null)
        {
            UIEventListener.Get(m_continueBtn).onClick = null;
        }

        if (m_settingBtn != null)
        {
            UIEventListener.Get(m_settingBtn).onClick = null;
        }
        if (m_backToCityBtn != null)
        {
            UIEventListener.Get(m_backToCityBtn).onClick = null;
        }
        if (m_backToMapBtn != null)
        {
            UIEventListener.Get(m_backToMapBtn).onClick = null;
        }
    }

    /// <summary>
    /// Runs before Start, so every listener is in place before the HUD state is initialised. Each
    /// subscription here has a matching removal in OnDestroy with the same type arguments.
    /// </summary>
    void Awake()
    {
        Messenger.AddListener<bool>(KKMacro.CST_BATTLE_FINISHED, BattleFinished);
        Messenger.AddListener<bool,bool>(KKMacro.CST_HIDE_BATTLE_UI, HideBattleUI);
        // Both hide messages go to the same handler, so this object treats them identically.
        Messenger.AddListener<bool,bool>(KKMacro.CST_HIDE_BATTLE_UI_AND_MAP, HideBattleUI);
        Messenger.AddListener<bool>(KKMacro.CST_BATTLE_ACTIVE_UI_CAMERA, ActiveCamera);
        Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);

        Messenger.AddListener<int>(KKMacro.CST_BATTLE_WAVE_CLEAR, WaveClear);
        Messenger.AddListener<KKBattleDroppingItem.DroppingType, int>(KKMacro.CST_BATTLE_REWARD_ITEM, RewardItem);
        
        Messenger.AddListener<bool>(KKMacro.CST_BATTLE_PAUSE_TIME_COUNTER, PauseTimeCounter);
        Messenger.AddListener(KKMacro.CST_BATTLE_READY_START, BattleReadyStart);
        Messenger.AddListener<bool>(KKMacro.CST_BATTLE_END_ILLUSTRATION,ShowBattleEndIllustration);
        Messenger.AddListener(KKMacro.CST_BATTLE_SHOW_LOST_PANEL,ShowLostPanel);
        m_self = this;
        KKAppManager.SetCameraViewportRect(m_camera);
        // Guide instances start with the UI camera off until ActiveCamera(true) turns it on.
        if(KKBattleDataMgr.SharedInstance().m_currInstanceInfo!=null&&KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_type== KKInstanceType.E_TYPEY_GUIDE)
        {
            m_camera.enabled = false;
        }
    }

    /// <summary>
    /// RestartPlay also calls this directly. Besides unsubscribing, it resets the global state the
    /// battle changed: time scale, the static hide flag, sound effects, audio pitch and the
    /// singleton.
    /// </summary>
    void OnDestroy()
    {
        Messenger.RemoveListener<bool>(KKMacro.CST_BATTLE_FINISHED, BattleFinished);
        Messenger.RemoveListener<bool,bool>(KKMacro.CST_HIDE_BATTLE_UI, HideBattleUI);
        Messenger.RemoveListener<bool,bool>(KKMacro.CST_HIDE_BATTLE_UI_AND_MAP, HideBattleUI);
        Messenger.RemoveListener<bool>(KKMacro.CST_BATTLE_ACTIVE_UI_CAMERA, ActiveCamera);
        Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
        Messenger.RemoveListener<int>(KKMacro.CST_BATTLE_WAVE_CLEAR, WaveClear);
        Messenger.RemoveListener<KKBattleDroppingItem.DroppingType, int>(KKMacro.CST_BATTLE_REWARD_ITEM, RewardItem);
        Messenger.RemoveListener<bool>(KKMacro.CST_BATTLE_PAUSE_TIME_COUNTER, PauseTimeCounter);
        Messenger.RemoveListener(KKMacro.CST_BATTLE_READY_START, BattleReadyStart);
        Messenger.RemoveListener<bool>(KKMacro.CST_BATTLE_END_ILLUSTRATION,ShowBattleEndIllustration);
        Messenger.RemoveListener(KKMacro.CST_BATTLE_SHOW_LOST_PANEL,ShowLostPanel);
        // Speed-ups change the global Time.timeScale, so it is reset here to keep later scenes at
        // normal speed.
        Time.timeScale = 1f;
        m_self = null;
        m_staIsHide = false;
        KKSoundMgr.StopSoundEffect();
        // StopSoundEffect is static, but the pitch reset needs a live sound-manager instance,
        // hence the null check.
        if(KKSoundMgr.SharedInstance()!=null)
        {
			KKSoundMgr.SharedInstance().SetAudioPitch(1f);
        }
    }

    /// <summary>
    /// Puts both tween targets back at their start offsets (buttons at y 100, dialogs at y -150)
    /// with the tweens stopped. ActiveCamera(true) re-enables the tweens to slide them in. Non-PvE
    /// instances do this at once; PvE waits for the CST_BATTLE_ACTIVE_UI_CAMERA broadcast.
    /// </summary>
    void OnEnable()
    {
        m_btnsTw.enabled = false;
        m_dialogsTw.enabled = false;
        m_btnsTw.transform.localPosition = new Vector3(0, 100, 0);
        m_dialogsTw.transform.localPosition = new Vector3(0, -150, 0);
        if (!KKBattleDataMgr.SharedInstance().IsPveCurrInstance())
        {
            ActiveCamera(true);
        }
    }

    void OnDisable()
    {
        
    }

    #endregion

    #region Event handle
    /// <summary>
    /// ContinuePlay only restores Time.timeScale from m_currSpeed; the label, pitch and effect are
    /// left as they were.
    /// </summary>
    void ContinuePlayBtnEvent(GameObject go)
    {
        m_pausePanel.SetActive(false);
        ContinuePlay();
    }

    void SystemSettingBtnEvent(GameObject go)
    {
        KKSystemSettingWindow.CreateSettingPanel();
    }

    /// <summary>
    /// Reports the abandoned battle for the current instance type before closing the scene;
    /// BackToMapBtnEvent does the same.
    /// </summary>
    void BackToCityBtnEvent(GameObject go)
    {
        InterruptNetworkProc();
        m_pausePanel.SetActive(false);
        BackToCity();
    }

    void BackToMapBtnEvent(GameObject go)
    {
        InterruptNetworkProc();
        m_pausePanel.SetActive(false);
        BackToMap();
    }

    /// <summary>
    /// The count lives in m_elapsedTime, so restarting the coroutine resumes from the current value
    /// instead of from zero.
    /// </summary>
    void PauseTimeCounter(bool isPause)
    {
        if(isPause)
        {
            StopCoroutine("CalcTime");
        }
        else
        {
            StartCoroutine("CalcTime");
        }
    }

    /// <summary>
    /// The ready banner is handed to KKGOKillSelf with a 3-second delay.
    /// </summary>
    void BattleReadyStart()
    {
        m_readyBattleSet.SetActive(true);
        KKGOKillSelf.Create(m_readyBattleSet,3f);
    }

    void ShowBattleEndIllustration(bool isWin)
    {
        m_battleUIPanel.SetActive(false);
        if(isWin)
        {
            m_battleEndWinEff.SetActive(true);
        }
        else
        {
            m_battleEndLostEff.SetActive(true);
        }
    }
    #endregion

    #region public Method

    /// <summary>
    /// Reads through m_self, so it needs a live instance (between Awake and OnDestroy).
    /// </summary>
    public static int GetBattleElapsedTime()
    {
        return m_self.m_elapsedTime;
    }
    #endregion

    #region private method

    void CombinationCGStart()
    {
        m_camera.enabled = false;
    }

    void CombinationCGEnd()
    {
        m_camera.enabled = true;
    }

    /// <summary>
    /// Enabling also starts the slide-in tweens that OnEnable reset; disabling only turns off the
    /// camera and leaves the tweens as they are.
    /// </summary>
    void ActiveCamera(bool isActive)
    {
        m_camera.enabled = isActive;
        if(isActive)
        {
            m_btnsTw.enabled = true;
            m_dialogsTw.enabled = true;
        }
    }
     
    /// <summary>
    /// Hiding clears the button handlers and showing restores them. The auto-play and speed-up
    /// effects are toggled only when they would be visible at all. The loot panel follows the hide
    /// state, then the fade coroutine restarts.
    /// </summary>
    void HideBattleUI(bool hide,bool hideDroppingItem)
    {
        if(hide)
        {
            UnRegBtnsEvent();
        }
        else
        {
            RegBtnsEvent();
        }
        if(KKBattleEntityManager.m_staIsAutoPlay)
        {
            KKUtils.ActiveGameObject(m_autoPlayEff,!hide);
        }

        if(m_currSpeed >1)
        {
            KKUtils.ActiveGameObject(m_speedUpEff, !hide);
        }
        m_staIsHide = hide;
        // Stops any fade in progress so a fade-out and a fade-in never change the alpha at the
        // same time.
        StopCoroutine("HideBattleUIProc");
        KKUtils.ActiveGameObject(m_lootPanel, !hide);
        // Unity cannot start a coroutine on an inactive GameObject, so the fade is skipped then
        // and the alpha stays as it was.
        if (gameObject.activeSelf)
        {
            StartCoroutine("HideBattleUIProc");
        }
    }

    /// <summary>
    /// Changes alpha by 4 per second of scaled time, so a full fade takes about 0.25 s at timeScale
    /// 1 and about 0.125 s of real time at timeScale 2. The fade-out stops at 0.01 rather than 0.
    /// </summary>
    IEnumerator HideBattleUIProc()
    {
        const float CST_SPEED = 4f;
        if(m_staIsHide)
        {
            while(true)
            {
                m_battleUiPanel.alpha -= Time.deltaTime * CST_SPEED;
                if (m_battleUiPanel.alpha <= 0f)
                {
                    m_battleUiPanel.alpha = 0.01f;
                    break;
                }
                yield return null;
            }
        }
        else
        {
            while (true)
            {
                m_battleUiPanel.alpha += Time.deltaTime * CST_SPEED;
                if (m_battleUiPanel.alpha >= 1f)
                {
                    m_battleUiPanel.alpha = 1f;
                    break;
                }
                yield return null;
            }
        }
    }

    /// <summary>
    /// Only for guide, dragon corridor and star palace instances: shows the PvE result panel as a
    /// loss with an empty PassLevelSC, without a server reply. Other instance types do nothing
    /// here.
    /// </summary>
    void ShowLostPanel()
    {
        if ( (KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_type == KKInstanceType.E_TYPEY_GUIDE) ||
            (KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_type == KKInstanceType.E_TYPE_DRAGON_CORRIDOR) ||
            (KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_type == KKInstanceType.E_STAR_PALACE))
        {
            PassLevelSC okMsg = new PassLevelSC();
            m_battleResultPanel.SetActive(true);
            KKBattleResultPanel battleResultPanel = m_battleResultPanel.GetComponent<KKBattleResultPanel>();
            battleResultPanel.ShowPveResultPanel(okMsg, false);
        }
    }

    /// <summary>
    /// Stops the clock and returns time to normal speed once the battle ends.
    /// </summary>
    void BattleFinished(bool lost)
    {
        StopCoroutine("CalcTime");
        Time.timeScale = 1f;
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so at timeScale 2 the clock advances twice per real second.
    /// Example: m_elapsedTime 75 gives 75/60 = 1 and 75%60 = 15, shown as "01:15".
    /// </summary>
    IEnumerator CalcTime()
    {
        while(true)
        {
            yield return new WaitForSeconds(1f);
            m_elapsedTime++;
            m_timeLabel.text = string.Format("{0:D2}:{1:D2}", m_elapsedTime / 60, m_elapsedTime % 60);
        }
    }

    void ContinuePlay()
    {
        Time.timeScale = m_currSpeed;
    }

    /// <summary>
    /// Reports the battle as abandoned, choosing the message by instance type in this order. For
    /// dragon corridor it broadcasts CST_ACTIVITYMGR_DATA with 103 instead of calling the server.
    /// Plunder, fight-back and PvP send isWin = false through waiting requests. PvE sends
    /// PassLevelCS with remainCardNum -1 and useTime 0. Replies arrive in NetworkProc; any other
    /// type sends nothing.
    /// </summary>
    public static void InterruptNetworkProc()
    {
        if (KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_type == KKInstanceType.E_TYPE_DRAGON_CORRIDOR)
        {
            Messenger.Broadcast<int>(KKMacro.CST_ACTIVITYMGR_DATA, 103);
        }
        else if (KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_type == KKInstanceType.E_PLUNDER)
        {
            EndPlunderCS msg = new EndPlunderCS();
            msg.isWin = false;
            HttpMgr.HttpCmdWaitingRequest<EndPlunderCS>(ProtocolId.E_END_PLUNDER_1624, msg);
        }
        else if (KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_type == KKInstanceType.E_PLUNDER_FIGHT_BACK)
        {
            EndFightBackCS msg = new EndFightBackCS();
            msg.isWin = false;
            HttpMgr.HttpCmdWaitingRequest<EndFightBackCS>(ProtocolId.E_PLUNDER_FIGHT_BACK_END_1633, msg);
        }
        else if (KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_type == KKInstanceType.E_PVP)
        {
            EndChallengeCS msg = new EndChallengeCS();
            msg.isWin = false;
            KKBattleEntityManager.GetInstance().SetAllCardInfoForStorage(msg);
            HttpMgr.HttpCmdWaitingRequest<EndChallengeCS>(ProtocolId.E_RECHARGE_ARENAS_MSG_1604, msg);
        }
        else if (KKBattleDataMgr.SharedInstance().IsPveCurrInstance())
        {
            PassLevelCS msg = new PassLevelCS();
            msg.remainCardNum = -1;
            msg.useTime = 0;
            msg.roundCount = KKBattleTurnMgr.m_staTurnCount;
            KKBattleEntityManager.GetInstance().SetAllCardInfoForStorage(msg);
            HttpMgr.HttpCmdRequest<PassLevelCS>(ProtocolId.E_BATTLE_RESULT_1203, msg, false);
        }
    }

    /// <summary>
    /// Calls OnDestroy directly, removing all listeners and resetting time scale. The close
    /// broadcast and any reply to the interrupt request are therefore not handled by this object.
    /// </summary>
    void RestartPlay()
    {
        // first clear all battle data
        OnDestroy();
        // then active false
        gameObject.SetActive(false);
        Messenger.Broadcast(KKMacro.CST_BATTLE_CLOSE_SCENE);
        InterruptNetworkProc();
    }

    /// <summary>
    /// Despite its name, this button broadcasts an escape request with a running count instead of
    /// pausing time.
    /// </summary>
    void PauseBtnEvent(GameObject go)
    {
        Messenger.Broadcast<int>(KKMacro.CST_BATTLE_DO_ESCAPE,m_escapeTime++);
    }
    

    /// <summary>
    /// The speed cycles 1 → 1.5 → 2 (only with VIP level above 2) → 1. At 1.5 with VIP level 2 or
    /// less, the else branch shows the VIP popup and drops back to 1. Any value other than 1 or 1.5
    /// also goes back to 1. In real-time PvP, a popup is shown and the speed stays as it is.
    /// </summary>
    void SpeedBtnEvent(GameObject go)
    {
        // set game speed, when click button
        if(KKBattleDataMgr.SharedInstance().IsRealPvp())
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("REAL_PVP_CANT_SPEED_UP"));
            return;
        }

        if (m_currSpeed == 1)
        {
            m_currSpeed = CST_GAME_SPEED_X2;
        }
        else if (m_currSpeed == CST_GAME_SPEED_X2 && KKPlayer.sharedInstance().GetVipLv() > 2) 
        {   
            m_currSpeed = CST_GAME_SPEED_X3;
        }
        else
        {
            if (KKPlayer.sharedInstance().GetVipLv() < 3)
            {
                KKPopupWindow.ShowPopupWindow(Localization.Get("OPEN_THREE_VIP"));
            }
            m_currSpeed = 1;
        }
        SetBattleSpeed();
    }

    /// <summary>
    /// In real-time PvP, timeScale is pinned to 1.5 with a "2x" label, and the method returns
    /// before changing pitch or the effect and before saving. Otherwise the label is set only for
    /// the three known values. For example, a saved 2 with VIP level 2 or less keeps its old label,
    /// yet timeScale still becomes 2. Nothing is saved on the first battle.
    /// </summary>
    void SetBattleSpeed()
    {
        if(KKBattleDataMgr.SharedInstance().IsRealPvp())
        {
            Time.timeScale = CST_GAME_SPEED_X2;
            m_speedLabel.text = "2x";
            return;
        }

        Time.timeScale = m_currSpeed;
        if (m_currSpeed == 1)
        {
            m_speedLabel.text = "1x";
        }
        else if (m_currSpeed == CST_GAME_SPEED_X2)
        {
            m_speedLabel.text = "2x";
        }
        else if (KKPlayer.sharedInstance().GetVipLv() > 2 && m_currSpeed == CST_GAME_SPEED_X3)
        {
            m_speedLabel.text = "3x";
        }
        // Audio pitch follows the speed, so 1.5x speed plays sounds at pitch 1.5.
        KKSoundMgr.SharedInstance().SetAudioPitch(m_currSpeed);
        if (m_currSpeed > 1)
        {
            KKUtils.ActiveGameObject(m_speedUpEff, true);
        }
        else
        {
            KKUtils.ActiveGameObject(m_speedUpEff, false);
        }

        if (!KKAppManager.m_staIsFirstBattle)
        {
            PlayerPrefs.SetFloat("BattleSpeed", m_currSpeed);
        }
    }

    /// <summary>
    /// Needs m_isOpenSpeedUp (level 5 or higher) and is refused in real-time PvP. It flips the
    /// static flag, label, saved preference, light and effect, then broadcasts the new state so
    /// battle logic can follow it.
    /// </summary>
    void AutoPlayBtnEvent(GameObject go)
    {
       
        if (m_isOpenSpeedUp)
        {
            if (KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_type == KKInstanceType.E_REAL_PVP)
            {
               
                KKPopupWindow.ShowPopupWindow(Localization.Get("AUTO_PLAY_TIP_3"));
                return;
            }
            if (!KKBattleEntityManager.m_staIsAutoPlay)
            {
                KKBattleEntityManager.m_staIsAutoPlay = true;
                m_autoPlayLabel.text = string.Format("[a8ffff]{0}[-]", Localization.Get("AUTO"));
                PlayerPrefs.SetInt("AutoPlay", 1);
                KKUtils.ActiveGameObject(m_autoPlayBtnLight, true);
                KKUtils.ActiveGameObject(m_autoPlayEff, true);
                Messenger.Broadcast<bool>(KKMacro.CST_BATTLE_AUTO_PLAY, true);
            }
            else
            {
                KKBattleEntityManager.m_staIsAutoPlay = false;
                m_autoPlayLabel.text = string.Format("[fffad0]{0}[-]", Localization.Get("MANUAL"));
                PlayerPrefs.SetInt("AutoPlay", 0);
                KKUtils.ActiveGameObject(m_autoPlayBtnLight, false);
                KKUtils.ActiveGameObject(m_autoPlayEff, false);
                Messenger.Broadcast<bool>(KKMacro.CST_BATTLE_AUTO_PLAY, false);
            }
        }
        else
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("OPEN_AUTO_PLAY"));
        }
    }
    #endregion

    #region  Battle Result Interface

    /// <summary>
    /// BackToCity, BackToMap and Rechallenge all send the same close-scene broadcast; GotoNextStage
    /// routes through BackToMap.
    /// </summary>
    public void BackToCity()
    {
        Messenger.Broadcast(KKMacro.CST_BATTLE_CLOSE_SCENE);
    }

    public void BackToMap()
    {
        Messenger.Broadcast(KKMacro.CST_BATTLE_CLOSE_SCENE);
    }

    public void Rechallenge()
    {
        Messenger.Broadcast(KKMacro.CST_BATTLE_CLOSE_SCENE);
    }

    public void GotoNextStage()
    {
        BackToMap();
    }

    /// <summary>
    /// Registered as the CST_BATTLE_WAVE_CLEAR listener; takes no action.
    /// </summary>
    private void WaveClear(int waveIndex)
    {
    }

    /// <summary>
    /// Counts the label from its displayed value up to m_currRewardGold in steps of one-thirtieth
    /// of the difference, with a minimum of 1. Example: label 100 and total 400 gives a step of 10
    /// and 30 frames. A difference of 20 gives step 0, raised to 1, so 20 frames. A zero or
    /// negative difference clamps on the first pass and shows the total at once.
    /// </summary>
    IEnumerator DoGoldLabelAnim()
    {
        int currGold = KKUtils.ParseInt(m_goldAmountLabel.text);
        int gold = m_currRewardGold - currGold;
        int speed = gold/30;
        int sum = 0;
        // The sparkle effect is only spawned while the HUD is visible, and KKGOKillSelf is given 3
        // seconds for it.
        if (!m_staIsHide)
        {
            GameObject go = KKEffectProperty.CreateUiEffect(transform.Find("Camera/BattlePanel/Anchor-TopLeft/LootPanel/BgSprite"), "Effects/UI/SH_Eff_UI_BattleUI_panelGold_02");
            KKGOKillSelf.Create(go, 3f);
        }
        if (speed == 0)
        {
            speed = 1;
        }
        while (true)
        {
            sum += speed;
            if (sum > gold)
            {
                sum = gold;
            }
            m_goldAmountLabel.text = (currGold + sum).ToString();
            if (sum == gold)
            {
                break;
            }
            yield return null;
        }
    }
    /// <summary>
    /// Each gold drop raises the target and restarts the count-up from the label's current value,
    /// so quick successive drops keep counting instead of jumping. Each non-gold drop adds one to
    /// the item counter; amount is not used for items.
    /// </summary>
    void RewardItem(KKBattleDroppingItem.DroppingType type, int amount)
    {
        if (type == KKBattleDroppingItem.DroppingType.E_GOLD)
        {
            m_currRewardGold += amount;
            StopCoroutine("DoGoldLabelAnim");
            StartCoroutine("DoGoldLabelAnim");
        }
        else
        {
            int val = KKUtils.ParseInt(m_itemAmountLabel.text);
            m_itemAmountLabel.text = (val + 1).ToString();
            if(!m_staIsHide)
            {
                GameObject go = KKEffectProperty.CreateUiEffect(transform.Find("Camera/BattlePanel/Anchor-TopLeft/LootPanel/ItemSet/Sprite"), "Effects/UI/SH_Eff_UI_BattleUI_panelChest_02"); 
                KKGOKillSelf.Create(go,3f);
            }
        }
    }
    #endregion

    #region Network process

    /// <summary>
    /// Receives every network response broadcast but acts only on battle-end messages; other IDs
    /// fall through the switch. For each handled ID, a nonzero code shows the server error text.
    /// Otherwise the reply is deserialised and the matching result panel is shown with
    /// m_battleIsWin.
    /// </summary>
    private void NetworkProc(KKProtocol.RspMsgCntx msgCntx)
    {
        switch(msgCntx.msgType)
        {
            case ProtocolId.E_BATTLE_RESULT_1203:
                if(msgCntx.code != 0)
                {
                    ErrSC errMsg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errMsg.msg);
                }
                else//normal
                {
                    PassLevelSC okMsg = new PassLevelSC();
                    KKProtocol.PBDeserialize<PassLevelSC>(okMsg, msgCntx.cmd);
                    // On an escaped battle, the scene closes with no result panel and the method
                    // returns, skipping the record broadcast and the statistics call.
                    if(KKBattleDataMgr.SharedInstance().m_isEscapeBattle)
                    {
                        Messenger.Broadcast(KKMacro.CST_BATTLE_CLOSE_SCENE);
                        return;
                    }
                    else
                    {
                        m_battleResultPanel.SetActive(true);
                        KKBattleResultPanel battleResultPanel = m_battleResultPanel.GetComponent<KKBattleResultPanel>();
                        battleResultPanel.ShowPveResultPanel(okMsg, KKBattleDataMgr.SharedInstance().m_battleIsWin);
                        KKTutorialMgr.CheckAndDoBattleEndTutorial();
                        if (KKBattleDataMgr.SharedInstance().m_battleIsWin)
                        {
                            // The star rating is stored only for NPC instances that were won,
                            // taking the score from the reply.
                            if (KKBattleDataMgr.SharedInstance().GetCurrInstanceType()  == KKInstanceType.E_TYPE_NPC)
                            {
                                KKInstanceDataMgr.SharedInstance().SetFinishedLevelStar(KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_localLevelInfo.m_id, okMsg.score);
                            }
                        }
                    }
                    Messenger.Broadcast(KKMacro.CST_BATTLE_FINISHED_IS_RECORD);
                    // A positive score reports 1 to statistics; zero or negative reports -1.
                    var flag = (okMsg.score > 0) ? 1 : -1;//if fail
                    KKStatisticsSdk.LevelFinish(flag);//statistics
                }
                break;
            case ProtocolId.E_RECHARGE_ARENAS_MSG_1604:
                if(msgCntx.code != 0)
                {
                    ErrSC errMsg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errMsg.msg);
                }
                else 
                {
                    EndChallengeSC okMsg = new EndChallengeSC();
                    KKProtocol.PBDeserialize<EndChallengeSC>(okMsg, msgCntx.cmd);
                    m_battleResultPanel.SetActive(true);
                    KKBattleResultPanel battleResultPanel = m_battleResultPanel.GetComponent<KKBattleResultPanel>();
                    battleResultPanel.ShowArenaResultPanel(okMsg, KKBattleDataMgr.SharedInstance().m_battleIsWin);
                }
                break;
            // Besides the result panel, this also hides both countdowns and the HUD. Any result
            // other than 2, including a draw, is shown with true.
            case ProtocolId.E_REAL_PVP_BATTLE_RESULT_1904:
                if (msgCntx.code != 0)
                {
                    ErrSC errMsg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errMsg.msg);
                }
                else
                {
                    PVPBattleResult okMsg = new PVPBattleResult();
                    KKProtocol.PBDeserialize<PVPBattleResult>(okMsg, msgCntx.cmd);
                    m_battleResultPanel.SetActive(true);
                    Messenger.Broadcast<bool>(KKMacro.RTP_SHOW_SELF_COUNT_DOWN, false);
                    Messenger.Broadcast<bool>(KKMacro.RTP_SHOW_OPPONENT_COUNT_DOWN, false);
                    // This broadcast also reaches this object's own HideBattleUI, which clears the
                    // button handlers and fades the HUD out.
                    Messenger.Broadcast<bool, bool>(KKMacro.CST_HIDE_BATTLE_UI, true, true);
                    KKBattleResultPanel battleResultPanel = m_battleResultPanel.GetComponent<KKBattleResultPanel>();
                    if (okMsg.result == 2) //result:1赢2输3平
                    {
                        battleResultPanel.ShowRealPvpResultPanel(okMsg, false);
                        // A loss with loseCause 1 also opens a warning dialog.
                        if (okMsg.loseCause == 1)
                        {
                            KKQueryWindow.ShowQueryWindow(Localization.Get("WARNING"), Localization.Get("BATTLE_RS_ARENA_TIP_4"), null, null, null, null, true);
                        }
                    }
                    else
                    {
                        battleResultPanel.ShowRealPvpResultPanel(okMsg, true);
                    }
                }
                break;

            case ProtocolId.E_END_PLUNDER_1624:
                if (msgCntx.code != 0)
                {
                    ErrSC errMsg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errMsg.msg);
                }
                else
                {
                    EndPlunderSC okMsg = new EndPlunderSC();
                    KKProtocol.PBDeserialize<EndPlunderSC>(okMsg, msgCntx.cmd);
                    m_battleResultPanel.SetActive(true);
                    KKBattleResultPanel battleResultPanel = m_battleResultPanel.GetComponent<KKBattleResultPanel>();
                    battleResultPanel.ShowPlunderResultPanel(okMsg, KKBattleDataMgr.SharedInstance().m_battleIsWin);
                }
                break;

            case ProtocolId.E_PLUNDER_FIGHT_BACK_END_1633:
                if (msgCntx.code != 0)
                {
                    ErrSC errMsg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errMsg.msg);
                }
                else
                {
                    EndFightBackSC okMsg = new EndFightBackSC();
                    KKProtocol.PBDeserialize<EndFightBackSC>(okMsg, msgCntx.cmd);
                    m_battleResultPanel.SetActive(true);
                    KKBattleResultPanel battleResultPanel = m_battleResultPanel.GetComponent<KKBattleResultPanel>();
                    battleResultPanel.ShowPlunderFightBackResultPanel(okMsg, KKBattleDataMgr.SharedInstance().m_battleIsWin);
                }
                break;
            // The champion battle end reply is read as GetChampionInfoSC.
            case ProtocolId.E_CHAMPION_BATTLE_END_2503:
                if (msgCntx.code != 0)
                {
                    ErrSC errMsg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errMsg.msg);
                }
                else
                {
                    GetChampionInfoSC okMsg = new GetChampionInfoSC();
                    KKProtocol.PBDeserialize<GetChampionInfoSC>(okMsg, msgCntx.cmd);
                    m_battleResultPanel.SetActive(true);
                    KKBattleResultPanel battleResultPanel = m_battleResultPanel.GetComponent<KKBattleResultPanel>();
                    battleResultPanel.ShowChampionResultPanel(okMsg, KKBattleDataMgr.SharedInstance().m_battleIsWin);
                }
                break;
        }
    }
    #endregion
}
