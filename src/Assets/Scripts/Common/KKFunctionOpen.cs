/*
 * Keeps the player's feature unlock state as one integer per feature, where a value of 0 means the
 * feature is open. The fields are filled from the server's module info and updated as modules
 * open. Callers use the singleton that GetInstance creates on first use. GetIsOpenParam loads all
 * the fields, and StartFunctionOpen marks newly opened modules as open and, when the city main UI
 * exists, creates one unlock window per module. IsCheckFunctionOpen answers for the small ids 1 to
 * 17 and can show a localized popup naming the building and level needed, and IsSystemActive first
 * maps a system id to a type through the open-data manager.
 */
using UnityEngine;
using System.Collections.Generic;
using protocol;

public class KKFunctionOpen
{
    public bool m_isOpen;		//是否已开放

	/// <summary>
	/// These are feature flags set by GetIsOpenParam, and 0 means open, which both
	/// IsCheckFunctionOpen and OpenFunctionListen assume.
	/// </summary>
	public int m_isOpenBastion;		//据点
	public int m_isOpenSmithy;		//铁匠铺
	public int m_isOpenSchool;		//训练营
	public int m_isOpenArena;		//竞技场
	public int m_isOpenTemple;		//神殿
	public int m_isOpenMshop;		//商店
	public int m_isOpenMine;		//矿场
	public int m_isOpenTrade;		//交易所
	public int m_isOpenTower;		// 王者试练塔（原佣兵领主（试炼之塔））

	public int m_isOpenPlayer;		//玩家属性
	public int m_isOpenPacksack;	//宝库
	public int m_isOpenTask;		//日常任务
	public int m_isOpenFriend;		//好友
	public int m_isOpenGuild;       //联盟
	public int m_isOpenShop;		//商店

	public int m_isOpenSpeedup;		//加速（挂机）
	public int m_isOpenDargonCloister;	//龙之炉		
	public int m_isOpenDoubleSpeed;//(11/27将原二倍速改为三倍速，原三倍速改为四倍速)
	public int m_isOpenStart;		//星之神殿
	public int m_isOpenThreeSpeed;//(11/27将原二倍速改为三倍速，原三倍速改为四倍速)
	public int m_isOpenPlunderWar;	//掠夺战
    public int m_isOpenTraining;    //新手村
    public int m_isOpenAchTask;     //成就任务
    public int m_isOpenDayTask;     //日常任务
    public int m_isOpenPmFriend;     //同魔伙伴
    public int m_isOpenHunting;     //**魔狩猎
    public int m_isOpenKing;     //**护魔Boss
    public int m_isOpenBattleCenter;//对打魔斗技场
    public int m_isOpenPvp;         //联盟演武（pvp）
    public int m_isOpenPmShop;      //同魔商店
    public int m_isOpenFixedExchange;//固定兑换
    public int m_isOpenFlickerExchange;//闪光兑换
    public int m_isOpenWonderExchange;//奇迹兑换
    public int m_isOpenCapsuleEgg;  //同魔伙伴占星扭蛋机
    public int m_isOpenBountyMission;//**悬赏任务
    public int m_isOpenChampionRoad;   //99**征服之路

    /// <summary>
    /// This list is filled by RecordOpenFunction and emptied only by CleanRecordList.
    /// </summary>
    public List<int> m_recordFunctionIdList = new List<int>();//客户端表格对应id
    List<int> m_functionIdList = new List<int>();//服务器id
    List<string> m_portraitList = new List<string>();
    List<int> m_portraitPosList = new List<int>();
    List<string> m_talkNameList = new List<string>();
    List<string> m_talkTextList = new List<string>();
    /// <summary>
    /// This field is static, so it is shared regardless of instance, and IsFunctionOpenActive only
    /// reads it.
    /// </summary>
    static public bool m_isShowFunctionOpenPanel = false;
    /// <summary>
    /// Values 1 to 17 match the module ids OpenFunctionListen switches on, and they are the only
    /// types IsCheckFunctionOpen handles; no member has the value 14. The values in the 1000s to
    /// 4000s have no case in IsCheckFunctionOpen, so asking about them always returns false. E_MAX
    /// follows E_GUILD and so equals 18.
    /// </summary>
    public enum SystemType
    {
        E_BASTION = 1001,    //模块id（据点）
        E_SMITHY = 1002,     //模块id（铁匠铺：工会开启）
        E_SCHOOL = 1003,     //模块id（训练营）
        E_ARENA = 1004,      //模块id（竞技场）
        E_TEMPLE = 1005,     //模块id（神殿）
        E_MSHOP = 1006,      //模块id（商店）
        E_MINE = 1007,       //模块id（矿场）
        E_TRADE = 1008,      //模块id（交易所）
        E_TOWER = 1009,      //模块id（王者试练塔（原佣兵领主（试炼之塔））（）
		
        E_PLAYER = 2001,      //系统id（玩家属性）
        E_PACKSACK = 2003,    //系统id（宝库）
        E_TASK = 2008,        //系统id（日常任务）
        E_FRIEND = 2005,      //系统id（好友）
        E_SHOP = 2007,        //系统id（商店）

        E_SPEEDUP = 3001,     //功能id（加速（挂机））
        E_DARGON = 4001,      //龙之炉
        E_DOUBLE_SPEED = 3002, //双倍速
        E_START = 4002,        //星之神殿
        E_THREE_SPEED = 3003,   //三倍速
        E_PLUNDER_WAR = 4003,    //掠夺战
        E_TRAINING = 1,
        E_ACHTASK = 2,
        E_DAYTASK = 3,
        E_PMFRIEND = 4,
        E_HUNTING = 5,
        E_KING = 6,
        E_BATTLE_CENTER = 7,
        E_PVP = 8,
        E_PMSHOP = 9,
        E_FIXED_EXCHANGE = 10,
        E_FLICKER_EXCHANGE = 11,
        E_WONDER_EXCHANGE = 12,
        E_PM_CAPSULE_EGG = 13,
        E_BOUNTY_MISSION = 15,
        E_CHAMPION_ROAD = 16,
        E_GUILD = 17,
		E_MAX
    };

    /// <summary>
    /// Runs the same check with the popup turned off.
    /// </summary>
    public bool IsFunctionOpen(SystemType type)
    {
        return IsCheckFunctionOpen(type);
    }
    /// <summary>
    /// Returns true only when the field for a handled type is exactly 0. Any nonzero value, or an
    /// unhandled type, falls through to the popup step and then returns false.
    /// </summary>
    public bool IsCheckFunctionOpen(SystemType type, bool isPopupTips = false)
    {
        switch (type)
        {
            // For example, m_isOpenTraining == 0 gives true for E_TRAINING, while a value of 1
            // breaks out and ends in false.
            case SystemType.E_TRAINING:
                if (m_isOpenTraining == 0)
                {
                    return true;
                }
                break;
            case SystemType.E_ACHTASK:
                if (m_isOpenAchTask == 0)
                {
                    return true;
                }
                break;
            case SystemType.E_DAYTASK:
                if (m_isOpenDayTask == 0)
                {
                    return true;
                }
                break;
            case SystemType.E_PMFRIEND:
                if (m_isOpenPmFriend == 0)
                {
                    return true;
                }
                break;
            case SystemType.E_HUNTING:
                if (m_isOpenHunting == 0)
                {
                    return true;
                }
                break;
            case SystemType.E_KING:
                if (m_isOpenKing == 0)
                {
                    return true;
                }
                break;
            case SystemType.E_BATTLE_CENTER:
                if (m_isOpenBattleCenter == 0)
                {
                    return true;
                }
                break;
            case SystemType.E_PVP:
                if (m_isOpenPvp == 0)
                {
                    return true;
                }
                break;
            case SystemType.E_PMSHOP:
                if (m_isOpenPmShop == 0)
                {
                    return true;
                }
                break;
            case SystemType.E_FIXED_EXCHANGE:
                if (m_isOpenFixedExchange == 0)
                {
                    return true;
                }
                break;
            case SystemType.E_FLICKER_EXCHANGE:
                if (m_isOpenFlickerExchange == 0)
                {
                    return true;
                }
                break;
            case SystemType.E_WONDER_EXCHANGE:
                if (m_isOpenWonderExchange == 0)
                {
                    return true;
                }
                break;
            case SystemType.E_PM_CAPSULE_EGG:
                if (m_isOpenCapsuleEgg == 0)
                {
                    return true;
                }
                break;
            case SystemType.E_BOUNTY_MISSION:
                if (m_isOpenBountyMission == 0)
                {
                    return true;
                }
                break;
            case SystemType.E_CHAMPION_ROAD:
                if (m_isOpenChampionRoad == 0)
                {
                    return true;
                }
                break;
            // E_GUILD reads m_isOpenGuild, which GetIsOpenParam takes from alliance and
            // OpenFunctionListen sets with id 17.
            case SystemType.E_GUILD:
                if (m_isOpenGuild == 0)
                {
                    return true;
                }
                break;
            default:
                break;
        }

        //模块未开启
        if (true == isPopupTips)
        {
            //获取模块属性数据
            KKPopupWindow.ShowPopupWindow(string.Format(Localization.Get("FUNCTION_OPEN"), KKFunctionOpenDataMgr.GetInstance().GetOpenBuildingName((int)type), KKFunctionOpenDataMgr.GetInstance().GetOpenFunctionLv((int)type)));
        }

        // Every locked or unhandled type reaches this line. When isPopupTips was true, the popup
        // has already been shown, using the building name and level looked up for (int)type, for
        // example 1004 for E_ARENA.
        return false;
    }
    /// <summary>
    /// This field is public and static, so code can also read or replace the instance directly.
    /// </summary>
    public static KKFunctionOpen m_self = null;
    /// <summary>
    /// The instance is created on the first call, and the same object is returned afterwards.
    /// </summary>
    public static KKFunctionOpen GetInstance()
    {
        if (m_self == null)
        {
            m_self = new KKFunctionOpen();
        }

        return m_self;
    }
    public static bool IsFunctionOpenActive()
    {
        return m_isShowFunctionOpenPanel;
    }
    private int m_cityType;
    private KKCityMainUICtrl city;
    private int m_beginStoryId;
    /// <summary>
    /// Copies each flag from the server reply. Several fields share one source: m_isOpenTask and
    /// m_isOpenDayTask both take dayTask, and m_isOpenArena and m_isOpenBattleCenter both take
    /// arena.
    /// </summary>
    public void GetIsOpenParam(protocol.GetModuleInfoSC instance)
    {
        m_isOpenBastion = instance.bastion;
        m_isOpenSmithy = instance.smithy;
        m_isOpenSchool = instance.school;
        m_isOpenArena = instance.arena;
        m_isOpenTemple = instance.temple;
        m_isOpenMshop = instance.mshop;
        m_isOpenMine = instance.mine;
        m_isOpenTrade = instance.trade;
        m_isOpenTower = instance.tower;

        m_isOpenPlayer = instance.player;
        m_isOpenPacksack = instance.packsack;
        m_isOpenTask = instance.dayTask;
        m_isOpenFriend = instance.friend;
        // This value is overwritten below with alliance, so the guild value read here does not
        // remain.
        m_isOpenGuild = instance.guild;
        m_isOpenShop = instance.shop;             

        m_isOpenSpeedup = instance.auto;
        m_isOpenDargonCloister = instance.lhl;
        m_isOpenDoubleSpeed = instance.speedup;
        m_isOpenStart = instance.xg12;
        m_isOpenThreeSpeed = instance.speedup2;
        m_isOpenPlunderWar = instance.ldz;

        m_isOpenTraining = instance.training;
        m_isOpenAchTask = instance.achievement;
        m_isOpenDayTask = instance.dayTask;
        m_isOpenPmFriend = instance.social;
        m_isOpenHunting = instance.hunting;
        m_isOpenKing = instance.boss;
        m_isOpenBattleCenter = instance.arena;
        m_isOpenPvp = instance.allianceCompetitive;
        m_isOpenPmShop = instance.friendlyShop;
        m_isOpenFixedExchange = instance.staticExchange;
        m_isOpenFlickerExchange = instance.shiningExchange;
        m_isOpenWonderExchange = instance.miracleExchagne;
        m_isOpenCapsuleEgg = instance.summon;
        m_isOpenBountyMission = instance.optionalTask;
        m_isOpenChampionRoad = instance.champion;
  
        // This is the last write to m_isOpenGuild, so alliance decides E_GUILD.
        m_isOpenGuild = instance.alliance;
    }

	void FinishCallBack()
	{
	}

    void ResetBuildingFunction(KKBuildingBaseItem build, int buildId)
    {
        // The level comes from the building data manager by building id; for example, level 5
        // gives "Lv.5".
        build.m_buildLvLabel.text = "Lv." + KKCityBuildingDataMgr.SharedInstance().GetPbBuildLevel(buildId);
        build.m_buildLogolabel.color = new Color(0.90f,0.88f,0.59f);
    }

    void SendFunctionOpen(int openType)
    {
        // Wraps the module id in a CompleteModuleCS and sends it with the 6703 protocol id.
        CompleteModuleCS request = new CompleteModuleCS();
        request.moduleId = openType;
        HttpMgr.HttpCmdRequest<CompleteModuleCS>(KKNetworkProtocol.ProtocolId.E_FUNCTION_OPEN_6703, request, true);
    }

    /// <summary>
    /// Appends each id in order without checking for duplicates.
    /// </summary>
    public void RecordOpenFunction(List<int> recordIdList)
    {
        for (int i = 0; i < recordIdList.Count; i++)
        {
            m_recordFunctionIdList.Add(recordIdList[i]);
        }
    }

    /// <summary>
    /// The flags are updated first, so checks made while the windows are created already see the
    /// modules as open. If the city main UI is absent, only the flags change and no window is
    /// created.
    /// </summary>
    public void StartFunctionOpen(protocol.OpenModuleSC instance)
    {
        OpenFunctionListen(instance.moduleId);
        if (KKCityMainUICtrl.GetInstance() != null)
        {
            // Creates one window per module id, in the order received, before
            // StartCreateOpenWindow is called.
            instance.moduleId.ForEach(KKFunctionOpenWindow.Create);
            KKCityMainUICtrl.GetInstance().StartCreateOpenWindow();
        }
    }

    void ClearList(int moduleId)
    {
    }

    public void CleanRecordList()
    {
        m_recordFunctionIdList.Clear();
    }

    /// <summary>
    /// Clears only the server id list; the recorded ids and the open flags stay as they are.
    /// </summary>
    public void Release()
    {
        m_functionIdList.Clear();
    }

    /// <summary>
    /// Maps a system id to a SystemType value through the open-data manager. Zero or a negative
    /// result means there is no mapping, so the method returns false without a popup. For example,
    /// a mapping of 5 checks E_HUNTING, which is true only if m_isOpenHunting is 0.
    /// </summary>
    public bool IsSystemActive(int systemId)
    {
        int systemType = KKFunctionOpenDataMgr.GetInstance().GetSystemType(systemId);
        if (systemType > 0)
        {
            return IsFunctionOpen((SystemType)systemType);            
        }
        return false;
    }

    /// <summary>
    /// Sets the flag for each listed module id to 0, meaning open. Ids outside 1 to 17, and 14, are
    /// ignored, and repeated ids do no harm.
    /// </summary>
    public void OpenFunctionListen(List<int> moduleIdList)
    {
        for (int i = 0; i < moduleIdList.Count; i++)
        {
            switch (moduleIdList[i])
            {
                case 1:
                    m_isOpenTraining = 0;
                    break;
                case 2:
                    m_isOpenAchTask = 0;
                    break;
                case 3:
                    m_isOpenDayTask = 0;
                    break;
                case 4:
                    m_isOpenPmFriend = 0;
                    break;
                case 5:
                    m_isOpenHunting = 0;
                    break;
                case 6:
                    m_isOpenKing = 0;
                    break;
                case 7:
                    m_isOpenBattleCenter = 0;
                    break;
                case 8:
                    m_isOpenPvp = 0;
                    break;
                case 9:
                    m_isOpenPmShop = 0;
                    break;
                case 10:
                    m_isOpenFixedExchange = 0;
                    break;
                case 11:
                    m_isOpenFlickerExchange = 0;
                    break;
                case 12:
                    m_isOpenWonderExchange = 0;
                    break;
                case 13:
                    m_isOpenCapsuleEgg = 0;
                    break;
                case 15:
                    m_isOpenBountyMission = 0;
                    break;
                case 16:
                    m_isOpenChampionRoad = 0;
                    break;
                case 17:
                    m_isOpenGuild = 0;
                    break;
                default:
                    break;
            }
        }
    }
    private List<KKLocalStoryInfo> storyList = new List<KKLocalStoryInfo>();	//临时剧情存储list
    //保存剧情起始id，这样方便托管时直接打开剧情
    void LoadStoryFinish(int cityType)
    {
        m_cityType = cityType;
        if (m_beginStoryId != 0)
        {				//处理开启功能后的剧情
            LoadStory(m_beginStoryId, new Callback(FinishCallBack));
        }
        else
        {
            FinishCallBack();
        }
    }

    /// <summary>
    /// The callback is passed through unchanged to the story window.
    /// </summary>
    public void LoadStory(int beginId, Callback FinishFunction)
    {
        KKStoryWindow.AddTalkItem(beginId, FinishFunction);
    }
}
