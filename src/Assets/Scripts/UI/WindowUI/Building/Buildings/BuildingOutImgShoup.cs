using UnityEngine;

/// <summary>
/// Building item for the risker shop. It sets its id before base initialization and opens the shop
/// window on entry.
/// </summary>
public class KKBuildingRiskerShopItem : KKBuildingBaseItem
{
    public override void Init()
    {
        // Set ahead of base.Init so base setup uses this building's id.
        m_buildId = 10000004;
        base.Init();
    }

    public override void EnterBuildingEvent(GameObject go)
    {
        OpenRiskerShopListen(go);
    }

    void OpenRiskerShopListen(GameObject go)
    {
        KKRiskerShopWindow.Create();
    }
}
