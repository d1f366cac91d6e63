/*
 * Loads each area's map data from a protobuf file on first request and caches it by area id
 * string, so later lookups skip the disk. LoadPmMapDataFromPb sets the current map, which
 * GetNpcStopDir reads; GetBornPoint and GetPortalSubPoint read any area through the same cache. A
 * missing file still caches an empty PmMapInfo, so its warning is logged once per area.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using LocalDataProto;

// 场景地图编辑数据：按地区 id 读取并缓存，提供出生点、NPC 回退朝向和传送落点
public static class PmMapDataMgr
{
    private static Dictionary<string, PmMapInfo> m_staMapDict = new Dictionary<string, PmMapInfo>();

    // 当前场景的地图数据
    public static PmMapInfo LocalMapInfo { get; private set; }

    public static void LoadPmMapDataFromPb(string areaId)
    {
        LocalMapInfo = GetMapInfo(areaId);
    }

    // 离开主城时释放已读的地图数据
    public static void UnloadBundles()
    {
        // Both are cleared; GetNpcStopDir returns NONE until the next load.
        m_staMapDict.Clear();
        LocalMapInfo = null;
    }

    public static Vector3 GetBornPoint(string areaId)
    {
        return KKUtils.ParseVector3(GetMapInfo(areaId).m_bornPoint);
    }

    public static EditorNPCDir GetNpcStopDir(int npcId)
    {
        if (LocalMapInfo == null)
        {
            return EditorNPCDir.NONE;
        }
        PmMapNpcInfo npc = LocalMapInfo.m_mapNpcList.Find(p => p.m_npcId == npcId);
        // An unknown npc id, like having no current map, gives NONE.
        return npc != null ? (EditorNPCDir)npc.m_stopDir : EditorNPCDir.NONE;
    }

    // 从传送点 portalName 到达 areaId 地图时的落点，没有配置时用出生点
    public static Vector3 GetPortalSubPoint(int areaId, string portalName)
    {
        // The int area id becomes a string, so areas 5 and "5" share one cache entry.
        PmMapInfo info = GetMapInfo(areaId.ToString());
        PmMapInfo.Portal portal = info.m_portalList.Find(p => p.m_portalName == portalName);
        // Without a portal entry with that name, the area's birth point is used instead.
        return KKUtils.ParseVector3(portal != null ? portal.m_subPoint : info.m_bornPoint);
    }

    public static bool PbVector3IsEmpty(string pbVector3)
    {
        // True only when the parsed value is exactly (0,0,0).
        return PbVector3ToVector3(pbVector3) == Vector3.zero;
    }

    public static Vector3 PbVector3ToVector3(string pbVector3)
    {
        return KKUtils.PbVector3ToVector3(pbVector3);
    }

    private static PmMapInfo GetMapInfo(string areaId)
    {
        PmMapInfo info;
        if (m_staMapDict.TryGetValue(areaId, out info))
        {
            return info;
        }
        info = new PmMapInfo();
        string fileName = "/Xml/RC2/PmMap/" + areaId + ".pb";
        if (File.Exists(KKFileUtils.GetFilePath(fileName)))
        {
            KKFileUtils.ReadPbFile<PmMapInfo>(fileName, info);
        }
        else
        {
            Debug.LogWarning("PmMapDataMgr: no map data " + fileName);
        }
        // Cached even when the file is missing, so the disk check runs once per area until
        // UnloadBundles.
        m_staMapDict[areaId] = info;
        return info;
    }
}
