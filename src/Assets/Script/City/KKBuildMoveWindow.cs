/*
 * Spawns a building sign from a prefab under Resources, sets its label to the name of the given
 * building type, and, when the sign is clicked, broadcasts a city focus message with that building
 * type and a null callback. A static field holds the instance that started last; Start sets it and
 * OnDestroy clears it.
 */
using UnityEngine;

public class KKBuildMoveWindow : MonoBehaviour
{
    public UISprite m_buildSp;
    private int m_buildId;
    public GameObject m_moveSign;

    public KKCityBuildingDataMgr.BuildingId m_buildType;

    public UILabel m_buildingLabel;
    private static KKBuildMoveWindow m_self;

    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(m_moveSign).onClick = MoveBuildListen;

        m_self = this;
    }
    void OnDestroy()
    {
        m_self = null;
    }
    public static KKBuildMoveWindow GetInstance()
    {
        return m_self;
    }
    public static GameObject Create(KKCityBuildingDataMgr.BuildingId buildType)
    {
        GameObject buildSign = (GameObject)Instantiate(Resources.Load("Buildings/BuildingMoveSign/BuildingMoveSign_UI Root"));
        buildSign.transform.localPosition = new Vector3(50, 0, 2000);
        buildSign.transform.localScale = Vector3.one;

        KKBuildMoveWindow buildSignCs = buildSign.GetComponent<KKBuildMoveWindow>();
        // Runs right after Instantiate and before Start, so the label and the building type are in
        // place before Start registers the click handler.
        buildSignCs.BuildSign(buildType);
        
        return buildSign;
    }
    private void BuildSign(KKCityBuildingDataMgr.BuildingId buildType)
    {
        m_buildingLabel.text = KKCityBuildingDataMgr.SharedInstance().GetBuildingName((int)buildType);
        m_buildSp.MakePixelPerfect();
        m_buildType = buildType;
    }
    private void MoveBuildListen(GameObject go)
    {
        // Sends whatever m_buildType holds, which is set only through Create; a sign placed
        // without Create sends the field's default value.
        Messenger.Broadcast<KKCityBuildingDataMgr.BuildingId, Callback>(KKMacro.CST_CITY_FOCUS_BUIDING, m_buildType, null);
    }

    private void LoopPlayAnimationBtn()
    {
        m_moveSign.GetComponent<UIPlayAnimation>().Play(true, false);
    }
}
