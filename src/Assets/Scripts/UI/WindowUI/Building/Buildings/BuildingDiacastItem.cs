using UnityEngine;

/// <summary>
/// Building item for the blacksmith. It sets its id before base initialization and opens the
/// smithing window on entry. The two red point objects are only held as references here.
/// </summary>
public class KKBuildingBlackSmithItem:KKBuildingBaseItem
{
	public GameObject m_smithOpenBtnRedPoint;
    public GameObject m_smithLogoRedPoint;
    public override void Init()
    {
        // Assigned before base.Init so base setup runs with the smithy's id.
        m_buildId = 10000008;
        base.Init();
    }
    /// <summary>
    /// Adds nothing to the base behaviour.
    /// </summary>
    public override void Enable()
    {
        base.Enable();
    }
    public override void EnterBuildingEvent(GameObject go)
    {
        OpenSmithListen(go);
    }
    /// <summary>
    /// 查看锻造界面
    /// </summary>
    void OpenSmithListen(GameObject go)
    {
        KKSmithWindowMgr.Create();
    }
}
