/*
 * Drives the map window, which offers a current-area map, a world map of transmit points and an
 * NPC navigation list, switched by three toggles. Awake registers the world-map transmit points
 * and wires the buttons. Unless KKSceneDataMgr.m_IsRoadMuseum is set, it also loads the current
 * scene's map image, derives the world-to-map scale factors and places markers through
 * CreateMapItem, then requests this area's pet illustration data. NetworkProc, subscribed only
 * while the window is enabled, fills the illustrated and caught pet id lists from the reply. It
 * lights the red points when every non-flash area pet is illustrated and the area reward is still
 * unclaimed.
 */
using LocalDataProto;
using protocol;
using UnityEngine;
using System.Collections.Generic;

public class KKMapWindow : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so other code can reach the open window, for example to add or remove
    /// markers.
    /// </summary>
    public static KKMapWindow Instance { private set; get; }
    public GameObject m_CloseWindowBtn;
    public GameObject m_AreaHandbookBtn;
    public GameObject m_CloseTransmitBtn;
    public UIGrid m_NpcGrid;
    public UIToggle m_CurrentAreaMapToggle;                             
    public UIToggle m_WorldMapToggle;                                //世界地图和位置
    public UIToggle m_NpcNavigationToggle;                             //NPC导航
    public GameObject m_CurrentAreaPanel;                              
    public GameObject m_WorldPanel;                                   
    public GameObject m_NpcNavigationPanel;
    public GameObject m_HandBookPanel;                                  //图鉴界面
    /// <summary>
    /// Tracks whether the handbook panel is showing, so AreaHandBookWindow can toggle it and
    /// WorldMapToggle can close it.
    /// </summary>
    private bool m_IsSowHandBook = false;                              //是否显示图鉴
    public GameObject m_WorldMap;                                      //世界地图
    private UITexture m_WorldMapTexture;
    public UILabel m_AreaNameLabel;                                    //区域名
    public UILabel m_CurrentAreaLabel;
    public UIWidget m_AreaMap;                                         //当前地图
    private UITexture m_AreaMapTexture;
    public GameObject areaName;
    private int m_Length;
    private int m_Heigth;
    /// <summary>
    /// Set when the current scene's map image cannot be loaded; while set, CreateMapItem adds no
    /// markers.
    /// </summary>
    private bool m_NeedLoad;
    public GameObject needLoadTips;
    /// <summary>
    /// Holds only the world-map colliders whose name parses to an existing area id; the name
    /// doubles as the area or scene id wherever these points are used.
    /// </summary>
    private List<GameObject> m_TransmitPointList = new List<GameObject>();
    private List<KKNpcNavigationItem> m_NpcItemList = new List<KKNpcNavigationItem>();
    private List<int> m_AreaPetIdList = new List<int>();
    private List<int> m_CaughtPetIdList = new List<int>();
    /// <summary>
    /// Keyed by the tracked scene transform, so each target has at most one marker and ClearMapItem
    /// can find and destroy it.
    /// </summary>
    private Dictionary<Transform, GameObject> m_MapItemDict = new Dictionary<Transform, GameObject>();
    private List<KKLocalCharacterInfo> m_LocalAreaPetList = new List<KKLocalCharacterInfo>();
    /// <summary>
    /// Map-widget units per scene unit on each axis, set in Awake and used to place markers.
    /// </summary>
    private float m_ScaleX;
    private float m_ScaleY;
    public List<int> AreaPetIdList
    {
        get { return m_AreaPetIdList; }
    }
    public List<int> CaughtPetIdList
    {
        get { return m_CaughtPetIdList; }
    }
    public float ScaleX
    {
        get { return m_ScaleX; }
    }
    public float ScaleY
    {
        get { return m_ScaleY; }
    }
    public List<KKLocalCharacterInfo> LocalAreaPetList
    {
        get { return m_LocalAreaPetList; }
    }
    public GameObject redPoint;
    public GameObject rewardRedPoint;

    private void Awake()
    {
        Instance = this;

        // Each BoxCollider child of the world map is a candidate transmit point, named by its area
        // id.
        BoxCollider[] bcArray = m_WorldMap.GetComponentsInChildren<BoxCollider>();
        for (int i = 0; i < bcArray.Length; ++i)
        {
			int areaId = KKUtils.ParseInt( bcArray[i].name);
			if (KKSceneDataMgr.SharedInstance().IsExistArea(areaId))
            {
                m_TransmitPointList.Add(bcArray[i].gameObject);
                UIEventListener.Get(bcArray[i].gameObject).onClick = OnClickTransmitPoint;
            }
        }

        UIEventListener.Get(m_CloseWindowBtn).onClick = CloseWindow;
        UIEventListener.Get(m_AreaHandbookBtn).onClick = AreaHandBookWindow;
        UIEventListener.Get(m_CurrentAreaMapToggle.gameObject).onClick = CurrentAreaMapToggle;
        UIEventListener.Get(m_WorldMapToggle.gameObject).onClick = WorldMapToggle;
        UIEventListener.Get(m_NpcNavigationToggle.gameObject).onClick = NpcNavigationToggle;
        UIEventListener.Get(m_CloseTransmitBtn).onClick = CloseTransmitTips;

        // In this mode the window skips the area map, the illustration request and the local pet
        // list; the listeners above are still wired.
        if (KKSceneDataMgr.m_IsRoadMuseum)
        {
            return;
        }

        {
            m_AreaMapTexture = m_AreaMap.GetComponent<UITexture>();
            Texture2D mapTexture = KKFileUtils.CreateTextureFromFile(KKSceneDataMgr.SharedInstance().currentSceneId + ".jpg");
            if (mapTexture != null && m_AreaMapTexture != null)
            {
                // The map image is enlarged by 1.85, so a 512-pixel-wide image gives a
                // 947-pixel-wide widget (947.2 truncated).
                m_Length = (int)(mapTexture.width * 1.85);
                m_Heigth = (int)(mapTexture.height * 1.85);
                m_AreaMapTexture.SetDimensions(m_Length, m_Heigth);
                m_AreaMapTexture.mainTexture = mapTexture;
                m_WorldMapTexture = m_WorldMap.GetComponent<UITexture>();
                // The scale must be computed before InitAreaMap, since CreateMapItem multiplies
                // positions by it. Example: a widget 947 wide over a scene width of 200 gives
                // 4.735 per unit.
                m_ScaleX = m_AreaMap.localSize.x / KKMiniMapMgr.Instance.m_SceneWidth;
                m_ScaleY = m_AreaMap.localSize.y / KKMiniMapMgr.Instance.m_SceneHeight;
                InitAreaMap();
                m_AreaNameLabel.text = KKSceneMgr.Instance.AreaInfo.m_areaName;
            }
            else
            {
                // Without the image, no markers are placed and the tip asks for the map to be
                // loaded.
                needLoadTips.gameObject.SetActive(true);
                m_NeedLoad = true;
            }
        }

        // The reply is handled by NetworkProc, which only listens while the window is enabled.
        RequestPetIllustrations();
        m_LocalAreaPetList = KKCharacterDataMgr.SharedInstance().GetAreaPetInfoList();
        selectCursor.SetActive(false);
    }

    void OnEnable()
    {
        // Switching scenes closes the window through OnFinishSwitchMap.
        Messenger.AddListener(KKMacro.CST_SWITCH_SCENE, OnFinishSwitchMap);
        int atlasId = KKSceneDataMgr.SharedInstance().GetAtlasRewardId();
        // An atlas reward id of 0 hides the area handbook button.
        if (atlasId == 0)
        {
            m_AreaHandbookBtn.SetActive(false);
        }
        Messenger.AddListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }

    void OnDestroy()
    {
        m_TransmitPointList.Clear();
        m_MapItemDict.Clear();
        m_LocalAreaPetList.Clear();
        m_AreaPetIdList.Clear();
        m_NpcItemList.Clear();

        m_TransmitPointList = null;
        m_MapItemDict = null;
        m_LocalAreaPetList = null;
        m_AreaPetIdList = null;
        m_NpcItemList = null;
    }

    void OnDisable()
    {
        // Removes the same listeners OnEnable added, so a disabled window no longer reacts to
        // scene switches or network replies.
        Messenger.RemoveListener(KKMacro.CST_SWITCH_SCENE, OnFinishSwitchMap);
        Messenger.RemoveListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }

    private void OnFinishSwitchMap()
    {
        CloseWindow(null);
    }

    /// <summary>
    /// 初始化当前地图
    /// </summary>
    private void InitAreaMap()
    {
        // The hidden "MapItem" child is the template that every marker is cloned from; with no
        // template, no markers are made.
        Transform sample = m_AreaMap.transform.Find("MapItem");
        if (sample == null)
        {
            return;
        }

        KKSceneMgr sceneMgr = KKSceneMgr.Instance;

        //主角
        CreateMapItem(KKSceneDataMgr.SharedInstance().Player.transform, KKSceneDataMgr.TargetType.Player, sample);

        //NPC
        foreach (KeyValuePair<int, KKNpc> pair in sceneMgr.NpcDict)
        {
            CreateMapItem(pair.Value.transform, KKSceneDataMgr.TargetType.Npc, sample);
        }

        //OtherPlayers
        foreach (KeyValuePair<int, KKOtherControllerEntity> pair in sceneMgr.ScenePlayerDict)
        {
            // Other players with a nonzero buildingCategory get no marker.
            if (pair.Value.playerInfo.buildingCategory != 0)
            {
                continue;
            }
            CreateMapItem(pair.Value.transform, KKSceneDataMgr.TargetType.OtherPlayer, sample);
        }
    }

    /// <summary>
    /// Clones a marker into the area map for a scene transform and places it with the scale
    /// factors. It uses mapItemGo as the template when given, else the "MapItem" child. The
    /// template must carry a UISprite and a KKPlayerOnAreaMap. Calls for a target that already has
    /// a marker do nothing.
    /// </summary>
    public void CreateMapItem(Transform target, KKSceneDataMgr.TargetType type, Transform mapItemGo = null)
    {
        if (m_NeedLoad)
        {
            return;
        }
        // When CheckAreaType(0) holds, targets beyond 150 on world x or z are left off the map.
        if (KKSceneDataMgr.SharedInstance().CheckAreaType(0))
        {
            if (target.position.x > 150f || target.position.z > 150f)
            {
                return;
            }
        }
        if (target == null || m_MapItemDict.ContainsKey(target))
        {
            return;
        }

        GameObject itemGo = null;
        if (mapItemGo == null)
        {
            Transform tempItem = m_AreaMap.transform.Find("MapItem");
            if (tempItem == null)
            {
                return;
            }
            itemGo = NGUITools.AddChild(m_AreaMap.gameObject, tempItem.gameObject);
        }
        else
        {
            itemGo = NGUITools.AddChild(m_AreaMap.gameObject, mapItemGo.gameObject);
        }

        switch (type)
        {
            case KKSceneDataMgr.TargetType.Npc:
            {
                UISprite sp = itemGo.GetComponent<UISprite>();
                sp.spriteName = "npc";
            } break;
            case KKSceneDataMgr.TargetType.Player:
            {
                UISprite sp = itemGo.GetComponent<UISprite>();
                sp.spriteName = "self";
                // The player's marker is drawn above the others at depth 5 and gets KKOnMapCenter
                // with isScene false.
                sp.depth = 5;
                itemGo.AddComponent<KKOnMapCenter>().isScene = false;
            } break;
            case KKSceneDataMgr.TargetType.OtherPlayer:
            {
                UISprite sp = itemGo.GetComponent<UISprite>();
                sp.spriteName = "other_player";
            } break;
        }

        // The target is expressed in the local space of the mini map's HomePos. Its x and z then
        // become the map's x and y. Example: local x 40 at scale 4.735 gives map x 189.4.
        Vector3 targetPos  = KKMiniMapMgr.Instance.HomePos.transform.InverseTransformPoint(target.position);
        itemGo.transform.localPosition = new Vector3(targetPos.x * ScaleX, targetPos.z * ScaleY, 0f);
        // The marker takes the name of the target's parent object.
        itemGo.name = target.parent.name;
        KKPlayerOnAreaMap ponMap = itemGo.transform.GetComponent<KKPlayerOnAreaMap>();
        ponMap.isMiniMap = false;
        // KKPlayerOnAreaMap is handed the target, with isMiniMap false to mark it as an area-map
        // marker rather than a mini-map one.
        ponMap.Target = target;

        m_MapItemDict.Add(target, itemGo);
        itemGo.SetActive(true);
    }

    /// <summary>
    /// Removes and destroys the marker for a target. Null or untracked targets are ignored.
    /// </summary>
    public void ClearMapItem(Transform target)
    {
        if (target == null)
        {
            return;
        }
        if (!m_MapItemDict.ContainsKey(target))
        {
            return;
        }
        GameObject itemGo = m_MapItemDict[target];
        m_MapItemDict.Remove(target);
        Destroy(itemGo);
    }

    public void ClearRedPoint()
    {
        redPoint.SetActive(false);
        rewardRedPoint.SetActive(false);
    }

    /// <summary>
    /// 是否有当前点击的pet图鉴
    /// </summary>
    public bool IsLockPetIllustrated(int petId)
    {
        return m_AreaPetIdList.Contains(petId);
    }

    /// <summary>
    /// Returns true when every local area pet, except those with m_isFlash equal to 1, appears in
    /// the illustrated id list. An empty local list yields true. Example: local pets 1, 2 and 3
    /// with pet 3 flashing, and illustrated ids {1, 2}, gives true.
    /// </summary>
    public bool IsFinishIllustrated()
    {
        for (int i = 0; i < m_LocalAreaPetList.Count; i++)
        {
            if (m_LocalAreaPetList[i].m_isFlash == 1)
                continue;
            if (!m_AreaPetIdList.Contains(m_LocalAreaPetList[i].m_id))
            {
                return false;
            }
        }
        return true;
    }

    private void WorldMapToggle(GameObject go)
    {
        m_WorldPanel.SetActive(true);
        m_NpcNavigationPanel.SetActive(false);
        m_CurrentAreaPanel.SetActive(false);
        m_AreaNameLabel.transform.parent.gameObject.SetActive(true);
        RestWorldMapPoint();

        
        // Opening the world map closes the handbook if it is showing.
        if (m_IsSowHandBook)
        {
            m_HandBookPanel.gameObject.SetActive(false);
            m_IsSowHandBook = false;
        }
        for (int i = 0; i < m_TransmitPointList.Count; i++)
        {
			int areaId = KKUtils.ParseInt( m_TransmitPointList[i].name);
            int petId = KKSceneDataMgr.SharedInstance().isExistSpePokemon(areaId);
            // A pet id of 0 means the area has no special pet; a tip is shown only for special
            // pets not yet caught.
            if (m_CaughtPetIdList.Contains(petId) || petId == 0)
            {
                continue;
            }
            int showdir = KKSceneDataMgr.SharedInstance().GetSpePokemonTipsShowDir(areaId);
            KKMythicalAnimalsTips.Create(m_TransmitPointList[i].transform, showdir, petId);
        }


        m_CurrentAreaLabel.text = Localization.Get("WorldMap");
    }

    public GameObject selectCursor;

    private void CurrentAreaMapToggle(GameObject go)
    {
        if (KKTransmitTips.Instance != null)
        {
            KKTransmitTips.Instance.Hide();
        }
        selectCursor.SetActive(false);
        m_NpcNavigationPanel.SetActive(false);
        m_WorldPanel.SetActive(false);
        m_AreaNameLabel.transform.parent.gameObject.SetActive(true);
        m_CurrentAreaPanel.SetActive(true);
        m_CurrentAreaLabel.text = Localization.Get("CurrentMap");
    }

    private void NpcNavigationToggle(GameObject go)
    {
        if (KKTransmitTips.Instance != null)
        {
            KKTransmitTips.Instance.Hide();
        }
        selectCursor.SetActive(false);
        m_WorldPanel.SetActive(false);
        m_CurrentAreaPanel.SetActive(false);
        m_AreaNameLabel.transform.parent.gameObject.SetActive(false);
        m_NpcNavigationPanel.SetActive(true);
        // The navigation list is built only on the first open, while the list is empty.
        if (m_NpcItemList == null || m_NpcItemList.Count == 0)
        {
            // Fetches the scene NPC list for scene 110000005; NPCs with m_funcType 0 and items
            // that fail to create are skipped.
            List<KKLocalNpc> npcList = KKSceneDataMgr.SharedInstance().GetSceneNpcInfo(110000005);
            for (int i = 0; i < npcList.Count; i++)
            {
                if (npcList[i].m_funcType == 0)
                    continue;
                KKNpcNavigationItem item = KKNpcNavigationItem.Create(m_NpcGrid.gameObject, npcList[i]);
                if (item == null)
                    continue;
                if (m_NpcItemList != null)
                    m_NpcItemList.Add(item);
            }
        }
        m_CurrentAreaLabel.text = Localization.Get("NAVIGATION");
    }

    private void AreaHandBookWindow(GameObject go)
    {
        if (m_IsSowHandBook)
        {
            m_HandBookPanel.gameObject.SetActive(false);
            m_IsSowHandBook = false;
        }
        else
        {
            m_HandBookPanel.gameObject.SetActive(true);
            m_IsSowHandBook = true;
        }
    }

    private void RequestPetIllustrations()
    {
        GetPetIllustrationsCS getPetIllustrationsCs = new GetPetIllustrationsCS();
        getPetIllustrationsCs.areaId = KKSceneMgr.Instance.areaId;
        HttpMgr.HttpCmdWaitingRequest(KKNetworkProtocol.ProtocolId.E_ELF_CENTER_1660, getPetIllustrationsCs);
    }

    public void CloseWindow(GameObject go = null)
    {
        KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_MAP);
    }

    /// <summary>
    /// 点击传送点后光标跟随变化
    /// </summary>
    private void OnClickTransmitPoint(GameObject go)
    {
        // The cursor jumps to the clicked point, and the point's name is parsed as the scene id
        // for the transmit tip.
        selectCursor.SetActive(true);
        selectCursor.transform.localPosition = go.transform.localPosition;
        int sceneID = KKUtils.ParseInt(go.name);
        KKTransmitTips.Instance.Show(sceneID, go.transform);
    }

    private void CloseTransmitTips(GameObject go)
    {
        if (KKTransmitTips.Instance != null)
        {
            KKTransmitTips.Instance.Hide();
        }
        selectCursor.SetActive(false);
    }

    /// <summary>
    /// Restyles each transmit point. The current scene's point gets the "self" sprite and the
    /// cursor. Other points get one of two sprites chosen by CheckAreaType. Points not yet recorded
    /// are grayed and have their collider disabled, so clicks no longer reach OnClickTransmitPoint;
    /// nothing here re-enables them.
    /// </summary>
    private void RestWorldMapPoint()
    {
        for (int i = 0; i < m_TransmitPointList.Count; i++)
        {
            UISprite sprite = m_TransmitPointList[i].transform.Find("Sprite").GetComponent<UISprite>();
            if (m_TransmitPointList[i].name.Equals(KKSceneDataMgr.SharedInstance().currentSceneId.ToString()))
            {
                sprite.spriteName = "self";
                selectCursor.transform.localPosition = m_TransmitPointList[i].transform.localPosition;
            }
            else
            {
				int areaId = KKUtils.ParseInt( m_TransmitPointList[i].name);  
                sprite.spriteName = KKSceneDataMgr.SharedInstance().CheckAreaType(areaId) ? "via_poin1" : "via_poin2";
                bool isUnLock =KKSceneDataMgr.SharedInstance().CheckRecordScene(areaId);
                if (isUnLock)
                {
                    continue;
                }
                else
                {
                    sprite.SetGray();
                    m_TransmitPointList[i].GetComponent<BoxCollider>().enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// Instantiates the map window prefab and registers it with the window manager. If registration
    /// is refused, the new object is destroyed.
    /// </summary>
    public static void Create()
    {
        GameObject obj = Instantiate(Resources.Load("Windows/MapWindow")) as GameObject;
        if (!KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_MAP, obj))
        {
            Destroy(obj);
        }
    }

    private void NetworkProc(KKNetworkProtocol.KKProtocol.RspMsgCntx msgCntx)
    {


        switch (msgCntx.msgType)
        {
            case  KKNetworkProtocol.ProtocolId.E_ELF_CENTER_1660:
                {
                    // A nonzero code shows the server's error message in a popup.
                    if (msgCntx.code != 0)
                    {
                        ErrSC errMsg = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(errMsg.msg);
                    }
                    else
                    {
                        GetPetIllustrationsSC getPetIllustrationsSc = new GetPetIllustrationsSC();
                        KKNetworkProtocol.KKProtocol.PBDeserialize(getPetIllustrationsSc, msgCntx.cmd);
                        // Pet ids are parsed and zeros dropped; both lists are appended to, never
                        // reset, here.
                        for (int i = 0; i < getPetIllustrationsSc.petIds.Count; i++)
                        {
							int petId = KKUtils.ParseInt(getPetIllustrationsSc.petIds[i]);
                            if (petId != 0)
                            {
                                m_AreaPetIdList.Add(petId);
                            }
                        }
                        for (int i = 0; i < getPetIllustrationsSc.caughtPetIds.Count; i++)
                        {
                            if (getPetIllustrationsSc.caughtPetIds[i] != 0)
                            {
                                m_CaughtPetIdList.Add(getPetIllustrationsSc.caughtPetIds[i]);
                            }
                        }


                        // The red points light only when the area is fully illustrated and its
                        // reward has not been received.
                        if (IsFinishIllustrated() && !KKSceneDataMgr.SharedInstance().CheckReceiveAreaReward())
                        {
                            redPoint.SetActive(true);
                            rewardRedPoint.SetActive(true);
                        }
                    }
                    break;
                }
        }
    }
}
