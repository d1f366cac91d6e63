/*
 * Popup window for repairing a damaged building. Create instantiates the prefab and sets the
 * building id, then hands the object to the window manager. Start uses that id to fill the icon,
 * name and ore cost. While the window is enabled, it listens to network responses and runs a
 * per-frame countdown coroutine. The countdown shows nothing useful until a building list response
 * supplies the remaining recover time and restarts the clock from that moment. The repair button
 * checks the player's city ore against the cost before sending the recover request.
 */
using UnityEngine;
using System.Collections;
using protocol;
using System.Collections.Generic;
using KKNetworkProtocol;

public class KKRepairBuildingPanel : KKUIWindow
{
    public UITexture m_buildIcon;
    public UILabel m_buildName;
    public UILabel m_expendLabel;
    public GameObject m_cancelBtn;
    public GameObject m_repairBtn;
    public UILabel m_repairTimeLabel;
    public int m_buildingId;
    /// <summary>
    /// Ore cost of the repair, read once in InitBuilding and compared in RepairBtnListen.
    /// </summary>
    int m_expendNum;
    /// <summary>
    /// Set in Start and cleared in OnDestroy, so GetInstance returns null before the first frame
    /// and after the window is destroyed.
    /// </summary>
    static KKRepairBuildingPanel m_self;
    /// <summary>
    /// Stays 0 until a building list response arrives; with 0 the countdown never updates the
    /// label.
    /// </summary>
    int m_repairRemainTime;
    /// <summary>
    /// Real-time timestamp that the countdown measures elapsed seconds from.
    /// </summary>
    float m_lastTime;
    float m_leftTime;
    
    public UITexture m_buildingIcon;
    public UILabel m_buildingText;

    //弹窗
    public GameObject m_repairPanel;
    public static KKRepairBuildingPanel GetInstance()
    {
        return m_self;
    }

    void Start()
    {
        // The building id must already be set here; Create assigns it right after Instantiate,
        // before Unity calls Start.
        m_self = this;
        UIEventListener.Get(m_cancelBtn).onClick = CancelBtnListen;
        UIEventListener.Get(m_repairBtn).onClick = RepairBtnListen;
        InitBuilding(m_buildingId);
        GetRemainTime();

        // Three building ids get an extra icon and text describing what the damage reduces. Any
        // other id leaves those widgets as the prefab set them.
        if (m_buildingId == 10000002)
        {
            m_buildingIcon.mainTexture = Resources.Load(string.Format(("Texture/FunctionOpen/repair_{0}"), m_buildingId)) as Texture;
            m_buildingText.text = Localization.Get("ORE_REDUCE");
            m_buildingIcon.MakePixelPerfect();
            m_buildingIcon.transform.localScale = new Vector3(0.8f, 0.8f, 0);
        }
        else if (m_buildingId == 10000001)
        {
            m_buildingIcon.mainTexture = Resources.Load(string.Format(("Texture/FunctionOpen/repair_{0}"), m_buildingId)) as Texture;
            m_buildingText.text = Localization.Get("EXP_REDUCE");
            m_buildingIcon.MakePixelPerfect();
            m_buildingIcon.transform.localScale = new Vector3(0.8f, 0.8f, 0);
        }
        else if (m_buildingId == 10000007)
        {
            m_buildingIcon.mainTexture = Resources.Load(string.Format(("Texture/FunctionOpen/repair_{0}"), m_buildingId)) as Texture;
            m_buildingText.text = Localization.Get("GOLD_REDUCE");
            m_buildingIcon.MakePixelPerfect();
        }
    }

    /// <summary>
    /// Only stamps the current real time as the countdown origin; the remaining seconds come later
    /// from the network handler.
    /// </summary>
    void GetRemainTime()
    {
        m_lastTime = Time.realtimeSinceStartup;
    }

    void OnDestroy()
    {
        m_self = null;
    }

    /// <summary>
    /// Unity calls OnEnable before Start, so the listener and countdown are live before
    /// InitBuilding runs.
    /// </summary>
    void OnEnable()
    {
        Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
        StartCoroutine("CountDownRemainTime");
    }

    void OnDisable()
    {
        // The coroutine is not stopped here; only the network listener is removed.
        Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }

    void InitBuilding(int buildId)
    {
        m_buildIcon.mainTexture = Resources.Load(string.Format(("Texture/FunctionOpen/function_{0}"), m_buildingId)) as Texture;
        m_buildIcon.MakePixelPerfect();
        // The name comes from the data manager, while the icon path is built from the id.
        m_buildName.text = KKCityBuildingDataMgr.SharedInstance().GetBuildingName(m_buildingId);
        m_expendNum = KKCityBuildingDataMgr.SharedInstance().GetExpendBuildingRecover(buildId);
        // The localized REPAIRING text is formatted with the recover cost as its first argument.
        m_expendLabel.text = string.Format(Localization.Get("REPAIRING"), KKCityBuildingDataMgr.SharedInstance().GetExpendBuildingRecover(buildId));
    }
    public void CancelBtnListen(GameObject go)
    {
        KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_REPAIR_PANEL);
    }
    void RepairBtnListen(GameObject go)
    {
        // The ore check is done on the client. When the player has too little ore, no request is
        // sent and only a popup is shown.
        if (KKPlayer.sharedInstance().GetCityOre() >= m_expendNum)
        {
            protocol.RecoverBuildingCS sendInstance = new protocol.RecoverBuildingCS();
            sendInstance.buildingId = m_buildingId;
            HttpMgr.HttpCmdRequest<protocol.RecoverBuildingCS>(KKNetworkProtocol.ProtocolId.E_RECOVER_BUILDING_1103, sendInstance, true);
        }
        else
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("ORE_NUM_INSUFFICIENT"));
        }
        
    }

    /// <summary>
    /// Instantiates the panel prefab and assigns the building id before Start runs, then registers
    /// it with the window manager. If registration fails, the new object is destroyed.
    /// </summary>
    public static void Create(int buildId)
    {
        GameObject repairBuildingAssetObj = Resources.Load("Buildings/BuildingRepair/BuildingRepairPanel") as GameObject;
        GameObject repairBuildingObj = (GameObject)GameObject.Instantiate(repairBuildingAssetObj);
        repairBuildingObj.transform.localPosition = Vector3.zero;
        repairBuildingObj.GetComponent<KKRepairBuildingPanel>().m_buildingId = buildId;
        if (!KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_REPAIR_PANEL, repairBuildingObj))
        {
            GameObject.Destroy(repairBuildingObj);
        }
        // Scales the inner panel up from 0.2 to its normal size over one second as the open
        // animation.
        iTween.ScaleFrom(repairBuildingObj.GetComponent<KKRepairBuildingPanel>().m_repairPanel, new Vector3(0.2f, 0.2f, 0.2f), 1.0f);
    }

    /// <summary>
    /// Runs every frame for as long as the window stays active. Example: remaining 3725 s and 5 s
    /// elapsed gives 3720 s left, which shows as 01:02:00.
    /// </summary>
    IEnumerator CountDownRemainTime()
    {
        float elapsedTime = 0;
        while (true)
        {
            elapsedTime = Time.realtimeSinceStartup - m_lastTime ;
            if (elapsedTime < m_repairRemainTime)
            {
                m_leftTime = m_repairRemainTime - elapsedTime;
                m_repairTimeLabel.text = Localization.Get("BUILDING_COUNT_DOWNTIME") + " " + TimeLabel(m_leftTime);
            }
            else
            {
                // Once elapsed reaches the remaining time, the origin is re-stamped each frame.
                // The label keeps its last text, and a new time only takes effect when the network
                // handler sets one.
                m_lastTime = Time.realtimeSinceStartup;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Splits seconds into hours, minutes and seconds after truncating to int. Hours are not
    /// wrapped, so 90000 s shows as 25:00:00.
    /// </summary>
    public string TimeLabel(float Time)
    {
        return string.Format("{0:D2}:{1:D2}:{2:D2}", (int)(Time / 3600), // hour
                                        (int)((Time / 60) % 60),    // min
                        (int)(Time % 60));          

    }

    /// <summary>
    /// Only the building list response is handled. An error code pops up the server message. On
    /// success, the data manager's building list is refreshed and the countdown restarts from the
    /// new remaining recover time of this panel's building.
    /// </summary>
    void NetworkProc(KKProtocol.RspMsgCntx msgCntx)
    {
        switch (msgCntx.msgType)
        {
            case KKNetworkProtocol.ProtocolId.E_BUILDING_MSG_1101://建筑列表
                {
                    if (msgCntx.code != 0)
                    {
                        protocol.ErrSC errSc = KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(errSc.msg);
                    }
                    else
                    {
                        protocol.GetBuildingsSC buildingSc = new protocol.GetBuildingsSC();
                        KKNetworkProtocol.KKProtocol.PBDeserialize(buildingSc, msgCntx.cmd);
                        KKCityBuildingDataMgr.SharedInstance().SetPbBuildingList(buildingSc.buildings);
                        m_repairRemainTime = KKCityBuildingDataMgr.SharedInstance().GetPbBuildingRemainingRecoverTime(m_buildingId);
                        m_lastTime = Time.realtimeSinceStartup;
                    }
                }
                break;
            default:
                break;
        }
    }
}
