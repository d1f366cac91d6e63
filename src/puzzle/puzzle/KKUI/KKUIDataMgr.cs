/*
 * Holds UI-wide state in one KKSingleton instance as public fields that other code reads and
 * writes directly. These fields cover screen entry modes, formation strings, lottery results,
 * int-keyed config tables, and guild and wheel data. Helper methods look values up in these tables
 * or in the arena, shop and character data owned by other managers. Most lookups scan a
 * dictionary's keys or a list for a match and fall back to a fixed default when nothing matches.
 * OpenGoGameUI and OpenUI write mode fields first and only then ask KKUISystem to show a window,
 * so those fields are set when it opens. The time helpers turn millisecond server timestamps into
 * local DateTime values and compare them with KKServerTime.
 */
using UnityEngine;
using System.Collections.Generic;
using protocol;
using System;

public class KKUIDataMgr  : KKSingleton<KKUIDataMgr>
{
    public ElfState m_ElfState;

    public LotteryResultStyle m_LotteryResultStyle;
    
    public bool  m_bLotteryResultAgain;

    public int m_GetItemId;
    
    public FourKingsLvStyle m_FourKingsLvStyle;

    public GoGameStyle      m_GoGameStyle;

    public GoGameOpenStyle       m_GoGameOpenStyle;
    
    public int m_EggOpenLv;

    public int m_TraniningOpenLv;

    public int              m_GoActivityStyle;

    //精灵中心往Home界面传送精灵的ID
    public int m_ElfHomeFindid;
    //领取会员礼包消息列表
    public Dictionary<int, VipReward> m_VipReward = new Dictionary<int, VipReward>();
    //会员礼包状态model 
    public Dictionary<int, MallVipGiftModel> m_MallVipGiftModel = new Dictionary<int, MallVipGiftModel>();
    
    //星级数据
    public StarLvData   m_StarLvData = new StarLvData();
    
    //PVE阵型数据
    public Formationinfo m_FormationPVE = new Formationinfo();
    
    //PVP阵型数据
    public Formationinfo m_FormationPVP = new Formationinfo();

    /// <summary>
    /// Third formation slot. SetFormationPVP2 stamps it FORMATION_PVP2, which is also the initial
    /// value of m_GoGametype below.
    /// </summary>
    public Formationinfo m_FormationPVP2 = new Formationinfo();


    //训练所数据
    public Dictionary<int, protocol.TrainingItem> m_ElfCenterTraining = new Dictionary<int, protocol.TrainingItem>();

    public Dictionary<int, TrainingSysXml> m_TrainingSysXml = new Dictionary<int, TrainingSysXml>();

    public Dictionary<int, TrainingLockXml> m_TrainingLockXml = new Dictionary<int, TrainingLockXml>();

    //PM商店
    public Dictionary<int, PmStoreXml> m_PmStoreXml = new Dictionary<int, PmStoreXml>();
    
    //进入究级精灵中心的方式
    public ElfHomeStyle m_ElfHomeStyle = ElfHomeStyle.ELF_GO_DJ;

    //进入训练所的方式
    public ElfTraningStyle m_ElfTraningStyle = ElfTraningStyle.ELF_GO_DJ;

    //进入究级精灵中心的方式
    public ElfTraningStyle m_ElfReseStyle = ElfTraningStyle.ELF_GO_DJ;

    
    //抽到神龙之后，存储一个（用于进入究级精灵时）
    public protocol.LotteryMsg m_LotteryMsgOne = new protocol.LotteryMsg();

    //抽到筋斗云当前数据
    public List<protocol.LotteryMsg> m_LotteryMsgTen = new List<protocol.LotteryMsg>();
    //抽到时显示的数据
    public Dictionary<int, protocol.LotteryShowModel> m_LotteryShowModel = new Dictionary<int, protocol.LotteryShowModel>();

    //抽到时显示的物品列表
    public Dictionary<int, protocol.ShowItemListModel> m_ShowItemListModel = new Dictionary<int, protocol.ShowItemListModel>();

    //vip解锁等级
    public int vipOpenLv = 11;

    public Dictionary<int, ActivityunlockXml> m_ActivityunlockXml = new Dictionary<int, ActivityunlockXml>();
    
    /// <summary>
    /// CardIsTraining searches this list by card id, and GetTrainingCards returns it as is.
    /// </summary>
    public List<protocol.Card> m_TrainingCards = new List<protocol.Card>();
    
    
    
    //-----------------------后坐力-----------------------
    //后坐力
    public Formationtype     m_GoGametype = Formationtype.FORMATION_PVP2;
    
    //后坐力界面title
    public string           m_GoGameTitleName = string.Empty;

    //后坐力页 发送成功面板
    public List<protocol.Card> m_GoGameCard = new List<protocol.Card>();
    
    //体彩pk3上传的阵型id 
    public string           m_Pvp3Formation = string.Empty;
    //-----------------------后坐力-----------------------
    
    //造人配置表
    public Dictionary<int, MakePlayerXmlData> m_MakePlayerXml = new Dictionary<int, MakePlayerXmlData>();

    //系统开启配置表
    public Dictionary<int, SystemActiveXml> m_SystemActiveXml = new Dictionary<int, SystemActiveXml>();

    //角色皮肤配置表
    public Dictionary<int, CharacterSkinXml> m_CharacterSkinXml = new Dictionary<int, CharacterSkinXml>();

    public Dictionary<int, SkinConditionXml> m_SkinConditionXml = new Dictionary<int, SkinConditionXml>();

    //角色精研配置表
    public Dictionary<int, PmResetXml> m_PmResetXml = new Dictionary<int, PmResetXml>();

    public ResetStyle m_ResetStyle = ResetStyle.RESET_STYLE_ONE;
    
    //玩家的皮肤信息
    public protocol.SkinInfo m_SkinInfo = new SkinInfo();
    
    //精灵中心数据
    public LocalDataProto.KKElfCenterInfo m_ElfCenterInfo = new LocalDataProto.KKElfCenterInfo();


    //公会数据
    public AllianceInfoSC m_AllianceInfoSC = new AllianceInfoSC();  
    public AllianceInfo m_AllianceInfo = new AllianceInfo(); 
    public AllianceJoinListSC m_AllianceJoinListSC = new AllianceJoinListSC();
    public ApplyForAllianceListSC m_ApplyForAllianceListSC = new ApplyForAllianceListSC();
    public List<AllianceRankingInfo> m_AllianceRankingInfo = new List<AllianceRankingInfo>();
    public AllianceLogListSC m_AllianceLogListSC = new AllianceLogListSC();

    public List<ServerItem> m_ServerItem = new List<ServerItem>();
    
    //wheel
    public TurntableInfoSC    m_TurntableInfoSC     = new TurntableInfoSC();
    public TurntableRankSC    m_TurntableRankSC     = new TurntableRankSC();
    public TurntableMsgSC     m_TurntableMsgSC      = new TurntableMsgSC();
    public TurntableSC        m_TurntableSC         = new TurntableSC();
    
    public List<string>       m_WheelMesg           = new List<string>();  
    public List<string>       m_WheeMylMesg         = new List<string>();  

    
    /// <summary>
    /// Each setter stamps the matching Formationtype together with the string, so a slot's type
    /// always agrees with the setter that last wrote it. The getters return the stored slot without
    /// checking whether any setter has run.
    /// </summary>
    public void SetFormationPVE(string FormationInfo)
    {
        m_FormationPVE.m_FormationType  = Formationtype.FORMATION_PVE;
        m_FormationPVE.m_FormationInfo  = FormationInfo;
    }
    
    public Formationinfo GetFormationPVE()
    {
        return m_FormationPVE;
    }
    
    public void SetFormationPVP(string FormationInfo)
    {
        m_FormationPVP.m_FormationType  = Formationtype.FORMATION_PVP;
        m_FormationPVP.m_FormationInfo  = FormationInfo;
    }
    
    public Formationinfo GetFormationPVP()
    {
        return m_FormationPVP;
    }

      public void SetFormationPVP2(string FormationInfo)
    {
        m_FormationPVP2.m_FormationType = Formationtype.FORMATION_PVP2;
        m_FormationPVP2.m_FormationInfo = FormationInfo;
    }

    public Formationinfo GetFormationPVP2()
    {
        return m_FormationPVP2;
    }
    //获取下一段位需要积分
    public int GetArenaNextLvNum(int NowNum, int id)
    {
        // Any id above 7 returns 0 at once, without consulting the table.
        if (id > 7)
        {
            return 0;
        }

        int NextNum = 0;

        // Linear scan of the arena table keys; a missing id leaves NextNum at 0. Example: an entry
        // with XnlDate_4 of 1500 and NowNum of 1200 gives 300.
        foreach (int key in KKSingleton<KKUISystem>.Instance.m_KKArenaMgr.m_ArenaXml.Keys)
        {
            if (id == key)
            {
                NextNum = KKSingleton<KKUISystem>.Instance.m_KKArenaMgr.m_ArenaXml[key].XnlDate_4 - NowNum;
                break;
            }
        }

        // Clamps so that a score already past the threshold reads 0. For example, NowNum 1600
        // against 1500 gives 0 instead of -100.
        if (NextNum <= 0)
        {
            NextNum = 0;
        }
       

        return NextNum;
    }

    /// <summary>
    /// Picks a table key from the current dan m_Dan and returns that entry's XnlDate_2 text, or an
    /// empty string when the chosen key is absent.
    /// </summary>
    public string GetArenaName(bool isNext)
    {
        //比当前低一等级的名称
        int id = KKSingleton<KKUISystem>.Instance.m_KKArenaMgr.GetArenaData().m_Dan;
        string centent = string.Empty;
        
        //当不能超出段位时
        if(!isNext)
        {
            // Dans 0 and 1 both map to key 0, so the id - 2 branch below never looks up a negative
            // key. Example: dan 5 reads key 3.
            if (id <= 1)
            {
                //读取 id为 0 的名称
                foreach (int key in KKSingleton<KKUISystem>.Instance.m_KKArenaMgr.m_ArenaXml.Keys)
                {
                    if (0 == key)
                    {
                        centent = KKSingleton<KKUISystem>.Instance.m_KKArenaMgr.m_ArenaXml[key].XnlDate_2;
                        break;
                    }
                }
            }
            else
            {
                //读取id - 2 的名称
                foreach (int key in KKSingleton<KKUISystem>.Instance.m_KKArenaMgr.m_ArenaXml.Keys)
                {
                    if (id - 2 == key)
                    {
                        centent = KKSingleton<KKUISystem>.Instance.m_KKArenaMgr.m_ArenaXml[key].XnlDate_2;
                        break;
                    }
                }
            }
        }
        else
        {
            // Dans of 8 and above are capped at key 7; any lower dan reads its own key, so dan 5
            // reads key 5.
            if (id >= 8)
            {
                //读取 id为 7 的名称
                foreach (int key in KKSingleton<KKUISystem>.Instance.m_KKArenaMgr.m_ArenaXml.Keys)
                {
                    if (7 == key)
                    {
                        centent = KKSingleton<KKUISystem>.Instance.m_KKArenaMgr.m_ArenaXml[key].XnlDate_2;
                        break;
                    }
                }
            }
            else
            {
                //读取 id的名称
                foreach (int key in KKSingleton<KKUISystem>.Instance.m_KKArenaMgr.m_ArenaXml.Keys)
                {
                    if (id == key)
                    {
                        centent = KKSingleton<KKUISystem>.Instance.m_KKArenaMgr.m_ArenaXml[key].XnlDate_2;
                        break;
                    }
                }
            }
        }
        return centent;
    }

    //------------------------------训练室领卡牌--------------------------------------

    public List<protocol.Card> GetTrainingCards()
    {
        return m_TrainingCards;
    }

    /// <summary>
    /// Linear search by card id; an empty list gives false.
    /// </summary>
    public bool CardIsTraining(long id)
    {
        bool result = false;
        for (int i = 0; i < m_TrainingCards.Count; i++)
        {
            if (m_TrainingCards[i].id == id)
            {
                result = true;
                break;
            }
        }
        return result;
    }

    //打开后坐力界面
    public void OpenGoGameUI(GoGameStyle  style1, GoGameOpenStyle  style2, Formationtype type ,string TitleName)
    {
        // All three mode fields and the title are written before ShowUI, so they are already in
        // place when KKEnterGameUI is shown.
        m_GoGameStyle = style1;

        m_GoGameOpenStyle = style2;

        m_GoGametype = type;
        
        // Only a null title triggers the localized default; an empty string is kept as given. A
        // style other than the two checked leaves m_GoGameTitleName with whatever an earlier call
        // set.
        if (TitleName == null)
        {
            if (style1 == GoGameStyle.GOGAME_recoil)
            {
                m_GoGameTitleName = Localization.Get("ACTIVITY_TITLE_151");
            }
            else if (style1 == GoGameStyle.GOGAME_DEFEND)
            {
                m_GoGameTitleName = Localization.Get("ACTIVITY_TITLE_152");
            }
        }
        else
        {
            m_GoGameTitleName = TitleName;    
        }
        
        KKSingleton<KKUISystem>.Instance.ShowUI("KKEnterGameUI");
    }

    //打开UI
    public void OpenUI(OpenUIStyle Style)
    {
        // Styles with no case fall through and do nothing.
        switch (Style)
        {
            case OpenUIStyle.OPENUI_EGG:
                KKSingleton<KKUISystem>.Instance.ShowUI("KKLightTemple");
                break;
            case OpenUIStyle.OPENUI_FOURKINGS:
                // Each activity entry follows one pattern: set m_GoActivityStyle to 1, show
                // KKActivity, then call GoPveGame with a localized title and a fixed number that
                // differs per case.
                m_GoActivityStyle = 1;
                KKSingleton<KKUISystem>.Instance.ShowUI("KKActivity");
            
                KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.GoPveGame(Localization.Get("ACTIVITY_TITLE_126"), 2);
                break;
            case OpenUIStyle.OPENUI_REALPVPREWARD:
                KKSingleton<KKUISystem>.Instance.ShowUI("KKArenaReward");
                break;
            case OpenUIStyle.OPENUI_SLC:
                m_GoActivityStyle = 1;

                KKSingleton<KKUISystem>.Instance.ShowUI("KKActivity");
            
                KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.GoPveGame(Localization.Get("ACTIVITY_TITLE_125"), 1);
                break;
            
            case OpenUIStyle.OPENUI_DZZX:
                m_GoActivityStyle = 1;

                KKSingleton<KKUISystem>.Instance.ShowUI("KKActivity");
            
                KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.GoPveGame(Localization.Get("ACTIVITY_TITLE_130"), 5);
                break;            
            
            case OpenUIStyle.OPENUI_LMDS:
                m_GoActivityStyle = 1;

                KKSingleton<KKUISystem>.Instance.ShowUI("KKActivity");
            
                KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.GoPveGame(Localization.Get("ACTIVITY_TITLE_131"), 6);
                break;            
            
            case OpenUIStyle.OPENUI_GJZL:
                m_GoActivityStyle = 1;

                KKSingleton<KKUISystem>.Instance.ShowUI("KKActivity");
            
                KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.GoPveGame(Localization.Get("ACTIVITY_TITLE_128"), 4);
                break;

            case OpenUIStyle.OPENUI_REWARD_TASK:
                KKRewardTaskWindow.Create();
                break;
            case OpenUIStyle.OPENUI_SHOP_VIPGift:
                // Both flags are written before ShowUI, so they are already set when KKShop is
                // shown.
                KKSingleton<KKUISystem>.Instance.m_isTopGlod = true;
                KKSingleton<KKUISystem>.Instance.m_isTopDiamond = false;
                KKSingleton<KKUISystem>.Instance.ShowUI("KKShop");
                break;
            case OpenUIStyle.OPENUI_BLOCK_SHOP:
                KKMysticalShopPanel.Create();
                break;

            case OpenUIStyle.OPENUI_ACTIVITY_HAPPLY:
                KKSingleton<KKUISystem>.Instance.ShowUI("KKActivityIng");
                break;
        }
    }

    /// <summary>
    /// Returns the m_SkinResource of the first skin entry whose m_SkinId equals id, in dictionary
    /// enumeration order, or "0" when none matches.
    /// </summary>
    public string GetPlayerAvatarName(int id)
    {
        string avatarName = "0";
        foreach (int key in KKSingleton<KKUIDataMgr>.Instance.m_CharacterSkinXml.Keys)
        {
            if (KKSingleton<KKUIDataMgr>.Instance.m_CharacterSkinXml[key].m_SkinId == id)
            {
                avatarName = KKSingleton<KKUIDataMgr>.Instance.m_CharacterSkinXml[key].m_SkinResource;
                break;
            }
        }

        return avatarName;
    }
    //根据Id 获取开启等级
    public bool GetActivityOpenLv(int Id)
    {
        // The value 200 doubles as the not-found marker: when no m_SystemActiveXml entry has
        // XnlDate_3 equal to Id, the activity counts as open. An entry whose level is exactly 200
        // is treated the same way.
        int lv = 200;
        foreach (int key in m_SystemActiveXml.Keys)
        {
            if (m_SystemActiveXml[key].XnlDate_3 == Id)
            {
                lv = m_SystemActiveXml[key].XnlDate_2;
                break;
            }
        }

        if (lv == 200)
        {
            return true;
        }
        
        // Otherwise the activity is open once the player level reaches lv; for example, lv 30 is
        // open at level 30 but not at 29.
        if (KKPlayer.sharedInstance().GetLv() >= lv)
        {
            return true;
        }
        return false;
    }

    //根据Id 获取开启等级
    public int GetActivityOpenLvs(int Id)
    {
        // Same lookup as GetActivityOpenLv, but it returns the level itself, or 200 when no entry
        // matches.
        int lv = 200;
        foreach (int key in m_SystemActiveXml.Keys)
        {
            if (m_SystemActiveXml[key].XnlDate_3 == Id)
            {
                lv = m_SystemActiveXml[key].XnlDate_2;
                break;
            }
        }

        return lv;
    }
   
   
    //根据等级 得到公会最大人数
    public int GetGuildMaxNum(int Lv)
    {
        // The loop does not stop at a match, so when several entries share the grade the last one
        // wins; with no match the result stays 20.
        int num = 20;
        for (int i = 0; i < KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterInfo.m_Guildist.Count; i++)
        {
            if (KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterInfo.m_Guildist[i].m_guildGrade == Lv)
            {
                num = KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterInfo.m_Guildist[i].m_guildNumber;
            }
        }

        return num;
    }
    //根据等级 得到公会升级经验
    public int GetGuildMaxExp(int Lv)
    {
        // Same scan as GetGuildMaxNum but over m_nextGradeLv: the last matching entry wins, and
        // the result is 100000 when none matches.
        int num = 100000;
        for (int i = 0; i < KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterInfo.m_Guildist.Count; i++)
        {
            if (KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterInfo.m_Guildist[i].m_guildGrade == Lv)
            {
                num = KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterInfo.m_Guildist[i].m_nextGradeLv;
            }
        }

        return num;
    }

    //住配置表里面查找ID 是否可以蛋
    public bool GetIsCanEggs(int k)
    {
        // Reads entry k * 2 of m_ShopClickDate. Its prevTime is passed to ToDateTime, which treats
        // it as milliseconds since the Unix epoch.
        TimeSpan tsr = KKServerTime.getInstance().GetServerDateTime() - ToDateTime(KKSingleton<KKUISystem>.Instance.m_ShopClickDate[k * 2].prevTime);
        int cdTime = KKSingleton<KKUISystem>.Instance.m_ShopClickDate[k * 2].cooldownTime;
        int closeTime = (int)tsr.TotalSeconds;
        
        // Remaining cooldown in seconds, clamped at 0. Example: cooldownTime 600 with 450 s
        // elapsed leaves 150, so the result is false. After 700 s it is 0, and the result is true
        // if freeCount is above 0.
        long curCdtime = cdTime - closeTime;
        curCdtime = curCdtime > 0 ? curCdtime : 0;
        
        if (curCdtime <= 0 && KKSingleton<KKUISystem>.Instance.m_ShopClickDate[k * 2].freeCount > 0)
        {
           return true;
        }
        return false;
    }

    /// <summary>
    /// Adds nowTime as milliseconds to the Unix epoch in UTC, then converts the result to the local
    /// time zone. For example, 86400000 is one day after the epoch.
    /// </summary>
    public static DateTime ToDateTime(long nowTime)
    {
        DateTime st = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        System.TimeSpan t = System.TimeSpan.FromMilliseconds(nowTime);

        st = st + t;
        st = st.ToLocalTime();

        return st;
    }

    /// <summary>
    /// Time from a millisecond timestamp up to the current server time; it is negative if the
    /// timestamp is later than the server time.
    /// </summary>
    public System.TimeSpan GetBetweenTime(long time)
    {
        return KKServerTime.getInstance().GetServerDateTime() - ToDateTime(time);
    }

    public int GetDays(long time)
    {
        // Treats time as seconds and truncates: 90000 gives 1, and any value under 86400 gives 0.
        return (int)(time / 86400);
    }

    /// <summary>
    /// Builds an endless scroll view from a prefab under Tran and returns the new root object. It
    /// sets the view's position, clip range and grid position, plus the UIWrapContent item size and
    /// index range.
    /// </summary>
    public GameObject GetloopScrollObj(int       Style,
                                       Vector3   ScrollViewPos,
                                       Vector4   ScrollViewSize, 
                                       Vector3   GridPos,
                                       Transform Tran,
                                       int       Moves,
                                       int       MinIdex,
                                       int       MaxIdex)
    {
        GameObject scroll = null;
        
        //1为横 2为竖
        if(Style == 1)
        {
            // Any Style other than 1 loads the vertical prefab.
            scroll = Resources.Load("Windows/KKScrollViewX_Endless") as GameObject;
        }
        else
        {
            scroll = Resources.Load("Windows/KKScrollViewY_Endless") as GameObject;
        }

        GameObject ApeMain = KKSingleton<KKUISystem>.Instance.InstantiateObject(scroll, Tran);
        ApeMain.transform.localPosition = ScrollViewPos;
        ApeMain.GetComponent<UIPanel>().clipRange = ScrollViewSize;

        // The prefab root must carry a UIPanel and have a child named Grid that carries a
        // UIWrapContent; otherwise these lookups fail before anything is returned.
        Transform _child = ApeMain.transform.Find("Grid").transform;
        _child.localPosition = GridPos;
        
        UIWrapContent wrap = _child.GetComponent<UIWrapContent>();
        wrap.itemSize = Moves;
        wrap.minIndex = MinIdex;
        wrap.maxIndex = MaxIdex;

        return ApeMain;
    }

    //体彩 匹配结果 逻辑 
    public void OpenVictorylaneAttackUI(List<protocol.Card> card, string formation)
    {
        // Clearing and then copying keeps only this call's cards in m_GoGameCard; the caller's
        // list object itself is not stored.
        m_GoGameCard.Clear();
        for (int i = 0; i < card.Count; i++)
        {
            m_GoGameCard.Add(card[i]);     
        }
        
        m_Pvp3Formation = formation;

        // Passing null as the title makes OpenGoGameUI pick ACTIVITY_TITLE_152, because the style
        // is GOGAME_DEFEND.
        OpenGoGameUI(GoGameStyle.GOGAME_DEFEND, GoGameOpenStyle.GOGAMEOPEN_YES, Formationtype.FORMATION_PVP3, null);
    }

   //获取精灵是否获取
   public bool GetPetIsGet(int cardId)
   {
       bool state = false;
       
       List<protocol.Card> curPlayerList = KKCharacterDataMgr.SharedInstance().GetPbCharacterList();

       // Linear scan of the character list from KKCharacterDataMgr; it stops with true at the
       // first card whose cardId matches, and an empty list gives false.
       for (int i = 0; i < curPlayerList.Count; i++)
       {
           if (curPlayerList[i].cardId == cardId)
           {
               state = true;
               break;
           }
       }
       return state;
   }
}
