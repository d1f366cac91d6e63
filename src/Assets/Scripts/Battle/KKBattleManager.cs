/*
 * Runs every battle entry as a persistent singleton. Static entry points for field encounters,
 * hunting, fishing, NPC, normal PvP and champion battles forward to the live instance. Most kinds
 * show a screen-flash transition and send a server request. A battle launches through
 * KKInstanceItem.GoBattle from either a flash-finished callback or NetworkProc, each checking
 * m_isStartFlashScreen and a pending-battle field, so for field and NPC battles the later of the
 * two events does the launch. Messenger events drive OpenScene, which clones m_root and builds
 * map, effects, circles and skybox before starting the entity manager, and CloseScene, which
 * destroys that clone and restores the UI.
 */
using UnityEngine;
using System.Collections.Generic;
using protocol;
using LocalDataProto;

public class KKBattleManager:MonoBehaviour
{
    /// <summary>
    /// Static, so IsInBattleScene can report it without a reference to the manager.
    /// </summary>
    private static bool m_staIsInBattleScene = false;
    /// <summary>
    /// Prefab cloned by OpenScene. Its children must include a KKBattleEntityManager, or OpenScene
    /// fails at StartBattle.
    /// </summary>
    public GameObject m_root = null;
    /// <summary>
    /// Overwritten on every OpenScene by the component found in the new clone, so an inspector
    /// value does not survive a scene open.
    /// </summary>
    public KKBattleEntityManager m_entityManager = null;
    
    /// <summary>
    /// OpenScene parents everything it builds under this object, so CloseScene's single DestroyGo
    /// removes map, circles, effects and skybox together.
    /// </summary>
    private GameObject m_tempRoot;      //临时容器
    /// <summary>
    /// Filled by a successful 2007 reply. The field flash callback and the last-battle query launch
    /// from it, and _OnTriggerPM clears it so an earlier reply is not reused.
    /// </summary>
    private EnemyAppearedSC m_currAppearedPmInfo = null;      //触发副本的信息，用于Delay
    /// <summary>
    /// Gate shared by the trigger, hunting, fishing and NPC paths: set before the flash is shown,
    /// cleared by every flash-finished callback. While it is true, NetworkProc only stores results
    /// and those entry methods return early.
    /// </summary>
    private bool m_isStartFlashScreen = false;                //是否闪屏
    private KKTriggerPmScreenFlash m_flashScreenScript = null;//闪屏脚本
    /// <summary>
    /// Set by _OnNpcBattle; whichever of the 1202 reply or OnNpcFlashScreenFin launches the battle
    /// also clears it.
    /// </summary>
    private LocalDataProto.KKLocalNpc m_currBattleNpc = null;
    /// <summary>
    /// Non-null means the 1202 reply succeeded while the flash was still running;
    /// OnNpcFlashScreenFin treats that as the signal to launch.
    /// </summary>
    private StartLevelSC m_startLevelInfo = null;
    /// <summary>
    /// Built by _OnNormalPvpBattle and launched, then cleared, on a successful 1603, 1623 or 1632
    /// reply.
    /// </summary>
    private KKInstanceItem.Info m_currInstanceInfo = null;
    /// <summary>
    /// Also holds the fishing enemy. It is cleared on a failed 2022 reply so the hunting flash
    /// callback then launches nothing.
    /// </summary>
    private Enemy m_currHuntingPmInfo = null;   //当前闪屏的隐藏副本
    /// <summary>
    /// Champion team kept with m_championTargetInfo between _OnChampionBattle and the launch; both
    /// are cleared together on launch or on a failed 2502 reply.
    /// </summary>
    private List<Card> m_playerCardList = null; 
    /// <summary>
    /// Read by OpenScene to force the beach map and sunny skybox, then reset there, so only the
    /// next scene open is affected.
    /// </summary>
    private bool m_isFishing = false;          //当前调用钓鱼
    private ChampionTarget m_championTargetInfo = null; 
    
    /// <summary>
    /// Lets other code query battle-scene state through the class without holding an instance.
    /// </summary>
    public static bool IsInBattleScene()
    {
        return m_staIsInBattleScene;
    }
    
    //-+-+-+静态变量
    static private KKBattleManager m_self = null;
    
    //-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+
    //-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+
    void Awake()
    {
        // The static entry points reach the manager through m_self. DontDestroyOnLoad keeps this
        // object and its listeners alive across scene loads.
        m_self = this;
        GameObject.DontDestroyOnLoad(gameObject);
        
        // Each listener added here must be removed in OnDestroy with the same delegate and event
        // type.
        Messenger.AddListener(KKMacro.CST_BATTLE_OPEN_SCENE, OpenScene);
        Messenger.AddListener(KKMacro.CST_BATTLE_CLOSE_SCENE, CloseScene);
        Messenger.AddListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);

        // The flash overlay is created once, hidden, and reused by every Show and HideFlashScreen
        // call.
        m_flashScreenScript = KKTriggerPmScreenFlash.Create(null);
        m_flashScreenScript.Hide();
    }
    
    void OnDestroy()
    {
        // With m_self cleared, every static entry point becomes a no-op once the manager is gone.
        m_self = null;
        Messenger.RemoveListener(KKMacro.CST_BATTLE_OPEN_SCENE,OpenScene);
        Messenger.RemoveListener(KKMacro.CST_BATTLE_CLOSE_SCENE,CloseScene);
        Messenger.RemoveListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }
    
    private void CloseScene()
    {
        // Shows the UI windows again and un-hides the top window that OpenScene hid.
        Messenger.Broadcast<bool>(KKMacro.CST_UIWINDOW_VISABLE, true);
        Messenger.Broadcast<bool>(KKMacro.CST_UIWINDOW_HIDE_TOP_WINDOW, false);
        
        //卸载所有战斗资源
        KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.Normal;
        // Destroying the clone releases every battle object at once, because OpenScene parents all
        // of them under m_tempRoot.
        KKUtils.DestroyGo(m_tempRoot);
        
        // On return from battle, the quick recovery window opens whenever the PvE formation check
        // fails.
        if(!KKTeamsData.IsPveFormationUsable())
        {
            KKQuickRecoveryWindow.Create();
        }
    }
    
    //Open初始化
    private void OpenScene()
    {
        Messenger.Broadcast<bool>(KKMacro.CST_UIWINDOW_HIDE_TOP_WINDOW, true);
        
        // Frees assets that nothing references before the map bundles below are loaded.
        Resources.UnloadUnusedAssets();
        
        //加载Scene
        m_tempRoot = (GameObject)Instantiate(m_root);
        m_tempRoot.transform.parent = transform;
        m_tempRoot.transform.localPosition = Vector3.zero;
        m_tempRoot.transform.localScale = Vector3.one;
        m_tempRoot.SetActive(true);
        // Circles are on by default; PvP and four-king NPC battles switch them off.
        bool isCreateCircel = true;
        // Starts from the player's current area; fishing and NPC battles replace it below.
        KKLocalPMAreaInfo areaInfo = KKSceneDataMgr.SharedInstance().GetCurrentAreaInfo();
        
        if (m_isFishing == true)
        {
            // The fishing area is a fresh object with only the map and skybox names set, and it
            // drives every later check.
            areaInfo = new KKLocalPMAreaInfo();
            areaInfo.m_battleMap = "PM_BattleScene_Beach";
            areaInfo.m_battleSkyBox = "PM_BattleScene_SkyBox_Sunny";
        }
        
        // For a map named "PM_BattleScene_Forest" this formats
        // "/AssetBundles/Maps/PM_BattleScene_Forest.assetbundle" and passes it through
        // GetFilePath.
        string mapPath = KKFileUtils.GetFilePath(string.Format("/AssetBundles/Maps/{0}.assetbundle",areaInfo.m_battleMap));
        string effPath = string.Empty;
        
        //判断地图类型
        if(KKBattleDataMgr.SharedInstance().IsRealPvp() || KKBattleDataMgr.SharedInstance().GetCurrInstanceType() == KKInstanceType.E_PVP)
        {
            // PvP swaps in the fixed arena bundle and arena effect, but areaInfo still decides the
            // transition effect and skybox further down.
            mapPath = KKFileUtils.GetFilePath("/AssetBundles/Maps/PM_BattleScene_PVPArea.assetbundle");
            isCreateCircel = false;
            effPath = "Effects/Maps/PM_Eff_SceneEff_PVPArena";
            
        }
        else if(KKBattleDataMgr.SharedInstance().GetCurrInstanceType() == KKInstanceType.E_TYPE_NPC)
        {
            // NPC battles use the NPC's own area rather than the player's, and that area also
            // feeds the transition effect and skybox below.
            KKLocalNpc npcInfo = KKBattleDataMgr.SharedInstance().GetCurrNpcInfo();
            areaInfo = KKSceneDataMgr.SharedInstance().GetAreaInfo(npcInfo.m_areaId);
            mapPath = KKFileUtils.GetFilePath(string.Format("/AssetBundles/Maps/{0}.assetbundle",areaInfo.m_battleMap));
            
            // Four-king NPCs get no circles and no scene effect. Other NPCs get the forest effect
            // only when the map name contains "Forest".
            if (KKBattleDataMgr.IsFourKing(npcInfo.m_NpcResName) == true)
            {
                isCreateCircel = false;
            }
            else if(areaInfo.m_battleMap.Contains("Forest"))
            {
                effPath = "Effects/Maps/PM_Eff_SceneEff_Forest";
            }
        }
        else
        {
            // Substring matches on the map name; "Forest" is tested before "Beach", so a name with
            // both gets the forest effect.
            if(areaInfo.m_battleMap.Contains("Forest"))
            {
                effPath = "Effects/Maps/PM_Eff_SceneEff_Forest";
            }
            else if(areaInfo.m_battleMap.Contains("Beach"))
            {
                effPath = "Effects/Maps/PM_Eff_SceneEff_Beach";
            }
        }
        
        if(!string.IsNullOrEmpty(effPath))
        {
            // Loaded from Resources rather than a bundle and placed slightly below the clone's
            // origin.
            GameObject effGo = (GameObject)Instantiate(Resources.Load(effPath));
            effGo.transform.parent = m_tempRoot.transform;
            effGo.transform.localPosition = new Vector3(0f, -0.05f, 0f);
            effGo.transform.localScale = Vector3.one;
        }
        
        // Grass is the default transition. The checks below run in order Beach or fishing, Mine,
        // Mountain, so a name matching several gets the first match.
        KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_fieldAppearEffPath = "Effects/Common/PM_Eff_CommonEff_GrassSceneTransform";
        if(areaInfo.m_battleMap.Contains("Beach") || m_isFishing == true)
        {
            KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_fieldAppearEffPath =  "Effects/Common/PM_Eff_CommonEff_WaterSceneTransform" ;
        }
        else if(areaInfo.m_battleMap.Contains("Mine"))
        {
            KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_fieldAppearEffPath = "Effects/Common/PM_Eff_CommonEff_MineSceneTransform";
        }
        else if(areaInfo.m_battleMap.Contains("Mountain"))
        {
            KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_fieldAppearEffPath = "Effects/Common/PM_Eff_CommonEff_MountainSceneTransform";
        }
        
        // Must stay after its last read above; resetting it here makes the next OpenScene use the
        // area normally.
        m_isFishing = false;
        
        //地图
        AssetBundle mapAssetPackage = KKUtils.LoadAssetBundle(mapPath);
        GameObject map = (GameObject)Instantiate(mapAssetPackage.mainAsset);
        map.transform.parent = m_tempRoot.transform;
        map.transform.localPosition = new Vector3(0, -0.15f,0);
        map.transform.localScale = Vector3.one;
        map.transform.localEulerAngles = new Vector3(0, -90, 0);
        KKUtils.MeshRendererResetMaterials(map);
        // Unload(false) releases the bundle while keeping the instantiated map and its loaded
        // assets, so it has to come after Instantiate.
        mapAssetPackage.Unload(false);
        
        if(isCreateCircel)
        {
            //圈子
            string circelPath = KKFileUtils.GetFilePath(string.Format("/AssetBundles/Maps/{0}_PmCircel.assetbundle","PM_BattleScene_Forest"));
            // Built from the area's map name: map "X" gives
            // "/AssetBundles/Maps/X_PmCircel.assetbundle".
            circelPath = KKFileUtils.GetFilePath(string.Format("/AssetBundles/Maps/{0}_PmCircel.assetbundle",areaInfo.m_battleMap));
            
            AssetBundle circelAssetPackage = KKUtils.LoadAssetBundle(circelPath);
            
            // A map without a circle bundle simply gets no circles.
            if(circelAssetPackage != null)
            {
                // Two copies of one asset: left at x -2.5 turned 90°, right at x 6 turned -90°,
                // rotated opposite ways and 8.5 units apart.
                GameObject circelLeft = (GameObject)Instantiate(circelAssetPackage.mainAsset);
                GameObject circelRight = (GameObject)Instantiate(circelAssetPackage.mainAsset);
                
                circelLeft.transform.parent = m_tempRoot.transform;
                circelLeft.transform.localPosition = new Vector3(-2.5f,-0.1f,0);
                circelLeft.transform.localEulerAngles = new Vector3(0, 90, 0);
                circelLeft.transform.localScale = Vector3.one;
                KKUtils.MeshRendererResetMaterials(circelLeft);
                KKUtils.MeshRendererResetMaterialsInChrildren(circelLeft);
                
                circelRight.transform.parent = m_tempRoot.transform;
                circelRight.transform.localPosition = new Vector3(6f,-0.1f,0);
                circelRight.transform.localEulerAngles = new Vector3(0, -90, 0);
                circelRight.transform.localScale = Vector3.one;
                KKUtils.MeshRendererResetMaterials(circelRight);
                KKUtils.MeshRendererResetMaterialsInChrildren(circelRight);
                // Unloaded only after both copies exist, since both instantiate from mainAsset.
                circelAssetPackage.Unload(false);
            }
        }
        
        //skybox
        if(!string.IsNullOrEmpty(areaInfo.m_battleSkyBox) && (!areaInfo.m_battleSkyBox.Equals("null")))
        {
            // Reached only when the skybox name is set and is not the literal text "null"; a
            // missing bundle skips the skybox.
            string skyBoxPath = KKFileUtils.GetFilePath(string.Format("/AssetBundles/Maps/{0}.assetbundle",areaInfo.m_battleSkyBox));
            AssetBundle skyBoxAssetPackage = KKUtils.LoadAssetBundle(skyBoxPath);
            
            if(skyBoxAssetPackage != null)
            {
                GameObject skyBox = (GameObject)Instantiate(skyBoxAssetPackage.mainAsset);
                skyBox.transform.parent = m_tempRoot.transform;
                skyBox.transform.localPosition = new Vector3(0f,-2.2f,0f);
                skyBox.transform.localScale = Vector3.one;
                skyBox.transform.localEulerAngles = new Vector3(0f, -90f, 0f);
                KKUtils.MeshRendererResetMaterials(skyBox);
                skyBoxAssetPackage.Unload(false);
            }
        }
        
        // Looked up after every scene object is in place, and StartBattle runs last, so the battle
        // begins in a fully built scene.
        m_entityManager = m_tempRoot.transform.GetComponentInChildren<KKBattleEntityManager>();
        m_entityManager.StartBattle();
    }
    
    /************************************ ---------------------- 闪屏
     * 请求触发PM
     */
    private void ContinueLastFieldBattle()
    {
        // Confirm callback of the last-battle query; it launches the stored encounter and then
        // clears it.
        KKInstanceItem.GoBattle(m_currAppearedPmInfo);
        m_currAppearedPmInfo = null;
    }
    
    private void DelayToShowLastFieldBattleQuery()
    {
        // Takes the name from the first enemy's petId, so the reply must contain at least one
        // enemy.
        KKLocalCharacterInfo configInfo = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(m_currAppearedPmInfo.enemy[0].petId);
        KKQueryWindow.ShowQueryWindow(Localization.Get("TIP"),string.Format(Localization.Get("BATTLE_TIP_0020"),configInfo.m_name),null,null,new Callback(ContinueLastFieldBattle),null);
    }

    /// <summary>
    /// Routes server replies by protocol id. In every case, code 0 means success; any other code
    /// shows the ErrSC message in a popup.
    /// </summary>
    private void NetworkProc(KKNetworkProtocol.KKProtocol.RspMsgCntx msgCntx)
    {
        switch(msgCntx.msgType)
        {
            case KKNetworkProtocol.ProtocolId.E_APPEAR_PET_2007://触发野怪
                if(msgCntx.code == 0)
                {
                    EnemyAppearedSC rspInfo = new EnemyAppearedSC();
                    KKNetworkProtocol.KKProtocol.PBDeserialize(rspInfo,msgCntx.cmd);
                    // Stored before branching so the delayed query or the field flash callback can
                    // launch from it later.
                    m_currAppearedPmInfo = rspInfo;
                    
                    if(KKBattleDataMgr.SharedInstance().m_isNeedToCheckLastFieldBattle)
                    {
                        KKBattleDataMgr.SharedInstance().m_isNeedToCheckLastFieldBattle = false;
                        // Invoke resolves the method by its name string, so renaming
                        // DelayToShowLastFieldBattleQuery breaks this half-second delayed call.
                        Invoke("DelayToShowLastFieldBattleQuery",0.5f);
                    }
                    else
                    {
                        // If the flash already finished, the battle launches now. Otherwise
                        // OnTriggerPmFlashScreenFin launches it from the stored reply.
                        if(!m_isStartFlashScreen)
                        {
                            m_currAppearedPmInfo = null;
                            HideFlashScreen();
                            KKInstanceItem.GoBattle(rspInfo);
                        }
                    }
                    
                }
                else
                {
                    ErrSC errInfo = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errInfo.msg);
                }
                break;
            //NPC战斗
            case KKNetworkProtocol.ProtocolId.E_START_BATTLE_1202:
                if(msgCntx.code == 0)
                {
                    m_startLevelInfo = new StartLevelSC();
                    KKNetworkProtocol.KKProtocol.PBDeserialize(m_startLevelInfo,msgCntx.cmd);
                    
                    // Launches only if the flash is over and an NPC is pending. Otherwise
                    // m_startLevelInfo stays set for OnNpcFlashScreenFin.
                    if(!m_isStartFlashScreen && m_currBattleNpc != null)
                    {
                        m_startLevelInfo = null;
                        HideFlashScreen();
                        KKInstanceItem.GoBattle(m_currBattleNpc);
                        m_currBattleNpc = null;
                    }
                }
                else
                {
                    ErrSC errInfo = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errInfo.msg);
                }
                break;
            //战斗开始  
            case KKNetworkProtocol.ProtocolId.E_RECHARGE_ARENAS_MSG_1603:  //pvp战斗
            case KKNetworkProtocol.ProtocolId.E_START_PLUNDER_MSG_1623:   //掠夺战斗
            case KKNetworkProtocol.ProtocolId.E_PLUNDER_FIGHT_BACK_START_1632://反击战斗
                // A success with no stored instance does nothing; the else-if shows an error only
                // for a non-zero code.
                if(msgCntx.code == 0 && m_currInstanceInfo != null)
                {
                    // The instance description window is closed before the battle starts.
                    KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_INSTANCE_DESC);
                    
                    HideFlashScreen();
                    KKInstanceItem.GoBattle(m_currInstanceInfo);
                    m_currInstanceInfo = null;
                    KKSoundMgr.PlayBgMsc("battle_bg",true);
                }
                else if(msgCntx.code != 0)
                {
                    ErrSC errInfo = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errInfo.msg);
                }
                break;
            //隐藏副本0022
            case KKNetworkProtocol.ProtocolId.E_HUNTDETECT_BATTLE_2022:
                if(msgCntx.code == 0)
                {
                    // While the flash runs, nothing happens here, because
                    // OnHuntingPmFlashScreenFin launches the battle itself.
                    if(!m_isStartFlashScreen && m_currHuntingPmInfo != null)
                    {
                        HideFlashScreen();
                        KKInstanceItem.GoBattle(m_currHuntingPmInfo,true);
                        m_currHuntingPmInfo = null;
                    }
                    
                }
                else
                {
                    ErrSC errInfo = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errInfo.msg);
                    // Clearing the enemy keeps the hunting flash callback from launching after a
                    // failed request.
                    m_currHuntingPmInfo = null;
                }
                break;
            case KKNetworkProtocol.ProtocolId.E_CHAMPION_BATTLE_START_2502://冠军赛战斗开始
                if(msgCntx.code == 0)
                {
                    // Same pattern as hunting: launch only after the flash, with the stored team
                    // and target.
                    if(!m_isStartFlashScreen && m_playerCardList != null)
                    {
                        HideFlashScreen();
                        KKInstanceItem.GoBattle(m_playerCardList,m_championTargetInfo);
                        m_playerCardList = null;
                        m_championTargetInfo = null;
                    }
                    
                }
                else
                {
                    ErrSC errInfo = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errInfo.msg);
                    // Both champion fields are cleared so OnChampionFlashScreenFin finds nothing
                    // to launch.
                    m_playerCardList = null;
                    m_championTargetInfo = null;
                }
                break;
            default:
                break;
        }
    }
    
    private void TcpLcNetworkProc(MsgNode msgCntx)
    {
        
    }
    
    
    ///********************************** 表现部分
    private void HideFlashScreen()
    {
        // The single place that hides the overlay; every launch path calls it just before
        // GoBattle.
        m_flashScreenScript.Hide();
    }
    
    //野怪
    private void OnTriggerPmFlashScreenFin()
    {
        // Each flash callback clears the gate first, so a later encounter request is accepted
        // again.
        m_isStartFlashScreen = false;
        
        // Non-null only when the 2007 reply arrived during the flash; otherwise NetworkProc
        // launches the battle when the reply comes.
        if(m_currAppearedPmInfo != null)
        {
            HideFlashScreen();
            KKInstanceItem.GoBattle(m_currAppearedPmInfo);
        }
    }
    
    /// <summary>
    /// Launches from m_currHuntingPmInfo, which is set at request time, so it does not wait for the
    /// 2022 reply. Only a failure that already cleared the field stops it.
    /// </summary>
    private void OnHuntingPmFlashScreenFin()
    {
        m_isStartFlashScreen = false;
        
        if(m_currHuntingPmInfo != null)
        {
            HideFlashScreen();
            KKInstanceItem.GoBattle(m_currHuntingPmInfo, true);
            m_currHuntingPmInfo = null;
        }
        
    }
    
    private void OnNpcFlashScreenFin()
    {
        m_isStartFlashScreen = false;
        
        // m_startLevelInfo is set only when the 1202 reply succeeded during the flash, so an NPC
        // battle waits for both events.
        if(m_startLevelInfo != null)
        {
            m_startLevelInfo = null;
            HideFlashScreen();
            KKInstanceItem.GoBattle(m_currBattleNpc);
            m_currBattleNpc = null;
        }
    }
    
    /// <summary>
    /// Fishing sends no request, so this callback alone launches, passing false where hunting
    /// passes true.
    /// </summary>
    private void OnFishingPmFlashScreenFin()
    {
        m_isStartFlashScreen = false;
        if(m_currHuntingPmInfo != null)
        {
            HideFlashScreen();
            KKInstanceItem.GoBattle(m_currHuntingPmInfo, false);
            m_currHuntingPmInfo = null;
        }
        
    }

    /// <summary>
    /// Launches the pending champion battle if a team is stored, then clears the team and target.
    /// </summary>
    private void OnChampionFlashScreenFin()
    {
        m_isStartFlashScreen = false;
        if(m_playerCardList != null)
        {
            HideFlashScreen();
            KKInstanceItem.GoBattle(m_playerCardList,m_championTargetInfo);
            m_playerCardList = null;
            m_championTargetInfo = null;
        }
    }

    /*
     * 野怪触发
     * 触发类型，答题或跳楼机
     */ 
    private void _OnTriggerPM(string tag)
    {
        // With too little tiredness for an encounter, the method returns without any message.
        if(!KKPlayer.sharedInstance().IsEnoughTiredTrigPM())
        {
            return;
        }

        // Only one transition runs at a time; a second trigger during a flash is ignored.
        if(!m_isStartFlashScreen)
        {
            m_isStartFlashScreen = true;
        }
        else
        {
            return;
        }
        
        
        // Cleared before the request so a stale reply cannot satisfy the new flash callback.
        m_currAppearedPmInfo = null;
        KKSoundMgr.PlayBgMsc("battle_bg",true);
        // The flash starts before the request is sent, so the animation and the server round trip
        // overlap.
        m_flashScreenScript.Show(new Callback(OnTriggerPmFlashScreenFin));
        
        EnemyAppearedCS reqInfo = new EnemyAppearedCS();
        reqInfo.appearType = tag;
        // Clearing this flag routes the coming 2007 reply down the normal flash path instead of
        // the last-battle query.
        KKBattleDataMgr.SharedInstance().m_isNeedToCheckLastFieldBattle = false;
        HttpMgr.HttpCmdWaitingRequest<EnemyAppearedCS>(KKNetworkProtocol.ProtocolId.E_APPEAR_PET_2007,reqInfo);
    }
    
    public static void OnTriggerPM(string tag)
    {
        if(m_self != null)
        {
            m_self._OnTriggerPM(tag);
        }
    }
    
    //隐藏副本领取
    private void _OnHuntingPM(Enemy pmInfo)
    {
        // An unusable PvE formation stops the hunt with a popup, before the flash gate is touched.
        if(!KKTeamsData.IsPveFormationUsable())
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("BATTLE_TIP_017"));
            return;
        }

        if(!m_isStartFlashScreen)
        {
            m_isStartFlashScreen = true;
        }
        else
        {
            return;
        }
        
        // Stored before the request; the request's enemyPId is read from it, and the flash
        // callback launches from it.
        m_currHuntingPmInfo = pmInfo;
        KKSoundMgr.PlayBgMsc("battle_bg",true);
        m_flashScreenScript.Show(new Callback(OnHuntingPmFlashScreenFin));
        
        StartHuntingCS startHunting = new StartHuntingCS();
        startHunting.enemyPId = m_currHuntingPmInfo.id;
        HttpMgr.HttpCmdWaitingRequest<StartHuntingCS>(KKNetworkProtocol.ProtocolId.E_HUNTDETECT_BATTLE_2022,startHunting);
        
    }
    
    public static void OnHuntingPM(Enemy pmInfo)
    {
        if(null != m_self)
        {
            m_self._OnHuntingPM(pmInfo);
        }
    }
    
    //钓鱼战斗
    private void _OnFishingPM(Enemy pmInfo)
    {
        if(!KKTeamsData.IsPveFormationUsable())
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("BATTLE_TIP_017"));
            return;
        }
        
        if(!m_isStartFlashScreen)
        {
            m_isStartFlashScreen = true;
        }
        else
        {
            return;
        }
        
        // OpenScene consumes this flag. No server request follows, so OnFishingPmFlashScreenFin
        // alone starts the battle.
        m_isFishing = true;
        m_currHuntingPmInfo = pmInfo;
        KKSoundMgr.PlayBgMsc("battle_bg",true);
        m_flashScreenScript.Show(new Callback(OnFishingPmFlashScreenFin));
    }
    
    public static void OnFishingPM(Enemy pmInfo)
    {
        if(null != m_self)
        {
            m_self._OnFishingPM(pmInfo);
        }
    }
    
    //NPC战斗
    private bool _OnNpcBattleWithTansition(LocalDataProto.KKLocalNpc npcInfo)
    {
        // Returns false on each refusal so OnNpcBattle can report it.
        if(!KKTeamsData.IsPveFormationUsable())
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("BATTLE_TIP_017"));
            return false;
        }
        
        // Example: a four-king NPC with m_apCost 5 and player AP 3 shows the ticket popup
        // formatted with 5, and the method returns false.
        if(KKBattleDataMgr.IsFourKing(npcInfo.m_NpcResName) == true && npcInfo.m_apCost > KKPlayer.sharedInstance().GetAp())
        {
            KKPopupWindow.ShowPopupWindow(string.Format(Localization.Get("BATTLE_CHALLENGE_TICKET_NOT_ENOUGH"),npcInfo.m_apCost));
            return false;
        }

        // The gate is set before _OnNpcBattle sends 1202, so that reply waits for
        // OnNpcFlashScreenFin.
        if(!m_isStartFlashScreen)
        {
            m_isStartFlashScreen = true;
        }
        else
        {
            return false;
        }
        
        KKSoundMgr.PlayBgMsc("battle_bg",true);
        // The flash is shown first so the overlay covers the wait for the 1202 reply.
        m_flashScreenScript.Show(new Callback(OnNpcFlashScreenFin));
        
        _OnNpcBattle(npcInfo);
        return true;
    }
    
    /// <summary>
    /// Wrapper that discards the result; OnNpcBattle is the variant that returns it.
    /// </summary>
    public static void OnNpcBattleWithTansition(LocalDataProto.KKLocalNpc npcInfo)
    {
        if(null != m_self)
        {
            m_self._OnNpcBattleWithTansition(npcInfo);
        }
    }
    
    //NPC战斗
    private void _OnNpcBattle(LocalDataProto.KKLocalNpc npcInfo)
    {
        // Same checks as the transition path, repeated here.
        if(!KKTeamsData.IsPveFormationUsable())
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("BATTLE_TIP_017"));
            return;
        }
        
        if(KKBattleDataMgr.IsFourKing(npcInfo.m_NpcResName) == true && npcInfo.m_apCost > KKPlayer.sharedInstance().GetAp())
        {
            KKPopupWindow.ShowPopupWindow(string.Format(Localization.Get("BATTLE_CHALLENGE_TICKET_NOT_ENOUGH"),npcInfo.m_apCost));
            return;
        }
        
        // Must be set before StartNpcBattleReq, which reads its m_id as the level id.
        m_currBattleNpc = npcInfo;
        
        StartNpcBattleReq();
    }
    
    private void StartNpcBattleReq()
    {
        StartLevelCS startInfo = new StartLevelCS();
        startInfo.levelId = m_currBattleNpc.m_id;
        // Unlike the other requests in this class, this one goes through HttpCmdRequest.
        HttpMgr.HttpCmdRequest<StartLevelCS>(KKNetworkProtocol.ProtocolId.E_START_BATTLE_1202,startInfo,true);
    }
    
    /// <summary>
    /// Also goes through the flash transition. It returns false when there is no instance, a check
    /// fails, or a flash is already running.
    /// </summary>
    public static bool OnNpcBattle(LocalDataProto.KKLocalNpc npcInfo)
    {
        if(null != m_self)
        {
            return m_self._OnNpcBattleWithTansition(npcInfo);
        }
        
        return false;
    }
    
    //真实PVP战斗
    private void _OnRealPvpBattle(PVPGetBattleSC instance)
    {
        
    }
    
    //普通PVP战斗
    private void _OnNormalPvpBattle(List<Card>playerCardList,List<Card>enemyCardList,int targetId,string targetName)
    {
        
        // No flash starts here; a successful 1603 reply launches this info directly in
        // NetworkProc.
        KKInstanceItem.Info info = new KKInstanceItem.Info();
        info.m_id = 110109999;
        info.m_type = KKInstanceType.E_PVP;
        info.m_mapIdNameList.Add("map_01_01");
        
        info.m_localLevelInfo = new LocalDataProto.KKLocalLevelInfo();
        info.m_localLevelInfo.m_id = info.m_id;
        info.m_enemyList = new List<Card>();
        // AddRange copies the card references into a new list, so later adds or removes on the
        // caller's list do not change the enemy list.
        info.m_enemyList.AddRange(enemyCardList);
        info.m_targetId = targetId;
        info.m_targetName = targetName;
        info.m_isFullHpAndState = true;
        
        info.m_playerCardList.AddRange(playerCardList);
        // Held until NetworkProc sees a successful reply.
        m_currInstanceInfo = info;
        
        //发送协议
        StartChallengeCS startInfo = new StartChallengeCS();
        startInfo.targetId = targetId;
        HttpMgr.HttpCmdWaitingRequest<StartChallengeCS>(KKNetworkProtocol.ProtocolId.E_RECHARGE_ARENAS_MSG_1603,startInfo);
    }
    
    public static void OnNormalPvpBattle(List<Card>playerCardList,List<Card>enemyCardList,int targetId,string targetName)
    {
        if(null != m_self)
        {
            m_self._OnNormalPvpBattle(playerCardList,enemyCardList,targetId,targetName);
        }
    }
    
    private void _OnChampionBattle(int opponentId,List<Card> playerCardList,ChampionTarget targetInfo)
    {
        // Both are stored before the flash and request. The 2502 reply or OnChampionFlashScreenFin
        // launches the battle, whichever finds the flash over and a team pending.
        m_playerCardList = playerCardList;
        m_championTargetInfo = targetInfo;
        KKSoundMgr.PlayBgMsc("battle_bg",true);
        m_flashScreenScript.Show(new Callback(OnChampionFlashScreenFin));
        
        EnterChampionBattleCS champions = new EnterChampionBattleCS();
        champions.enterId = opponentId;
        // Sends the team's card ids in list order.
        for(int i = 0;i<playerCardList.Count;i++)
        {
            champions.petIs.Add(playerCardList[i].id);
        }
        HttpMgr.HttpCmdWaitingRequest<EnterChampionBattleCS>(KKNetworkProtocol.ProtocolId.E_CHAMPION_BATTLE_START_2502, champions);
    }
    
    public static void OnChampionBattle(int opponentId,List<Card> playerCardList,ChampionTarget targetInfo)
    {
        if(null != m_self)
        {
            m_self._OnChampionBattle(opponentId,playerCardList,targetInfo);
        }
    }
    
    //-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+
    private void _ClearAllData()
    {
        
    }
    
    public static void CreateAllData()
    {
        
    }
    
    
    //-+-+-+-+-+-+-+-+-+-+TESTCASE-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+
    public static void TESTCASE_NpcBattleWithTansition()
    {
        // Test helper that goes through the public NPC transition path with a fixed NPC id.
        LocalDataProto.KKLocalNpc npcInfo = KKSceneDataMgr.SharedInstance().GetNpcInfo(110900028);
        OnNpcBattleWithTansition(npcInfo);
    }
    
    public static void TESTCASE_NpcBattle()
    {
        // Test helper using OnNpcBattle, which also runs the flash transition.
        LocalDataProto.KKLocalNpc npcInfo = KKSceneDataMgr.SharedInstance().GetNpcInfo(110300005);
        OnNpcBattle(npcInfo);
    }
    
    public static void TESTCASE_HuntingBattle()
    {
        // Test helper that skips the flash and the server and calls GoBattle directly with true,
        // as the hunting path does.
        Enemy tempEnemy = new Enemy();
        tempEnemy.id = 1;
        tempEnemy.enemyId = 171000003;
        tempEnemy.gender = 2;
        tempEnemy.petId = 170100001;
        tempEnemy.level = 1;
        tempEnemy.star = 1;
        tempEnemy.quality = 1;
        
        KKInstanceItem.GoBattle(tempEnemy,true);
    }
    
    public static void TESTCASE_FieldBattle()
    {
        // Test helper that delegates field-battle setup to KKInstanceItem.
        KKInstanceItem.TESTCASE_EnterBattle();
    }
    
    public static void TESTCASE_RealPvpBattle()
    {
        // Test helper that builds two teams of one player each with three cards; card ids step by
        // i, e.g. i = 2 gives cardId 170100003 for player one.
        PVPGetBattleSC instance = new PVPGetBattleSC();

        PVPTeam team1 = new PVPTeam();
        PVPPlayer player1 = new PVPPlayer();
        player1.battleIndex = 1;
        player1.playerId = 1;
        
        team1.players.Add(player1);

        for(int i = 0; i < 3; i++)
        {
            Card card = new Card();
            card.cardId = 170100001+i;
            card.id = 171000001+i;
            card.level = 1;
            card.personalityId = 1;
            card.star = 1;
            card.quality = 1;
            
            player1.defCards.Add(card);
        }
        
        PVPPlayer player2 = new PVPPlayer();
        player2.battleIndex = 2;
        player2.playerId = 2;
        
        for(int i = 0; i < 3; i++)
        {
            Card card = new Card();
            card.cardId = 170100002+i;
            card.id = 171000002+i;
            card.level = 1;
            card.personalityId = 1;
            card.star = 1;
            card.quality = 1;
            
            player2.defCards.Add(card);
        }
        
        PVPTeam team2 = new PVPTeam();
        team2.players.Add(player2);
        
        instance.teams.Add(team1);
        instance.teams.Add(team2);
        
        KKInstanceItem.GoBattle(instance,false);
    }
    
    public static void TESTCASE_RealPvpBattle2()
    {
        // Test helper that sends the match request with payload 0 and no flash transition.
        HttpMgr.HttpCmdWaitingRequest<int>(KKNetworkProtocol.ProtocolId.E_REAL_PVP_MATCH_1901, 0);
    }
    
    public static void TESTCASE_NormalPvpBattle()
    {
        // Test helper that builds info like _OnNormalPvpBattle, adding stand positions and a
        // single enemy, and launches it without any server request.
        KKInstanceItem.Info info = new KKInstanceItem.Info();
        info.m_id = 110109999;
        info.m_type = KKInstanceType.E_PVP;
        info.m_mapIdNameList.Add("map_01_01");
        
        info.m_localLevelInfo = new LocalDataProto.KKLocalLevelInfo();
        info.m_localLevelInfo.m_id = info.m_id;
        
        info.m_opponentStandPos = 2;
        info.m_playerStandPos = 1;
        
        Card enemy = new Card();
        enemy.cardId = 170100007;
        enemy.id = 171000001;
        enemy.level = 1;
        enemy.personalityId = 1;
        enemy.star = 1;
        enemy.quality = 1;
        
        info.m_enemyList = new List<Card>();
        info.m_enemyList.Add(enemy);
        
        KKInstanceItem.GoBattle(info);
    }
}
