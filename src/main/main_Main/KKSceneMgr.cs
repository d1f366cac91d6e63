/*
 * Builds and runs the live state of the current scene: the local player, the other players, the
 * NPCs, pickups, buildings and the healing sequence in the Pokémon center. Awake sets the static
 * Instance and loads the map data for the current scene id. Start then uses Invoke to run Init
 * after 0.01 s and GetMapAndTask after 0.03 s, so Init always runs first. Init fills the NPC,
 * pickup and player dictionaries and starts a repeating position request. Later server data comes
 * in through UpdateOtherPlayerInfo, UpdatePlayerShowInfo and the Change methods, which find
 * players by id in m_ScenePlayerDict. Most area lookups go through AreaInfo, which is loaded once
 * for m_AreaId and then cached.
 */
using UnityEngine;
using System.Collections;
using protocol;
using System.Collections.Generic;
using LocalDataProto;
using KKNetworkProtocol;
using System;

public class KKSceneMgr : MonoBehaviour
{
    
    /// <summary>
    /// Awake replaces this default with KKSceneDataMgr's currentSceneId before AreaInfo is first
    /// read, so the cached area info belongs to the loaded scene.
    /// </summary>
    private int m_AreaId = 110000001;
    /// <summary>
    /// Init sets this from the area's m_appearRate, and SetEncounterRate can later reset or scale
    /// it.
    /// </summary>
    private float m_EncounterRate;

    private Transform m_TransmitPoint = null;
      
    //地图区域信息
    private KKLocalPMAreaInfo m_AreaInfo = null;

    //场景的玩家容器
    private Dictionary<int, KKOtherControllerEntity> m_ScenePlayerDict = new Dictionary<int, KKOtherControllerEntity>();

    //NPC
    private Dictionary<int, KKNpc> m_NpcDict = new Dictionary<int, KKNpc>();

    //玩家组
    private Transform m_OtherPlayerParent = null;

    //拾取物品
    private GameObject m_PickUpItemParent = null;

    //拾取物品容器
    private Dictionary<int, GameObject> m_PickUpDict = new Dictionary<int, GameObject>();

    /// <summary>
    /// Holds the map object for this scene.
    /// </summary>
    public GameObject mapgo;
    /// <summary>
    /// GetMapAndTask sets this to the city task window root, or to null if that window is not in
    /// the scene.
    /// </summary>
    public GameObject taskItem;

    /// <summary>
    /// Init replaces this and fishingWaterGo with effects from Resources only in area type 6, the
    /// area type that also triggers EnterFishingArea. In other areas they keep whatever value was
    /// assigned before.
    /// </summary>
    public GameObject fishingAppearGo; //鱼 出现
    public GameObject fishingWaterGo;

    public KKInteractionBase selfInteraction;

    /// <summary>
    /// Holds the children of PmCenter/PokeBall whose names start with "PM". During healing,
    /// DelayCreatePokeBall shows one per team member by index, and HideHealingPokeBall hides all of
    /// them.
    /// </summary>
    private List<GameObject> m_PMCenterPokeBallList=new List<GameObject>();

    /// <summary>
    /// Keyed by GameObject name. Init only adds the nurse, and it uses Add, which throws if the
    /// same name is already present.
    /// </summary>
    private Dictionary<string, CommonNpcInfo> m_CommonNpcDict = new Dictionary<string, CommonNpcInfo>();

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null between scenes.
    /// </summary>
    public static KKSceneMgr Instance { get; private set; }

    public int areaId
    {
        get
        {
            return m_AreaId;
        }
    }

    public float EncounterRate
    {
        get
        {
           return m_EncounterRate;
        }
    }

    public Dictionary<int, KKOtherControllerEntity> ScenePlayerDict
    {
        get
        {
            return m_ScenePlayerDict;
        }
    }

    public Dictionary<int, KKNpc> NpcDict
    {
        get
        {
            return m_NpcDict;
        }
    }

    /// <summary>
    /// The cache is filled only when GetAreaInfo returns a non-null value, so a missing area is
    /// looked up again on every access.
    /// </summary>
    public KKLocalPMAreaInfo AreaInfo
    {
        get
        {
            if (m_AreaInfo == null)
            {
                m_AreaInfo = KKSceneDataMgr.SharedInstance().GetAreaInfo(areaId);
            }
            return m_AreaInfo;
        }
    }

    public Transform OtherPlayerParent
    {
        get
        {
            return m_OtherPlayerParent;
        }
        set
        {
            m_OtherPlayerParent = value;
        }
    }

    private void Awake()
    {
        Instance = this;

        // Starts unloading assets that nothing references any more, such as leftovers from the
        // previous scene.
        Resources.UnloadUnusedAssets();

        m_AreaId = KKSceneDataMgr.SharedInstance().currentSceneId;
 

        // The map data is keyed by the scene id as a string. CreateCharacter later reads the born
        // point from it, so this load has to come first.
        PmMapDataMgr.LoadPmMapDataFromPb(m_AreaId.ToString());
    }

    private void OnEnable()
    {
        // This listener is removed again in OnDisable, so title updates only reach this manager
        // while it is enabled.
        Messenger.AddListener(KKMacro.CST_UPDATE_TITLE, ChangePlayerTitle);
    }

    private void OnDisable()
    {
        Messenger.RemoveListener(KKMacro.CST_UPDATE_TITLE, ChangePlayerTitle);
    }

    private void Start()
    {
        // Invoke finds Init and GetMapAndTask by name, so renaming either method stops it from
        // running, and no compile error appears.
        Invoke("Init", 0.01f);
        Invoke("GetMapAndTask", 0.03f);
        // This is normally the first read of AreaInfo, which is where the area info cache gets
        // filled.
        PlayCurrentSceneBgmRes(false);
    }
    private void Init()
    {
        // NPCs are registered first so that the task path-finding and SeekNpc calls further down
        // can find them in m_NpcDict.
        GetSceneAllNpc();
        //载入玩家
        KKPlayerControllerEntity player = KKSceneDataMgr.SharedInstance().Player as KKPlayerControllerEntity;
        if (player != null)
        {
            player.ResetPos();
            // A new KKFollowPlayer is added to the camera with an offset of 10 units up and 13
            // back. CreateCharacter uses the same offset for a newly made player.
            KKFollowPlayer follow = GameObject.Find("Camera/FollowCamera").AddComponent<KKFollowPlayer>();
            follow.OffsetPos = new Vector3(0, 10, -13);
            if (!KKSceneDataMgr.m_IsRoadMuseum && KKMiniMapMgr.Instance != null)
            {
                KKMiniMapMgr.Instance.CreateMapItem(player.transform, KKSceneDataMgr.TargetType.Player);
            }
            if (KKSceneDataMgr.m_BuildingCategory == KKSceneDataMgr.BuildingCategory.PmCenter)
            {
                // Type 1 is the building type documented as "enter pmcenter". If such a building
                // exists, the camera is clamped to its offsets; if not, the room mode is turned
                // off. In either case the player dismounts.
                CameraPosLimit posInfo = GetCameraPosLimit(1);
                if (posInfo != null)
                {
                    player.FollowPlayer.IsInRoom = true;
                    player.FollowPlayer.SetPosLimit(posInfo);
                }
                else
                {
                    player.FollowPlayer.IsInRoom = false;
                }
                player.UnRide();
            }
            player.ShowName(KKPlayer.sharedInstance().GetName(), KKSceneDataMgr.TargetType.Player, KKPlayer.sharedInstance().GetId());
            // Only in a city that is not area type 6 are the saved mount and follow pet put back
            // on the player.
            if (KKSceneDataMgr.m_BuildingCategory == KKSceneDataMgr.BuildingCategory.City && AreaInfo.m_areaType!=6)
            {
                int mountingPetId = KKPlayer.sharedInstance().GetMountPetId();
                if (mountingPetId != (int)PetID.E_INVALID && !player.isRide)
                {
                    player.Ride(mountingPetId);
                }

                if (KKPlayer.sharedInstance().GetFollowPetId() != (int)PetID.E_INVALID)
                {
                    player.petController.gameObject.SetActive(true);
                    player.petController.ResetPosition();
                }
            }
            // EnterFishingArea is always called here. ExitFishingArea then undoes it when the
            // previous area was type 6 and the current one is not.
            player.EnterFishingArea();
            //判断是否是从钓鱼区正常进入
            KKLocalPMAreaInfo preArea = KKSceneDataMgr.SharedInstance().GetPrevAreaInfo();
            if (preArea != null && preArea.m_areaType == 6 && AreaInfo.m_areaType!=6)
            {
                player.ExitFishingArea();
            }
        }
        //场景遇敌率
        if (AreaInfo != null)
        {
            // The base encounter rate is taken again on each scene entry, which drops any scaling
            // left over from the previous scene.
            m_EncounterRate = AreaInfo.m_appearRate;
        }
        //创建其它玩家容器和拾取物容器
        m_OtherPlayerParent = new GameObject("OtherPlayer").transform;
        m_PickUpItemParent = new GameObject("PickUpItem");

        //进场景判断有关任务
        if (KKSceneDataMgr.npcId != 0 && KKSceneDataMgr.m_BuildingCategory == KKSceneDataMgr.BuildingCategory.City)
        {
            if (KKSceneDataMgr.playerState == KKSceneDataMgr.PlayerState.Transmit)
            {
                KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.Normal;
            }
            TaskData taskdata = null;
            KKTaskModel taskmodel = null;
            if (KKCityTaskWindow.getInstance() != null)
            {
                taskdata = KKCityTaskWindow.getInstance().MainTask.data;
                // The task model is looked up only when the city task window exists; without it,
                // the code goes to the SeekNpc branch.
                taskmodel =KKModelManager<KKTaskModel, KKTaskModelManager>.GetInstance().Get(taskdata.taskId);
            }
            if (taskmodel != null && (KKSceneDataMgr.npcId == taskmodel.completeNpc || KKSceneDataMgr.npcId == taskmodel.conditionArgs))
            {
				TorvoNia.Singleton<KKTaskController>.GetInstance().TaskPathFinding(taskdata);
            }
            else
            {
                KKSceneDataMgr.SeekNpc(KKSceneDataMgr.npcId);
            }
        }
        else if (KKSceneDataMgr.playerState != KKSceneDataMgr.PlayerState.Normal && KKSceneDataMgr.playerState != KKSceneDataMgr.PlayerState.FishingReady)
        {
            KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.Normal;
        }

        //加载其它玩家
        UpdatePlayerInfo(KKSceneDataMgr.SharedInstance().PlayerInfoList);
        //加载拾取物
        UpdatePickUpItem(KKSceneDataMgr.SharedInstance().PickUpList);
        //拾取其它玩家
        InvokeRepeating("UpdatePlayer", 0.5f, 1.2f);

        if (AreaInfo != null)
        {
            List<KKLocalSceneBuildings> buildings = AreaInfo.m_BuildingsList;
            if (buildings.Count > 0)
            {
                for (int i = 0; i < buildings.Count; i++)
                {
                    // Each configured building is loaded from Prefabs/Building/ by name, scaled by
                    // 1.2 and placed at its configured position.
                    string path = "Prefabs/Building/" + buildings[i].m_buildingsName;
                    GameObject building = Instantiate(Resources.Load(path)) as GameObject;
                    if(building!=null)
                    {
                        building.name = buildings[i].m_buildingsName;
                        building.transform.localScale =Vector3.one*1.2f;
                        building.transform.position = new Vector3(buildings[i].m_buildingPos.x, buildings[i].m_buildingPos.y, buildings[i].m_buildingPos.z);
                    }
                }
            }
        }
        //宝可治疗师动画
        GameObject nurse = GameObject.Find("PmCenter/PM_Hero_Nurse");
        if (nurse != null)
        {
            Animation nurseAnimation = nurse.GetComponent<Animation>();
            KKGameEntityUtils.PlayAnimation(nurseAnimation, "idle", 0.3f, true);

            Transform showPoint = nurse.transform.Find("ShowPoint");
            // A ShowPoint child is created when it is missing, so dialogs shown for the nurse
            // always have an anchor.
            if (showPoint == null)
            {
                GameObject point = new GameObject("ShowPoint");
                point.transform.parent = nurse.transform;
                showPoint = point.transform;
            }
            CommonNpcInfo info = new CommonNpcInfo(nurse, showPoint, nurseAnimation);
            m_CommonNpcDict.Add(nurse.name, info);

            // With includeInactive set to true, the hidden poke balls are collected too. The name
            // filter skips the root and any child that does not start with "PM".
            Transform[] pokeBalls = GameObject.Find("PmCenter/PokeBall").GetComponentsInChildren<Transform>(true);
            for (int i = 0; i < pokeBalls.Length; i++)
            {
                if (pokeBalls[i].name.StartsWith("PM"))
                {
                    m_PMCenterPokeBallList.Add(pokeBalls[i].gameObject);
                }
            }
        }
        TorvoNia.Singleton<KKTaskController>.GetInstance().CheckRedPoint();

        if (AreaInfo != null&& AreaInfo.m_areaType==6)
        {
            // Fishing effects are loaded from Resources only in area type 6.
            fishingAppearGo =Resources.Load("Effects/Common/PM_Eff_CommonEff_FishAppear") as GameObject;
            fishingWaterGo =Resources.Load("Effects/Common/PM_Eff_CommonEff_FishWater") as GameObject;
        }

        //进入奇多雕像场景,额外获取奇多雕像信息
        if (KKSceneDataMgr.SharedInstance().currentSceneId == 110000005)
        {
            GetStatuesCS cs = new GetStatuesCS();
            HttpMgr.HttpCmdRequest<GetStatuesCS>(ProtocolId.E_STATUE_INFO_2014, cs);
        }
        //获得称号信息
        RankingTitleListCS rankingTitleCS = new RankingTitleListCS();
        HttpMgr.HttpCmdRequest<RankingTitleListCS>(ProtocolId.E_RANKING_TITLE_LIST_2203, rankingTitleCS,false);
    }

    private void GetMapAndTask()
    {
        //地图
        taskItem = GameObject.Find("CityTaskWindow_UI Root(Clone)");
        // In a Pokémon center scene the city task window is hidden and the player is reset as if
        // at an entrance. In other scenes this method only stores taskItem.
        if (KKSceneDataMgr.m_BuildingCategory == KKSceneDataMgr.BuildingCategory.PmCenter)
        {
            if (taskItem != null)
            {
                taskItem.SetActive(false);
            }
            KKSceneDataMgr.SharedInstance().Player.ResetOnEntranceOrExit(true);
        }
    }

    private void OnDestroy()
    {
        // This stops the position polling that Init started, and clearing Instance keeps other
        // code from reaching a destroyed manager.
        CancelInvoke("UpdatePlayer");
        Instance = null;
    }

    /// <summary>
    /// Does nothing when there is no area info or no music path. Otherwise it stops the current
    /// background music before playing the area's track.
    /// </summary>
    public void PlayCurrentSceneBgmRes(bool loop = false)
    {
        if (AreaInfo == null || string.IsNullOrEmpty(AreaInfo.m_bgmRes))
        {
            return;
        }
        KKSoundMgr.StopBgMusic();
        string path = AreaInfo.m_bgmRes;
        KKSoundMgr.PlayBgMsc(path, loop);
    }

    /// <summary>
    /// 设置遇敌率
    /// </summary>
    public void SetEncounterRate(float encounterRate = -1)
    {
        if (encounterRate == -1)
        {
            m_EncounterRate = AreaInfo.m_appearRate;
            return;
        }
        m_EncounterRate *= encounterRate;
    }

    /// <summary>
    /// 上传自己位置信息
    /// </summary>
    private void UpdatePlayer()
    {
        if (!KKAppManager.m_staHadLogined || !KKSceneDataMgr.isShowAll) 
        {
            return; 
        }
        GetScenePosInfoCS cs = new GetScenePosInfoCS();

        HttpMgr.HttpCmdRequest<GetScenePosInfoCS>(ProtocolId.E_GetScenePosInfoCS_2004, cs);
    }

    #region 拾取

    /// <summary>
    /// 加载拾取物
    /// </summary>
    /// <param name="itemList"></param>
    private void UpdatePickUpItem(List<PickupItem> itemList)
    {
        for (int i = 0; i < itemList.Count; i++)
        {
            CreatePickUpItem(itemList[i]);
        }
    }

    /// <summary>
    /// 创建一个拾取物
    /// </summary>
    /// <param name="item"></param>
    private void CreatePickUpItem(PickupItem item)
    {
        GameObject model = Instantiate(KKSceneDataMgr.SharedInstance().PickUpPrefab) as GameObject;
        if (model == null)
        {
            return;
        }
        model.transform.position = new Vector3(item.x, item.y, item.z);
        model.transform.parent = m_PickUpItemParent.transform;

        m_PickUpDict.Add(item.id, model);
    }

    /// <summary>
    /// Searches m_PickUpDict by value, one entry at a time. It returns 0 when the object is not
    /// found, which cannot be told apart from a real id of 0.
    /// </summary>
    public int GetPickUpItemId(GameObject item)
    {
        int id = 0;
        foreach (KeyValuePair<int, GameObject> kvp in m_PickUpDict)
        {
            if (kvp.Value == item)
            {
                id = kvp.Key;
                break;
            }
        }
        return id;
    }

    /// <summary>
    /// 从拾取容器中移除物品
    /// </summary>
    /// <param name="item"></param>
    public void RemovePickUpItem(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        if (!m_PickUpDict.ContainsValue(go))
        {
            return;
        }
        int id = GetPickUpItemId(go);
        m_PickUpDict.Remove(id);
    }

    /// <summary>
    /// 获取传送点名字
    /// </summary>
    /// <param name="targetAreaId"></param>
    /// <returns></returns>
    public string GetTransmitName(int targetAreaId)
    {
        string name = string.Empty;
        List<KKLocalAreaPortal.AreaPortal> transmitList = m_AreaInfo.m_AreaPortalList;
        for (int i = 0; i < transmitList.Count; i++)
        {
            if (transmitList[i].m_areaId == targetAreaId)
            {
                name = transmitList[i].m_portalName;
                break;
            }
        }
        return name;
    }

    #endregion

    #region 场景角色操作

    #region NPC
    /// <summary>
    /// Registers the NPCs placed as children of the "Map" object. Each child's name is parsed as
    /// its NPC id.
    /// </summary>
    private void GetSceneAllNpc()
    {
        GameObject map = GameObject.Find("Map");
        if (map == null)
        {
            return;
        }
        // The children are copied into a list first because the loop moves each one under a new
        // NpcItem parent, which changes the order of Map's children while the loop runs.
        List<Transform> npcList = new List<Transform>();
        for (int i = 0; i < map.transform.childCount; i++)
        {
            npcList.Add(map.transform.GetChild(i));
        }

        for (int i = 0; i < npcList.Count; i++)
        {
            int id = KKUtils.ParseInt(npcList[i].name);
            // A child is skipped if its id is already registered, if the id is not in the scene
            // data's NPC list, or if the child has no "NPC" model.
            if (m_NpcDict.ContainsKey(id))
            {
                continue;
            }
            bool isInNpcList = KKSceneDataMgr.SharedInstance().IsInNpcList(id);
            if (!isInNpcList)
            {
                continue;
            }
            Transform npc = npcList[i].Find("NPC");
            if (npc == null)
            {
                continue;
            }
            npc.localEulerAngles = new Vector3(0, 180, 0);
            KKNpc script = npcList[i].gameObject.AddComponent<KKNpc>();

            //给NPC添加阴影
            GameObject shadow = Instantiate(KKSceneDataMgr.SharedInstance().ShadowPrefab) as GameObject;
            shadow.GetComponent<BoxCollider>().enabled = false;
            shadow.transform.parent = npc;
            shadow.transform.localPosition = Vector3.zero;
            shadow.transform.localScale = Vector3.one * 0.7f;

            // The NPC and its npcsub object are grouped under a new NpcItem object.
            // ResetNpcCollider finds npcsub through this shared parent.
            GameObject item = new GameObject("NpcItem" + id);
            item.transform.parent = map.transform;
            npcList[i].parent = item.transform;

            Transform subnpc = npcList[i].Find("npcsub");
            KKLocalNpc npcInfo = KKSceneDataMgr.SharedInstance().GetNpcInfo(id);
            if (subnpc != null)
            {
                subnpc.transform.parent = item.transform;
                // For type 2 NPCs, one collider is turned off: the sub collider if the level is
                // passed, and the main collider if it is not.
                if (npcInfo != null && npcInfo.m_type == 2)
                {
                    BoxCollider defeatCollider = KKInstanceDataMgr.SharedInstance().IsPassLevel(id) ? subnpc.GetComponent<BoxCollider>() : npcList[i].GetComponent<BoxCollider>();
                    if (defeatCollider != null)
                    {
                        defeatCollider.enabled = false;
                    }
                }
            }
            if (!KKSceneDataMgr.m_IsRoadMuseum)
            {
                KKMiniMapMgr.Instance.CreateMapItem(script.transform, KKSceneDataMgr.TargetType.Npc);
            }

            
            // Type 2 NPCs show their name with the level-passed flag; all other NPCs pass true.
            if (npcInfo != null && npcInfo.m_type == 2)
            {
                bool isPass = KKInstanceDataMgr.SharedInstance().IsPassLevel(npcInfo.m_id);
                script.ShowName(npcInfo.m_name, KKSceneDataMgr.TargetType.Npc, isPass);
            }
            else if (npcInfo != null)
            {
                script.ShowName(npcInfo.m_name, KKSceneDataMgr.TargetType.Npc, true);
            }

            m_NpcDict.Add(id, script);
        }
    }

    /// <summary>
    /// 变为战斗NPC走ray射线碰撞
    /// </summary>
    public void ResetNpcCollider()
    {
        foreach (KeyValuePair<int, KKNpc> item in m_NpcDict)
        {
            Transform subGo = item.Value.transform.parent.Find("npcsub");
            if (subGo == null)
            {
                continue;
            }
            BoxCollider subCollider = subGo.GetComponent<BoxCollider>();
            BoxCollider normalCollider = item.Value.transform.GetComponent<BoxCollider>();
            if (KKInstanceDataMgr.SharedInstance().IsPassLevel(item.Key) || (item.Value.LocalNpcData.m_type == 4 && ((KKPlayerNpc)item.Value).isCarnet))
            {
                normalCollider.enabled = true;
                subCollider.enabled = false;
            }
            else
            {
                normalCollider.enabled = false;
                subCollider.enabled = true;
            }
        }
    }

    /// <summary>
    /// Searches by value, one entry at a time. Returns 0 for a null or unregistered NPC.
    /// </summary>
    public int GetNpcId(KKNpc npc)
    {
        if (npc == null)
        {
            return 0;
        }
        int id = 0;
        foreach (KeyValuePair<int, KKNpc> item in m_NpcDict)
        {
            if (item.Value == npc)
            {
                id = item.Key;
                break;
            }
        }
        return id;
    }

    /// <summary>
    /// Returns null for an unknown id instead of throwing.
    /// </summary>
    public KKNpc GetNpc(int npcId)
    {
        KKNpc script = null;
        if (m_NpcDict.ContainsKey(npcId))
        {
            script = m_NpcDict[npcId];
        }
        return script;
    }

    /// <summary>
    /// 寻找当前场景的Npc
    /// </summary>
    /// <param name="npcId"></param>
    /// <returns></returns>
    public Transform FindCurrentSceneNpc(int npcId)
    {
        Transform npc = null;
        if (m_NpcDict.ContainsKey(npcId))
        {
            npc = m_NpcDict[npcId].transform;
        }
        return npc;
    }

    /// <summary>
    /// 解锁条件验证(背包有值并且不包含在npc屏障条件里)
    /// </summary>
    /// <param name="npc"></param>
    /// <returns></returns>
    public bool CheckCondition(KKNpc npc)
    {
        List<string> dialogList = new List<string>();
        KKLocalNpc npcInfo = KKSceneDataMgr.SharedInstance().GetNpcInfo(npc.NpcId);
        //冠军挑战npc配置:ap消耗改成player的角色id;npc屏障条件改成精灵的队伍数(判断是否够出战)
        if (npcInfo.m_type == 4)
        {
            if (!KKChampionLoadMgr.instance.IsHavePetIn())
            {
                dialogList.Add(Localization.Get("CHAMPION_NOPET_ON"));
                KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.Backing;
                KKTopDialog.Instance.ShowTopDialogPanel(dialogList, npc.ShowPoint);
                return false;
            }
            else if (KKChampionLoadMgr.instance.IsAllPetIsDeath())
            {
                dialogList.Add(Localization.Get("CHAMPION_ALLPET_DEATH"));
                KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.Backing;
                KKTopDialog.Instance.ShowTopDialogPanel(dialogList, npc.ShowPoint);
                return false;
            }
            else
            {
                return true;
            }
        }

        //NPC屏障条件
        if (!KKSceneDataMgr.SharedInstance().IsContentCondition(npc.LocalNpcData.m_npcBarrierCondition))
        {
            dialogList = KKStoryChatDataMgr.SharedInstance().GetDialogContent(npc.LocalNpcData.m_npcBarrierChatId);
            KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.Backing;
            KKTopDialog.Instance.ShowTopDialogPanel(dialogList, npc.ShowPoint);
            return false;
        }
        if (KKPlayer.sharedInstance().GetAp() < npc.LocalNpcData.m_apCost)
        {
            dialogList.Add(Localization.Get("Dialog_ApCondition"));
            KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.Backing;
            // The AP failure dialog is the only one here that passes the extra null and true
            // arguments.
            KKTopDialog.Instance.ShowTopDialogPanel(dialogList, npc.ShowPoint, null, true);
            return false;
        }
        if(!KKTeamsData.IsPveFormationUsable())
        {
            dialogList.Add(Localization.Get("Dialog_PetCondition"));
            KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.Backing;
            KKTopDialog.Instance.ShowTopDialogPanel(dialogList, npc.ShowPoint);
            return false;
        }

        return true;
    }
    #endregion

    #region 玩家

    /// <summary>
    /// 初始化其它玩家
    /// </summary>
    /// <param name="otherplayers"></param>
    public void UpdatePlayerInfo(List<PlayerSceneInfo> otherplayers)
    {
        if (otherplayers == null || otherplayers.Count == 0)
        {
            return;
        }
        for (int i = 0; i < otherplayers.Count; i++)
        {
            PlayerSceneInfo info = otherplayers[i];
            if (info == null)
            {
                continue;
            }
            CreateCharacter(otherplayers[i]);
        }
    }

    /// <summary>
    /// 更新其它玩家位置信息
    /// </summary>
    /// <param name="otherplayers"></param>
    public void UpdateOtherPlayerInfo(List<PlayerPosInfo> otherplayers)
    {
        if (otherplayers == null || otherplayers.Count == 0)
        {
            foreach (KeyValuePair<int, KKOtherControllerEntity> target in m_ScenePlayerDict)
            {
                target.Value.DestroyOtherPlayer();
            }
            m_ScenePlayerDict.Clear();
            return;
        }
        if (m_ScenePlayerDict.Count > 0)
        {
            ClearPlayer(otherplayers);
        }
        // While other players are hidden, the removal above still happens, but nobody is updated
        // or created.
        if (!KKSceneDataMgr.isShowAll)
        {
            return;
        }

        //创建新的玩家并记录需要获取详细数据的玩家id
        PlayerPosInfo info;
        List<int> playerIdList = new List<int>();
        for (int i = 0; i < otherplayers.Count; i++)
        {
            info = otherplayers[i];
            if (info == null)
            {
                continue;
            }
            if (m_ScenePlayerDict.ContainsKey(info.id))
            {
                m_ScenePlayerDict[info.id].UpdatePosition(info);
            }
            else
            {
                CreateCharacter(otherplayers[i], playerIdList);
            }
        }
        //获取详细数据
        GetScenePlayerInfoCS cs = new GetScenePlayerInfoCS();
        for (int i = 0; i < playerIdList.Count; i++)
        {
            cs.playerId.Add(playerIdList[i]);
        }
        // This request is sent even when playerIdList is empty.
        HttpMgr.HttpCmdRequest<GetScenePlayerInfoCS>(ProtocolId.E_GetScenePlayerInfoCS_2002, cs);
    }

    /// <summary>
    /// 创建角色到场景
    /// </summary>
    /// <param name="info"></param>
    private void CreateCharacter(PlayerPosInfo info, List<int> playerIdList)
    {
        GameObject player = Instantiate(KKSceneDataMgr.SharedInstance().PlayerPrefab) as GameObject;
        if (player == null)
        {
            return;
        }
        GameObject charactor = player.transform.Find("Player").gameObject;
        charactor.layer = (int)KKLayer.E_OTHERPLAYER;
        player.transform.Find("Pet").gameObject.layer = (int)KKLayer.E_OTHERPLAYER;

        charactor.transform.position = new Vector3(info.x, info.y, info.z);
        charactor.transform.eulerAngles = new Vector3(0, info.dir, 0);
        charactor.AddComponent<KKOtherControllerEntity>();
        KKOtherControllerEntity entity = charactor.GetComponent<KKOtherControllerEntity>();
        player.name = info.id.ToString();
        player.transform.SetParent(OtherPlayerParent);
        player.tag = "OtherPlayer";
        m_ScenePlayerDict.Add(info.id, entity);
        if (KKMiniMapMgr.Instance != null)
        {
            KKMiniMapMgr.Instance.CreateMapItem(charactor.transform, KKSceneDataMgr.TargetType.OtherPlayer);
        }
        if (KKMapWindow.Instance != null)
        {
            KKMapWindow.Instance.CreateMapItem(charactor.transform, KKSceneDataMgr.TargetType.OtherPlayer);
        }
        playerIdList.Add(info.id);
        GetScenePlayerInfoCS cs = new GetScenePlayerInfoCS();
        HttpMgr.HttpCmdRequest<GetScenePlayerInfoCS>(ProtocolId.E_GetScenePlayerInfoCS_2002, cs);
    }

    /// <summary>
    /// 创建角色
    /// </summary>
    /// <param name="info"></param>
    private void CreateCharacter(PlayerSceneInfo info)
    {
        if (info.id == KKPlayer.sharedInstance().GetId() && KKSceneDataMgr.SharedInstance().Player != null)
        {
            return;
        }
        GameObject player = Instantiate(KKSceneDataMgr.SharedInstance().PlayerPrefab) as GameObject;
        if (player == null)
        {
            return;
        }
        GameObject charactor = player.transform.Find("Player").gameObject;
        charactor.layer = (int)KKLayer.E_PLAYER;
        player.transform.Find("Pet").gameObject.layer = (int)KKLayer.E_PLAYER;
        KKControllerBase script = null;
        if (info.id == KKPlayer.sharedInstance().GetId())
        {
            //玩家默认创建在出生点
            if (info.isCreate)
            {
                Vector3 createpos = PmMapDataMgr.GetBornPoint(KKSceneDataMgr.SharedInstance().currentSceneId.ToString());
                // Random.Range with floats includes both ends, so the spawn point is moved by -3
                // to +4 on x and z. For example, a born point with x = 10 gives an x between 7 and
                // 14.
                charactor.transform.position = new Vector3(createpos.x + UnityEngine.Random.Range(-3f, 4f), createpos.y, createpos.z + UnityEngine.Random.Range(-3f, 4f));
            }
            else
            {
                charactor.transform.position = new Vector3(info.x, info.y, info.z);
                charactor.transform.eulerAngles = new Vector3(0, info.dir, 0);
            }
            charactor.AddComponent<KKPlayerControllerEntity>();
            script = charactor.GetComponent<KKPlayerControllerEntity>();

            // The root of the local player is kept across scene loads, which is why Init can reuse
            // it.
            DontDestroyOnLoad(player);

            KKFollowPlayer follow = GameObject.Find("Camera/FollowCamera").AddComponent<KKFollowPlayer>();
            follow.OffsetPos = new Vector3(0, 10, -13);

            if (KKMiniMapMgr.Instance && !KKSceneDataMgr.m_IsRoadMuseum)
            {
                KKMiniMapMgr.Instance.CreateMapItem(charactor.transform, KKSceneDataMgr.TargetType.Player);
            }

            KKPlayer.sharedInstance().SetFollowPetId(info.followingPetId);
            KKPlayer.sharedInstance().SetMountPetId(info.mountingPetId);
            KKPlayer.sharedInstance().m_avatarName = info.modelName;
            // Category 1 uses the camera limits of the building with type 1, which is the same
            // rule Init applies to Pokémon center scenes.
            if (info.buildingCategory == 1)
            {
                CameraPosLimit posInfo = GetCameraPosLimit(info.buildingCategory);
                if (posInfo != null)
                {
                    script.FollowPlayer.IsInRoom = true;
                    script.FollowPlayer.SetPosLimit(posInfo);
                }
                else
                {
                    script.FollowPlayer.IsInRoom = false;
                }
            }
        }
        else
        {
            // This branch leaves the layer as E_PLAYER, unlike the overload that builds from
            // position data only.
            charactor.AddComponent<KKOtherControllerEntity>();
            script = charactor.GetComponent<KKOtherControllerEntity>();
            player.name = info.id.ToString();
            player.transform.SetParent(OtherPlayerParent);
            player.tag = "OtherPlayer";
            m_ScenePlayerDict.Add(info.id, script as KKOtherControllerEntity);
            if (KKMiniMapMgr.Instance != null)
            {
                KKMiniMapMgr.Instance.CreateMapItem(charactor.transform, KKSceneDataMgr.TargetType.OtherPlayer);
            }
            //设置位置信息
            charactor.transform.position = new Vector3(info.x, info.y, info.z);
            charactor.transform.eulerAngles = new Vector3(0, info.dir, 0);
        }
        if (script == null)
        {
            return;
        }
        script.ShowName(info.name, KKSceneDataMgr.TargetType.Player, info.id);
        script.CreateFollowPet(info.followingPetId);
        script.CreateAvatar(info.modelName);
        // In area type 6, the character enters fishing and the mount is never applied.
        if (AreaInfo.m_areaType == 6)
        {
            script.EnterFishingArea();
            return;
        }
        if (info.mountingPetId != (int)PetID.E_INVALID)
        {
            script.Ride(info.mountingPetId);
        }
    }

    /// <summary>
    /// 更新玩家头顶显示的信息
    /// </summary>
    /// <param name="info"></param>
    public void UpdatePlayerShowInfo(List<PlayerSceneInfo> info)
    {
        foreach (KeyValuePair<int, KKOtherControllerEntity> target in m_ScenePlayerDict)
        {
            for (int i = 0; i < info.Count; i++)
            {
                if (target.Key != info[i].id)
                {
                    continue;
                }
                target.Value.Init(info[i]);
            }
        }
        ChangePlayerTitle();
    }

    /// <summary>
    /// 改变其他玩家宝可梦
    /// </summary>
    /// <param name="changeInfo"></param>
    public void ChangeOtherFollowPet(ChangeFollowingPetSC changeInfo)
    {
        foreach (KeyValuePair<int, KKOtherControllerEntity> target in m_ScenePlayerDict)
        {
            if (target.Key != changeInfo.playerId)
            {
                continue;
            }
            target.Value.ChangeFollowPet(changeInfo.followingPetId);
            break;
        }
    }

    /// <summary>
    /// 改变其他玩家坐骑
    /// </summary>
    /// <param name="mountInfo"></param>
    public void ChangeOtherMountPet(MountSC mountInfo)
    {
        if (mountInfo == null)
        {
            return;
        }
        int id = mountInfo.playerId;
        if (!m_ScenePlayerDict.ContainsKey(id))
        {
            return;
        }
        m_ScenePlayerDict[id].ChangeRide(mountInfo.mountingPetId);
    }

    /// <summary>
    /// 改变其他玩家的Avatar
    /// </summary>
    public void ChangeOtherPlayerAvatar(int playerId, string avatarName)
    {
        if (!m_ScenePlayerDict.ContainsKey(playerId) || string.IsNullOrEmpty(avatarName))
        {
            return;
        }
        bool isChange = m_ScenePlayerDict[playerId].ChangeAvatar(avatarName);
        if (isChange)
        {
            m_ScenePlayerDict[playerId].EnterFishingArea();
        }
    }

    /// <summary>
    /// Does nothing without a KKShowPlayerInfo instance or with an empty ranking list.
    /// </summary>
    public void ChangePlayerTitle()
    {
        if (KKShowPlayerInfo.Instance == null)
        {
            return;
        }

        List<RankingTitle> list = KKSceneDataMgr.SharedInstance().rangKingList;
        if (list.Count == 0)
        {
            return;
        }
        int mainPlayerId = KKPlayer.sharedInstance().GetId();
        List<int> isExist = new List<int>();
        // A player in this scene gets their title and is recorded. A player not in the scene and
        // not yet recorded gets title 0. For example, with (A,5) and (B,7) where only A is
        // present, A shows title 5 and B shows 0. The local player's entry is always applied.
        for (int i = 0; i < list.Count; i++)
        {
            if (m_ScenePlayerDict.ContainsKey(list[i].playerId))
            {
                KKShowPlayerInfo.Instance.ChangeShowTitle(list[i].titleId, list[i].playerId);
                isExist.Add(list[i].playerId);
            }
            else if (!isExist.Contains(list[i].playerId))
            {
                KKShowPlayerInfo.Instance.ChangeShowTitle(0, list[i].playerId);
            }
            if (mainPlayerId == list[i].playerId)
            {
                KKShowPlayerInfo.Instance.ChangeShowTitle(list[i].titleId, mainPlayerId);
            }
        }
    }

    /// <summary>
    /// 开启/关闭其他所有人
    /// </summary>
    public void SwitchShowPlayer()
    {
        if (KKSceneDataMgr.isShowAll)
        {
            foreach (KeyValuePair<int, KKOtherControllerEntity> target in m_ScenePlayerDict)
            {
                target.Value.HideOtherPlayer();
            }
            KKSceneDataMgr.isShowAll = false;
        }
        else
        {
            foreach (KeyValuePair<int, KKOtherControllerEntity> target in m_ScenePlayerDict)
            {
                target.Value.ShowOtherPlayer();
            }
            KKSceneDataMgr.isShowAll = true;
        }
    }

    /// <summary>
    /// 清理玩家列表中退出的玩家
    /// </summary>
    /// <param name="players"></param>
    private void ClearPlayer(List<PlayerPosInfo> players)
    {
        if (m_ScenePlayerDict.Count == 0)
        {
            return;
        }
        // isContain is set for each stored player by scanning the incoming list; it ends true only
        // when a matching id causes the break.
        bool isContain = false;
        List<int> clearIdList = new List<int>();
        foreach (KeyValuePair<int, KKOtherControllerEntity> it in m_ScenePlayerDict)
        {
            for (int i = 0; i < players.Count; i++)
            {
                if (it.Key == players[i].id)
                {
                    isContain = true;
                    break;
                }
                isContain = false;
            }
            if (!isContain)
            {
                it.Value.DestroyOtherPlayer();
                clearIdList.Add(it.Key);
            }
        }

        // Entries are removed after the loop, because removing from a Dictionary while enumerating
        // it throws InvalidOperationException.
        for (int i = 0; i < clearIdList.Count; i++)
        {
            m_ScenePlayerDict.Remove(clearIdList[i]);
        }
    }
    #endregion

    #endregion

    #region 传送点

    /// <summary>
    /// Finds the building whose entrance or exit has the given name, then returns the position of
    /// the other end's "point" child. For example, passing an entrance name gives the exit point.
    /// Returns Vector3.zero if either lookup fails.
    /// </summary>
    public UnityEngine.Vector3 GetEntranceOrExitPos(string entranceOrExit)
    {
        KKLocalSceneBuildings building = AreaInfo.m_BuildingsList.Find(o =>
        {
            return o.m_entranceName.Equals(entranceOrExit) || o.m_exitName.Equals(entranceOrExit);
        });

        if (building == null)
        {
            return Vector3.zero;
        }
        string path = building.m_entranceName == entranceOrExit ? building.m_exitName : building.m_entranceName;

        GameObject go = GameObject.Find(path + "/point");

        return go == null ? Vector3.zero : go.transform.position;

    }

    /// <summary>
    /// Needs a building that matches the name. Fills posLimit with that building's camera offsets,
    /// and returns true when the name is the entrance and false when it is the exit.
    /// </summary>
    public bool IsEntranceOrExitPos(string entranceOrExit, out CameraPosLimit posLimit)
    {
        KKLocalSceneBuildings building = AreaInfo.m_BuildingsList.Find(o =>
        {
            return o.m_entranceName.Equals(entranceOrExit) || o.m_exitName.Equals(entranceOrExit);
        });
        posLimit = new CameraPosLimit(building.m_cameraOffSetLeft, building.m_cameraOffSetRight, building.m_cameraOffSetTop, building.m_cameraOffSetBottom);

        return building.m_entranceName.Equals(entranceOrExit);
    }

    /// <summary>
    /// Same match as the overload above, but without the camera limits; it also needs a building to
    /// match.
    /// </summary>
    public bool IsEntranceOrExitPos(string entranceOrExit)
    {
        KKLocalSceneBuildings building = AreaInfo.m_BuildingsList.Find(o =>
        {
            return o.m_entranceName.Equals(entranceOrExit) || o.m_exitName.Equals(entranceOrExit);
        });
        return building.m_entranceName.Equals(entranceOrExit);
    }

    /// <summary>
    /// 获取建筑物进出口
    /// </summary>
    /// <param name="buildingType">1.进入pmcenter;2.走出pmcenter;3.传送点</param>
    /// <returns></returns>
    public CameraPosLimit GetCameraPosLimit(int buildingType)
    {
        for (int i = 0; i < AreaInfo.m_BuildingsList.Count; i++)
        {
            if (AreaInfo.m_BuildingsList[i].m_buildingType == buildingType)
            {
                return new CameraPosLimit(AreaInfo.m_BuildingsList[i].m_cameraOffSetLeft, AreaInfo.m_BuildingsList[i].m_cameraOffSetRight, AreaInfo.m_BuildingsList[i].m_cameraOffSetTop, AreaInfo.m_BuildingsList[i].m_cameraOffSetBottom);
            }
        }
        return null;
    }

    /// <summary>
    /// 播放出入建筑物的特效
    /// </summary>
    public void ShowEntranceOrExitEff(bool entranceOrExit)
    {
        if (entranceOrExit)
        {
            GameObject transIn = Instantiate(KKSceneDataMgr.SharedInstance().SceneTransformInPrefab) as GameObject;
            Destroy(transIn, 0.5f);
            StartCoroutine(DelayEntrance(0.5f));
        }
        else
        {
            GameObject transOut = Instantiate(KKSceneDataMgr.SharedInstance().SceneTransformOutPrefab) as GameObject;
            Destroy(transOut, 0.5f);
            KKSceneDataMgr.SharedInstance().Player._Entrance();
        }
    }

    /// <summary>
    /// Waits the given time and then calls the player's _Entrance.
    /// </summary>
    private IEnumerator DelayEntrance(float time)
    {
        yield return new WaitForSeconds(time);
        KKSceneDataMgr.SharedInstance().Player._Entrance();
        StopCoroutine("DelayEntrance");
    }

    #endregion

    /// <summary>
    /// Returns null for a name that is not registered. Only the nurse is added, in Init.
    /// </summary>
    public CommonNpcInfo GetCommonNpcInfo(string npcName)
    {
        CommonNpcInfo npcInfo = null;
        if (m_CommonNpcDict.ContainsKey(npcName))
        {
            npcInfo = m_CommonNpcDict[npcName];
        }
        return npcInfo;
    }
    /// <summary>
    /// 宝可梦中心治疗
    /// </summary>
    public void HealingPM()
    {
        CommonNpcInfo npcInfo=GetCommonNpcInfo("PM_Hero_Nurse");

        npcInfo.npcGo.transform.localEulerAngles=new Vector3(0, 90, 0);

        KKTopDialog.Instance.HideTopDialog();

        int amount = KKTeamsData.SharedInstance().GetPveTeamHeroAmount();
        StartCoroutine(DelayCreatePokeBall(npcInfo, m_PMCenterPokeBallList, amount));   
    }

    /// <summary>
    /// A fixed timeline: 1.333 s, then 0.5 s per ball, then 0.5 + 1.333 + 0.5 + 1.667 + 1.0 + 1.0
    /// s. A team of 3 therefore takes 7.333 + 1.5 = 8.833 s. teamAmount is used as an index into
    /// pikeBallList.
    /// </summary>
    private IEnumerator DelayCreatePokeBall(CommonNpcInfo npcInfo,List<GameObject> pikeBallList,int teamAmount)
    {
        KKGameEntityUtils.PlayAnimation(npcInfo.npcAnima, "pmcenter_pmrecover_step01", 0.3f, false);
        yield return new WaitForSeconds(1.333f);
        for (int i = 0; i < teamAmount; i++)
        {
            pikeBallList[i].SetActive(true);
            yield return new WaitForSeconds(0.5f);
        }
        // Pets are healed here, after all balls are shown and before the nurse turns back.
        KKSoundMgr.PlayUiSeByAb(UISoundEffectType.E_PM_RECOVER);
        KKCityMainUICtrl.GetInstance().PetRecover();
        yield return new WaitForSeconds(0.5f);
        KKGameEntityUtils.PlayAnimation(npcInfo.npcAnima, "pmcenter_pmrecover_step01", 0.3f, false);

        yield return new WaitForSeconds(1.333f);

        // The balls are hidden and the nurse turns back to face forward before the first dialog
        // appears.
        HideHealingPokeBall();
        npcInfo.npcGo.transform.localEulerAngles= Vector3.zero;
        List<string> dialogList = new List<string>();
        dialogList.Add(Localization.Get("Dialog_HealingMiddle"));
        KKTopDialog.Instance.ShowTopDialog(dialogList, npcInfo.showPoint);

       
        KKGameEntityUtils.PlayAnimation(npcInfo.npcAnima, "pmcenter_pmrecover_step01", 0.3f, false);
        
        yield return new WaitForSeconds(0.5f);
        //主角播放治疗动画
        KKGameEntityUtils.PlayAnimation(KKSceneDataMgr.SharedInstance().Player.PlayerAnimation, "pmcenter_pmrecover_step01", 0.3f, false);

        yield return new WaitForSeconds(1.667f);
        KKTopDialog.Instance.HideTopDialog();

        yield return new WaitForSeconds(1.0f);
        dialogList.Clear();
        dialogList.Add(Localization.Get("Dialog_HealingEnd"));
        KKTopDialog.Instance.ShowTopDialog(dialogList, npcInfo.showPoint);
        KKGameEntityUtils.PlayAnimation(npcInfo.npcAnima, "pmcenter_pmrecover_step02", 0.3f, false);

        yield return new WaitForSeconds(1f);
        KKGameEntityUtils.PlayAnimation(npcInfo.npcAnima, "idle",0.3f,true);
        KKGameEntityUtils.PlayAnimation(KKSceneDataMgr.SharedInstance().Player.PlayerAnimation, "idle", 0.3f, true);
        // The player state goes back to Normal and the lock screen is hidden only at the very end,
        // so the player stays locked during the whole sequence.
        KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.Normal;
        KKLockScreenWindow.Hide();
        KKTopDialog.Instance.HideTopDialog();
    }

    /// <summary>
    /// Deactivates every collected center poke ball, whether or not it was shown.
    /// </summary>
    public void HideHealingPokeBall()
    {
        for (int i = 0; i < m_PMCenterPokeBallList.Count; i++)
        {
            m_PMCenterPokeBallList[i].gameObject.SetActive(false);
        }
    }
}
