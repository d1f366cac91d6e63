/*
 * Lazily created singleton that holds the current badge popup object and the type of the last
 * badge shown, shared between windows.
 */
using UnityEngine;

public class KKGetBadgeWindowData
{
    static KKGetBadgeWindowData m_self;

    public int m_badgeType;
    public GameObject m_getBadgeWindow;

    public static KKGetBadgeWindowData GetInstance()
    {
        if (m_self == null)
        {
            m_self = new KKGetBadgeWindowData();
        }
        return m_self;
    }

    public void ResetType()
    {
        m_badgeType = 0;
    }
}
