/*
 * Clickable treasure chest on the plunder map. A click records this box in the static m_selectBox
 * and locks the screen for one second. If the window reports lost keys above zero, it sends an
 * open-chest request with the box id. Otherwise it plays the Get animation and, one second later,
 * fills the window's box panel with one reward slot per item in m_boxReward; these slots cannot be
 * clicked.
 */
using UnityEngine;
using protocol;

public class KKPlunderBox : MonoBehaviour {
    public int m_plunderBoxId;
    public int m_plunderBoxConId;
    public static KKPlunderBox m_selectBox;

    // Use this for initialization
    void Start() {
        m_selectBox = this;
    }
    
    // Update is called once per frame
    void Update() {
    
    }
    
    void OnDestroy() {
        m_selectBox = null;
    }

    void OnClick() {
        m_selectBox = this;
        
        if(KKPlunderWindow.GetInstance().m_loseKeys > 0) {
            protocol.OpenChestCS req = new protocol.OpenChestCS();
            req.id = m_plunderBoxId;
            HttpMgr.HttpCmdRequest<protocol.OpenChestCS>(KKNetworkProtocol.ProtocolId.E_OPEN_PLUNDER_BOX_MSG_1625, req, true);
        }
        else {
            gameObject.GetComponent<Animation>().Play("Get");
            // Invoke calls the method by name, so renaming DelayOpenBoxPanel would silently stop
            // the panel from opening.
            Invoke("DelayOpenBoxPanel", 1f);
        }
        KKLockScreenWindow.Create(1f);
    }

    private void DelayOpenBoxPanel() {
        KKPlunderWindow.GetInstance().m_boxPannel.SetActive(true);
        KKPlunderWindow.GetInstance().m_getState.SetActive(false);
        KKPlunderWindow.GetInstance().m_notGetState.SetActive(true);

        for (int i = 0; i < KKPlunderWindow.GetInstance().m_boxReward.Count; i++) {
            GameObject go = (GameObject)(GameObject.Instantiate(Resources.Load("Buildings/TradePost/UIStartTradeSlot")));
            // The index formatted is the constant 0, so every slot is named slot000.
            go.name = string.Format("slot{0:d3}", 0);
            go.transform.parent = KKPlunderWindow.GetInstance().m_rewardItemNode.transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            KKPlunderWindow.GetInstance().m_rewardItemNode.repositionNow = true;
            // The collider is disabled so that the reward slots ignore touches.
            go.GetComponent<BoxCollider>().enabled = false;

            KKUIStartTradeSlot para = go.GetComponent<KKUIStartTradeSlot>();
            KKUIItemBaseItem itemPara = new KKUIItemBaseItem();
            LocalDataProto.KKLocalItemInfo localItem = KKItemDataMgr.SharedInstance().GetLocalItemInfo(KKPlunderWindow.GetInstance().m_boxReward[i].itemId);
            itemPara.m_id = KKPlunderWindow.GetInstance().m_boxReward[i].itemId;
            itemPara.m_pbItem = KKPlunderWindow.GetInstance().m_boxReward[i];
            itemPara.m_localItem = localItem;
            itemPara.m_iconName = "test001";
            para.m_itemData = itemPara;
            para.m_slotIndex = 0;

            para.CreateIconSet();
            // Each created slot is added to the window's m_rewardItemList.
            KKPlunderWindow.GetInstance().m_rewardItemList.Add(go);
        }
    }
}
