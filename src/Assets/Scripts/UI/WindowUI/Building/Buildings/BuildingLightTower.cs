/*
 * Building item for the light tower. Entering it opens the light tower UI. While the item is
 * initialized, it also listens to network responses. When a light tower recharge succeeds, it
 * updates the tower effect to the light id returned by the server.
 */
using UnityEngine;
using KKNetworkProtocol;

public class KKBuildingLightTowerItem : KKBuildingBaseItem
{
    public override void Init()
    {
        m_buildId = 10000006;
        base.Init();
        // Subscription is tied to Init and removed in Deinit; the two must stay paired or the
        // handler keeps firing after the item is torn down.
        Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }
    public override void Deinit()
    {
        base.Deinit();
        Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }
    public override void EnterBuildingEvent(GameObject go)
    {
        OpenLightListen(go);
    }
    /// <summary>
    /// 查看光塔界面
    /// </summary>
    private void OpenLightListen(GameObject go)
    {
        KKSingleton<KKUISystem>.Instance.ShowUI("KKLightTower");
    }

    void NetworkProc(KKProtocol.RspMsgCntx msgCntx)
    {
        switch (msgCntx.msgType)
        {
            case KKNetworkProtocol.ProtocolId.E_RECHARGE_LIGHTTOWER_MSG_1181:
                {
                    // A code of 0 means success. Failed recharges are ignored here and leave the
                    // effect unchanged.
                    if (msgCntx.code == 0)
                    {
                        protocol.GetTowerInfoSC getTowerInfoSc = new protocol.GetTowerInfoSC();
                        KKNetworkProtocol.KKProtocol.PBDeserialize(getTowerInfoSc, msgCntx.cmd);
                        // The server's integer light id is cast directly to the data manager's
                        // LightId enum.
                        UpdateLightTowerEff((KKCityBuildingDataMgr.LightId)getTowerInfoSc.lightId);
                    }
                }
                break;
            default:
                break;
        }
    }
}
