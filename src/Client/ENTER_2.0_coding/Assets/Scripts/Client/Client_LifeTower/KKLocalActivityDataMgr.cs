/*
 * Keeps one lazily created shared instance holding two pieces of activity state: local activity
 * data read from a protobuf file, and the latest activity switch message. LocalActivityData stays
 * null until LoadLoaclActivityData runs, and GetActivitySwitchInfo returns null until
 * SetActivitySwitchInfo has been called.
 */
using UnityEngine;
using protocol;

public class KKLocalActivityDataMgr
{



    public enum ActivityType
    {
        E_VIP_GIFT = 28,
        E_FLASH_COMING = 29,
        E_TURN_TABLE = 30,
        E_LIMIT_MYTHICAL = 32,
    };

    private static KKLocalActivityDataMgr m_instance;

    private LocalDataProto.KKLocalActiviyInfo m_localActivityData;

    private ActSwitchSC m_activitySwitchInfo;

    public KKLocalActivityDataMgr()
    {
    }


    public static KKLocalActivityDataMgr Instance()
    {
        if (null == m_instance)
            m_instance = new KKLocalActivityDataMgr();
        return m_instance;
    }

    /// <summary>
    /// 拿到本地数据
    /// </summary>
    public LocalDataProto.KKLocalActiviyInfo LocalActivityData
    {
        get
        {
            return m_localActivityData;
        }
    }

    /// <summary>
    /// 读取活动
    /// </summary>
    public void LoadLoaclActivityData()
    {
        // Each load builds a new object and passes it to ReadPbFile to fill, replacing any earlier
        // data.
        m_localActivityData = new LocalDataProto.KKLocalActiviyInfo();
        KKFileUtils.ReadPbFile<LocalDataProto.KKLocalActiviyInfo>("/Xml/RC2/activity.pb", m_localActivityData);

    }

    /// <summary>
    /// 接收到活动开关数据
    /// </summary>
    public void SetActivitySwitchInfo(ActSwitchSC info)
    {
        // Later messages overwrite earlier ones.
        m_activitySwitchInfo = info;
    }

    public ActSwitchSC GetActivitySwitchInfo()
    {
        return m_activitySwitchInfo;
    }

}
