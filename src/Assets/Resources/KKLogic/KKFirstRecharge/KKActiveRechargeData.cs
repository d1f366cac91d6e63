/*
 * Flags for the activity popup, shared process-wide and created on the first GetInstance call.
 * KKActiveRechargeWindow raises both in Create and clears m_isShowPanel when its last panel
 * closes.
 */
using UnityEngine;

public class KKActiveRechargeData  {

    private static KKActiveRechargeData m_self;

    //活动标志
    public  bool m_isShowPanel;
    public bool m_isShowActive;

    public static KKActiveRechargeData GetInstance()
    {
        if(m_self == null)
        {
            m_self = new KKActiveRechargeData();
        }
        return m_self;
    }

    //活动标志
    public bool IsShowActivePanel()
    {
        return m_isShowPanel;
    }
    public void RevertActivePanel()
    {
        m_isShowActive = false;        
    }
}
