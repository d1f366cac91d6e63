/*
 * Holds the map layer's scene state on the client. It loads area, NPC, pet-appearance, reward and
 * unlock-condition tables from a local protobuf file, answers lookups over them, and keeps static
 * flags such as the player's state and the NPC being sought. Pathfinding starts in SeekNpc, which
 * walks the player to an NPC in the current area, walks to the portal toward the NPC's area, or
 * falls back to teleporting through ShowTransmit and the TransmitToTarget methods. Each teleport
 * ends in SendTransmitMessage, which sets the state to Transmit and sends an EnterScene request.
 * Server replies reach NetworkProc through the Messenger listener that the constructor registers,
 * so SharedInstance must run before replies arrive. The scene reply replaces the current scene id,
 * player and pickup lists, and the reward and unlocked-scene lists, then broadcasts a scene switch
 * and starts loading the new scene; ClearState resets the per-session part of this state.
 */
using System;
using System.Collections.Generic;
using KKNetworkProtocol;
using protocol;
using LocalDataProto;
using UnityEngine;

/// <summary>
/// Instance data lives on the object reached through SharedInstance: scene ids, lists from the
/// server, and the loaded tables. Pathfinding flags and playerState are static, so every caller
/// shares them, including the static transmit helpers.
/// </summary>
public class KKSceneDataMgr
{
    #region public arg enum ......................
    public readonly GameObject PlayerNamePrefab;
    public readonly GameObject PlayerTitlePrefab;
    public readonly GameObject PlayerPrefab;
    public readonly GameObject PickUpPrefab;
    public readonly GameObject MouseClickPrefab;
    public readonly GameObject ShadowPrefab;
    public readonly GameObject SceneTransformInPrefab;
    public readonly GameObject SceneTransformOutPrefab;

    /// <summary>
    /// Default movement speed. m_PlayerMoveSpeed starts at this value, and ClearState puts it back.
    /// </summary>
    public const float playerMoveSpeed = 6f;

    #region SaveType
    /// <summary>
    /// PlayerPrefs keys. The joystick key stores 0 for joystick movement and -1 for tap-to-move.
    /// The transmit-tips key stores 1 once the player has chosen not to see the teleport prompt
    /// again, and 0 otherwise.
    /// </summary>
    public const string SaveType_Joystick = "Joystick";
    public const string SaveType_TransmitTips = "TransmitTips";
    public const string SaveType_DisplayCount = "PlayerDisplayCount";
    #endregion

    /// <summary>
    /// Current activity of the local player, held in the static playerState. Pathfinding and cancel
    /// code leave FishingReady and IsFishing as they are, teleport code refuses to act while
    /// IsFishing, and error replies to scene or enter-scene requests fall back to Normal.
    /// </summary>
    public enum PlayerState
    {
        Birth,                      //出生阶段
        Normal,                     //平常状态
        EnterBattle,                //进入战斗
        Dialog,                     //对话状态
        TaskPathfinding,            //有任务寻路状态
        SubmitPet,                  //提交战斗数据
        SubmitItem,                 //提交物品状态
        Transmit,                   //传送状态
        Backing,                    //返回状态
        PickUpItem,                 //进入拾取状态
        Jump,
        Healing,
        Hunting,
        OpenActive,
        FishingReady,
        IsFishing,
    }

    public enum TargetType
    {
        Npc,
        Player,
        OtherPlayer,
    }

    /// <summary>
    /// Area type values compared against m_areaType. CheckAreaType tests for Town, and fishing
    /// replies are ignored unless the current area has the Fishing type.
    /// </summary>
    public const int SceneType_Town = 1;        //大城市
    public const int SceneType_Field = 2;       //野外
    public const int SceneType_Special = 3;     //挑战賽
    public const int SceneType_Cavern = 4;      //洞穴
    public const int SceneType_Champion = 5;    //冠军赛场
    public const int SceneType_Fishing = 6;     //钓鱼

    //标签层
    public const string Tag_Ground = "Ground";                  //地面  0
    public const string Tag_Player = "Player";                  //玩家  9
    public const string Tag_Pet = "Pet";                        //精灵  10
    public const string Tag_Npc = "Npc";                        //NPC  12
    public const string Tag_Portal = "Portal";                  //传送点  16
    public const string Tag_OtherPlayer = "OtherPlayer";        //其它玩家 17
    public const string Tag_Grass = "Grass";                    //草地 18
    public const string Tag__Barrir = "Barrir";                 //游泳区域
    public const string Tag_House = "House";                    //房子
    public const string Tag_Wall = "Wall";                      //墙
    public const string Tag_Chair = "Chair";                    //椅子（用于坐下）
    public const string Tag_Tree = "Tree";                      //树（用于遮挡）
    public const string Tag_Water = "Water";                    //水
    public const string Tag_Sand = "Sand";                      //沙
    public const string Tag_DroppingItem = "Tag_DroppingItem";  // PickUp
    public const string Tag_CaveRoad = "CaveRoad";      //洞穴光线
    public const string Tag_PickUp = "PickUp";          //拾取物品
    public const string Tag_ChamChestPickUp = "ChestPickUp";        //冠军赛容器拾取点
    public const string Tag_NpcEvent = "NpcEvent";      //NPC样式表现
    public const string Tag_Jump = "Jump";      //跳
    public const string Tag_Door = "Door";      //门
    public const string Tag_Healing = "Healing";  //剧情需求
    public const string Tag_Hunting = "Hunting";  //剧情需求
    public const string Tag_Fish = "Fish";  //钓鱼区域

    //当前大地图状态
    public enum BuildingCategory
    {
        Scene,          //在场景
        PmCenter,       //精灵中心
        /// <summary>
        /// City shares the value of Scene, so both are 0, and PmCenter is 1. NetworkProc maps a
        /// player's buildingCategory of 0 or 1 onto these; for any other number it keeps the stored
        /// value.
        /// </summary>
        City = Scene,   //在主城（同 Scene）
    }

    //任务操作类型
    public const string ConditionType_01 = "QuestType_01";          //戴维面上对话npc            开始对话
    public const string ConditionType_02 = "QuestType_02";          //通关剧情关卡             开始战斗
    public const string ConditionType_03 = "QuestType_03";          //通关训练营关卡            开始战斗
    public const string ConditionType_04 = "QuestType_04";          //通关洞穴关卡             开始战斗
    public const string ConditionType_05 = "QuestType_05";          //通关水池关卡             开始战斗
    public const string ConditionType_06 = "QuestType_06";          //挑战战胜馆主            开始战斗
    public const string ConditionType_07 = "QuestType_07";          //出现昆虫精灵            开始战斗
    public const string ConditionType_08 = "QuestType_08";          //wifi密码战斗中            开始战斗
    public const string ConditionType_09 = "QuestType_09";          //克洛希在动画完毕后            内部触发
    public const string ConditionType_10 = "QuestType_10";          //PokeStar的战斗            开始战斗
    public const string ConditionType_11 = "QuestType_11";          //丛芳的动画过程中的战斗            开始战斗
    public const string ConditionType_12 = "QuestType_12";          //迪尔加大蝙蝠战斗            开始战斗
    public const string ConditionType_13 = "QuestType_13";          //盖兰灵鼬战斗
    public const string ConditionType_14 = "QuestType_14";          //加布利亚斯动画完毕后           内部触发
    public const string ConditionType_15 = "QuestType_15";          //动画后，击败绿叶洋子            开始战斗
    public const string ConditionType_16 = "QuestType_16";          //击败冠军之战            开始战斗
    public const string ConditionType_17 = "QuestType_17";          //动画后，击败龙卷灾            开始战斗
    public const string ConditionType_18 = "QuestType_18";          //进入到战斗小节，开始战斗动画，战斗中            开始战斗
    public const string ConditionType_19 = "QuestType_19";          //克雷连恩和拉鲁坦进入视野时，对话            开始对话
    public const string ConditionType_20 = "QuestType_20";          //克雷连恩动画过程中被击败            开始战斗
    public const string ConditionType_21 = "QuestType_21";          //动画完毕，系统对话。 对话
    public const string ConditionType_22 = "QuestType_22";          //NPC野生在对话中被击败并进入战斗后，战斗中            开始战斗
    public const string ConditionType_23 = "QuestType_23";          //丹迪在动画完毕后出现。            开始战斗
    public const string ConditionType_24 = "QuestType_24";          //对话完毕后，鸭嘴兽            开始战斗
    public const string ConditionType_25 = "QuestType_25";          //骆驼和洋子对话后，战斗中            开始战斗
    public const string ConditionType_26 = "QuestType_26";          //缇葛斯与卡古尼战斗            开始战斗
    public const string ConditionType_27 = "QuestType_27";          //卡古尼对话后战斗中            开始战斗
    public const string ConditionType_28 = "QuestType_28";          //王磊战斗中            开始战斗
    public const string ConditionType_29 = "QuestType_29";          //戏水野泳者            开始战斗
    public const string ConditionType_30 = "QuestType_30";          //康洛戴库拉那加动画过程中战斗            开始战斗
    public const string ConditionType_31 = "QuestType_31";          //飞伊特兰动画过程中战斗            开始战斗
    public const string ConditionType_32 = "QuestType_32";          //冠军赛3级坦克战斗            开始战斗
    public const string ConditionType_33 = "QuestType_33";          //冠军赛4级坦克战斗            开始战斗
    public const string ConditionType_34 = "QuestType_34";          //冠军赛5级坦克战斗            开始战斗
    public const string ConditionType_35 = "QuestType_35";          //冠军赛创世之战            开始战斗
    public const string ConditionType_36 = "QuestType_36";          //冠军赛统领之王战            开始战斗
    public const string ConditionType_37 = "QuestType_37";          //冠军赛统治帝王            开始战斗
    public const string ConditionType_38 = "QuestType_38";          //冠军赛丛芳冠军对战            开始战斗
    public const string ConditionType_39 = "QuestType_39";          //冠军赛阿强卡二战            开始战斗
    public const string ConditionType_40 = "QuestType_40";          //冠军赛伊伯对战            开始战斗
    public const string ConditionType_41 = "QuestType_41";          //米密走与NPC一战【动画过程中】，玩家被击飞            开始战斗
    public const string ConditionType_42 = "QuestType_42";          //光芒女菲            开始战斗
    public const string ConditionType_43 = "QuestType_43";          //光芒男再            开始战斗
    public const string ConditionType_44 = "QuestType_44";          //光芒男三            开始战斗
    public const string ConditionType_45 = "QuestType_45";          //迪尔的大师球             内部触发
    public const string ConditionType_46 = "QuestType_46";          //康戴空吾怪 内部触发
    public const string ConditionType_47 = "QuestType_47";          //原初之神  内部触发
    public const string ConditionType_48 = "QuestType_48";          //白色女生 内部触发 （没出现）
    public const string ConditionType_49 = "QuestType_49";          //光芒女 内部触发
    public const string ConditionType_50 = "QuestType_50";          //光芒女二战           开始战斗
    public const string ConditionType_51 = "QuestType_51";          //黄绿店长开始战斗         开始战斗
    public const string ConditionType_52 = "QuestType_52";          //阿卡扎姆缇葛斯              开始战斗
    #endregion

    #region public var
    public static bool currentNoRemind = false;      //继续提示
    public static bool isAfterDialog = false;           //对话继续任务寻路
    public static bool afterTaskDialog = false;         //任务明明前对话
    public static bool isShowAll = true;
    /// <summary>
    /// NPC that the current pathfinding or teleport is aimed at. SeekNpc and
    /// TransmitToTargetForNpcId set it. CancelTransmit, both nearby-transmit methods and ClearState
    /// reset it to 0.
    /// </summary>
    public static int npcId = 0;                         //当前寻路到的NpcId
    /// <summary>
    /// When non-zero, the confirm button of the teleport prompt sends the player to this scene
    /// instead of the NPC's scene, then resets it to 0.
    /// </summary>
    public static int targetSceneId = 0;
    public static int nextQuestId = 0;
    public static KKNpc currentInteraction = null;      //当前交互NPC
    /// <summary>
    /// Runtime speed that other code may change; ClearState restores it to playerMoveSpeed.
    /// </summary>
    public static float m_PlayerMoveSpeed = playerMoveSpeed;
    /// <summary>
    /// Set on each scene reply: the flag is true when the new scene id is at or above a fixed
    /// threshold.
    /// </summary>
    public static bool m_IsRoadMuseum;
    /// <summary>
    /// Whether the local player is in the open scene or in a center building, as last reported by a
    /// scene reply.
    /// </summary>
    public static BuildingCategory m_BuildingCategory;
    public static int playerDisplayCount;

    /// <summary>
    /// Scene id from the last scene reply. The initial value holds until the first reply arrives,
    /// and currentSceneId reads this field.
    /// </summary>
    public int m_CurrentSceneId = 110000002;                         //当前选中地图Id
    /// <summary>
    /// Area id that KKSceneMgr reported just before the last scene reply overwrote the current id.
    /// It is 0 until that first happens.
    /// </summary>
    public int prevSceneId                                       //上一个场景Id
    {
        get { return m_PrevSceneId; }
    }
    public int currentSceneId                                    //当前场景Id
    {
        get { return m_CurrentSceneId; }
    }
    public bool IsShowTransmitTips
    {
        get { return m_isShowTransmitTips; }
    }
    /// <summary>
    /// Writing this flag also saves the choice to PlayerPrefs. The constructor reads it back, and
    /// only a stored 0, or no stored value, selects the joystick.
    /// </summary>
    public static bool isJoystick
    {
        get
        {
            return m_IsJoystick;
        }
        set
        {
            m_IsJoystick = value;
            // The stored value is inverted relative to the flag: true is saved as 0 and false as
            // -1, which matches the constructor's test for 0.
            PlayerPrefs.SetInt(SaveType_Joystick, value ? 0 : -1);
        }
    }
    /// <summary>
    /// Finds the local player's controller under the spawned SelfPlayer object on first use and
    /// caches it. While that object is absent it returns null and searches again on the next
    /// access. ClearState drops the cache so that a new player object is found.
    /// </summary>
    public KKPlayerControllerEntity Player
    {
        get
        {
            if (m_Player != null) { return m_Player; }
            var obj = GameObject.Find("SelfPlayer(Clone)/Player");
            if (obj != null) { m_Player = obj.GetComponent<KKPlayerControllerEntity>(); }
            return m_Player;
        }
    }

    /// <summary>
    /// The list object is replaced on each scene reply, so a reference kept from earlier still
    /// holds the old players.
    /// </summary>
    public List<PlayerSceneInfo> PlayerInfoList
    {
        get { return m_PlayerInfoList; }
    }
    public List<PickupItem> PickUpList
    {
        get { return m_PickUpList; }
    }

    /// <summary>
    /// LoadLocalSceneData fills this through the setter from the local scene table; other code may
    /// replace it.
    /// </summary>
    public List<KKLocalPokeHunterInfo> PokeHunterList
    {
        get { return m_pokeHunterList; }
        set { m_pokeHunterList = value; }
    }
    public List<KKStatueControllerEntity> Temps
    {
        get { return temps; }
        set { temps = value; }
    }

    /// <summary>
    /// Static so the static pathfinding and teleport helpers can read and change it. It starts at
    /// Birth and returns to Birth on ClearState.
    /// </summary>
    public static PlayerState playerState = PlayerState.Birth;
    #endregion

    #region private var
    private int m_PrevSceneId;                                      //上一个场景Id
    /// <summary>
    /// Decides whether SeekNpc shows the teleport prompt or teleports at once when it cannot reach
    /// a portal. The constructor loads it from PlayerPrefs, and the prompt's don't-show-again
    /// toggle changes it.
    /// </summary>
    private bool m_isShowTransmitTips = true;                       //是否显示传送提示框
    /// <summary>
    /// Default only until the constructor runs, which overwrites it from PlayerPrefs.
    /// </summary>
    private static bool m_IsJoystick = true;                        //是否是虚拟摇杆移动，否则就是点击
    private KKPlayerControllerEntity m_Player;                      //角色实例
    private List<KKStatueControllerEntity> temps = new List<KKStatueControllerEntity>();
    /// <summary>
    /// 场景内角色列表
    /// </summary>
    private List<PlayerSceneInfo> m_PlayerInfoList = new List<PlayerSceneInfo>();
    /// <summary>
    /// 场景内拾取物品列表
    /// </summary>
    private List<PickupItem> m_PickUpList = new List<PickupItem>();
    /// <summary>
    /// 领取的地区奖励（aid_aid）
    /// </summary>
    private List<int> m_AreaRewardIdList = new List<int>();
    /// <summary>
    /// 已经开启的城镇列表
    /// </summary>
    private List<int> m_RecordSceneIdList = new List<int>();
    /// <summary>
    /// 最强钻石王座排行称号
    /// </summary>
    public List<RankingTitle> rangKingList = new List<RankingTitle>();

    //本地配置数据
    private List<KKLocalPMWorldInfo> m_WorldList = new List<KKLocalPMWorldInfo>();                     //地图数据
    /// <summary>
    /// These empty lists do not last: LoadLocalSceneData replaces every config list with the one
    /// read from the scene table.
    /// </summary>
    private List<KKLocalPMAreaInfo> m_AreaList = new List<KKLocalPMAreaInfo>();                        //地区数据
    private List<KKLocalAppearPet> m_AppearPetList = new List<KKLocalAppearPet>();                     //精灵出现地数据
    private List<KKLocalNpc> m_NpcList = new List<KKLocalNpc>();                                       //Npc数据
    private List<KKLocalNpcPet> m_npcPetList = new List<KKLocalNpcPet>();
    private List<KKLocalPMAreaRewardInfo> m_areaRewardList = new List<KKLocalPMAreaRewardInfo>();      //地区解锁奖励数据
    private List<KKLocalPokeHunterInfo> m_pokeHunterList = new List<KKLocalPokeHunterInfo>();       //捕获猎人数据
    private List<KKLocalUnLockCondition> m_UnLockCondition = new List<KKLocalUnLockCondition>();      //解锁条件数据
    #endregion

    /// <summary>
    /// Runs once, through SharedInstance. It subscribes NetworkProc to network replies, restores
    /// the joystick and teleport-prompt settings, loads the shared prefabs and reads the local
    /// scene tables.
    /// </summary>
    public KKSceneDataMgr()
    {
        // Only this constructor registers the handler, so replies broadcast before the instance
        // exists never reach NetworkProc.
        Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);

        //获取是否是虚拟摇杆移动
        int value = PlayerPrefs.GetInt(SaveType_Joystick);
        // PlayerPrefs.GetInt returns 0 for a missing key, so with no saved setting the player
        // moves by joystick.
        if (value == 0)
        {
            m_IsJoystick = true;
        }
        else
        {
            m_IsJoystick = false;
        }

        //获取传送提示框状态
        int i = PlayerPrefs.GetInt(SaveType_TransmitTips, 0);
        // A missing key also reads as 0, so the prompt is shown unless 1 was stored.
        m_isShowTransmitTips = i == 0;

        // Resources.Load returns null when no asset exists at the path, and the as cast gives null
        // for an asset that is not a GameObject. Any of these prefab fields can therefore be null.
        MouseClickPrefab = Resources.Load("Effects/Common/PM_Eff_CommonEff_MoveTips") as GameObject;
        PlayerNamePrefab = Resources.Load("Prefabs/Player/PlayerName") as GameObject;
        PlayerPrefab = Resources.Load("Prefabs/Player/SelfPlayer") as GameObject;
        PickUpPrefab = Resources.Load("Prefabs/PickUpItem/PickUp_PokeBall") as GameObject;
        ShadowPrefab = Resources.Load("Characters/CharacterContainer") as GameObject;
        SceneTransformInPrefab = Resources.Load("CommonWindows/TransitionUIWindowRoot_Forward") as GameObject;
        SceneTransformOutPrefab = Resources.Load("CommonWindows/TransitionUIWindowRoot_Reverse") as GameObject;
        // The tables are loaded last; every lookup method below searches the lists this call
        // assigns.
        LoadLocalSceneData();
    }

    #region singlton instance
    /// <summary>
    /// Single instance, created on first use by SharedInstance.
    /// </summary>
    private static KKSceneDataMgr m_self;

    /// <summary>
    /// The first call creates the instance, which also runs the constructor's listener registration
    /// and file loading. Later calls return the same object.
    /// </summary>
    public static KKSceneDataMgr SharedInstance()
    {
        if (m_self == null)
        {
            m_self = new KKSceneDataMgr();
        }
        return m_self;
    }
    #endregion

    /// <summary>
    /// Reads scene.pb into a fresh KKLocalSceneInfo and takes its lists by reference. Calling it
    /// again swaps every table for a newly read copy.
    /// </summary>
    public void LoadLocalSceneData()
    {
        KKLocalSceneInfo info = new KKLocalSceneInfo();
        KKFileUtils.ReadPbFile<KKLocalSceneInfo>("/Xml/RC2/scene.pb", info);
        m_WorldList = info.m_PMWorldInfoList;
        m_AreaList = info.m_PMAreaInfoList;
        m_AppearPetList = info.m_AppearPetList;
        m_NpcList = info.m_NpcList;
        m_areaRewardList = info.m_areaRewardList;
        m_npcPetList = info.m_NpcPetList;
        PokeHunterList = info.m_PokeHuntersList;
         m_UnLockCondition = info.m_UnLockConditionList;
    }

    /// <summary>
    /// 清除数据
    /// </summary>
    public static void ClearState()
    {
        // Clears the per-session data: reward and unlocked-scene lists, pathfinding flags, the
        // current interaction, the state, the cached player and the speed. It keeps the current
        // and previous scene ids, the loaded tables, targetSceneId and the teleport-prompt and
        // joystick settings. Going through SharedInstance creates the instance if none exists yet.
        SharedInstance().m_AreaRewardIdList.Clear();
        SharedInstance().m_RecordSceneIdList.Clear();
        isAfterDialog = false;
        afterTaskDialog = false;
        npcId = 0;
        currentInteraction = null;
        playerState = PlayerState.Birth;
        SharedInstance().m_Player = null;
        m_PlayerMoveSpeed = playerMoveSpeed;
    }

    /// <summary>
    /// 获取地区信息
    /// </summary>
    /// <param name="areaId"></param>
    /// <returns></returns>
    public KKLocalPMAreaInfo GetAreaInfo(int areaId)
    {
        // Linear search that returns the first area whose id matches, or null when none does.
        // Several methods below repeat this pattern over m_AreaList.
        KKLocalPMAreaInfo areaInfo = null;
        for (int i = 0; i < m_AreaList.Count; i++)
        {
            if (m_AreaList[i].m_id == areaId)
            {
                areaInfo = m_AreaList[i];
                break;
            }
        }
        return areaInfo;
    }

    public KKLocalPMAreaInfo GetPrevAreaInfo()
    {
        return GetAreaInfo(prevSceneId);
    }

    public KKLocalPMAreaInfo GetCurrentAreaInfo()
    {
        // The same search as GetAreaInfo, applied to currentSceneId.
        KKLocalPMAreaInfo areaInfo = null;
        for (int i = 0; i < m_AreaList.Count; ++i)
        {
            if (m_AreaList[i].m_id == currentSceneId)
            {
                areaInfo = m_AreaList[i];
                break;
            }
        }
        return areaInfo;
    }

    public bool IsContentCondition(int conditionId)
    {
        // Condition id 0 means there is no condition, and it is always met.
        if (conditionId == 0)
        {
            return true;
        }
        KKLocalUnLockCondition info = GetUnLockCondition(conditionId);
        if (info != null)
        {
            // Without the city task window there is no main task to compare, so the condition
            // counts as met.
            if (KKCityTaskWindow.getInstance() == null)
            {
                return true;
            }
            // Both parts must hold: the main task id must be strictly greater than the condition's
            // task id, and the level must be at least the condition's level. Example: with
            // m_taskId 5 and m_lvCondition 10, main task 6 at level 10 passes, while main task 5
            // at level 30 fails.
            if (KKCityTaskWindow.getInstance().MainTask.data.taskId > info.m_taskId && KKPlayer.sharedInstance().GetLv() >= info.m_lvCondition)
            {
                return true;
            }
        }
        // An id with no matching condition entry counts as not met.
        return false;
    }

    public KKLocalUnLockCondition GetUnLockCondition(int conditionId)
    {
        KKLocalUnLockCondition info = null;
        // The loop does not stop at a match, so when ids repeat the last matching entry is
        // returned; null if none match.
        for (int i = 0; i < m_UnLockCondition.Count; i++)
        {
            if (m_UnLockCondition[i].m_id == conditionId)
            {
                info = m_UnLockCondition[i];
            }
        }
        return info;
    }


    /// <summary>
    /// 是否有地区信息
    /// </summary>
    /// <param name="areaId"></param>
    /// <returns></returns>
    public bool IsExistArea(int areaId)
    {
        // True as soon as any area has this id.
        for (int i = 0; i < m_AreaList.Count; i++)
        {
            if (m_AreaList[i].m_id == areaId)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the area's m_areaSpePokemon value, or 0 when the area is not in the table.
    /// </summary>
    public int isExistSpePokemon(int areaId)
    {
        for (int i = 0; i < m_AreaList.Count; i++)
        {
            if (m_AreaList[i].m_id == areaId)
            {
                return m_AreaList[i].m_areaSpePokemon;
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns the area's m_areaTagRotation, or -1 when the area is not found.
    /// </summary>
    public int GetSpePokemonTipsShowDir(int areaId)
    {
        for (int i = 0; i < m_AreaList.Count; i++)
        {
            if (m_AreaList[i].m_id == areaId)
            {
                return m_AreaList[i].m_areaTagRotation;
            }
        }
        return -1;
    }


    /// <summary>
    /// 通过地区Id判断当前地区的类型是不是大城市
    /// </summary>
    /// <param name="areaId"></param>
    /// <returns></returns>
    public bool CheckAreaType(int areaId = 0)
    {
        // Passing 0, the default, checks the current scene instead.
        if (areaId == 0)
        {
            areaId = currentSceneId;
        }
        for (int i = 0; i < m_AreaList.Count; i++)
        {
            // True only when the id matches and the area type is Town; an unknown id or any other
            // type gives false.
            if (m_AreaList[i].m_id == areaId && m_AreaList[i].m_areaType == SceneType_Town)        //大城市
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 通过NpcId查找Npc
    /// </summary>
    /// <param name="npcId"></param>
    /// <returns></returns>
    public KKLocalNpc GetNpcInfo(int npcId)
    {
        KKLocalNpc npc = null;
        // There is no break, so with repeated ids the last matching NPC wins; null when none
        // match.
        for (int i = 0; i < m_NpcList.Count; i++)
        {
            if (m_NpcList[i].m_id == npcId)
            {
                npc = m_NpcList[i];
            }

        }
        return npc;
    }

    /// <summary>
    /// 获取指定地图后的Npc数据
    /// </summary>
    /// <returns></returns>
    public List<KKLocalNpc> GetSceneNpcInfo(int sceneId)
    {
        // Collects every NPC whose area id equals sceneId into a new list, in table order; an
        // unknown scene gives an empty list.
        var npcList = new List<KKLocalNpc>();
        for (int i = 0; i < m_NpcList.Count; i++)
        {
            if (m_NpcList[i].m_areaId == sceneId)
            {
                npcList.Add(m_NpcList[i]);
            }
        }
        return npcList;
    }

    /// <summary>
    /// 通过NpcId查找该Npc所在场景的Id
    /// </summary>
    /// <returns></returns>
    public int GetNpcSceneID(int npcId)
    {
        // Returns 0 for an unknown NPC; TransmitToTargetForNpcId treats 0 as nothing to do.
        KKLocalNpc nc = GetNpcInfo(npcId);
        if (nc == null)
        {
            return 0;
        }
        return nc.m_areaId;
    }

    /// <summary>
    /// 通过npcId 判断是否在该列表
    /// </summary>
    /// <param name="npcId"></param>
    /// <returns>存在 返回true  不存在 返回 false</returns>
    public bool IsInNpcList(int npcId)
    {
        for (int i = 0; i < m_NpcList.Count; i++)
        {
            // NPCs of type 4 are ignored, so an id that appears only with that type reports false.
            if (m_NpcList[i].m_id == npcId && m_NpcList[i].m_type != 4)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 获得世界列表数据
    /// </summary>
    /// <returns></returns>
    public List<KKLocalPMWorldInfo> GetPmWorldList()
    {
        // Returns the loaded list itself, so any change a caller makes alters the shared table.
        return m_WorldList;
    }

    /// <summary>
    /// 获得地区数据
    /// </summary>
    /// <param name="worldId"></param>
    /// <returns></returns>
    public List<KKLocalPMAreaInfo> GetPmAreaList(int worldId)
    {
        // Filters areas by world id into a new list; an unknown world gives an empty list.
        var areaList = new List<KKLocalPMAreaInfo>();
        for (int i = 0; i < m_AreaList.Count; i++)
        {
            if (m_AreaList[i].m_worldId == worldId)
            {
                areaList.Add(m_AreaList[i]);
            }
        }
        return areaList;
    }

    /// <summary>
    /// 获取解锁奖励数据
    /// </summary>
    /// <returns></returns>
    public KKLocalPMAreaRewardInfo GetAreaRewardInfo(int rewardId)
    {
        // Matches on m_areaRewardId and returns the first hit, or null.
        for (int i = 0; i < m_areaRewardList.Count; i++)
        {
            if (m_areaRewardList[i].m_areaRewardId == rewardId)
            {
                return m_areaRewardList[i];
            }
        }
        return null;
    }


    /// <summary>
    /// 获取目标地图连接地图列表
    /// </summary>
    /// <param name="sceneId">目标地图Id</param>
    public static List<KKLocalAreaPortal.AreaPortal> GetAreaPortalList(int sceneId)
    {
        // Null when the area is unknown. Otherwise it returns the area's own portal list, where
        // each entry names a connected area.
        KKLocalPMAreaInfo areaInfo = SharedInstance().GetAreaInfo(sceneId);
        if (areaInfo != null)
        {
            return areaInfo.m_AreaPortalList;
        }
        return null;
    }

    /// <summary>
    /// 通过地区Id找地区下NPC列表
    /// </summary>
    /// <param name="areaId"></param>
    /// <returns></returns>
    public List<KKLocalNpc> GetChapterNpcList(int areaId)
    {
        // Keeps only NPCs of type 2 in the given area, then sorts them by id.
        var npcList = new List<KKLocalNpc>();
        for (int i = 0; i < m_NpcList.Count; i++)
        {
            if (m_NpcList[i].m_areaId == areaId && m_NpcList[i].m_type == 2)
            {
                npcList.Add(m_NpcList[i]);
            }
        }
        SortNpc(npcList);
        return npcList;
    }

    /// <summary>
    /// Sorts in place in ascending m_id order, with equal ids comparing as 0, and returns the same
    /// list object it was given.
    /// </summary>
    private List<KKLocalNpc> SortNpc(List<KKLocalNpc> list)
    {
        list.Sort((x, y) =>
        {
            if (x.m_id == y.m_id) return 0;
            return x.m_id < y.m_id ? -1 : 1;
        });
        return list;
    }

    /// <summary>
    /// 根据地图id，传送点名字获得传送点数据
    /// </summary>
    public KKLocalAreaPortal.AreaPortal GetPortalByName(int areaid, string portalname)
    {
        // Takes the first area with this id, then the first portal whose name equals portalname
        // exactly; null if either is missing.
        KKLocalPMAreaInfo info = m_AreaList.Find((KKLocalPMAreaInfo p) => { return p.m_id == areaid; });
        KKLocalAreaPortal.AreaPortal portalinfo = null;
        if (info != null)
        {
            portalinfo = info.m_AreaPortalList.Find((KKLocalAreaPortal.AreaPortal p) => { return p.m_portalName == portalname; });
        }
        return portalinfo;
    }

    /// <summary>
    /// 获得对应精灵池列表Id的精灵列表
    /// </summary>
    /// <param name="petListId"></param>
    /// <returns></returns>
    public List<int> GetNpcPetList(int petListId)
    {
        // Returns the first pool whose m_petListId matches, as the stored list object, or null if
        // none does.
        for (int i = 0; i < m_npcPetList.Count; i++)
        {
            if (petListId == m_npcPetList[i].m_petListId)
            {
                return m_npcPetList[i].m_pet;
            }
        }
        return null;
    }

    /// <summary>
    /// 通过精灵Id列表获取对应精灵出现时间
    /// </summary>
    /// <param name="enemyIdList"></param>
    /// <returns></returns>
    public string GetPetAppearTime(List<int> enemyIdList)
    {
        // Scans appearance entries for the first one whose pet id is in enemyIdList and whose area
        // is the current scene, then returns its first time string that is not "0". Example: times
        // ["0", "12"] give "12". If all of an entry's times are "0", the scan moves on to later
        // entries, and the result can be an empty string.
        for (int i = 0; i < m_AppearPetList.Count; i++)
        {
            if (!enemyIdList.Contains(m_AppearPetList[i].m_id)) { continue; }
            if (m_AppearPetList[i].m_areaId != SharedInstance().currentSceneId) { continue; }
            for (int j = 0; j < m_AppearPetList[i].m_appearTime.Count; j++)
            {
                if (m_AppearPetList[i].m_appearTime[j].Equals("0")) { continue; }
                return m_AppearPetList[i].m_appearTime[j];
            }
        }
        return string.Empty;
    }


    /// <summary>
    /// 获得敌人的出现区域
    /// </summary>
    /// <param name="enemyId">敌人Id</param>
    /// <returns></returns>
    public KKLocalPMAreaInfo GetEnemyAppearArea(int enemyId)
    {
        // areaId is overwritten on each match, so the last appearance entry for this enemy decides
        // the area. If it is still 0 after the loop, the enemy appears nowhere and the method
        // returns null.
        int areaId = 0;
        for (int i = 0; i < m_AppearPetList.Count; i++)
        {
            if (m_AppearPetList[i].m_id != enemyId) { continue; }
            areaId = m_AppearPetList[i].m_areaId;
        }
        if (areaId == 0)
        {
            return null;
        }
        return GetAreaInfo(areaId);
    }

    /// <summary>
    /// 获得Atlas解锁奖励Id
    /// </summary>
    /// <returns></returns>
    public int GetAtlasRewardId()
    {
        // Returns the Atlas reward id of the current scene's area, or 0 if the current scene is
        // not in the table.
        for (int i = 0; i < m_AreaList.Count; i++)
        {
            if (m_AreaList[i].m_id == currentSceneId)
            {
                return m_AreaList[i].m_AtlasRewardId;
            }
        }
        return 0;
    }

    /// <summary>
    /// 获得领取过区域奖励的列表
    /// </summary>
    /// <param name="areaStr"></param>
    private void GetAreaRewardList(string areaStr)
    {
        // Rebuilds the list from an underscore-separated string of ids and drops entries that
        // parse to 0. Example: "1001_0_1002" keeps only the two non-zero ids.
        m_AreaRewardIdList.Clear();
        string[] strArr = areaStr.Split('_');
        for (int i = 0; i < strArr.Length; i++)
        {
            int temp = KKUtils.ParseInt(strArr[i]);
            if (!temp.Equals(0))
            {
                m_AreaRewardIdList.Add(temp);
            }
        }
    }

    /// <summary>
    /// 检测当前场景是否领取过奖励
    /// </summary>
    public bool CheckReceiveAreaReward()
    {
        // True when the current scene id is among the received-reward ids from the last scene or
        // reward reply.
        return m_AreaRewardIdList.Contains(currentSceneId);
    }

    /// <summary>
    /// 解锁的场景列表
    /// </summary>
    /// <param name="sceneStr"></param>
    private void GetRecordSceneIdList(string sceneStr)
    {
        // Parses the same way as GetAreaRewardList and fills the unlocked-scene list that the
        // teleport code checks.
        m_RecordSceneIdList.Clear();
        string[] strArr = sceneStr.Split('_');
        for (int i = 0; i < strArr.Length; i++)
        {
            int temp = KKUtils.ParseInt(strArr[i]);
            if (!temp.Equals(0))
            {
                m_RecordSceneIdList.Add(temp);
            }
        }
    }

    /// <summary>
    /// 检测是否解锁场景
    /// </summary>
    /// <returns></returns>
    public bool CheckRecordScene(int sceneId)
    {
        // Only scenes listed in the last scene reply count as unlocked. Before any reply the list
        // is empty, and every check fails.
        if (m_RecordSceneIdList != null && m_RecordSceneIdList.Contains(sceneId))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 路径寻寻找目标距离
    /// </summary>
    /// <param name="targetPos"></param>
    /// <returns></returns>
    public float CheckDistanceForPlayer(Vector3 targetPos)
    {
        // Measures distance on the horizontal plane only and ignores height. Example: a player at
        // (0, 5, 0) and a target at (3, 0, 4) are 5 apart. Requires the lazily found Player to
        // exist.
        var distance = Vector2.Distance(new Vector2(Player.transform.position.x, Player.transform.position.z),
                new Vector2(targetPos.x, targetPos.z));
        return distance;
    }

    #region get  event window 销毁
    /// <summary>
    /// 显示回复窗口
    /// </summary>
    public static void ShowAllPmDeadTip()
    {
        KKQuickRecoveryWindow.Create();
    }
    #endregion

    #region 路径寻路
    /// <summary>
    /// Npc路径寻路
    /// </summary>
    /// <param name="targetNpcId">目标npcId</param>
    /// <returns></returns>
    public static bool SeekNpc(int targetNpcId)
    {
        // An NPC missing from the table ends pathfinding at once with false, leaving npcId and
        // playerState unchanged.
        var npcData = SharedInstance().GetNpcInfo(targetNpcId);
        if (npcData == null) { return false; }
        npcId = targetNpcId;
        // Fishing states are left as they are; every other state becomes TaskPathfinding.
        if (playerState != PlayerState.FishingReady && playerState != PlayerState.IsFishing)
        {
            playerState = PlayerState.TaskPathfinding;
        }
        //检测需要NPC是否在当前场景里面
        if (npcData.m_areaId == KKSceneMgr.Instance.areaId)
        {
            // In the same area, the NPC must be spawned in the scene. Otherwise the method returns
            // false, and the state is already set to TaskPathfinding.
            var npc = KKSceneMgr.Instance.GetNpc(npcId);
            if (npc == null) return false;

            var distance = SharedInstance().CheckDistanceForPlayer(npc.transform.position);
            // Within 2 units while riding, or 1.3 on foot, the NPC is triggered directly instead
            // of walked to. Example: at a distance of 1.5, a rider triggers the NPC and a walker
            // walks to it.
            if (distance < (KKPlayerControllerEntity.SharedInstance().isRide ? 2 : 1.3))
            {
                KKPlayerControllerEntity.SharedInstance().TriggerNpc(npc.gameObject);
                return true;
            }
            KKNavMeshTipPanel.Instance.Show();
            return SeekNpcPos(npcData.m_id);
        }

        //进入传送门寻路
        string name = KKSceneMgr.Instance.GetTransmitName(npcData.m_areaId);
        // For another area, the player walks to the portal named for the NPC's area in the current
        // scene. If no such portal object exists, the code shows the teleport prompt, or teleports
        // at once when the prompt is turned off.
        var st = SeekTransmitPos(name);
        if (!st)
        {
            //是否显示传送提示框
            if (SharedInstance().m_isShowTransmitTips)
            {
                SharedInstance().ShowTransmit();
            }
            else
            {
                TransmitToTargetForNpcId(npcId);
            }
            // Pathfinding ends here, so TaskPathfinding drops back to Normal; other states,
            // including the fishing states, stay.
            if (playerState == PlayerState.TaskPathfinding)
            {
                playerState = PlayerState.Normal;
            }

            return false;
        }
        // Walking toward the portal has started, so the method reports success.
        KKNavMeshTipPanel.Instance.Show();
        return true;
    }

    /// <summary>
    /// 传送门路径寻路
    /// </summary>
    /// <param name="transmitName"></param>
    public static bool SeekTransmitPos(string transmitName)
    {
        // Portals are looked up by name under the Map object. An empty name, or no such object,
        // returns false without moving the player.
        var transmit = GameObject.Find(string.Format("Map/{0}", transmitName));
        if (transmit == null || string.IsNullOrEmpty(transmitName))
        {
            return false;
        }

        // Requires the local Player to exist.
        SharedInstance().Player.MoveToTarget(transmit.transform.position);
        return true;
    }

    /// <summary>
    /// Npc距离寻路
    /// </summary>
    /// <param name="npcId"></param>
    public static bool SeekNpcPos(int npcId)
    {
        // Returns false if the NPC is not spawned in the current scene. Otherwise it moves toward
        // the NPC with MoveToTarget's second argument set to true, unlike the portal walk.
        var npc = KKSceneMgr.Instance.GetNpc(npcId);
        if (npc == null) return false;

        var npcPos = npc.transform;
        SharedInstance().Player.MoveToTarget(npcPos.position, true);
        return true;
    }
    #endregion

    #region transmit
    /// <summary>
    /// 显示传送提示框
    /// </summary>
    public void ShowTransmit()
    {
        // The three callbacks close the flow: confirm runs TransmitToTarget, cancel runs
        // CancelTransmit, and the checkbox result goes to CheckNoLongerDisplay.
        KKQueryWindow.ShowQueryWindow(Localization.Get("TIP"),
                                    Localization.Get("TRANSMIT_TO_TARGET"),
                                    Localization.Get("TRANSMIT"),
                                    Localization.Get("CANCEL"),
                                    Localization.Get("NEXT_TIME_NO_MORE"),
                                    TransmitToTarget,
                                    CancelTransmit,
                                    CheckNoLongerDisplay);
    }

    private void CancelTransmit()
    {
        // Cancelling drops the pathfinding target and returns to Normal, unless the player is
        // fishing.
        npcId = 0;
        if (playerState != PlayerState.IsFishing && playerState != PlayerState.FishingReady)
        {
            playerState = PlayerState.Normal;
        }
    }

    /// <summary>
    /// 传送到目标
    /// </summary>
    private void TransmitToTarget()
    {
        // Teleporting is refused while actively fishing; FishingReady does not block it here.
        if (playerState == PlayerState.IsFishing)
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("FISHING_NOT_TRANSMIT"));
            return;
        }

        // A pending targetSceneId takes priority over npcId and is consumed, so it cannot affect a
        // later prompt.
        if (targetSceneId == 0)
        {
            TransmitToTargetForNpcId(npcId);
        }
        else
        {
            TransmitToTargetForSceneId(targetSceneId);
            targetSceneId = 0;
        }
    }

    /// <summary>
    /// 是否显示
    /// </summary>
    /// <param name="isDisplay"></param>
    private void CheckNoLongerDisplay(bool isDisplay)
    {
        // isDisplay true means the player ticked don't-show-again: 1 is saved and the prompt is
        // suppressed. False saves 0 and shows the prompt again.
        if (isDisplay)
        {
            PlayerPrefs.SetInt(SaveType_TransmitTips, 1);
            m_isShowTransmitTips = false;
        }
        else
        {
            PlayerPrefs.SetInt(SaveType_TransmitTips, 0);
            m_isShowTransmitTips = true;
        }
    }

    /// <summary>
    /// 传送到Npc所在场景
    /// </summary>
    public static void TransmitToTargetForNpcId(int _npcId, int buildingCategory = (int)BuildingCategory.Scene)
    {
        // Resolves the NPC's scene first; an unknown NPC (scene 0) aborts before npcId is changed.
        var sceneId = SharedInstance().GetNpcSceneID(_npcId);
        if (sceneId == 0) { return; }
        npcId = _npcId;
        TransmitToTargetForSceneId(sceneId, buildingCategory);
    }

    /// <summary>
    /// 传送到指定场景
    /// </summary>
    /// <param name="sceneId"></param>
    public static void TransmitToTargetForSceneId(int sceneId, int buildingCategory = (int)BuildingCategory.Scene)
    {
        // Scene 0 means there is no target, so nothing happens.
        if (sceneId == 0) { return; }
        // A scene that is not yet unlocked is replaced by the first unlocked neighbour in its
        // portal list order. Example: target 5 is locked and has portals to 3 and 4, of which only
        // 4 is unlocked; the player is sent to 4.
        var isOpen = SharedInstance().CheckRecordScene(sceneId);
        //传送点是否通
        if (!isOpen)
        {
            //不通，通过连接地图去寻找通的地图
            var list = GetAreaPortalList(sceneId);
            for (int i = 0; i < list.Count; i++)
            {
                isOpen = SharedInstance().CheckRecordScene(list[i].m_areaId);
                if (isOpen)
                {
                    //改变出生点
                    sceneId = list[i].m_areaId;
                    break;
                }
            }
            //不存在
            if (!isOpen)
            {
                // If neither the target nor any neighbour is unlocked, a popup is shown and
                // nothing is sent.
                KKPopupWindow.ShowPopupWindow(Localization.Get("MAP_NOT_OPEN"));
                return;
            }
        }
        // The arrival point comes from PmMapDataMgr, keyed by the scene id as a string.
        var point = PmMapDataMgr.GetBornPoint(sceneId.ToString());
        SendTransmitMessage(sceneId, point, buildingCategory);
    }

    /// <summary>
    /// 发送传送信息
    /// </summary>
    /// <param name="sceneId"></param>
    public static void SendTransmitMessage(int sceneId, Vector3 point, int buildingCategory = (int)BuildingCategory.Scene)
    {
        // Only IsFishing blocks the request; every other state goes ahead.
        if (playerState == PlayerState.IsFishing)
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("FISHING_NOT_TRANSMIT"));
            return;
        }
        EnterSceneCS cs = new EnterSceneCS();
        cs.x = point.x;
        cs.y = point.y;
        cs.z = point.z;
        cs.buildingCategory = buildingCategory;
        // The player's current facing, its rotation about Y, is sent as the arrival direction.
        // This needs the local Player object.
        cs.dir = SharedInstance().Player.transform.localEulerAngles.y;
        cs.sceneId = sceneId;
        // The state becomes Transmit before the request goes out. An error reply for this protocol
        // in NetworkProc sets it back to Normal.
        playerState = PlayerState.Transmit;
        HttpMgr.HttpCmdWaitingRequest<EnterSceneCS>(ProtocolId.E_EnterSceneCS_2005, cs);
    }

    /// <summary>
    /// 传送回精灵中心
    /// </summary>
    public static void TransmitNearbyPmCenter()
    {
        if (playerState == PlayerState.IsFishing)
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("FISHING_NOT_TRANSMIT"));
            return;
        }
        // Clears pathfinding, then sends the player to the current area's auto-return area. This
        // path skips the unlock check and uses a fixed arrival point with building category 1,
        // which is PmCenter.
        playerState = PlayerState.Normal;
        npcId = 0;
        SendTransmitMessage(KKSceneMgr.Instance.AreaInfo.m_autoReturnAreaId, new Vector3(-200f, 0.1f, -200f), 1);
    }

    /// <summary>
    /// 传送回城
    /// </summary>
    public static void TransmitNearByTown()
    {
        if (playerState == PlayerState.IsFishing)
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("FISHING_NOT_TRANSMIT"));
            return;
        }
        playerState = PlayerState.Normal;
        npcId = 0;
        // Unlike TransmitNearbyPmCenter, this goes through TransmitToTargetForSceneId, so the
        // unlock check and the born point apply and the category stays Scene.
        TransmitToTargetForSceneId(KKSceneMgr.Instance.AreaInfo.m_autoReturnAreaId);
    }
    #endregion

    //设置功能的精灵
    public static void SetFuncSpite(UISprite headsprite, UISprite iconSprite, int type)
    {
        // Sprite names are the type number, plus the number with "_icon" appended. Example: type 3
        // sets "3" on the head sprite and "3_icon" on the icon. Both sprites are then resized to
        // their native size and shown.
        var str = type.ToString();
        iconSprite.spriteName = str + "_icon";
        headsprite.spriteName = str;
        iconSprite.MakePixelPerfect();
        headsprite.MakePixelPerfect();
        iconSprite.gameObject.SetActive(true);
        headsprite.gameObject.SetActive(true);
    }
    //设置是npc针对该功能解锁该功能的图片
    public static void SetNpcFuncSprite(UISprite headsprite, UISprite iconSprite, OpenUIStyle funcType)
    {
        // Uses the enum's integer value as the base of the sprite names.
        SetFuncSpite(headsprite, iconSprite, (int)funcType);
    }

    #region Server Call Back
    /// <summary>
    /// 接收服务端返回协议
    /// </summary>
    /// <param name="msgCntx"></param>
    private void NetworkProc(KKProtocol.RspMsgCntx msgCntx)
    {
        // Each case first checks code. A non-zero code shows the server's error message; only a
        // zero code deserializes the payload.
        switch (msgCntx.msgType)
        {
            case ProtocolId.E_GetSceneCS_2001:
                if (msgCntx.code != 0)
                {
                    var msg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(msg.msg);
                    // A failed scene request drops any pending state back to Normal.
                    playerState = PlayerState.Normal;
                }
                else
                {
                    var sceneSc = new SceneSC();
                    KKProtocol.PBDeserialize(sceneSc, msgCntx.cmd);
                    if (KKSceneMgr.Instance != null)
                    {
                        // The area of the scene still loaded is cached as the previous scene
                        // before the current id is overwritten.
                        m_PrevSceneId = KKSceneMgr.Instance.areaId;       //将上一个地图Id缓存
                    }
                    m_CurrentSceneId = sceneSc.sceneId;
                    // Both lists are replaced by the reply's lists, not merged.
                    m_PlayerInfoList = sceneSc.playerSceneInfo;
                    m_PickUpList = sceneSc.pickupItem;
                    for (int i = 0; i < sceneSc.playerSceneInfo.Count; i++)
                    {
                        // Only the local player's entry is acted on; other players' entries are
                        // skipped in this loop.
                        if (sceneSc.playerSceneInfo[i].id != KKPlayer.sharedInstance().GetId()) { continue; }
                        //修正出生点
                        if (Player != null)
                        {
                            var point = new Vector3(sceneSc.playerSceneInfo[i].x, sceneSc.playerSceneInfo[i].y, sceneSc.playerSceneInfo[i].z);                            
                            // When a player object is present, it is moved to the server's
                            // position and direction.
                            Player.SetPortalPoint(point, sceneSc.playerSceneInfo[i].dir);
                        }
                        else
                        {
                            // When there is no player object yet, only the interaction data is set
                            // up, from the server's isShieldFight flag.
                            KKInteractionDataMgr.SharedInstance().InitData(sceneSc.playerSceneInfo[i].isShieldFight); //免战
                        }
                        //更新状态
                        switch (sceneSc.playerSceneInfo[i].buildingCategory)
                        {
                            case 0:
                                m_BuildingCategory = BuildingCategory.Scene;
                                break;
                            case 1:
                                m_BuildingCategory = BuildingCategory.PmCenter;
                                break;
                        }
                    }
                    // The reward and unlocked-scene lists are parsed before the broadcast, so
                    // handlers of the scene-switch message already see the new data.
                    GetAreaRewardList(sceneSc.areaReceivedRewards);
                    GetRecordSceneIdList(sceneSc.recordSceneIds);

                    Messenger.Broadcast(KKMacro.CST_SWITCH_SCENE);
                    m_IsRoadMuseum = sceneSc.sceneId >= 110001050;
                    // Starts loading the scene named after the new scene id.
                    AsyncLoadingScene.LoadingScene(sceneSc.sceneId.ToString());
                }
                break;
            case ProtocolId.E_SceneEnemyUpdateSC_2012:
                if (msgCntx.code != 0)
                {
                    var msg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(msg.msg);
                }
                else
                {
                    var tempObj = new SceneEnemyUpdateSC();
                    KKProtocol.PBDeserialize(tempObj, msgCntx.cmd);
                    // The reply is only stored on HuntPanel; nothing else happens here.
                    HuntPanel.SceneEnemyUpdateSC = tempObj;
                }
                break;
            case ProtocolId.E_GetScenePlayerInfoCS_2002:
                if (msgCntx.code != 0)
                {
                    var msg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(msg.msg);
                }
                else
                {
                    var sceneSc = new List<PlayerSceneInfo>();
                    KKProtocol.PBDeserialize(sceneSc, msgCntx.cmd);
                    if (KKSceneMgr.Instance != null)
                    {
                        // The reply body is a list of player infos, forwarded only while a scene
                        // manager exists.
                        KKSceneMgr.Instance.UpdatePlayerShowInfo(sceneSc);
                    }
                }
                break;
            case ProtocolId.E_GetScenePosInfoCS_2004:
                if (msgCntx.code != 0)
                {
                    var msg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(msg.msg);
                }
                else
                {
                    var scenePosSc = new ScenePosInfoSC();
                    KKProtocol.PBDeserialize(scenePosSc, msgCntx.cmd);
                    if (KKSceneMgr.Instance != null)
                    {
                        // Other players' positions are forwarded only while a scene manager
                        // exists.
                        KKSceneMgr.Instance.UpdateOtherPlayerInfo(scenePosSc.playerPosInfo);
                    }
                }
                break;
            case ProtocolId.E_EnterSceneCS_2005:
                //进入场景错误，清空状态
                if (msgCntx.code != 0)
                {
                    var msg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(msg.msg);
                    // Only an error is handled here: it undoes the Transmit state that
                    // SendTransmitMessage set.
                    playerState = PlayerState.Normal;
                }
                break;
            case ProtocolId.E_ReceiveAreaRewardCS_2011:
                if (msgCntx.code != 0)
                {
                    var msg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(msg.msg);
                }
                else
                {
                    var msgSC = new ReceiveAreaRewardSC();
                    KKProtocol.PBDeserialize(msgSC, msgCntx.cmd);
                    // Rebuilds the reward list from the reply. The handbook is greyed out and the
                    // map's red point cleared only when the handbook panel is open and the current
                    // scene is now in that list.
                    GetAreaRewardList(msgSC.areaReceivedRewards);
                    if (KKHandBookPanel.Instance != null && CheckReceiveAreaReward())
                    {
                        KKHandBookPanel.Instance.SetRewardStateGray();
                        KKMapWindow.Instance.ClearRedPoint();
                    }
                }
                break;
            case ProtocolId.E_PLAYERSELECT_2301:
                if (msgCntx.code != 0)
                {
                    var msg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(msg.msg);
                }
                else
                {
                    var skinInfoSyncS = new SkinInfoSyncS();
                    KKProtocol.PBDeserialize(skinInfoSyncS, msgCntx.cmd);
                    var avatarName = KKSingleton<KKUIDataMgr>.Instance.GetPlayerAvatarName(skinInfoSyncS.skinInfo.titleId);
                    // An empty avatar name ends the whole handler through return.
                    if (string.IsNullOrEmpty(avatarName)) { return; }
                    if (skinInfoSyncS.playerId == KKPlayer.sharedInstance().GetId())
                    {
                        // For the local player, the name is recorded and EnterFishingArea runs
                        // only if ChangeAvatar reports success; for other players the scene
                        // manager swaps the avatar.
                        var change = Player.ChangeAvatar(avatarName);
                        if (change)
                        {
                            KKPlayer.sharedInstance().m_avatarName = avatarName;
                            Player.EnterFishingArea();
                        }
                    }
                    else
                    {
                        KKSceneMgr.Instance.ChangeOtherPlayerAvatar(skinInfoSyncS.playerId, avatarName);
                    }
                }
                break;
            case ProtocolId.E_MOUNT_1440:
                if (msgCntx.code != 0)
                {
                    var msg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(msg.msg);
                }
                else
                {
                    var mountSC = new MountSC();
                    KKProtocol.PBDeserialize(mountSC, msgCntx.cmd);
                    if (mountSC.playerId == KKPlayer.sharedInstance().GetId())
                    {
                        // The local player's mount id is stored before the ride model changes;
                        // other players' mounts are handed to the scene manager.
                        int pokeId = mountSC.mountingPetId;
                        KKPlayer.sharedInstance().SetMountPetId(pokeId);
                        SharedInstance().Player.ChangeRide(pokeId);
                    }
                    else
                    {
                        KKSceneMgr.Instance.ChangeOtherMountPet(mountSC);
                    }
                }
                break;
            case ProtocolId.E_CONFIRM_RENAME_MSG_6002:
                if (msgCntx.code != 0)
                {
                    var msg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(msg.msg);
                }
                else
                {
                    var result = new ResetNameSC();
                    KKProtocol.PBDeserialize(result, msgCntx.cmd);
                    // The new name is shown only while the player info panel is open.
                    if (KKShowPlayerInfo.Instance != null)
                    {
                        KKShowPlayerInfo.Instance.ChangeShowName(result.resetName, result.playerId);
                    }
                }
                break;
            case ProtocolId.E_FISHINGCS_2041:
                if (msgCntx.code != 0)
                {
                    var msg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(msg.msg);
                    // A failed fishing request ends the fishing action on the local player.
                    Player.FishingDone();
                }
                else
                {
                    var msgFishingSC = new FishingSC();
                    KKProtocol.PBDeserialize(msgFishingSC, msgCntx.cmd);
                    // Fishing results are ignored unless the current area's type is Fishing;
                    // return leaves the handler.
                    if (KKSceneMgr.Instance.AreaInfo.m_areaType != SceneType_Fishing) { return; }
                    Player.HandleFishingMessage(msgFishingSC);
                }
                break;
            case ProtocolId.E_STATUE_INFO_2014:
                if (msgCntx.code != 0)
                {
                    var msg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(msg.msg);
                    // On error this case also calls FishingDone on the local player.
                    Player.FishingDone();
                }
                else
                {
                    var msgStatueSC = new GetStatuesSC();
                    KKProtocol.PBDeserialize(msgStatueSC, msgCntx.cmd);
                    // Statue objects are created from the reply data.
                    KKStatueControllerEntity.CreateStatue(msgStatueSC);
                }
                break;
            case ProtocolId.E_RANKING_TITLE_LIST_2203:
                if (msgCntx.code != 0)
                {
                    var msg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(msg.msg);
                }
                else
                {
                    var sc = new RankingTitleListSC();
                    KKProtocol.PBDeserialize(sc, msgCntx.cmd);
                    // The title list is replaced, then listeners are told through
                    // CST_UPDATE_TITLE.
                    rangKingList = sc.titles;
                    Messenger.Broadcast(KKMacro.CST_UPDATE_TITLE);
                }
                break;
        }
    }
    #endregion

}
