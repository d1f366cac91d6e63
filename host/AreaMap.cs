/*
 * Builds an area scene's map objects at runtime as children of this component's object. Awake
 * treats the active scene's name as the area id and reads PmMap/<id>.pb when present, adding one
 * NPC trigger per listed NPC. It then adds the portal, grass, hunting and fishing triggers from
 * that area's built-in m_staAreas entry, plus three corner markers. Start builds the
 * healing-center interior for areas flagged m_pmCenter and schedules MapLoaded a tenth of a second
 * later, which broadcasts SCENE_MAP_LOAD_FINISHED with the scene name. Every trigger is a named,
 * tagged child holding a trigger BoxCollider.
 */
using System.Collections.Generic;
using LocalDataProto;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 区域场景里的地图 "Map" (代替场景文件里摆好的内容): 地图表 PmMap/&lt;区域id&gt;.pb 摆放的 NPC, 传送点, 草丛, 狩猎点, 钓鱼台, 地图四角;
/// 像载入地图那样, 载入完成时广播 SCENE_MAP_LOAD_FINISHED (小地图据四角算比例)
/// </summary>
public class AreaMap : MonoBehaviour
{
    //一个区域场景里的传送点与草丛 (触发盒的中心与大小)
    private class Area
    {
        /// <summary>
        /// Key is the portal object's name, value its world position; the same name and position
        /// pairs are what Awake turns into Portal triggers.
        /// </summary>
        public Dictionary<string, Vector3> m_portals = new Dictionary<string, Vector3>();
        public List<Vector3> m_grass = new List<Vector3>();
        public List<Vector3> m_hunting = new List<Vector3>();
        public List<Vector3> m_fishing = new List<Vector3>();
        /// <summary>
        /// When true, Start builds the healing-center interior for this area.
        /// </summary>
        public bool m_pmCenter;
    }

    /// <summary>
    /// Corners sit at ±30 on x and z, so every area map spans 60 by 60 units.
    /// </summary>
    private const float CST_HALF_SIZE = 30f;                                  //地图半宽 (四角)
    /// <summary>
    /// Full collider sizes; AddTrigger is given a zero center, so each box is centered on its
    /// position.
    /// </summary>
    private static readonly Vector3 CST_PORTAL_SIZE = new Vector3(6f, 2f, 2f);
    private static readonly Vector3 CST_GRASS_SIZE = new Vector3(8f, 2f, 8f);
    private static readonly Vector3 CST_HUNTING_SIZE = new Vector3(4f, 2f, 4f);
    private static readonly Vector3 CST_FISHING_SIZE = new Vector3(4f, 2f, 2f);
    private static readonly Vector3 CST_PM_CENTER = new Vector3(-200f, 0f, -200f);           //精灵中心屋里 (KKSceneDataMgr.TransmitNearbyPmCenter 的落点)

    /// <summary>
    /// Keyed by scene name; a scene without an entry still gets its NPCs and corners, but no
    /// portals, grass, hunting, fishing or interior.
    /// </summary>
    private static readonly Dictionary<string, Area> m_staAreas = new Dictionary<string, Area>
    {
        //青叶镇: 北边去一号道路, 南边去雕像广场; 精灵中心的屋里
        { "110000002", new Area { m_portals = { { "Portal_Route01", new Vector3(0f, 0f, 22f) }, { "Portal_Plaza01", new Vector3(0f, 0f, -24f) } }, m_pmCenter = true } },
        //一号道路: 南边回镇上, 路中间一片草丛; 东边去青叶湖畔
        { "110000003", new Area { m_portals = { { "Portal_Town01", new Vector3(0f, 0f, -24f) }, { "Portal_Lake01", new Vector3(18f, 0f, -18f) } }, m_grass = { new Vector3(0f, 0f, 0f) } } },
        //青叶湖畔: 南边回一号道路, 落点北边是面朝湖面 (北) 的钓鱼台
        { "110000004", new Area { m_portals = { { "Portal_Route02", new Vector3(0f, 0f, -24f) } }, m_fishing = { new Vector3(0f, 0f, -12f) } } },
        //雕像广场: 南边回镇上
        { "110000005", new Area { m_portals = { { "Portal_Town02", new Vector3(0f, 0f, -24f) } } } },
        //狩猎场: 召出的精灵站在场地中央 (狩猎面板的 Point), 主角走到那里开战
        { "110001099", new Area { m_hunting = { new Vector3(0f, 0f, 0f) } } },
    };

    void Awake()
    {
        string areaId = SceneManager.GetActiveScene().name;
        PmMapInfo info = new PmMapInfo();
        // A leading slash is part of the relative path given to KKFileUtils.
        string file = "/Xml/RC2/PmMap/" + areaId + ".pb";
        // Without the file, info stays as freshly constructed and no NPCs come from the table.
        if (System.IO.File.Exists(KKFileUtils.GetFilePath(file)))
        {
            KKFileUtils.ReadPbFile<PmMapInfo>(file, info);
        }
        foreach (PmMapNpcInfo npc in info.m_mapNpcList)
        {
            //冠军之路的挑战者 (类型 4) 不在场景里: 冠军之路的管理器按服务器的对手建出它们
            KKLocalNpc data = KKSceneDataMgr.SharedInstance().GetNpcInfo(npc.m_npcId);
            // An NPC missing from the NPC table (data == null) is still placed; only known type-4
            // NPCs are skipped.
            if (data == null || data.m_type != 4)
            {
                AddNpc(npc);
            }
        }

        Area area;
        if (m_staAreas.TryGetValue(areaId, out area))
        {
            foreach (KeyValuePair<string, Vector3> portal in area.m_portals)
            {
                AddTrigger(portal.Key, KKSceneDataMgr.Tag_Portal, transform, portal.Value, Vector3.zero, CST_PORTAL_SIZE);
            }
            foreach (Vector3 grass in area.m_grass)
            {
                AddTrigger("Grass", KKSceneDataMgr.Tag_Grass, transform, grass, Vector3.zero, CST_GRASS_SIZE);
            }
            foreach (Vector3 hunting in area.m_hunting)
            {
                AddTrigger("Hunting", KKSceneDataMgr.Tag_Hunting, transform, hunting, Vector3.zero, CST_HUNTING_SIZE);
            }
            foreach (Vector3 fishing in area.m_fishing)
            {
                // The fishing trigger also gets a KKFishPlatform facing UP, matching the comment
                // that the platform faces the lake to the north.
                AddTrigger("FishPlatform", KKSceneDataMgr.Tag_Fish, transform, fishing, Vector3.zero, CST_FISHING_SIZE).gameObject.AddComponent<KKFishPlatform>().SetDir(new List<int> { (int)EditorNPCDir.UP });
            }
        }

        // Three corners are enough to give the map's extent on both axes: bottomLeft to
        // bottomRight for x, bottomLeft to topLeft for z.
        AddChild("bottomLeft", transform).position = new Vector3(-CST_HALF_SIZE, 0f, -CST_HALF_SIZE);
        AddChild("bottomRight", transform).position = new Vector3(CST_HALF_SIZE, 0f, -CST_HALF_SIZE);
        AddChild("topLeft", transform).position = new Vector3(-CST_HALF_SIZE, 0f, CST_HALF_SIZE);
    }

    //地图资源载入得比场景管理器摆好主角晚: 主角就位后才广播载入完成 (狩猎面板据此把主角放到场地入口)
    void Start()
    {
        Area area;
        // Looked up again because Awake's local is gone; the scene name is still the key.
        if (m_staAreas.TryGetValue(SceneManager.GetActiveScene().name, out area) && area.m_pmCenter)
        {
            BuildPmCenter();
        }
        // Invoke resolves the method by its name string, so renaming MapLoaded silently stops the
        // broadcast.
        Invoke("MapLoaded", 0.1f);
    }

    //精灵中心的屋里 (传送回精灵中心时落在 CST_PM_CENTER): 北边的治疗师与她身后放精灵球的架子 (治疗时逐个亮起), 她面前的治疗台,
    //南边的出口门 (门前的 point 是从门外进来时的落点), 出门时开关的门 dynamic/FangZi_04
    private void BuildPmCenter()
    {
        // The scene must already contain an object named PmCenter with the children used below, or
        // these lookups throw.
        Transform center = GameObject.Find("PmCenter").transform;
        center.position = CST_PM_CENTER;
        center.Find("PM_Hero_Nurse").localPosition = new Vector3(0f, 0f, 8f);
        center.Find("PM_Hero_Nurse").gameObject.AddComponent<Animation>();
        Transform balls = center.Find("PokeBall");
        balls.localPosition = new Vector3(2f, 1f, 8f);
        // Adds six hidden children, PM_PokeBall_01 to PM_PokeBall_06, under the ball rack.
        for (int i = 1; i <= 6; i++)
        {
            AddChild("PM_PokeBall_0" + i, balls).gameObject.SetActive(false);
        }
        // Healing trigger at (-200, 0, -195), five units north of the interior origin, in front of
        // the nurse at local z 8.
        AddTrigger("Healing", KKSceneDataMgr.Tag_Healing, center, CST_PM_CENTER + new Vector3(0f, 0f, 5f), Vector3.zero, new Vector3(4f, 2f, 2f));
        // Exit door at (-200, 0, -204); the arrival point below, at (-200, 0.1, -202), lies
        // between the door and the healing desk.
        Transform exit = AddTrigger("PMCenter_Exit", KKSceneDataMgr.Tag_Door, center, CST_PM_CENTER + new Vector3(0f, 0f, -4f), Vector3.zero, new Vector3(2f, 2f, 1f));
        AddChild("point", exit).position = CST_PM_CENTER + new Vector3(0f, 0.1f, -2f);
        // The door object is built as transform/dynamic/FangZi_04, so it can be found by that
        // path.
        AddChild("FangZi_04", AddChild("dynamic", transform)).gameObject.AddComponent<Animation>();
    }

    private void MapLoaded()
    {
        Messenger.Broadcast<string>(KKMacro.SCENE_MAP_LOAD_FINISHED, SceneManager.GetActiveScene().name);
    }

    //NPC: Map/<npcId> (标签 Npc 的触发盒), 下面是模型 NPC, 挡路的战斗触发盒 npcsub
    private void AddNpc(PmMapNpcInfo npc)
    {
        // Table positions and collider values are strings parsed by KKUtils.ParseVector3.
        Transform go = AddTrigger(npc.m_npcId.ToString(), KKSceneDataMgr.Tag_Npc, transform, KKUtils.ParseVector3(npc.m_localPosition),
            KKUtils.ParseVector3(npc.m_colliderCenter), KKUtils.ParseVector3(npc.m_colliderSize));
        // Scale and rotation are set after the collider exists; the collider scales and turns with
        // the object.
        go.localScale = KKUtils.ParseVector3(npc.m_localScale);
        go.localEulerAngles = KKUtils.ParseVector3(npc.m_localEulerAngle);
        AddChild("NPC", go).gameObject.AddComponent<Animation>();
        // The blocking sub-trigger is created only when the table gives it a non-empty size.
        if (!PmMapDataMgr.PbVector3IsEmpty(npc.m_subColliderSize))
        {
            // Placed at the NPC's own world position with a local center offset, so the box
            // follows the NPC's facing.
            AddTrigger("npcsub", KKSceneDataMgr.Tag_NpcEvent, go, go.position, KKUtils.ParseVector3(npc.m_subColliderCenter), KKUtils.ParseVector3(npc.m_subColliderSize));
        }
    }

    private static Transform AddTrigger(string name, string tag, Transform parent, Vector3 position, Vector3 center, Vector3 size)
    {
        Transform t = AddChild(name, parent);
        // Set after parenting, so the value is a world position whatever the parent's transform.
        t.position = position;
        t.gameObject.tag = tag;
        BoxCollider box = t.gameObject.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        box.isTrigger = true;
        return t;
    }

    //子对象随父对象转动 (如 NPC 的挡路触发盒在它的朝向上)
    private static Transform AddChild(string name, Transform parent)
    {
        Transform t = new GameObject(name).transform;
        // Reparenting through Transform.parent keeps the world pose, so the local rotation is
        // reset next to align the child with its parent.
        t.parent = parent;
        t.localRotation = Quaternion.identity;
        return t;
    }
}
