/*
 * Button for one detector tier: on Start it loads the local item for the configured id, shows how
 * many the player holds and sets the tier sprite from CurDetectType. A click asks the server to
 * use that item. HuntPanel updates LbNum directly when backpack changes arrive.
 */
using UnityEngine;
using KKNetworkProtocol;
using LocalDataProto;
using protocol;

public class DetectItem : MonoBehaviour {
    public int id = 0;
    public UISprite Icon;
    public UILabel LbNum;
    public DetectType CurDetectType = DetectType.PrimaryType;

    private KKLocalItemInfo m_localItem;
	// Use this for initialization
	void Start () {
        // An id of 0 or less skips the item data and the count, so the label keeps its authored
        // text, but the click still sends that id.
        if (id > 0) {
            m_localItem = KKItemDataMgr.SharedInstance().GetLocalItemInfo(id);
            RenewItemNum();
        }
        UIEventListener.Get(gameObject).onClick = ClickOn;

        Icon.atlas = KKAtlasResMgr.SharedInstance().GetItemAtlas();

        if (CurDetectType == DetectType.PrimaryType) {
            Icon.spriteName = "100900002";
        }
        else if (CurDetectType == DetectType.MiddleType) {
            Icon.spriteName = "100900003";
        }
        else {
            Icon.spriteName = "100900004";
        }
        Icon.SetDimensions(92, 105);
	}

    private void RenewItemNum() {
        ItemMsg itemMsg = KKItemDataMgr.SharedInstance().GetPbItemInfo(id);
        if (itemMsg != null) {
            LbNum.text = "X" + itemMsg.itemCount.ToString();
        }
        else {
            LbNum.text = "X 0";
        }
    }

    private void ClickOn(GameObject go) {
        HuntUsingItemCS sendData = new HuntUsingItemCS();
        sendData.itemId = id;
        HttpMgr.HttpCmdWaitingRequest<HuntUsingItemCS>(ProtocolId.E_HUNTDETECT_USEDETECT, sendData);
    }
}
