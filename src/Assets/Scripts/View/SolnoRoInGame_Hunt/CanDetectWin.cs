/*
 * Preview window for hunt detection. Start wires the buttons, shows either the enter button or the
 * confirm button depending on the current area, and asks the server for the preview. The reply
 * comes through the network message broadcast, which is listened to only while the window is
 * enabled. A successful reply is deserialized into GetHuntSC, and each hunt type becomes one
 * CanDetectItem. Entering the hunt sends a scene-enter request and removes this UI, which is
 * registered as "KKHunt".
 */
using UnityEngine;
using protocol;
using KKNetworkProtocol;

public class CanDetectWin : MonoBehaviour {
    public CanDetectItem CanDetectModel;
    public UIGrid CanDetectHang;
    public GameObject EnterHuntBtn;
    public GameObject QueDingBtn;
	public GameObject CloseBtn;

	// Use this for initialization
	void Start () {
        UIEventListener.Get(EnterHuntBtn).onClick = EnterHuntBtnClick;
		UIEventListener.Get(CloseBtn).onClick = CloseBtnClick;
        UIEventListener.Get(QueDingBtn).onClick = CloseBtnClick;
        // Inside area 110001099 only the confirm button is offered, and it just closes the window;
        // elsewhere only the enter button is offered.
        if (KKSceneMgr.Instance.areaId == 110001099) {
            EnterHuntBtn.SetActive(false);
        }
        else {
            QueDingBtn.SetActive(false);
        }
        HttpMgr.HttpCmdWaitingRequest<int>(ProtocolId.E_HUNTDETECT_PREVIEW, 0);
	}

    void OnEnable() {
        Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }

    void OnDisable() {
        Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }

    private void EnterHuntBtnClick(GameObject go) {
        // The UI stack is reset and this window removed before the scene request goes out.
        KKSingleton<KKUISystem>.Instance.BackStart();
        CloseBtnClick(null);
        EnterSceneCS sendData = new EnterSceneCS();
        // Uses the same id that Start compares with the current area.
        sendData.sceneId = 110001099;
        HttpMgr.HttpCmdWaitingRequest<EnterSceneCS>(ProtocolId.E_EnterSceneCS_2005, sendData);
    }
    
    private void CloseBtnClick(GameObject go) {
		KKSingleton<KKUISystem>.Instance.DelUI("KKHunt");
	}

    void Init(GetHuntSC previewData) {
        Reset();
        // An empty type list leaves the grid cleared, and no reposition is requested.
        if (previewData.types.Count <= 0) return;
        for (int i = 0; i < previewData.types.Count; i++) {
            GameObject item = NGUITools.AddChild(CanDetectHang.gameObject, CanDetectModel.gameObject);
            item.SetActive(true);
            item.name = "ComDetectItem" + i;
            CanDetectItem itemCS = item.GetComponent<CanDetectItem>();
            itemCS.Init(previewData.types[i]);
            // Each entry's model parent is moved 2000 units up per index (index 2 sits at +4000),
            // so the models of different entries are kept apart.
            itemCS.ModelHang.parent.localPosition += new Vector3(0, i * 2000, 0);
        }

        CanDetectHang.repositionNow = true;
    }

    void Reset() {
        NGUITools.DestroyChildren(CanDetectHang.transform);
    }

    void NetworkProc(KKProtocol.RspMsgCntx msgCntx) {
        switch (msgCntx.msgType) {
            case ProtocolId.E_HUNTDETECT_PREVIEW:
                // A non-zero code shows the server's error text and leaves the current list as it
                // was.
                if (msgCntx.code != 0) {
                    ErrSC sc = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(sc.msg);
                }
                else {
                    GetHuntSC data = new GetHuntSC();
                    KKProtocol.PBDeserialize<GetHuntSC>(data, msgCntx.cmd);
                    Init(data);
                }
                break;
            default:
                break;
        }
    }
}
