/*
 * Drives the light tower window: it loads a table of light entries into a shared cache, asks the
 * server for the tower's current state, and lets the player pick one of five lights and send that
 * choice to the server. Init registers a network listener and sends the first request; the
 * response handler stores the server state on the shared KKUISystem instance and calls InitDate to
 * refresh the labels, lock markers and colour effects. The five selection handlers record a 1–5
 * style and show a description, and the put button turns that style into a select request. CloseUI
 * must run on exit so the listener is removed.
 */
using UnityEngine;
using System.Collections.Generic;
using KKNetworkProtocol;
using protocol;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

/// <summary>
/// Registers itself under KKLightTower.UIName when constructed, so the UI system can look up this
/// manager by that name.
/// </summary>
public class KKLightTowerMgr : KKBaseUIMgr 
{
    /// <summary>
    /// View holding the labels, buttons and effect transforms; created anew on each Init.
    /// </summary>
    private KKLightTower m_KKLightTower;
    /// <summary>
    /// True from Init until the first InitDate, so the first state reply only lights the current
    /// colour effect, while later replies play the blessing sound and selection effect.
    /// </summary>
    private bool LightTowerFirst = false;

    /// <summary>
    /// Chosen light, 1 to 5, where n maps to table index n-1 and to SetResp(n+1); 1 is the default
    /// after Init or close.
    /// </summary>
    private int SclectStyle = 1;

    public KKLightTowerMgr()
    {
        KKSingleton<KKUISystem>.Instance.uiMgrs.Add(KKLightTower.UIName, this);
    }

    public override void Init()
    {
        // Every network response arrives through this one event; OnLightTowerResp filters by
        // message type, and CloseUI removes the same delegate.
        Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD,
                                                     OnLightTowerResp);

        m_KKLightTower = new KKLightTower();

        ClearDictionaryDate();

        LightTowerFirst = true;

        // The table is rebuilt only while the shared flag is set, then the flag is cleared so
        // later openings reuse the cached dictionary.
        if (KKSingleton<KKUISystem>.Instance.m_isGetLightTwoerXmlData == true)
        {
            LoadLightXmlData();
            KKSingleton<KKUISystem>.Instance.m_isGetLightTwoerXmlData = false;
        }

        // Entry 0 must exist here, and the selection handlers need entries 0 to 4; the default
        // selection 1 is shown before any click.
        m_KKLightTower.m_Tip.text = KKSingleton<KKUISystem>.Instance.m_LightXmlDate[0].lightDescription;
        // The [i] and [/i] tags make the label render in italics.
        m_KKLightTower.m_LightName1.text = "[i]"+KKSingleton<KKUISystem>.Instance.m_LightXmlDate[0].lightName+"[/i]";

        // Asks for the tower state (message 1181); the labels and effects are filled in later by
        // InitDate when the reply arrives.
        SetResp(1);

        UIEventListener.Get(m_KKLightTower.m_CloseButton).onClick = OnClickCloseButton;
        // Cleared here because OnClickCloseButton plays the window-close sound itself.
        UIEventListener.Get(m_KKLightTower.m_CloseButton).onClickPlaySound = null;
        UIEventListener.Get(m_KKLightTower.m_PutButton).onClick = OnClickPutButton;

        UIEventListener.Get(m_KKLightTower.m_LightDefense).onClick = OnClickDefenseButton;
        UIEventListener.Get(m_KKLightTower.m_LightAttack).onClick = OnClickAttackButton;
        UIEventListener.Get(m_KKLightTower.m_LightSpeed).onClick = OnClickSpeedButton;
        UIEventListener.Get(m_KKLightTower.m_LightCrit).onClick = OnClickCritButton;
        UIEventListener.Get(m_KKLightTower.m_LightAll).onClick = OnClickAllButton;
        m_KKLightTower.m_PutBtn1Spritel.SetGray();
        m_KKLightTower.m_PutBtn1Sprite2.SetGray();

    }

    /// <summary>
    /// Called after each successful server reply, so it reads the building level again every time
    /// and rebuilds the view from the state just stored.
    /// </summary>
    private void InitDate()
    {
        int BuildingLevel = KKCityBuildingDataMgr.SharedInstance().GetPbBuildLevel(10000006);

        m_KKLightTower.m_TitleName.text = Localization.Get("LIGHTTOWER_TITLE_1");
        m_KKLightTower.m_LightTowerLv.text = Localization.Get("LIGHTTOWER_TITLE_2");
        m_KKLightTower.m_LightTowerLvName.text = BuildingLevel.ToString();
        m_KKLightTower.m_Speed.text = Localization.Get("LIGHTTOWER_TITLE_5");
        // The repair speed is scaled by 100 for display, so 0.5 shows as "50%".
        m_KKLightTower.m_SpeedName.text = (KKSingleton<KKUISystem>.Instance.m_LightTower.buildingRepairSpeed * 100).ToString()+"%";

        for (int i = 0; i < 4; i++ )
        {
            // The four background labels get the values 2 to 5, matching the level thresholds
            // checked by the attack, speed, crit and all buttons.
            m_KKLightTower.m_BtnBgLable[i].text = string.Format(Localization.Get("LIGHTTOWER_TITLE_6"), (i + 2));
        }

        // Each level hides one more lock marker and button background; for example level 3 hides
        // the attack and speed markers and backgrounds 0 and 1. Level 1 hides nothing, and levels
        // outside 1 to 5 also change nothing.
        switch( BuildingLevel)
        {
            case 1:
			{
                break;
			}
            case 2:
                {
                    m_KKLightTower.m_LightAttackNo.SetActive(false);

                    for (int i = 0; i < 1; i++)
                    {
                        m_KKLightTower.m_BtnBg[i].SetActive(false);
                    }
                    break;
                }
            case 3:
                {
                    m_KKLightTower.m_LightAttackNo.SetActive(false);
                    m_KKLightTower.m_LightSpeedNo.SetActive(false);
                    for (int i = 0; i < 2; i++)
                    {
                        m_KKLightTower.m_BtnBg[i].SetActive(false);
                    }
                    break;
                 }
            case 4:
                {
                    m_KKLightTower.m_LightAttackNo.SetActive(false);
                    m_KKLightTower.m_LightSpeedNo.SetActive(false);
                    m_KKLightTower.m_LightCritNo.SetActive(false);

                    for (int i = 0; i < 3; i++)
                    {
                        m_KKLightTower.m_BtnBg[i].SetActive(false);
                    }
                    break;
                }
            case 5:
                {
                    m_KKLightTower.m_LightAttackNo.SetActive(false);
                    m_KKLightTower.m_LightSpeedNo.SetActive(false);
                    m_KKLightTower.m_LightCritNo.SetActive(false);
                    m_KKLightTower.m_LightAllNo.SetActive(false);

                    for (int i = 0; i < 4; i++)
                    {
                        m_KKLightTower.m_BtnBg[i].SetActive(false);
                    }
                    break;
                }
        }

        // All five colour effects are switched off first so that only the one chosen by
        // SetLightTower stays on.
        m_KKLightTower.m_EffectTran.Find("TowerYellow").gameObject.SetActive(false);
        m_KKLightTower.m_EffectTran.Find("TowerRed").gameObject.SetActive(false);
        m_KKLightTower.m_EffectTran.Find("TowerGreen").gameObject.SetActive(false);
        m_KKLightTower.m_EffectTran.Find("TowerBlue").gameObject.SetActive(false);
        m_KKLightTower.m_EffectTran.Find("TowerPurple").gameObject.SetActive(false);


        // After the first refresh, a new reply means a light was just selected, so the blessing
        // sound plays and the selection effect is shown.
        if (LightTowerFirst == false)
        {
            KKSoundMgr.PlayUiSeByAb(UISoundEffectType.E_TOWER_BLESSING);

            // Turning the object off and back on restarts its enable callbacks, so the effect
            // plays again even if it was already active.
            m_KKLightTower.m_EffectTran.Find("TowerSelect").gameObject.SetActive(false);
            m_KKLightTower.m_EffectTran.Find("TowerSelect").gameObject.SetActive(true);
        }
        else
        {
            SetLightTower();
        }

        LightTowerFirst = false;

    }

    /// <summary>
    /// Scans the cached table for the entry whose lightId matches the server's current lightId,
    /// then shows that entry's name and the colour effect for its index: 0 yellow, 1 red, 2 green,
    /// 3 blue, 4 purple. If nothing matches, or the match has an index above 4, the name and
    /// effects are left unchanged.
    /// </summary>
    public void SetLightTower()
    {
        foreach (int id in KKSingleton<KKUISystem>.Instance.m_LightXmlDate.Keys)
        {
            if (KKSingleton<KKUISystem>.Instance.m_LightXmlDate[id].lightId == KKSingleton<KKUISystem>.Instance.m_LightTower.lightId)
            {
                switch (id)
                {
                    case 0:
                        {
                            m_KKLightTower.m_LightName2.text = KKSingleton<KKUISystem>.Instance.m_LightXmlDate[0].lightName;
                            m_KKLightTower.m_EffectTran.Find("TowerYellow").gameObject.SetActive(true);
                            break;
                        }
                    case 1:
                        {
                            m_KKLightTower.m_LightName2.text = KKSingleton<KKUISystem>.Instance.m_LightXmlDate[1].lightName;
                            m_KKLightTower.m_EffectTran.Find("TowerRed").gameObject.SetActive(true);
                            break;
                        }
                    case 2:
                        {
                            m_KKLightTower.m_LightName2.text = KKSingleton<KKUISystem>.Instance.m_LightXmlDate[2].lightName;
                            m_KKLightTower.m_EffectTran.Find("TowerGreen").gameObject.SetActive(true);
                            break;
                        }
                    case 3:
                        {
                            m_KKLightTower.m_LightName2.text = KKSingleton<KKUISystem>.Instance.m_LightXmlDate[3].lightName;
                            m_KKLightTower.m_EffectTran.Find("TowerBlue").gameObject.SetActive(true);
                            break;
                        }
                    case 4:
                        {
                            m_KKLightTower.m_LightName2.text = KKSingleton<KKUISystem>.Instance.m_LightXmlDate[4].lightName;
                            m_KKLightTower.m_EffectTran.Find("TowerPurple").gameObject.SetActive(true);
                            break;
                        }
                }
            }
        }
    }

    private void OnClickCloseButton(GameObject obj)
    {
       KKSoundMgr.PlayUiSeByAb(UISoundEffectType.E_COMMON_WINDOW_CLOSE);
       CloseUI(); 
    }

    /// <summary>
    /// Removing the listener keeps later network replies from reaching this closed window; the
    /// selection is reset before the UI system deletes the window.
    /// </summary>
    public void CloseUI()
    {
        Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD,
                                                     OnLightTowerResp);

        ClearDictionaryDate();
        KKSingleton<KKUISystem>.Instance.DelUI("KKLightTower");
    }

    /// <summary>
    /// The first light needs no level, so the put button is always shown for it.
    /// </summary>
    private void OnClickDefenseButton(GameObject obj)
    {
        m_KKLightTower.m_PutButton.SetActive(true);
        m_KKLightTower.m_PutBtn1.SetActive(false);

        SclectStyle = 1;

        m_KKLightTower.m_Tip.text = KKSingleton<KKUISystem>.Instance.m_LightXmlDate[0].lightDescription;
        m_KKLightTower.m_LightName1.text = "[i]" + KKSingleton<KKUISystem>.Instance.m_LightXmlDate[0].lightName +"[/i]";

    }

    private void OnClickAttackButton(GameObject obj)
    {
        // The level must be at least 2 for this light; below that the put button is replaced by
        // m_PutBtn1, which Init greyed out.
        if (KKCityBuildingDataMgr.SharedInstance().GetPbBuildLevel(10000006) >= 2)
        {
            m_KKLightTower.m_PutButton.SetActive(true);
            m_KKLightTower.m_PutBtn1.SetActive(false);
        }
        else
        {
            m_KKLightTower.m_PutButton.SetActive(false);
            m_KKLightTower.m_PutBtn1.SetActive(true);
        }

        SclectStyle = 2;

        m_KKLightTower.m_Tip.text = KKSingleton<KKUISystem>.Instance.m_LightXmlDate[1].lightDescription;
        m_KKLightTower.m_LightName1.text = "[i]" + KKSingleton<KKUISystem>.Instance.m_LightXmlDate[1].lightName + "[/i]";
    }

    private void OnClickSpeedButton(GameObject obj)
    {
        // The level must be at least 3 for this light; otherwise m_PutBtn1 is shown in place of
        // the put button.
        if (KKCityBuildingDataMgr.SharedInstance().GetPbBuildLevel(10000006) >= 3)
        {
            m_KKLightTower.m_PutButton.SetActive(true);
            m_KKLightTower.m_PutBtn1.SetActive(false);
        }
        else
        {
            m_KKLightTower.m_PutButton.SetActive(false);
            m_KKLightTower.m_PutBtn1.SetActive(true);
        }

        SclectStyle = 3;

        m_KKLightTower.m_Tip.text = KKSingleton<KKUISystem>.Instance.m_LightXmlDate[2].lightDescription;
        m_KKLightTower.m_LightName1.text = "[i]" + KKSingleton<KKUISystem>.Instance.m_LightXmlDate[2].lightName + "[/i]";
    }

    private void OnClickCritButton(GameObject obj)
    {
        // The level must be at least 4 for this light; otherwise m_PutBtn1 is shown in place of
        // the put button.
        if (KKCityBuildingDataMgr.SharedInstance().GetPbBuildLevel(10000006) >= 4)
        {
            m_KKLightTower.m_PutButton.SetActive(true);
            m_KKLightTower.m_PutBtn1.SetActive(false);
        }
        else
        {
            m_KKLightTower.m_PutButton.SetActive(false);
            m_KKLightTower.m_PutBtn1.SetActive(true);
        }

        SclectStyle = 4;

        m_KKLightTower.m_Tip.text = KKSingleton<KKUISystem>.Instance.m_LightXmlDate[3].lightDescription;
        m_KKLightTower.m_LightName1.text = "[i]" + KKSingleton<KKUISystem>.Instance.m_LightXmlDate[3].lightName + "[/i]";

    }

    private void OnClickAllButton(GameObject obj)
    {
        // The level must be at least 5 for this light; otherwise m_PutBtn1 is shown in place of
        // the put button.
        if (KKCityBuildingDataMgr.SharedInstance().GetPbBuildLevel(10000006) >= 5)
        {
            m_KKLightTower.m_PutButton.SetActive(true);
            m_KKLightTower.m_PutBtn1.SetActive(false);
        }
        else
        {
            m_KKLightTower.m_PutButton.SetActive(false);
            m_KKLightTower.m_PutBtn1.SetActive(true);
        }
        SclectStyle = 5;

        m_KKLightTower.m_Tip.text = KKSingleton<KKUISystem>.Instance.m_LightXmlDate[4].lightDescription;
        m_KKLightTower.m_LightName1.text = "[i]" + KKSingleton<KKUISystem>.Instance.m_LightXmlDate[4].lightName + "[/i]";
    }

    /// <summary>
    /// Sends nothing unless the shared m_isClickLightTower flag is true.
    /// </summary>
    private void OnClickPutButton(GameObject obj)
    {
        if (KKSingleton<KKUISystem>.Instance.m_isClickLightTower == true)
        {
            // Turns the style into a request id one higher; for example, crit gives style 4, so
            // SetResp(5) sends the lightId of table entry 3.
            switch (SclectStyle)
            {
                case 1:
                    {
                        SetResp(2);
                        break;
                    }
                case 2:
                    {
                        SetResp(3);
                        break;
                    }
                case 3:
                    {
                        SetResp(4);
                        break;
                    }
                case 4:
                    {
                        SetResp(5);
                        break;
                    }
                case 5:
                    {
                        SetResp(6);
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Rebuilds the shared table from the city building data, keyed by list position 0 to n-1. Init
    /// and the handlers read these keys as fixed light slots.
    /// </summary>
    private void LoadLightXmlData()
    {
        KKSingleton<KKUISystem>.Instance.m_LightXmlDate.Clear();

        List<KKLightTowerListInfo> KKLightTowerListInfo = KKCityBuildingDataMgr.SharedInstance().GetLightTowerListData();

        for (int i = 0; i < KKLightTowerListInfo.Count; i++)
        {
            LightXmlDate LightXmlDate = new LightXmlDate();

            LightXmlDate.SetInfo(KKLightTowerListInfo[i]);
            KKSingleton<KKUISystem>.Instance.m_LightXmlDate.Add(i, LightXmlDate);          
        }

    }

    /// <summary>
    /// Only resets the selection to 1; the cached table is left intact.
    /// </summary>
    private void ClearDictionaryDate()
    {
        SclectStyle = 1;
    }

    /// <summary>
    /// Id 1 asks for the tower state; ids 2 to 6 send a select request with the lightId of table
    /// entry id-2. Any other id sends nothing.
    /// </summary>
    public void SetResp(int id)
    {
        switch (id)
        {
            case 1:
                {
                    GetTowerInfoCS sendMsg = new GetTowerInfoCS();
                    // The select requests below use message 1182; OnLightTowerResp handles both
                    // replies.
                    HttpMgr.HttpCmdRequest<GetTowerInfoCS>(ProtocolId.E_RECHARGE_LIGHTTOWER_MSG_1181, sendMsg, true);
                    break;
                }
            case 2:
                {
                    SelectLightCS sendMsg = new SelectLightCS();
                    sendMsg.lightId = KKSingleton<KKUISystem>.Instance.m_LightXmlDate[0].lightId;
                    HttpMgr.HttpCmdRequest<SelectLightCS>(ProtocolId.E_RECHARGE_LIGHTTOWER_MSG_1182, sendMsg, true);
                    break;
                }
            case 3:
                {
                    SelectLightCS sendMsg = new SelectLightCS();
                    sendMsg.lightId = KKSingleton<KKUISystem>.Instance.m_LightXmlDate[1].lightId;
                    HttpMgr.HttpCmdRequest<SelectLightCS>(ProtocolId.E_RECHARGE_LIGHTTOWER_MSG_1182, sendMsg, true);
                    break;
                }
            case 4:
                {
                    SelectLightCS sendMsg = new SelectLightCS();
                    sendMsg.lightId = KKSingleton<KKUISystem>.Instance.m_LightXmlDate[2].lightId;
                    HttpMgr.HttpCmdRequest<SelectLightCS>(ProtocolId.E_RECHARGE_LIGHTTOWER_MSG_1182, sendMsg, true);
                    break;
                }
            case 5:
                {
                    SelectLightCS sendMsg = new SelectLightCS();
                    sendMsg.lightId = KKSingleton<KKUISystem>.Instance.m_LightXmlDate[3].lightId;
                    HttpMgr.HttpCmdRequest<SelectLightCS>(ProtocolId.E_RECHARGE_LIGHTTOWER_MSG_1182, sendMsg, true);
                    break;
                }
            case 6:
                {
                    SelectLightCS sendMsg = new SelectLightCS();
                    sendMsg.lightId = KKSingleton<KKUISystem>.Instance.m_LightXmlDate[4].lightId;
                    HttpMgr.HttpCmdRequest<SelectLightCS>(ProtocolId.E_RECHARGE_LIGHTTOWER_MSG_1182, sendMsg, true);
                    break;
                }
        }
    }

    /// <summary>
    /// A non-zero code shows the server's error text in a popup and leaves the view unchanged. On
    /// success, both message types are read as GetTowerInfoSC and copy lightId, remainTime and
    /// repair speed into the shared m_LightTower before the view is rebuilt.
    /// </summary>
    private void OnLightTowerResp(KKProtocol.RspMsgCntx msgCntx)
    {
        switch (msgCntx.msgType)
        {
            case ProtocolId.E_RECHARGE_LIGHTTOWER_MSG_1181:
                {
                    if (msgCntx.code != 0)
                    {
                        ErrSC errMsg = KKProtocol.GetErrorMsg(msgCntx.cmd);

                        KKPopupWindow.ShowPopupWindow(errMsg.msg);
                    }
                    else
                    {
                        GetTowerInfoSC sendMsg = new GetTowerInfoSC();
                        KKProtocol.PBDeserialize<GetTowerInfoSC>(sendMsg, msgCntx.cmd);

                        KKSingleton<KKUISystem>.Instance.m_LightTower.lightId = sendMsg.lightId;
                        KKSingleton<KKUISystem>.Instance.m_LightTower.remainTime = sendMsg.remainTime;
                        KKSingleton<KKUISystem>.Instance.m_LightTower.buildingRepairSpeed = sendMsg.buildingRepairSpeed;

                        InitDate();

                        // Set only after a state reply succeeds.
                        KKSingleton<KKUISystem>.Instance.m_LightTempleEffects = true;
                    }
                    break;
                }
            case ProtocolId.E_RECHARGE_LIGHTTOWER_MSG_1182:
                {
                    if (msgCntx.code != 0)
                    {
                        ErrSC errMsg = KKProtocol.GetErrorMsg(msgCntx.cmd);

                        KKPopupWindow.ShowPopupWindow(errMsg.msg);
                    }
                    else
                    {
                        GetTowerInfoSC sendMsg = new GetTowerInfoSC();
                        KKProtocol.PBDeserialize<GetTowerInfoSC>(sendMsg, msgCntx.cmd);

                        KKSingleton<KKUISystem>.Instance.m_LightTower.lightId = sendMsg.lightId;
                        KKSingleton<KKUISystem>.Instance.m_LightTower.remainTime = sendMsg.remainTime;
                        KKSingleton<KKUISystem>.Instance.m_LightTower.buildingRepairSpeed = sendMsg.buildingRepairSpeed;

                        // LightTowerFirst is already false after the first state reply, so
                        // InitDate plays the selection effect. SetLightTower then relights the
                        // colour effect that InitDate just switched off.
                        InitDate();
                        SetLightTower();
                    }
                    break;
                }
            // Other network messages on the shared event are ignored.
            default:
                break;
        }
    }
    
}
