/*
 * Holds scene references for the city floor and building decorations.
 */
using UnityEngine;

public class KKCityDecorateMgr : MonoBehaviour 
{
    public UITexture        m_floorTex;

    public Transform        m_buildingDecorateRootTrans;

    private Camera          m_camera;
}
