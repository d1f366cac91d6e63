/*
 * Drives the hunt scene UI: it shows the enemy model sent by the server, lets the player walk to
 * it to catch it, keeps the detector item counts current, and exits the scene. Enemy updates come
 * either from the static SceneEnemyUpdateSC stored before the panel started or from network
 * messages received while it is enabled, and both pass through CreateDetectModel. That method
 * rebuilds the model, the appear effect and the catch tip. Battle open and close events hide and
 * restore the UI, and closing a battle or loading a map puts the player back at a fixed starting
 * pose.
 */
using protocol;
using UnityEngine;
using KKNetworkProtocol;
using LocalDataProto;

public class HuntPanel : MonoBehaviour {
    public Transform ModelHang;
    public GameObject Point;
    public GameObject ChildRoot;
    public DetectItem PrimaryBtn;
    public DetectItem MiddleBtn;
    public DetectItem AdvanceBtn;

    public GameObject CatchBtn;
    public GameObject IdentifyBtn;
    public GameObject ShopBtn;
    public GameObject BeastDetectBtn;
    public GameObject ExitSceneBtn;
    public GameObject SpriteCenterBtn;
    public FindBeast FindBeastWin;

    private GameObject m_avatar = null;
    private Enemy m_enemyData;
    private GameObject m_catchEffect = null;
    private GameObject m_huntAppear = null;

    /// <summary>
    /// Holds an enemy update that arrived before the panel started; Start applies it, and OnDisable
    /// clears it.
    /// </summary>
    private static SceneEnemyUpdateSC m_SceneEnemyUpdateSC = null;    
    public static SceneEnemyUpdateSC SceneEnemyUpdateSC { get { return m_SceneEnemyUpdateSC; } set { m_SceneEnemyUpdateSC = value; } }

    private static HuntPanel m_instance;
    public static HuntPanel Instance { get { return m_instance; } set { m_instance = value; } }

    /// <summary>
    /// A stored update is shown at once when there is one; otherwise the model waits for the next
    /// E_SceneEnemyUpdateSC_2012 reply.
    /// </summary>
    void Start () {
        m_instance = this;
        UIEventListener.Get(IdentifyBtn).onClick = OpenOrCloseIdentify;
        UIEventListener.Get(ExitSceneBtn).onClick = ExitSceneClick;
        UIEventListener.Get(CatchBtn).onClick = CatchBtnOnClick;
        UIEventListener.Get(BeastDetectBtn).onClick = BeastDetectBtnClick;
        UIEventListener.Get(ShopBtn).onClick = ShopBtnOnClick;
        UIEventListener.Get(SpriteCenterBtn).onClick = SpriteCenterOnClick;

        if (SceneEnemyUpdateSC != null) {
            CreateDetectModel(SceneEnemyUpdateSC);
        }
    }

    /// <summary>
    /// Listeners are added here and removed in OnDisable in matching pairs, so a disabled panel
    /// reacts to no network, battle or map events.
    /// </summary>
    void OnEnable() {        
        Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
        Messenger.AddListener(KKMacro.CST_BATTLE_OPEN_SCENE, OpenBattleScene);
        Messenger.AddListener(KKMacro.CST_BATTLE_CLOSE_SCENE, CloseScene);
        Messenger.AddListener<string>(KKMacro.SCENE_MAP_LOAD_FINISHED, OpenScene);
    }

    void OnDisable() {
        Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
        Messenger.RemoveListener(KKMacro.CST_BATTLE_OPEN_SCENE, OpenBattleScene);
        Messenger.RemoveListener(KKMacro.CST_BATTLE_CLOSE_SCENE, CloseScene);
        Messenger.RemoveListener<string>(KKMacro.SCENE_MAP_LOAD_FINISHED, OpenScene);
        // Clearing the stored update keeps a later panel's Start from applying it again.
        SceneEnemyUpdateSC = null;
    }

    private void OpenScene(string mapName) {
        ResetInfo();
    }

    
    private void OpenBattleScene() {
        // The whole child UI is hidden during battle, and CloseScene shows it again.
        ChildRoot.gameObject.SetActive(false);
    }

    private void CloseScene() {
        ChildRoot.gameObject.SetActive(true);
        ResetInfo();
    }

    /// <summary>
    /// Sets the player state to EnterBattle, puts the player at a fixed position and facing, and
    /// removes the catch tip and appear effects, while the enemy model is kept.
    /// </summary>
    private void ResetInfo() {
        KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.EnterBattle;
        Transform player = KKSceneDataMgr.SharedInstance().Player.transform;
        player.transform.position = new Vector3(-5.5f, 0.3f, -17);
        player.localEulerAngles = new Vector3(0, 2, 0);
        if (m_catchEffect != null) {
            // A destroyed Unity object compares equal to null, so later calls skip the destroy
            // even though the field is not reset.
            DestroyImmediate(m_catchEffect);
        }

        if (m_huntAppear != null) {
            DestroyImmediate(m_huntAppear);
        }
    }

    void SpriteCenterOnClick(GameObject go) {
        KKSingleton<KKUISystem>.Instance.ShowUI("ElfCenter");
    }

    void ShopBtnOnClick(GameObject go) {
        // The shop opens only when the function check for E_PMSHOP passes.
        if (KKFunctionOpen.GetInstance().IsCheckFunctionOpen(KKFunctionOpen.SystemType.E_PMSHOP, true)) {
            KKRiskerShopWindow.Create();
        }
    }

    #region 抓捕
    private void CatchBtnOnClick(GameObject go) {
        // All three are needed: a player in the scene, a shown model and enemy data from the last
        // update; otherwise a localized popup is shown.
        if (KKSceneDataMgr.SharedInstance().Player != null && m_avatar != null && m_enemyData != null) {
            // The player moves to the world position of the Point marker and takes the enemy data
            // along.
            KKSceneDataMgr.SharedInstance().Player.MoveToEnemy(Point.transform.position, m_enemyData);
        }
        else {
            KKPopupWindow.ShowPopupWindow(Localization.Get("FUN_NULL_CATCH_BEAST"));
        }
    }
    #endregion

    private void BeastDetectBtnClick(GameObject go) {
        KKSingleton<KKUISystem>.Instance.ShowUI("KKBeastDetect");
    }
    /// <summary>
    /// Rebuilds the enemy view from one scene update and shows the first-find window when the
    /// hunter record asks for it.
    /// </summary>
    private void CreateDetectModel(protocol.SceneEnemyUpdateSC mdata) {
        if (m_catchEffect != null) {
            DestroyImmediate(m_catchEffect);
        }

        if (m_huntAppear != null) {
            DestroyImmediate(m_huntAppear);
        }
        // Enemy data is cleared first, so an update with no enemies leaves nothing that
        // CatchBtnOnClick will accept.
        m_enemyData = null;

        // Removals clear the shown model even when no enemies follow; when enemies are present,
        // the hang point is cleared again below.
        if (mdata.removedEnemyIds.Count > 0) {
            NGUITools.DestroyChildren(ModelHang);
        }
        if (mdata.enemies.Count <= 0) return;
        NGUITools.DestroyChildren(ModelHang);
        // Only the first enemy in the list is shown.
        m_enemyData = mdata.enemies[0];
        m_avatar = KKAvatarMgr.SharedInstance().CreateAvatarWithEffects(m_enemyData.petId);
        // If no model can be made for the enemy's pet id, the model for id 170100001 is used,
        // while m_enemyData keeps the real enemy.
        if (m_avatar == null) {
            m_avatar = KKAvatarMgr.SharedInstance().CreateAvatarWithEffects(170100001);
        }

        m_avatar.AddComponent<KKPetAnimationRecovery>();
        m_avatar.transform.parent = ModelHang;
        m_avatar.transform.localScale = Vector3.one;
        m_avatar.transform.localPosition = Vector3.zero;
        GameObject obj = (GameObject)Instantiate(Resources.Load("Characters/CharacterContainer"));
        obj.transform.parent = ModelHang.transform;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;

        // The appear effect lives under ModelHang and goes when the hang point is cleared, but the
        // catch tip is parented to CatchBtn, so only the explicit DestroyImmediate calls remove
        // it.
        GameObject appearPrefab = (GameObject)Resources.Load("Effects/UI/PM_Eff_UIEff_PmHunterUI_Appear");
        m_huntAppear = NGUITools.AddChild(ModelHang.gameObject, appearPrefab);

        GameObject catchTips = (GameObject)Resources.Load("Effects/UI/PM_Eff_UIEff_PmHunterUI_CatchTips");
        m_catchEffect = NGUITools.AddChild(CatchBtn.gameObject, catchTips);

        //当前查找此id的为首次发现
        KKLocalPokeHunterInfo info = KKSceneDataMgr.SharedInstance().PokeHunterList.Find((p) => {
            return p.m_pokeId == m_enemyData.petId;
        });

        //显示首次发现动画
        if (info !=null && info.m_IsShowTips) {
            FindBeastWin.Init(Point.transform.position, m_enemyData);
        }
    }
        

    private void OpenOrCloseIdentify(GameObject go) {
        KKSingleton<KKUISystem>.Instance.ShowUI("KKHunt");  
    }

    private void ExitSceneClick(GameObject go) {
        // While a model is shown, leaving goes through a localized confirm dialog whose confirm
        // action is ExitScene; with no model the exit happens at once.
        if (m_avatar != null) {
            KKQueryWindow.ShowQueryWindow(Localization.Get("DETECT_EXIT_NOTICE"), Localization.Get("DETECT_EXIT_CONTENT"), Localization.Get("DETECT_EXIT_EXIT"), Localization.Get("DETECT_EXIT_CANCEL"), ExitScene, null);
        }
        else {
            ExitScene();
        }
    }

    private void ExitScene() {
        // The player state becomes TaskPathfinding before the request for scene id 0 is sent.
        KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.TaskPathfinding;
        EnterSceneCS sendData = new EnterSceneCS();
        sendData.sceneId = 0;
        HttpMgr.HttpCmdWaitingRequest<EnterSceneCS>(ProtocolId.E_EnterSceneCS_2005, sendData);
    }

    void NetworkProc(KKProtocol.RspMsgCntx msgCntx) {
        protocol.ErrSC sc;
        switch (msgCntx.msgType) {
            case ProtocolId.E_SceneEnemyUpdateSC_2012:
                // On an error the server's message is shown and the current model is left in
                // place.
                if (msgCntx.code != 0) {
                    sc = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(sc.msg);
                    return;
                }
                SceneEnemyUpdateSC mdata = new SceneEnemyUpdateSC();
                KKProtocol.PBDeserialize<SceneEnemyUpdateSC>(mdata, msgCntx.cmd);
                CreateDetectModel(mdata);
                break;
            case ProtocolId.E_HUNTDETECT_USEDETECT:
                // A successful use needs no handling here, and only a failure shows the error
                // text.
                if (msgCntx.code != 0) {
                    sc = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(sc.msg);
                }
                break;
            case ProtocolId.E_UPDATE_BACKPACK_7002:
                // Refreshes the three detector counters: each changed item id is compared with
                // three fixed ids, and the count comes from the item manager rather than the
                // message, so an item the manager no longer has shows "X 0".
                if (msgCntx.code == 0) {
                    UpdataItemMsgSC data = new UpdataItemMsgSC();
                    KKProtocol.PBDeserialize<UpdataItemMsgSC>(data, msgCntx.cmd);
                    for (int i = 0; i < data.itemList.Count; i++) {
                        // Ids that match none of the three are looked up but change no label.
                        ItemMsg itemMsg = KKItemDataMgr.SharedInstance().GetPbItemInfo(data.itemList[i].itemId);
                        if (data.itemList[i].itemId == 100900001) {
                            if (itemMsg == null) {
                                PrimaryBtn.LbNum.text = "X 0";
                            }
                            else {
                                PrimaryBtn.LbNum.text = "X" + itemMsg.itemCount;
                            }
                        }
                        else if (data.itemList[i].itemId == 100900002) {
                            if (itemMsg == null) {
                                MiddleBtn.LbNum.text = "X 0";
                            }
                            else {
                                MiddleBtn.LbNum.text = "X" + itemMsg.itemCount;
                            }
                        }
                        else if (data.itemList[i].itemId == 100900003) {
                            if (itemMsg == null) {
                                AdvanceBtn.LbNum.text = "X 0";
                            }
                            else {
                                AdvanceBtn.LbNum.text = "X" + itemMsg.itemCount;
                            }
                        }
                    }
                }
                break;
            default:
                break;
        }
    } 
}
