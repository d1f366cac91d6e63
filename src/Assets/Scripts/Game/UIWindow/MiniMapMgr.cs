/*
 * Runs the scene minimap: loads the map texture, converts world positions of the player, NPCs and
 * other players into icon positions, and tracks one icon per target transform. Awake sets up the
 * widget, collider and a base point; the SCENE_MAP_LOAD_FINISHED message then measures the scene
 * from three marker objects and sets the world-to-map scale. CreateMapItem needs that scale and
 * base point, and ResetAllMapItem rebuilds every icon, measuring first if the scale is still zero.
 * Entering or leaving a room swaps between the map and an empty background.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class KKMiniMapMgr : MonoBehaviour
{

    public static KKMiniMapMgr Instance { get; private set; }

    /// <summary>
    /// World extent of the scene in units, overwritten by the marker measurement; 120 is used until
    /// then.
    /// </summary>
    public float m_SceneWidth = 120f;
    public float m_SceneHeight = 120f;
    private UIWidget m_MiniMap;
    private float m_ScaleX;
    private float m_ScaleY;

    private GameObject m_HomePos;
    /// <summary>
    /// One icon per tracked transform; the transform is the key, so a target can have only one
    /// icon.
    /// </summary>
    private Dictionary<Transform, GameObject> m_MapItemDict = new Dictionary<Transform, GameObject>();

    public GameObject backCityBtn;
    public GameObject npcListBtn;

    public BoxCollider mapCollider;

    public GameObject nullAreaBg;

    public float ScaleX
    {
        get
        {
            return m_ScaleX;
        }
    }

    public float ScaleY
    {
        get
        {
            return m_ScaleY;
        }
    }

    public GameObject HomePos
    {
        get
        {
            return m_HomePos;
        }
    }

    void Awake()
    {
        Instance = this;

        // In a road museum the parent is hidden and setup stops here, leaving m_MiniMap and the
        // base point null, so later icon creation returns at once.
        if (KKSceneDataMgr.m_IsRoadMuseum)
        {
            transform.parent.gameObject.SetActive(false);
            return;
        }

        m_MiniMap = transform.Find("Scroll View/AreaMapOverallView").GetComponent<UIWidget>();

        UITexture mapTexture = m_MiniMap.GetComponent<UITexture>();
        // The texture file is named after the current scene id; the widget is resized to the
        // texture's pixel size so the scale below is in texture pixels.
        Texture2D miniTexture = KKFileUtils.CreateTextureFromFile(KKSceneDataMgr.SharedInstance().currentSceneId + ".jpg");
        if (miniTexture != null && mapTexture != null)
        {
            m_MiniMap.SetDimensions(miniTexture.width, miniTexture.height);
            m_MiniMap.mainTexture = miniTexture;

            //如果是北街,显示空地图.
            if (KKSceneDataMgr.m_BuildingCategory == KKSceneDataMgr.BuildingCategory.PmCenter)
            {
                // PmCenter scenes show the empty background even when a texture exists, and their
                // map collider is turned off below.
                nullAreaBg.gameObject.SetActive(true);
            }
            else
            {
                nullAreaBg.gameObject.SetActive(false);
            }
        }
        else
        {
            nullAreaBg.gameObject.SetActive(true);
        }

        if (KKSceneDataMgr.m_BuildingCategory == KKSceneDataMgr.BuildingCategory.PmCenter)
        {
            transform.GetComponent<BoxCollider>().enabled = false;
        }
        else
        {
            transform.GetComponent<BoxCollider>().enabled = true;
        }

        // An unrotated, unscaled object at the scene centre; icon positions are measured relative
        // to it.
        m_HomePos = new GameObject("BasePoint");

        UIEventListener.Get(backCityBtn).onClick = OnClickBackCity;
        UIEventListener.Get(npcListBtn).onClick = OnClickNpcList;
    }

    private void OnEnable()
    {
        // Listeners are added on enable and removed on disable, so a disabled minimap receives no
        // load or room messages.
        Messenger.AddListener<string>(KKMacro.SCENE_MAP_LOAD_FINISHED, GetMapWidthAndHeight);
        Messenger.AddListener<KKSceneDataMgr.BuildingCategory, bool>(KKMacro.SCENE_ENTER_ROOM, OnHandleEnterRoom);
    }

    private void OnDisable()
    {
        Messenger.RemoveListener<string>(KKMacro.SCENE_MAP_LOAD_FINISHED, GetMapWidthAndHeight);
        Messenger.RemoveListener<KKSceneDataMgr.BuildingCategory, bool>(KKMacro.SCENE_ENTER_ROOM, OnHandleEnterRoom);
    }

    private void OnDestroy()
    {
        m_MapItemDict.Clear();
        m_MapItemDict = null;
    }

    private void OnHandleEnterRoom(KKSceneDataMgr.BuildingCategory buildingType, bool isEnter)
    {
        if (isEnter)
        {
            transform.GetComponent<BoxCollider>().enabled = false;
            nullAreaBg.gameObject.SetActive(true);
        }
        else
        {
            // The texture is loaded only to see whether the scene has a map, then destroyed at
            // once; without a file the map stays disabled.
            Texture2D miniTexture = KKFileUtils.CreateTextureFromFile(KKSceneDataMgr.SharedInstance().currentSceneId + ".jpg");
            if (miniTexture == null)
            {
                transform.GetComponent<BoxCollider>().enabled = false;
                nullAreaBg.gameObject.SetActive(true);
            }
            else
            {
                Destroy(miniTexture);
                transform.GetComponent<BoxCollider>().enabled = true;
                nullAreaBg.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The mapName argument is unused; ResetAllMapItem passes an empty string.
    /// </summary>
    private void GetMapWidthAndHeight(string mapName)
    {
        if (KKSceneDataMgr.m_IsRoadMuseum)
        {
            return;
        }

        GameObject bottomLeft = GameObject.Find("bottomLeft");
        GameObject bottomRight = GameObject.Find("bottomRight");
        GameObject topLeft = GameObject.Find("topLeft");
        // Without all three marker objects the previous size, scale and base point stay as they
        // were.
        if (bottomLeft == null || bottomRight == null || topLeft == null)
        {
            return;
        }

        // Both branches give the distance between the two x values: markers at 10 and 130 give
        // 120, and markers at -50 and 70 give 50 + 70 = 120.
        if (bottomLeft.transform.position.x > 0f && bottomRight.transform.position.x > 0f ||
           bottomLeft.transform.position.x < 0f && bottomRight.transform.position.x < 0f)
        {
            m_SceneWidth = Mathf.Abs(bottomLeft.transform.position.x - bottomRight.transform.position.x);
        }
        else
        {
            m_SceneWidth = Mathf.Abs(bottomLeft.transform.position.x) + Mathf.Abs(bottomRight.transform.position.x);
        }

        if (bottomLeft.transform.position.z > 0f && topLeft.transform.position.z > 0f ||
            bottomLeft.transform.position.z < 0f && topLeft.transform.position.z < 0f)
        {
            m_SceneHeight = Mathf.Abs(bottomLeft.transform.position.z - topLeft.transform.position.z);
        }
        else
        {
            m_SceneHeight = Mathf.Abs(bottomLeft.transform.position.z) + Mathf.Abs(topLeft.transform.position.z);
        }

        // Map units per world unit; a 600-wide widget over a 120-unit scene gives a ScaleX of 5.
        m_ScaleX = m_MiniMap.localSize.x / m_SceneWidth;
        m_ScaleY = m_MiniMap.localSize.y / m_SceneHeight;

        // The base point is the midpoint of the markers, e.g. x = (-50 + 70) / 2 = 10.
        float posX = (bottomLeft.transform.position.x + bottomRight.transform.position.x) / 2;
        float posZ = (bottomLeft.transform.position.z + topLeft.transform.position.z) / 2;
        m_HomePos.transform.position = new Vector3(posX, 0f, posZ);
    }

    //////////////////////////////////////////////////////////////////////////
    #region  Local
    //////////////////////////////////////////////////////////////////////////

    private void OnClickBackCity(GameObject go)
    {
        KKSceneDataMgr.TransmitNearByTown();
    }

    private void OnClickNpcList(GameObject go)
    {
        KKPvePrePareWindow.Create();
    }

    #endregion
    public void CreateMapItem(Transform target, KKSceneDataMgr.TargetType type, Transform mapItemGo = null)
    {
        if (target == null)
        {
            return;
        }

        if (m_MiniMap == null)
        {
            return;
        }

        // A target that already has an icon is ignored, so repeated calls for one target are
        // harmless.
        if (m_MapItemDict.ContainsKey(target))
        {
            return;
        }

        GameObject mapItemObj = null;
        if (mapItemGo == null)
        {
            // Without an explicit template, the hidden "MapItem" child of the map is cloned; if it
            // is absent no icon is made.
            Transform mapItemPrefab = m_MiniMap.transform.Find("MapItem");
            if (mapItemPrefab == null)
            {
                return;
            }

            mapItemObj = NGUITools.AddChild(m_MiniMap.gameObject, mapItemPrefab.gameObject) as GameObject;
        }
        else
        {
            mapItemObj = NGUITools.AddChild(m_MiniMap.gameObject, mapItemGo.gameObject) as GameObject;
        }

        switch (type)
        {
            case KKSceneDataMgr.TargetType.Npc:

                mapItemObj.GetComponent<UISprite>().spriteName = "npc";
                break;

            case KKSceneDataMgr.TargetType.Player:

                UISprite playerSprite = mapItemObj.GetComponent<UISprite>();
                playerSprite.spriteName = "self";
                playerSprite.depth = 5;

                // Only the player icon gets a depth of 5 and a KKOnMapCenter set to follow.
                KKOnMapCenter onCenter = mapItemObj.AddComponent<KKOnMapCenter>();
                onCenter.isScene = false;
                onCenter.IsFollow = true;
                break;

            case KKSceneDataMgr.TargetType.OtherPlayer:

                mapItemObj.GetComponent<UISprite>().spriteName = "other_player";
                break;
        }

        if (HomePos == null)
        {
            return;
        }

        // Because the base point is unrotated and unscaled, this is the offset from the scene
        // centre; a target at (30, 0, -20) with centre (10, 0, 0) and scale 5 lands at (100,
        // -100).
        Vector3 targetPos = HomePos.transform.InverseTransformPoint(target.position);
        mapItemObj.transform.localPosition = new Vector3(targetPos.x * ScaleX, targetPos.z * ScaleY, 0f);

        // The icon takes its name from the target's parent, so the target must have a parent.
        mapItemObj.name = target.parent.name;

        // The cloned template is expected to carry a KKPlayerOnAreaMap, which is given the target
        // to follow.
        KKPlayerOnAreaMap playerOnMap = mapItemObj.transform.GetComponent<KKPlayerOnAreaMap>();

        playerOnMap.isMiniMap = true;
        playerOnMap.Target = target;

        m_MapItemDict.Add(target, mapItemObj);
        mapItemObj.SetActive(true);
    }

    public void ResetAllMapItem()
    {
        ClearAll();

        // A zero scale means no marker measurement has happened yet, so it is taken now before
        // positions are computed.
        if (ScaleX == 0f || ScaleY == 0f)
        {
            GetMapWidthAndHeight(string.Empty);
        }

        // Rebuilds icons for the player, then every NPC and every other player in KKSceneMgr's
        // lists.
        CreateMapItem(KKSceneDataMgr.SharedInstance().Player.transform, KKSceneDataMgr.TargetType.Player);

        foreach (KeyValuePair<int, KKNpc> temp in KKSceneMgr.Instance.NpcDict)
        {
            CreateMapItem(temp.Value.transform, KKSceneDataMgr.TargetType.Npc);
        }

        foreach (KeyValuePair<int, KKOtherControllerEntity> temp in KKSceneMgr.Instance.ScenePlayerDict)
        {
            CreateMapItem(temp.Value.transform, KKSceneDataMgr.TargetType.OtherPlayer);
        }
    }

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

        // The entry is removed before the icon is destroyed, so the map never holds a destroyed
        // icon.
        GameObject mapItem = m_MapItemDict[target];
        m_MapItemDict.Remove(target);
        Destroy(mapItem);
    }

    public void EnableOrDisableItem(Transform target,bool isEnable)
    {
        if (target == null || !m_MapItemDict.ContainsKey(target))
        {
            return;
        }

        GameObject mapItem = m_MapItemDict[target];
        mapItem.gameObject.SetActive(isEnable);
    }

    public void ClearAll()
    {
        // Values are copied into a list first, and the dictionary is cleared only after every icon
        // is destroyed.
        List<GameObject> mapItemList = m_MapItemDict.Select(keyValuePair => keyValuePair.Value).ToList();

        if (mapItemList.Count == 0)
        {
            return;
        }

        for(int i = 0;i < mapItemList.Count;i++)
        {
            Destroy(mapItemList[i]);
        }

        m_MapItemDict.Clear();
    }
}
