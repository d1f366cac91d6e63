using UnityEngine;

/// <summary>
/// Building item for the trade post. It sets its id before base initialization, opens the trade
/// post window on entry, and refreshes the trade red point each time it is enabled.
/// </summary>
public class KKBuildingTradePostItem : KKBuildingBaseItem
{
    public GameObject m_tradeOpenBtnRedPoint;
    public GameObject m_tradeLogoRedPoint;
    public override void Init()
    {
        // Assigned before base.Init so the base setup sees the trade post's id.
        m_buildId = 10000007;
        base.Init();
    }
    public override void Enable()
    {
        base.Enable();
        // Called after base.Enable, so the red point is refreshed once the base enable work is
        // done.
        KKTradeDataManager.GetInstance().AddTradeRed();
    }

    public override void EnterBuildingEvent(GameObject go)
    {
        OpenTradePostListen(go);
    }

    void OpenTradePostListen(GameObject go)
    {
        KKTradePostWindow.Create();
    }
}
