/*
 * Building item for the arena. It sets its building id, and entering the building opens the arena
 * UI through the UI system.
 */
using UnityEngine;

public class KKBuildingArenaItem : KKBuildingBaseItem 
{
    public override void Init()
    {
        // Assigned before base.Init so the base initialization runs with this building's id
        // already set.
        m_buildId = 10000005;
        base.Init();
    }

    public override void EnterBuildingEvent(GameObject go)
    {
        OpenArenaWindow(go);
    }

    //查看竞技场胜败
    private void OpenArenaWindow(GameObject go)
    {
        KKSingleton<KKUISystem>.Instance.ShowUI("KKArena");
    }
}
