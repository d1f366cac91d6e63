/*
 * Shows the PvE preparation window: Create instantiates the prefab, registers it with
 * KKUIWindowMgr and shows the chapter panel, and the close button closes it through the manager.
 * While enabled it handles the chapter-reward network reply.
 */
using UnityEngine;

public class KKPvePrePareWindow : KKUIWindow {
    public GameObject m_closeBtn;

    public KKPveChapterPanel m_preparePanel;


    private static KKPvePrePareWindow m_self;

	// Use this for initialization
	void Start () {
        // Cached for GetInstance; OnDestroy clears it.
        m_self = this;
        UIEventListener.Get(m_closeBtn).onClick = CloseListen;
	}

    public static KKPvePrePareWindow GetInstance() {
        // Falls back to a scene search if the cache is empty; may still return null.
        if (m_self == null) {
            m_self = FindObjectOfType<KKPvePrePareWindow>();
        }

        return m_self;
    }

    void OnEnable() {
        // Paired with OnDisable, so replies are handled only while the window is active.
        Messenger.AddListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }

    void OnDestroy() {
        m_self = null;
    }

    void OnDisable() {
        Messenger.RemoveListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }
    
    public static void Create() {
        GameObject obj = Instantiate(Resources.Load("PvePrepareWindow/PvePrepareWindow")) as GameObject;
        if (false == KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_PVE_PREPARE, obj)) {
            Destroy(obj);
        }
        KKPvePrePareWindow window = obj.GetComponent<KKPvePrePareWindow>();
        window.Show();
    }

    void CloseListen(GameObject go) {
        KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_PVE_PREPARE);
    }

    public void Show() {
        m_preparePanel.Show();
    }

    //======================Network==========================

    void NetworkProc(KKNetworkProtocol.KKProtocol.RspMsgCntx msgCntx) {
        switch (msgCntx.msgType) {
            case KKNetworkProtocol.ProtocolId.E_GET_CHAPTERS_1201:
                break;
            case KKNetworkProtocol.ProtocolId.E_RECEIVE_CHAPTER_REWARD_1211: {
                    // A nonzero code is a server error: only its message is shown, no state
                    // changes.
                    if (msgCntx.code != 0) {
                        var rsp = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(rsp.msg);
                    } else {
                        protocol.ReceiveChapterRewardSC rsc = new protocol.ReceiveChapterRewardSC();
                        KKNetworkProtocol.KKProtocol.PBDeserialize<protocol.ReceiveChapterRewardSC>(rsc, msgCntx.cmd);

                        // Marks the reward received for the chapter and step held by the static
                        // m_self of KKPveChapterItem and KKPveRewardItem, then reruns the chapter
                        // box handler to refresh it.
                        KKInstanceDataMgr.SharedInstance().SetChapterChestRewardStateRecved(KKPveChapterItem.m_self.m_areaInfo.m_id, KKPveRewardItem.m_self.m_stepIndex);

                        KKPveChapterItem.m_self.ChapterBoxListen(null);
                    }
                }
                break;
            default:
                break;

        }
    }
}
