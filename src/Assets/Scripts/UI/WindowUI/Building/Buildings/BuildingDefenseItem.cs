using UnityEngine;

/// <summary>
/// Building item for the bastion. It sets its building id before base initialization, and entering
/// it opens the team formation window.
/// </summary>
public class KKBuildingBastionItem : KKBuildingBaseItem
{
    public override void Init()
    {
        // Set ahead of base.Init so the shared setup sees this building's id.
        m_buildId = 10000000;
        base.Init();
    }

    public override void EnterBuildingEvent(GameObject go)
    {
        OpenTeamWindow(go);
    }
    /// <summary>
    /// 查看阵位
    /// </summary>
    private void OpenTeamWindow(GameObject go)
    {
        KKTeamsWindow.Create();
    }
}
