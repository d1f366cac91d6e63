using UnityEngine;

/// <summary>
/// Building item for the light temple. Its id is set before base initialization, and entering it
/// opens the equipment extraction panel.
/// </summary>
public class KKBuildingLightTempleItem : KKBuildingBaseItem
{
    public GameObject m_lightTempleLogoRedPoint;
	public GameObject m_lightTempleOpenBtnRedPoint;
    public override void Init()
    {
        // Assigned before base.Init so the shared setup uses this building's id.
        m_buildId = 10000003;
        base.Init();
    }

    public override void EnterBuildingEvent(GameObject go)
    {
        OpentempleOfLightListen(go);
    }

    void OpentempleOfLightListen(GameObject go)
    {
        KKExtractequipmentPanel.Create();
    }
}
