using System.Collections.Generic;
using LocalDataProto;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 区域场景里的地图 "Map" (代替场景文件里摆好的内容): 地图表 PmMap/&lt;区域id&gt;.pb 摆放的 NPC, 传送点, 草丛, 地图四角;
/// 像载入地图那样, 建好后广播 SCENE_MAP_LOAD_FINISHED (小地图据四角算比例)
/// </summary>
public class AreaMap : MonoBehaviour
{
    //一个区域场景里的传送点与草丛 (触发盒的中心与大小)
    private class Area
    {
        public Dictionary<string, Vector3> m_portals = new Dictionary<string, Vector3>();
        public List<Vector3> m_grass = new List<Vector3>();
    }

    private const float CST_HALF_SIZE = 30f;                                  //地图半宽 (四角)
    private static readonly Vector3 CST_PORTAL_SIZE = new Vector3(6f, 2f, 2f);
    private static readonly Vector3 CST_GRASS_SIZE = new Vector3(8f, 2f, 8f);

    private static readonly Dictionary<string, Area> m_staAreas = new Dictionary<string, Area>
    {
        //青叶镇: 北边去一号道路
        { "110000002", new Area { m_portals = { { "Portal_Route01", new Vector3(0f, 0f, 22f) } } } },
        //一号道路: 南边回镇上, 路中间一片草丛
        { "110000003", new Area { m_portals = { { "Portal_Town01", new Vector3(0f, 0f, -24f) } }, m_grass = { new Vector3(0f, 0f, 0f) } } },
    };

    void Awake()
    {
        string areaId = SceneManager.GetActiveScene().name;
        PmMapInfo info = new PmMapInfo();
        string file = "/Xml/RC2/PmMap/" + areaId + ".pb";
        if (System.IO.File.Exists(KKFileUtils.GetFilePath(file)))
        {
            KKFileUtils.ReadPbFile<PmMapInfo>(file, info);
        }
        foreach (PmMapNpcInfo npc in info.m_mapNpcList)
        {
            AddNpc(npc);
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
        }

        AddChild("bottomLeft", transform).position = new Vector3(-CST_HALF_SIZE, 0f, -CST_HALF_SIZE);
        AddChild("bottomRight", transform).position = new Vector3(CST_HALF_SIZE, 0f, -CST_HALF_SIZE);
        AddChild("topLeft", transform).position = new Vector3(-CST_HALF_SIZE, 0f, CST_HALF_SIZE);
    }

    void Start()
    {
        Messenger.Broadcast<string>(KKMacro.SCENE_MAP_LOAD_FINISHED, SceneManager.GetActiveScene().name);
    }

    //NPC: Map/<npcId> (标签 Npc 的触发盒), 下面是模型 NPC, 挡路的战斗触发盒 npcsub
    private void AddNpc(PmMapNpcInfo npc)
    {
        Transform go = AddTrigger(npc.m_npcId.ToString(), KKSceneDataMgr.Tag_Npc, transform, KKUtils.ParseVector3(npc.m_localPosition),
            KKUtils.ParseVector3(npc.m_colliderCenter), KKUtils.ParseVector3(npc.m_colliderSize));
        go.localScale = KKUtils.ParseVector3(npc.m_localScale);
        go.localEulerAngles = KKUtils.ParseVector3(npc.m_localEulerAngle);
        AddChild("NPC", go).gameObject.AddComponent<Animation>();
        if (!PmMapDataMgr.PbVector3IsEmpty(npc.m_subColliderSize))
        {
            AddTrigger("npcsub", KKSceneDataMgr.Tag_NpcEvent, go, go.position, KKUtils.ParseVector3(npc.m_subColliderCenter), KKUtils.ParseVector3(npc.m_subColliderSize));
        }
    }

    private static Transform AddTrigger(string name, string tag, Transform parent, Vector3 position, Vector3 center, Vector3 size)
    {
        Transform t = AddChild(name, parent);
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
        t.parent = parent;
        t.localRotation = Quaternion.identity;
        return t;
    }
}
