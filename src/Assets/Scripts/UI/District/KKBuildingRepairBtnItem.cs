/*
 * Opens the repair panel for the building id that the button's creator assigned.
 */
using UnityEngine;

public class KKBuildingRepairBtnItem : MonoBehaviour 
{
    public int m_buildingId;
    private void OnClick()
    {
        KKRepairBuildingPanel.Create(m_buildingId);
    }
}
