/*
 * Drives the plunder screen. It asks the server for the player's plunder status and for the
 * current set of targets and chests, then builds target and chest objects, labels, timers and a
 * refresh progress bar from the replies. Requests go out through HttpMgr, and replies come back
 * through NetworkProc, which is subscribed only while the window is enabled. NetworkProc routes
 * each reply to ReceivePlunder, ReceivePlunderTarget, OpenPlunderBox or GetPlundeRecord. Several
 * coroutines share timestamps taken from Time.realtimeSinceStartup, so countdowns keep real time
 * while the window is hidden, and OnEnable restarts them. When the refresh countdown ends, or
 * every listed target has been beaten, both requests are sent again and the map is rebuilt.
 */
using UnityEngine;
using protocol;
using System.Collections;
using System.Collections.Generic;
using KKNetworkProtocol;

public class KKPlunderWindow : KKUIWindow
{
    /// <summary>
    /// Map id passed to KKInstanceDescWindow.Create when an attack starts.
    /// </summary>
    public const int CST_MAP_ID = 110009014;

    /// <summary>
    /// Set in Start and cleared in OnDestroy, so GetInstance returns null before the first Start
    /// and after the window is destroyed.
    /// </summary>
    public static KKPlunderWindow m_self=null;

    [HideInInspector]
    public List<GameObject> m_plunderTargetList = new List<GameObject>();
    public List<GameObject> m_plunderBoxList = new List<GameObject>();
   
    public GameObject m_closeBtn;
    public GameObject m_aboutBtn;
    public GameObject m_plunderRulePannel;
    public UILabel m_plunderRuleLabel;
    public GameObject m_closePlunderRuleBtn;
    public UISprite m_Progress;
    public UILabel m_remainTimeLabel;
    public GameObject m_detailsBtn;
    public GameObject m_detailsPannel;
    public GameObject m_closeDetailsBtn;
    public GameObject m_plunderResultBtn;
    public GameObject m_warRecordBtn;
    public GameObject m_warRecordPannel;
    public GameObject m_plunderResultPannel;
    public UIGrid m_plunderRecordNode;
    public UILabel m_keysNumLabel;
    public UILabel m_occupyMapsLabel;
    public UILabel m_rewardAddLabel;

    public GameObject m_plunderTargetNode;
    public UILabel m_plunderNumLabel;

    /// <summary>
    /// Five slots that ReceivePlunderTarget fills from the first target's defensive cards; card
    /// index i goes into slot i.
    /// </summary>
    public KKPlunderCharacterTeamSlot[] m_plunderTargetTeam = new KKPlunderCharacterTeamSlot[5];
    public UILabel m_fortressNameLabel;
    public UILabel m_cityLevelLabel;
    /// <summary>
    /// Free attacks left, as sent by the server; AttackListen spends these before offering paid
    /// attacks.
    /// </summary>
    private int m_remainPlunderNum;
    private int m_totalPlunderTimes;
    /// <summary>
    /// Attacks already bought through the VIP privilege; the next price is looked up for this count
    /// plus one.
    /// </summary>
    private int m_vipUsePlunderNum;
    /// <summary>
    /// Free attacks plus VIP purchases still allowed; Attack refuses to open a battle when this is
    /// zero.
    /// </summary>
    private int m_remainVipPlunderNum;
    public UILabel m_goldRewardLabel;
    public UILabel m_oreRewardLabel;
    [HideInInspector]
    public int m_plunderTargetId;
    public UISprite m_fortressIcon;
    public GameObject m_attackBtn;
    public GameObject m_remainNum;
    public GameObject m_remainTimes;
    public UILabel m_remainWaitNextTimes;
    public Formation m_plunderTargetFormation;
    [HideInInspector]
    public List<Card> m_plunderTargetCard;
    [HideInInspector]
    public int m_rewardGoldNum;
    [HideInInspector]
    public int m_rewardOreNum;
    [HideInInspector]
    public List<ItemMsg> m_boxReward;
    /// <summary>
    /// True when the selected target is already plundered, which makes Attack refuse. It is cleared
    /// whenever the target set is reloaded.
    /// </summary>
    public bool m_IsWined = false;
    public bool m_IsPlunder = false;
    /// <summary>
    /// Eight local positions filled in Start; target i of a reply is placed at entry i.
    /// </summary>
    private List<Vector3> m_plunderTargetPosition=new List<Vector3>();
    /// <summary>
    /// Six chest positions filled in Start; chest i of a reply is placed at entry i.
    /// </summary>
    private List<Vector3> m_plunderChestsPositon = new List<Vector3>();

    public static string m_plunderTargetName;
    /// <summary>
    /// Light id of the target, passed to the battle description window by Attack.
    /// </summary>
    public static int m_lightId;

    /// <summary>
    /// Cooldown seconds before the next attack, measured from m_coolinglastTime.
    /// </summary>
    private int m_WaitNextTargetTime;
    /// <summary>
    /// Seconds until the target set refreshes, measured from m_lastTime; OnEnable rebases both when
    /// the window reappears.
    /// </summary>
    private int m_remainTime;
    private int m_remainTimeCount;

    public UILabel m_heroNameLabel;
    private int m_allPlunderTimes;
    private int m_winStreak;
    private int m_attackWin;
    private int m_attackDefeat;
    private int m_attackWinRate;
    private int m_defendWin;
    private int m_dafendDefeat;
    private int m_defendWinRate;
    private int m_heroLevel;

    public UISprite m_heroPortaait;
    public UILabel m_heroLevelLabel;
    public UILabel m_plunderNum;
    public UILabel m_winLabel;
    public UILabel m_attackWinNum;
    public UILabel m_attackDefeatNum;
    public UILabel m_attackWinProbability;
    public UILabel m_defendWinNum;
    public UILabel m_defendDefeatNum;
    public UILabel m_defendWinProbability;
    public UILabel m_plunderTitle;

    [HideInInspector]
    public int m_loseKeys;

    public GameObject m_getBtn;
    public GameObject m_closeBoxBtn;
    public GameObject m_boxPannel;
    public UIGrid m_rewardItemNode;
    [HideInInspector]
    public List<GameObject> m_rewardItemList = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> m_plunderRecordList = new List<GameObject>();
    public GameObject m_getState;
    public GameObject m_notGetState;

    /// <summary>
    /// Holds the open-chest reply until the delayed DelayOpenBoxPanel call can use it, because
    /// Invoke passes no arguments.
    /// </summary>
    private OpenChestSC m_instance;
    [HideInInspector]
    public int winCount;

    public UISprite m_heroPortrait;
    /// <summary>
    /// Realtime timestamp that the refresh countdown measures from.
    /// </summary>
    private float m_lastTime;
    /// <summary>
    /// Refresh seconds left, as last computed by StartRemainTimeCountDown; OnEnable reads it to
    /// decide whether to resume.
    /// </summary>
    private float leftTime;
    /// <summary>
    /// Fill added by StartProgress on top of the fraction that had already elapsed when counting
    /// began.
    /// </summary>
    private float progress;
    /// <summary>
    /// Full length of a refresh period in seconds; it is the denominator of every progress
    /// fraction.
    /// </summary>
    private int remainFreshTime;

    /// <summary>
    /// Realtime timestamp that the attack cooldown measures from.
    /// </summary>
    private float m_coolinglastTime;
    private float coolleftTime;

    public UITexture m_cityIcon;

    /// <summary>
    /// Seconds until an attack is recovered, from the server; counted from m_lastRecoverTime.
    /// </summary>
    private int m_remainingRecoverTime;
    private float m_lastRecoverTime;
    private float m_leftRecoverTime;
    public UILabel m_revoverTimeLabel;
    /// <summary>
    /// Player id of the first target in the latest target reply.
    /// </summary>
    public static int m_playId;

    public static KKPlunderWindow GetInstance()
    {
        return m_self;
    }

    /// <summary>
    /// Wires the button handlers, fills the fixed layout positions that ReceivePlunderTarget
    /// indexes into, and sends the info and target requests. The positions are added before the
    /// requests are sent, so they are in place when a target reply is handled.
    /// </summary>
    void Start()
    {
        m_heroPortrait.spriteName = KKPlayer.sharedInstance().GetPortrait().ToString();
        m_heroPortrait.MakePixelPerfect();
        
        UIEventListener.Get(m_closeBtn).onClick = CloseWindowListen;
        UIEventListener.Get(m_aboutBtn).onClick = AboutPlunderRuleListen;
        UIEventListener.Get(m_closePlunderRuleBtn).onClick = ClosePlunderRuleListen;
        UIEventListener.Get(m_detailsBtn).onClick = DetailsBtnListen;
        UIEventListener.Get(m_closeDetailsBtn).onClick = CloseDetailsListen;
        UIEventListener.Get(m_plunderResultBtn).onClick = PlunderResultListen;
        UIEventListener.Get(m_warRecordBtn).onClick = WarRecordListen;
        UIEventListener.Get(m_attackBtn).onClick = AttackListen;
        UIEventListener.Get(m_getBtn).onClick = GetBoxRewardListen;
        UIEventListener.Get(m_closeBoxBtn).onClick = CloseBoxListen;

        m_plunderTargetPosition.Add(new Vector3(-145, 42, 0));
        m_plunderTargetPosition.Add(new Vector3(207, 51, 0));
        m_plunderTargetPosition.Add(new Vector3(-150, -133, 0));
        m_plunderTargetPosition.Add(new Vector3(197, -134, 0));
        m_plunderTargetPosition.Add(new Vector3(19, 65, 0));
        m_plunderTargetPosition.Add(new Vector3(19, -140, 0));
        m_plunderTargetPosition.Add(new Vector3(-47f, -46,0));
        m_plunderTargetPosition.Add(new Vector3(105, -34, 0));

        m_plunderChestsPositon.Add(new Vector3(207, -38, -89));
        m_plunderChestsPositon.Add(new Vector3(21, -43, -298));
        m_plunderChestsPositon.Add(new Vector3(-203, -45,-277));
        m_plunderChestsPositon.Add(new Vector3(-78, -87,200));
        m_plunderChestsPositon.Add(new Vector3(-103,-30,-39 ));
        m_plunderChestsPositon.Add(new Vector3(-68, 38,120 ));

        m_loseKeys = KKPlayer.sharedInstance().GetLostKey();
        m_self = this;
        InitPlunderInfo();
        LoadingPlunderMaps();

    }

    /// <summary>
    /// A GameObject's coroutines stop when it is deactivated, so each countdown that still holds
    /// time is restarted here. Subscribing here and unsubscribing in OnDisable means replies are
    /// handled only while the window is active.
    /// </summary>
    void OnEnable()
    {
        // Starting StartRemainTimeCountDown runs it up to its first yield. That recomputes
        // leftTime from real elapsed time before the block below reads it.
        if ((int)leftTime > 0)
        {
            StartCoroutine("StartRemainTimeCountDown");
            InitPlunderInfo();
        }
        if (m_Progress.fillAmount > 0f)
        {
            // Rebases the refresh timer: m_lastTime moves forward by the time already spent, and
            // m_remainTime shrinks to what is left. The countdown is unchanged, while
            // StartProgress now sees a larger elapsed fraction. Example: m_remainTime 1800 with
            // leftTime 1200 shifts m_lastTime by 600 and sets m_remainTime to 1200.
            m_lastTime += m_remainTime - (int)leftTime;
            m_remainTime = (int)leftTime;
            StartCoroutine("StartProgress");            
        }
        if ((int)coolleftTime > 0)
        {
            StartCoroutine("StartCoolingTimeCountDown");  
        }
        if ((int)m_leftRecoverTime > 0)
        {
            StartCoroutine("CountDownRecoverTime");
        }
        Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }

    void OnDisable()
    {
        Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }

    void OnDestroy()
    {
        m_self = null;
    }

    /// <summary>
    /// Loads and instantiates the window prefab, then registers it. If the window manager refuses
    /// it, the new object is destroyed so no unregistered copy stays in the scene.
    /// </summary>
    public static void Create()
    {
        GameObject box = (GameObject)GameObject.Instantiate(Resources.Load("PlunderWar/PlunderWarWindow"));
        if (!KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_PLUNDER, box))
        {
            GameObject.Destroy(box);
        }
    }

    private void CloseWindowListen(GameObject go)
    {
        KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_PLUNDER);
    }

    private void AboutPlunderRuleListen(GameObject go)
    {
        m_plunderRulePannel.SetActive(true);
    }

    private void ClosePlunderRuleListen(GameObject go)
    {
        m_plunderRulePannel.SetActive(false);
    }

    /// <summary>
    /// Opens the details panel on the war record tab and destroys rows from an earlier request so
    /// they do not pile up. It then asks for records of type 2; GetPlundeRecord builds the rows
    /// when the reply arrives.
    /// </summary>
    private void DetailsBtnListen(GameObject go)
    {
        m_detailsPannel.SetActive(true);
        m_warRecordBtn.GetComponent<UIToggle>().isChecked = true;
        m_plunderResultBtn.GetComponent<UIToggle>().isChecked = false;
        m_warRecordPannel.SetActive(true);
        m_plunderResultPannel.SetActive(false);
        if (m_plunderRecordList.Count > 0)
        {
            ClearPlunderRecord();
        }
        GetBattleRecordsCS cs = new GetBattleRecordsCS();
        cs.type = 2;
        HttpMgr.HttpCmdRequest<GetBattleRecordsCS>(ProtocolId.E_GET_PLUNDER_RECORD_MSG_1605, cs, true);
    }

    private void CloseDetailsListen(GameObject go)
    {
        m_detailsPannel.SetActive(false);
    }

    /// <summary>
    /// The reply is handled by ReceivePlunder through NetworkProc.
    /// </summary>
    private void InitPlunderInfo()
    {
        GetPlunderInfoCS cs = new GetPlunderInfoCS();
        HttpMgr.HttpCmdRequest<GetPlunderInfoCS>(ProtocolId.E_GET_PLUNDER_MSG_1621, cs, true);
    }

    /// <summary>
    /// The reply is handled by ReceivePlunderTarget through NetworkProc.
    /// </summary>
    private void LoadingPlunderMaps()
    {
        GetPlunderTargetsCS cs = new GetPlunderTargetsCS();
        HttpMgr.HttpCmdRequest<GetPlunderTargetsCS>(ProtocolId.E_GET_PLUNDER_TARGET_MSG_1622, cs, true);
    }

    /// <summary>
    /// Fills the statistics tab from the counts stored by the last ReceivePlunder; nothing is
    /// requested here.
    /// </summary>
    private void PlunderResultListen(GameObject go)
    {
        m_heroNameLabel.text = KKPlayer.sharedInstance().GetName();
        m_heroLevelLabel.text = KKPlayer.sharedInstance().GetLv().ToString(); 
        
        m_warRecordPannel.SetActive(false);
        m_plunderResultPannel.SetActive(true);
        m_plunderNum.text = m_allPlunderTimes.ToString();
        m_winLabel.text = string.Format(Localization.Get("WINSTREAK"), m_winStreak);
        m_attackWinNum.text = m_attackWin.ToString();
        m_attackDefeatNum.text = m_attackDefeat.ToString();
        m_attackWinProbability.text = m_attackWinRate + "%";
        m_defendWinNum.text = m_defendWin.ToString();
        m_defendDefeatNum.text = m_dafendDefeat.ToString();
        m_defendWinProbability.text = m_defendWinRate + "%";
    }

    private void ClearPlunderRecord()
    {
        for (int i = 0; i < m_plunderRecordList.Count; i++)
        {
            GameObject.Destroy(m_plunderRecordList[i]);
        }
        m_plunderRecordList.Clear();
    }

    private void ClearBoxreward()
    {
        for (int i = 0; i < m_rewardItemList.Count; i++)
        {
            GameObject.Destroy(m_rewardItemList[i]);
        }
        m_rewardItemList.Clear();
    }

    /// <summary>
    /// Destroys both the target and chest objects, since both are built from the same target reply
    /// under m_plunderTargetNode.
    /// </summary>
    private void ClearPlunderTarget()
    {
        for (int i = 0; i < m_plunderTargetList.Count; i++)
        {
            GameObject.Destroy(m_plunderTargetList[i]);
        }
        m_plunderTargetList.Clear();
        for (int i = 0; i < m_plunderBoxList.Count; i++)
        {
            GameObject.Destroy(m_plunderBoxList[i]);
        }
        m_plunderBoxList.Clear();
    }

    private void WarRecordListen(GameObject go)
    {
        m_warRecordPannel.SetActive(true);
        m_plunderResultPannel.SetActive(false);
    }

    /// <summary>
    /// Stops the progress and refresh countdown coroutines; when no refresh time remains, the bar
    /// is shown full.
    /// </summary>
    public void RefreshPlunderMap()
    {
        StopCoroutine("StartProgress");
        StopCoroutine("StartRemainTimeCountDown");
        if (m_remainTime == 0)
        {
            m_Progress.fillAmount = 1;
        }      
    }
    /// <summary>
    /// Chooses a path from the counts of the last ReceivePlunder. A free attack goes straight to
    /// Attack. With no free attack but VIP attacks left, a confirm dialog shows the next purchase
    /// price and the purchases left, and calls Attack on yes. With none left, players below VIP
    /// level 15 are offered the shop for the next level, and everyone else gets a message.
    /// </summary>
    private void AttackListen(GameObject go)
    {
        if (m_remainPlunderNum > 0)
        {
            Attack();
        }
        else if (m_remainPlunderNum == 0 && m_remainVipPlunderNum > 0)
        {
            // The price index is purchases so far plus one; after 2 purchases, the price of the
            // third is shown.
            int curPrice = KKVipLocalDataMgr.GetInstance().VipExpendPrice(m_vipUsePlunderNum + 1, (int)PrivilegeID.PID_PLUNDER_NUM);
            int privilegeId = KKVipLocalDataMgr.GetInstance().VipPrivilegeId(KKPlayer.sharedInstance().GetVipLv());
            KKQueryWindow.ShowQueryWindow(Localization.Get("ARENA_TITLE_31"),
                                           string.Format(Localization.Get("EXPEND_CRYSTAL_REMAIN_NUM"),
                                                         curPrice,
                                                         KKVipLocalDataMgr.GetInstance().RefreshNum(privilegeId, (int)PrivilegeID.PID_PLUNDER_NUM)-m_vipUsePlunderNum), 
                                           Localization.Get("YES"),
                                           Localization.Get("NO"),Attack);
        }
       else if (m_remainVipPlunderNum == 0)
       {
           if (KKPlayer.sharedInstance().GetVipLv() < 15)
           {
               KKQueryWindow.ShowQueryWindow(Localization.Get("ARENA_TITLE_31"),
                                              string.Format(Localization.Get("PLEASE_PAY_VIP"), KKPlayer.sharedInstance().GetVipLv() + 1),
                                              Localization.Get("YES"),
                                              Localization.Get("NO"), BuyVipJumpShop);
           }
           else
           {
               KKPopupWindow.ShowPopupWindow(Localization.Get("PLUNDER_NUM_NOT_ENOUGH"));
           }
       }
    }

    /// <summary>
    /// Opens the battle description only when the cooldown is over, the target is not already
    /// plundered and attacks remain. Otherwise one message is shown, checked in order: cooldown
    /// while its widget is visible, then already plundered, then no attacks left.
    /// </summary>
    private void Attack()
    {
        if ((int)coolleftTime == 0 && !m_IsWined && m_remainVipPlunderNum > 0)
        {
            KKInstanceDescWindow.Create(m_plunderTargetFormation, m_plunderTargetCard, CST_MAP_ID,
                KKInstanceType.E_PLUNDER, m_plunderTargetId, m_lightId);
        }
        else if(m_remainTimes.active)
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("PLUNDER_COOL_DOWN"));
        }
        else if (m_IsWined)
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("PLUNDERED"));
        }
        else if (m_remainVipPlunderNum == 0)
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("PLUNDER_NUM_NOT_ENOUGH"));
        }
    }

    private void BuyVipJumpShop()
    {
        KKSingleton<KKUISystem>.Instance.m_isTopDiamond = true;
        KKSingleton<KKUISystem>.Instance.ShowUI("KKShop");
    }
    /// <summary>
    /// Closes the chest panel and shows one key fewer than m_loseKeys; for example 3 becomes "x2".
    /// m_loseKeys itself is left unchanged.
    /// </summary>
    private void GetBoxRewardListen(GameObject go)
    {
        ClearBoxreward();
        m_boxPannel.SetActive(false);
        if (m_loseKeys > 0)
        {
            m_keysNumLabel.text ="x"+(m_loseKeys - 1);
        }
    }

    /// <summary>
    /// Closes the panel without taking the reward and returns the selected chest to its Idle
    /// animation; KKPlunderBox.m_selectBox must be set.
    /// </summary>
    private void CloseBoxListen(GameObject go)
    {
        ClearBoxreward();
        m_boxPannel.SetActive(false);
        KKPlunderBox.m_selectBox.gameObject.GetComponent<Animation>().Play("Idle");
    }

    /// <summary>
    /// Adds a small slice each frame, so the bar climbs from the fraction already elapsed when
    /// counting began to full when m_remainTime runs out. Example: remainFreshTime 3600 and
    /// m_remainTime 1800 start the bar at 0.5. Each frame then adds 0.5 × deltaTime / 1800, which
    /// reaches 1.0 after 1800 seconds.
    /// </summary>
    IEnumerator StartProgress()
    {
        while (true)
        {
            if (m_remainTime > 0)
            {
                float t = 0f;
                // t starts at 0 every frame, so this branch always runs and t is just this frame's
                // share of m_remainTime.
                if (t < 1f)
                {
                    t += Time.deltaTime * 1f / m_remainTime;
                }
                // When nothing had elapsed at the start, the else branch adds the full deltaTime /
                // m_remainTime share instead.
                if ((float)(remainFreshTime - m_remainTime) / (float)remainFreshTime > 0f)
                {
                    progress += Mathf.Lerp(0, 1f - (float)(remainFreshTime - m_remainTime) / (float)remainFreshTime, t);
                }
                else
                {
                    progress += Mathf.Lerp(0, 1, t);
                }
                m_Progress.fillAmount = (float)(remainFreshTime - m_remainTime) / (float)remainFreshTime + progress; 
            }
            yield return null;
        }
    }

    /// <summary>
    /// After a won battle, marks the target whose id equals m_plunderTargetId as beaten and counts
    /// the win. Once the count equals the number of targets, the set is cleared, the timers stop
    /// and both requests are sent again. With an empty target list, the reload also happens without
    /// a win, since 0 equals 0.
    /// </summary>
    public void PlunderTargetWined()
    {
        if (KKBattleDataMgr.SharedInstance().m_battleIsWin)
        {
            m_IsPlunder = true;
            if (m_IsPlunder)
            {
                for (int i = 0; i < m_plunderTargetList.Count; i++)
                {
                    if (m_plunderTargetList[i].GetComponent<KKPlunderTarget>().m_targetId == m_plunderTargetId)
                    {
                        m_plunderTargetList[i].GetComponent<KKPlunderTarget>().FlagPos();
                        m_plunderTargetList[i].GetComponent<KKPlunderTarget>().m_isWinbol = true;
                        m_IsWined = true;
                        m_IsPlunder = false;
                    }
                }
                winCount += 1;
            }
        }

        if (winCount == m_plunderTargetList.Count)
        {
            m_IsWined = false;
            ClearPlunderTarget();
            StopCoroutine("StartProgress");
            StopCoroutine("StartRemainTimeCountDown");
            StopCoroutine("StartCoolingTimeCountDown");
            InitPlunderInfo();
            LoadingPlunderMaps();
            // Resets the fill and the accumulator so the bar restarts from zero for the new target
            // set.
            m_Progress.fillAmount = 0;
            progress = 0;
            
            winCount = 0;
        }
    }

    /// <summary>
    /// Counts real time from m_coolinglastTime and shows the rest of m_WaitNextTargetTime as
    /// hh:mm:ss. Once the wait is reached, the attack-count widget replaces the cooldown widget and
    /// the coroutine stops itself by name.
    /// </summary>
    IEnumerator StartCoolingTimeCountDown()
    {
        float elapsedTime = 0f;
        coolleftTime = 0f;
        while (true)
        {
            elapsedTime = Time.realtimeSinceStartup - m_coolinglastTime;
            if (elapsedTime < m_WaitNextTargetTime)
            {
                coolleftTime = m_WaitNextTargetTime - elapsedTime; 
                m_remainWaitNextTimes.text = CoolTimeLabel(coolleftTime);
            }
            else
            { 
              m_coolinglastTime = Time.realtimeSinceStartup;
              m_remainNum.SetActive(true);
              m_remainTimes.SetActive(false);
              StopCoroutine("StartCoolingTimeCountDown"); 
            }

            yield return null;
        }
    }

    /// <summary>
    /// Stores the server's counts and derives the labels and statistics. The cooldown clock
    /// restarts from now, because remainingPlunderTime is the number of seconds left at reply time.
    /// Coroutines are started only while the object is active, since a coroutine cannot start on an
    /// inactive GameObject.
    /// </summary>
    public void ReceivePlunder(PlunderInfoSC instance)
    {
        m_keysNumLabel.text = "x" + KKPlayer.sharedInstance().GetLostKey();
        m_coolinglastTime = Time.realtimeSinceStartup;
        m_WaitNextTargetTime = instance.remainingPlunderTime;

        // Zero means an attack is available now, so the count widget shows; a positive value shows
        // the cooldown widget and starts its countdown.
        if (m_WaitNextTargetTime == 0)
        {
            m_remainNum.SetActive(true);
            m_remainTimes.SetActive(false);
        }
        else if (m_WaitNextTargetTime > 0)
        {
            m_remainNum.SetActive(false);
            m_remainTimes.SetActive(true);
            if (gameObject.active)
                StartCoroutine("StartCoolingTimeCountDown"); 
        }
        m_occupyMapsLabel.text = instance.territoryNum.ToString();
        m_remainPlunderNum = instance.remainingPlunderTimes;
        m_vipUsePlunderNum = instance.vipPlunderTimes;
        m_totalPlunderTimes = instance.totalPlunderTimes;
        m_plunderNumLabel.text = instance.remainingPlunderTimes + "/" + instance.totalPlunderTimes;
        int privilegeId = KKVipLocalDataMgr.GetInstance().VipPrivilegeId(KKPlayer.sharedInstance().GetVipLv());
        // Free attacks left, plus purchases allowed at this VIP level, minus purchases used.
        // Example: 0 free, 3 allowed and 1 used gives 2.
        m_remainVipPlunderNum = instance.remainingPlunderTimes + KKVipLocalDataMgr.GetInstance().RefreshNum(privilegeId, (int)PrivilegeID.PID_PLUNDER_NUM) - instance.vipPlunderTimes;
        m_allPlunderTimes = instance.plunderTimes + instance.defTimes;
        m_winStreak = instance.winStreak;
        m_attackWin = instance.winTimes;
        m_attackDefeat = instance.plunderTimes - instance.winTimes;
        m_defendWin = instance.defWinTimes;
        m_dafendDefeat = instance.defTimes - instance.defWinTimes;
        // The zero check avoids dividing by zero with no battles. Integer division drops
        // fractions: 3 wins of 4 gives 75, and 2 of 3 gives 66.
        if (m_attackWin + m_attackDefeat == 0)
        {
            m_attackWinRate = 0;
        }
        else
        {
            m_attackWinRate = m_attackWin * 100 / (m_attackWin + m_attackDefeat);
        }
        if (m_defendWin + m_dafendDefeat == 0)
        {
            m_defendWinRate = 0;
        }
        else
        {
            m_defendWinRate = m_defendWin * 100 / (m_defendWin + m_dafendDefeat);
        }

        // The bonus is a fraction of the territory count and win streak shown as a percentage; for
        // example, 0.15 becomes "15%".
        m_rewardAddLabel.text = KKPlunderGoldRewardData.GetInstance().GetGoldIncreasePercent(instance.territoryNum, m_winStreak)*100+"%";
        
        m_remainingRecoverTime = instance.remainingRecoverTime;
        if (gameObject.active)
            RecoverPlunderTime();
    }

    /// <summary>
    /// With recovery time left and attacks below the total, the label appears and the countdown
    /// restarts from now; stopping it first keeps only one copy running. With no time left and
    /// attacks below the total, status is requested again. With no time left and attacks full, the
    /// label is hidden. Positive time with full attacks changes nothing.
    /// </summary>
    private void RecoverPlunderTime()
    {
        if (m_remainingRecoverTime > 0 &&m_remainPlunderNum <m_totalPlunderTimes)
        {
            m_revoverTimeLabel.gameObject.SetActive(true);
            m_lastRecoverTime = Time.realtimeSinceStartup;
            StopCoroutine("CountDownRecoverTime");
            StartCoroutine("CountDownRecoverTime");
        }
        else if (m_remainingRecoverTime == 0 && m_remainPlunderNum < m_totalPlunderTimes)
        {
            InitPlunderInfo();
        }
        else if (m_remainingRecoverTime == 0 && m_remainPlunderNum >= m_totalPlunderTimes)
        {
            m_revoverTimeLabel.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// When the wait ends, status is requested again. ReceivePlunder then calls RecoverPlunderTime,
    /// so the cycle repeats until the server reports a full count.
    /// </summary>
    IEnumerator CountDownRecoverTime()
    {
        float elapsedTime = 0f;
        m_leftRecoverTime = 0f;
        while (true)
        {
            elapsedTime = Time.realtimeSinceStartup - m_lastRecoverTime;
            if (elapsedTime < m_remainingRecoverTime)
            {
                m_leftRecoverTime = m_remainingRecoverTime - elapsedTime;
                m_revoverTimeLabel.text = RemainNumTimeLabel(m_leftRecoverTime);
            }
            else
            {
                m_lastRecoverTime = Time.realtimeSinceStartup;
                InitPlunderInfo();
                
                break;
            }
            yield return null;
        }
    }
    /// <summary>
    /// Rebuilds the map from a target reply. Old objects are destroyed and the refresh clock
    /// restarts from now. One object is made per target, the first target is selected and its
    /// details shown, and then the chests are made. Targets index the eight preset positions and
    /// chests the six, so a reply must not exceed those counts.
    /// </summary>
    public void ReceivePlunderTarget(PlunderTargetsSC instance)
    {
        ClearPlunderTarget();
        m_lastTime = Time.realtimeSinceStartup;
        remainFreshTime = instance.refreshTargetsTotalTime;
        m_remainTime = instance.remainingRefreshTargetsTime;
        m_remainTimeCount = m_remainTime;
		
		if (gameObject.active)
        {
            StartCoroutine("StartRemainTimeCountDown");
            StartCoroutine("StartProgress");
        }
        
        for (int i = 0; i < instance.targets.Count; i++)
        {
            GameObject prefab = GameObject.Instantiate(Resources.Load("PlunderWar/PlunderTarget")) as GameObject;
            prefab.transform.parent = m_plunderTargetNode.transform;
            prefab.transform.localPosition = m_plunderTargetPosition[i];
            prefab.transform.localScale = new Vector3(0.9f, 0.9f, 0);
            prefab.SetActive(true);	
            KKPlunderTarget items = prefab.GetComponent<KKPlunderTarget>();
            items.m_targetId = instance.targets[i].id;
            items.m_playerId = instance.targets[i].playerId;
            items.m_targetName = instance.targets[i].name;
            items.m_targetLevel = instance.targets[i].level;
            items.m_targetIconUrl = instance.targets[i].iconUrl;
            items.m_targetIconFrame = instance.targets[i].iconFrame;
            items.m_targetFighting = instance.targets[i].fightingCapacity;
            items.m_targetRanking = instance.targets[i].ranking;
            items.m_targetBuildingLevel = instance.targets[i].mainBuildingLevel;
            items.m_targetFormation = instance.targets[i].formation;
            items.m_targetDefCards = instance.targets[i].defCards;
            items.m_isWinbol = instance.targets[i].isPlundered;
            items.m_lightId = instance.targets[i].light;
            m_plunderTargetList.Add(prefab);
           
            for (int j = 0; j < instance.targets[i].reward.Count; j++)
            {

                // Only coin and powder rewards are stored; other item ids are ignored, and a later
                // matching entry overwrites an earlier one.
                if (instance.targets[i].reward[j].itemId == (int)AssetType.E_ASSET_COIN)
                {
                    prefab.GetComponent<KKPlunderTarget>().m_targetRewardGoldNum = instance.targets[i].reward[j].itemCount;
                }
                if (instance.targets[i].reward[j].itemId == (int)AssetType.E_ASSET_POWDER)
                {
                    prefab.GetComponent<KKPlunderTarget>().m_targetRewardOreNum = instance.targets[i].reward[j].itemCount;
                }
            }
        }
        // The first target is the default selection: its toggle is checked, and its id, player id,
        // formation and cards are kept for Attack.
        if (instance.targets.Count > 0)
        {
            m_fortressNameLabel.text = string.Format(Localization.Get("WHOSE_BUILDING"), instance.targets[0].name);
            m_cityLevelLabel.text = "Lv" + instance.targets[0].mainBuildingLevel.ToString();
            m_plunderTargetId = instance.targets[0].id;
            m_playId = instance.targets[0].playerId;
            m_plunderTargetFormation = instance.targets[0].formation;
            m_plunderTargetCard = instance.targets[0].defCards;
            m_plunderTargetList[0].GetComponent<UIToggle>().isChecked = true;
            // An already plundered first target makes Attack refuse through m_IsWined.
            if (m_plunderTargetList[0].GetComponent<KKPlunderTarget>().m_isWinbol)
            {
                m_IsWined = true;
            }
            for (int i = 0; i < instance.targets[0].reward.Count; i++)
            {

                if (instance.targets[0].reward[i].itemId == (int)AssetType.E_ASSET_COIN)
                {
                    m_rewardGoldNum = instance.targets[0].reward[i].itemCount;
                }
                if (instance.targets[0].reward[i].itemId == (int)AssetType.E_ASSET_POWDER)
                {
                    m_rewardOreNum = instance.targets[0].reward[i].itemCount;
                }
            }
            m_goldRewardLabel.text = m_rewardGoldNum.ToString();
            m_oreRewardLabel.text = m_rewardOreNum.ToString();
            ShowCityIcon(instance.targets[0].mainBuildingLevel);
            KKPlunderCharacterTeamSlot[] _teamSlot = m_plunderTargetTeam;
            for (int i = 0; i < instance.targets[0].defCards.Count; i++)
            {
                int cardId = instance.targets[0].defCards[i].cardId;
                // A card id of 0 skips its slot and leaves it as it was. Slot i follows card i, so
                // there must be no more than five cards.
                if (cardId != 0)
                {
                    KKUICharacterBaseItem newItem = new KKUICharacterBaseItem();
                    newItem.m_pbCharacter = instance.targets[0].defCards[i];
                    newItem.m_localCharacter = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(cardId);
                    _teamSlot[i].m_itemData = newItem;
                    _teamSlot[i].CreateIconSet();
                    _teamSlot[i].HideNameLabel(true);
                    if (!_teamSlot[i].IsEmpty())
                    {
                        _teamSlot[i].ShowEmptySlot(false);
                    }
                    else
                    {
                        _teamSlot[i].ShowEmptySlot(true);
                    }
                }
            }
        }
        
        // Chest i is placed at chest position i and keeps its server id and chest id for later
        // opening.
        for (int i = 0; i < instance.chests.Count; i++)
        {
            GameObject prefab = (GameObject)GameObject.Instantiate(Resources.Load("PlunderWar/PlunderBox"));
            prefab.transform.parent = m_plunderTargetNode.transform;
            prefab.transform.localPosition = m_plunderChestsPositon[i] ;
            prefab.transform.localScale = new Vector3(60, 60, 60);
            prefab.transform.localEulerAngles = new Vector3(-20, 50, -20);
            prefab.SetActive(true);
            prefab.GetComponent<KKPlunderBox>().m_plunderBoxId = instance.chests[i].id;
            prefab.GetComponent<KKPlunderBox>().m_plunderBoxConId = instance.chests[i].chestId;
            m_boxReward = instance.chests[i].reward;
            m_plunderBoxList.Add(prefab);
        }
    }

    /// <summary>
    /// The texture name appends the level; for example, level 3 loads
    /// "Texture/Plunder/plunder_city_bg3". Levels 1 to 5 each get their own position, and other
    /// levels keep the previous one.
    /// </summary>
    public void ShowCityIcon(int cityLv)
    {
        m_cityIcon.mainTexture = Resources.Load(string.Format("Texture/Plunder/{0}", ("plunder_city_bg" + cityLv))) as Texture2D;
        m_cityIcon.MakePixelPerfect();
        m_cityIcon.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
        switch (cityLv)
        {
            case 1:
                m_cityIcon.gameObject.transform.localPosition = new Vector3(29f, -17, 0f);
                break;
            case 2:
                m_cityIcon.gameObject.transform.localPosition = new Vector3(20f, -17, 0f);
                break;
            case 3:
                m_cityIcon.gameObject.transform.localPosition = new Vector3(24f, -14, 0f);
                break;
            case 4:
                m_cityIcon.gameObject.transform.localPosition = new Vector3(20f, -17, 0f);
                break;
            case 5:
                m_cityIcon.gameObject.transform.localPosition = new Vector3(29f, -15, 0f);
                break;
        }
    }
    /// <summary>
    /// Plays the Get animation, opens the reward panel after 1 second and removes the chest after
    /// 1.5 seconds. Both delayed calls act on KKPlunderBox.m_selectBox as it is when they fire.
    /// </summary>
    private void OpenPlunderBox(OpenChestSC instance)
    {
        m_instance = instance;
        KKPlunderBox.m_selectBox.gameObject.GetComponent<Animation>().Play("Get");
        Invoke("DelayOpenBoxPanel",1f);
        Invoke("DelayDestroyPlunderBox", 1.5f);
    }

    private void DelayDestroyPlunderBox()
    {
        // Removing the chest from the list before destroying it keeps m_plunderBoxList limited to
        // live chests for ClearPlunderTarget.
        m_plunderBoxList.Remove(KKPlunderBox.m_selectBox.gameObject);
        GameObject.Destroy(KKPlunderBox.m_selectBox.gameObject);
    }

    private void DelayOpenBoxPanel()
    {
        _OpenPlunderBox(m_instance);
    }
    /// <summary>
    /// Shows the get state when keys are held and the not-get state otherwise, then adds one slot
    /// per reward item and asks the grid to lay them out.
    /// </summary>
    private void _OpenPlunderBox(OpenChestSC instance)
    {
        m_boxPannel.SetActive(true);
        if (m_loseKeys > 0)
        {
            m_getState.SetActive(true);
            m_notGetState.SetActive(false);
        }
        else
        {
            m_getState.SetActive(false);
            m_notGetState.SetActive(true);
        }
        for (int i = 0; i < instance.reward.Count; i++)
        {
            GameObject prefab = (GameObject)GameObject.Instantiate(Resources.Load("Buildings/Blacksmith/UIStartForgingSlot"));
            // The format argument is 0, so every slot is named "slot000".
            prefab.name = string.Format("slot{0:d3}", 0);
            prefab.transform.parent = m_rewardItemNode.transform;
            prefab.transform.localScale = Vector3.one;
            prefab.transform.localPosition = Vector3.zero;
            m_rewardItemNode.repositionNow = true;
            KKStartForgingSlot itemSlot = prefab.GetComponent<KKStartForgingSlot>();
            KKUIItemBaseItem newItem = new KKUIItemBaseItem();
            LocalDataProto.KKLocalItemInfo localItemInfo = KKItemDataMgr.SharedInstance().GetLocalItemInfo(instance.reward[i].itemId);
            newItem.m_id = instance.reward[i].itemId;
            newItem.m_pbItem = instance.reward[i];
            newItem.m_localItem = localItemInfo;
            newItem.m_iconName = "test001";
            itemSlot.m_itemData = newItem;
            itemSlot.m_slotIndex = 0;
            itemSlot.CreateIconSet();
            m_rewardItemList.Add(prefab);
        }     
    }

    /// <summary>
    /// Builds one row per record. If the local player is not the attacker, the row shows the
    /// attacker with m_isWin 1 when the attacker won. If the player is not the defender, it shows
    /// the defender with m_isWin 1 when the attacker lost. When the player is neither, the second
    /// block overwrites the first. An empty list shows a message instead.
    /// </summary>
    private void GetPlundeRecord(BattleRecordsSC instance)
    {
        if (instance.records.Count > 0)
        {
            for (int i = 0; i < instance.records.Count; i++)
            {
                GameObject prefab = (GameObject)GameObject.Instantiate(Resources.Load("PlunderWar/PlunderItem"));
                prefab.transform.parent = m_plunderRecordNode.transform;
                prefab.transform.localPosition = Vector3.zero;
                prefab.transform.localScale = Vector3.one;
                m_plunderRecordNode.repositionNow = true;
                m_plunderRecordList.Add(prefab);
                if (KKPlayer.sharedInstance().GetId() != instance.records[i].attackerId)
                {
                    KKPlunderRecordItem items = prefab.GetComponent<KKPlunderRecordItem>();
                    items.m_heroName = instance.records[i].attackerName;
                    items.m_heroLv = instance.records[i].attackerLevel;
                    items.m_heroPortrait = instance.records[i].defenderIconUrl;
                    items.m_heroFrame = instance.records[i].defenderIconFrame;                    
                    items.m_addGoldNum = instance.records[i].addGold;
                    items.m_addOreNum = instance.records[i].addMine;
                    items.m_addKeyNum = instance.records[i].addKey;
                    if (instance.records[i].isAttackerWin)
                    {
                        prefab.GetComponent<KKPlunderRecordItem>().m_isWin = 1;
                    }
                    else if (!instance.records[i].isAttackerWin)
                    {
                        prefab.GetComponent<KKPlunderRecordItem>().m_isWin = 0;
                    }
                }
                if (KKPlayer.sharedInstance().GetId() != instance.records[i].defenderId)
                {
                    KKPlunderRecordItem items = prefab.GetComponent<KKPlunderRecordItem>();
                    items.m_heroName = instance.records[i].defenderName;
                    items.m_heroLv = instance.records[i].defenderLevel;
                    items.m_heroPortrait = instance.records[i].defenderIconUrl;
                    items.m_heroFrame = instance.records[i].defenderIconFrame;
                    items.m_addGoldNum = instance.records[i].addGold;
                    items.m_addOreNum = instance.records[i].addMine;
                    items.m_addKeyNum = instance.records[i].addKey;
                    if (instance.records[i].isAttackerWin)
                    {
                        prefab.GetComponent<KKPlunderRecordItem>().m_isWin = 0;
                    }
                    else if (!instance.records[i].isAttackerWin)
                    {
                        prefab.GetComponent<KKPlunderRecordItem>().m_isWin = 1;
                    }
                }
            }
        }
        else
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("NO_PLUNDER_RECORDS"));
        }
    }

    /// <summary>
    /// Updates leftTime and its label each frame. When the time runs out, it stops all three
    /// timers, resets the win state and progress, clears the map and sends both requests again.
    /// Stopping itself by name ends the coroutine at its next yield.
    /// </summary>
    IEnumerator StartRemainTimeCountDown()
    {
        float elapsedTime = 0f;
        leftTime = 0f;
       
        while (true)
        {
            elapsedTime = Time.realtimeSinceStartup - m_lastTime;

            if (elapsedTime < m_remainTime)
            {
                leftTime = m_remainTime - elapsedTime;           
                m_remainTimeLabel.text = TimeLabel(leftTime);
            }
            else
            {               
                StopCoroutine("StartRemainTimeCountDown");
                StopCoroutine("StartProgress");
                StopCoroutine("StartCoolingTimeCountDown");
                m_lastTime = Time.realtimeSinceStartup;
                m_IsWined = false;
                m_Progress.fillAmount = 0;
                progress = 0;
                ClearPlunderTarget();
                InitPlunderInfo();
                LoadingPlunderMaps();
                winCount = 0;
            }
            yield return null;
        }     
    }

    /// <summary>
    /// Splits seconds into hours, minutes and seconds for the localized text; 3725 gives 1, 2 and
    /// 5.
    /// </summary>
    private string TimeLabel(float Time)
    {
        return string.Format(Localization.Get("REMAINING_TIMES"), (int)(Time / 3600), (int)(Time / 60 % 60), (int)(Time % 60));
    }
    /// <summary>
    /// Pads each part to two digits, so 3725 becomes "01:02:05".
    /// </summary>
    private string CoolTimeLabel(float Time)
    {
        return string.Format("{0:D2}:{1:D2}:{2:D2}", (int)(Time / 3600), (int)(Time / 60 % 60), (int)(Time % 60));
    }
    private string RemainNumTimeLabel(float time)
    {
        return string.Format(Localization.Get("REMAIN_NUM_TIME"), (int)(time / 3600), (int)(time / 60 % 60), (int)(time % 60));
    }
    /// <summary>
    /// Routes replies by message type. A non-success code shows the server's error message and
    /// skips the handler, and any other message type is ignored.
    /// </summary>
    void NetworkProc(KKProtocol.RspMsgCntx msgCntx)
    {
        switch (msgCntx.msgType)
        {
            case ProtocolId.E_GET_PLUNDER_MSG_1621:
                if (msgCntx.code != KKMacro.CST_SUCCESS)
                {
                    ErrSC err = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(err.msg);
                }
                else
                {
                    PlunderInfoSC instance = new PlunderInfoSC();
                    KKProtocol.PBDeserialize<PlunderInfoSC>(instance, msgCntx.cmd);
                    ReceivePlunder(instance);
                }
                break;
            case ProtocolId.E_GET_PLUNDER_TARGET_MSG_1622:
                if (msgCntx.code != KKMacro.CST_SUCCESS)
                {
                    ErrSC err = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(err.msg);
                }
                else
                {
                    PlunderTargetsSC instance = new PlunderTargetsSC();
                    KKProtocol.PBDeserialize<PlunderTargetsSC>(instance, msgCntx.cmd);
                    ReceivePlunderTarget(instance);
                }
                break;
            case ProtocolId.E_OPEN_PLUNDER_BOX_MSG_1625:
                if (msgCntx.code != KKMacro.CST_SUCCESS)
                {
                    ErrSC err = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(err.msg);
                }
                else
                {
                   OpenChestSC instance = new OpenChestSC();
                   KKProtocol.PBDeserialize<OpenChestSC>(instance, msgCntx.cmd);
                   OpenPlunderBox(instance);
                }
                break;
            case ProtocolId.E_GET_PLUNDER_RECORD_MSG_1605:  //战报列表
                if (msgCntx.code != KKMacro.CST_SUCCESS)
                {
                    ErrSC err = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(err.msg);
                }
                else
                {
                   BattleRecordsSC instance = new BattleRecordsSC();
                   KKProtocol.PBDeserialize<BattleRecordsSC>(instance, msgCntx.cmd);
                    GetPlundeRecord(instance);
                }
                break;
        }
    }
}
