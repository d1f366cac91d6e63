/*
 * Requests the adventurer shop list on Start and fills ItemGrid with one copy of ItemModel per
 * returned item, activating each copy and naming it item0, item1 and so on. Replies come through
 * the shared network message channel, which is subscribed from Awake to OnDestroy. Only the 1121
 * reply is handled, and a non-zero code shows the server's error text in a popup.
 */
using UnityEngine;
using KKNetworkProtocol;
using protocol;

public class KKRiskerShopPanel : MonoBehaviour {

    public KKRiskerItem ItemModel;
    public UIGrid ItemGrid;

    void Awake() { 
        Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }


    void OnDestroy() {
        Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }

    void Start()
    {
        AdventurerShopCS cs = new AdventurerShopCS();
        HttpMgr.HttpCmdRequest(ProtocolId.E_RISKER_SHOP_MSG_1121, cs);
    }

    public void Init(AdventurerShopSC data)
    {
        // Old children are removed first, so a repeated reply replaces the list rather than adding
        // to it.
        NGUITools.DestroyChildren(this.ItemGrid.transform);
        for (int i = 0; i < data.itmes.Count; i++)
        {
            GameObject obj = NGUITools.AddChild(this.ItemGrid.gameObject, this.ItemModel.gameObject);
            obj.SetActive(true);
            obj.name = "item" + i;
            KKRiskerItem item = obj.GetComponent<KKRiskerItem>();
            item.Init(data.itmes[i]);
        }

        this.ItemGrid.repositionNow = true;
    }

    private void NetworkProc(KKProtocol.RspMsgCntx msgCntx) {
        switch (msgCntx.msgType)
        {
            case ProtocolId.E_RISKER_SHOP_MSG_1121:
			if(msgCntx.code != 0){
					ErrSC errsc = KKProtocol.GetErrorMsg(msgCntx.cmd);//错误信息
					KKPopupWindow.ShowPopupWindow(errsc.msg);
				}else{	
					//正常
					AdventurerShopSC data = new AdventurerShopSC();
					KKProtocol.PBDeserialize(data,msgCntx.cmd);
                    Init(data);
				}
            break;
        }
    }

}
