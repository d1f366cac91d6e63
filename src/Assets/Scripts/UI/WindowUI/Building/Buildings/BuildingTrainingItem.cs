using UnityEngine;

/// <summary>
/// Building item for the training school. It sets its id before base initialization and opens the
/// training window on entry. The red point fields are only held as references here.
/// </summary>
public class KKBuildingTrainingSchoolItem : KKBuildingBaseItem
{
    public GameObject m_trainingOpenBtnRedPoint;
    public GameObject m_trainingLogoRedPoint;
    public override void Init()
    {
        // Assigned before base.Init so the shared setup runs with this building's id.
        m_buildId = 10000001;
        base.Init();
    }
    /// <summary>
    /// Only forwards to the base implementation.
    /// </summary>
    public override void Enable()
    {
        base.Enable();	
    }
    public override void EnterBuildingEvent(GameObject go)
    {
        OpenTrainingWindow(go);
    }
    /// <summary>
    /// 查看军营界面
    /// </summary>
    private void OpenTrainingWindow(GameObject go)
    {
        KKTrainingSchoolWindow.Create();
    }
}
