/*
 * One chapter star-reward row. Create shows the needed stars, a box sprite for the step and the
 * drop items. It then picks one of three states from whether the reward was received and from the
 * owning panel's chapter star total. Clicking the button sends a receive request in the claimable
 * state, or shows a popup in the other two. The static m_self is set to the row that last sent a
 * request.
 */
using UnityEngine;
using System.Collections.Generic;

public class KKPveRewardItem : MonoBehaviour {
    public UILabel m_needStarLabel;
    public UIGrid m_rewardNode;
    public GameObject m_getRewardBtn;
    public UILabel m_getRewardLabel;

    public KKPveRewardPanel m_rewardPanel;
    List<GameObject> m_rewardItemslotList = new List<GameObject>();

    public static KKPveRewardItem m_self;

    /// <summary>
    /// From Create: E_GET means already received, E_UNGET means claimable because enough stars are
    /// held, and E_UNLOCK means too few stars.
    /// </summary>
    public enum RECEIVEEDTY {
        E_GET = 0,
        E_UNGET,
        E_UNLOCK
    }

    public RECEIVEEDTY m_receiveType;

    /// <summary>
    /// Step number as passed by the panel, starting at 1. It picks the box sprite and is sent as
    /// the request's step.
    /// </summary>
    public int m_stepIndex;

    public UISprite m_boxSprite;

    public int m_needStarNum;

    void Start() {
        UIEventListener.Get(m_getRewardBtn).onClick = GetRewardListen;
    }

    public void Create(LocalDataProto.KKLocalPMAreaRewardInfo.Reward rewardInfo, bool receiveed, int stepIndex) {
        // Old item slots are destroyed first, so re-creating a row does not stack items.
        ClearSlotList();
        m_needStarNum = rewardInfo.m_needStars;
        m_needStarLabel.text = m_needStarNum.ToString();
        m_stepIndex = stepIndex;
        // Step 1 gives "box_02" and step 2 gives "box_03".
        m_boxSprite.spriteName = "box_0" + (m_stepIndex + 1);
        LocalDataProto.KKLocalItemDrop itemDrop = KKItemDataMgr.SharedInstance().GetDropInfo(rewardInfo.m_rewardDropId);
        if (itemDrop != null) {
            for (int i = 0; i < itemDrop.m_dropInfoList.Count; i++) {
                GameObject itemSlot = KKUIItemRewardSlot.Create(itemDrop.m_dropInfoList[i].m_itemId, itemDrop.m_dropInfoList[i].m_amount, m_rewardNode.transform);
                itemSlot.GetComponent<KKUIItemRewardSlot>().HideAmountLabel(true);
                // Amount 3 shows "x3", which GetItemNameByQuality then reformats using the item's
                // quality.
                itemSlot.GetComponent<KKUIItemRewardSlot>().m_nameLabel.text = string.Format("x{0}", itemDrop.m_dropInfoList[i].m_amount);
                itemSlot.GetComponent<KKUIItemRewardSlot>().m_nameLabel.text = KKItemDataMgr.GetItemNameByQuality(itemSlot.GetComponent<KKUIItemRewardSlot>().m_nameLabel.text, itemSlot.GetComponent<KKUIItemRewardSlot>().m_itemData.m_localItem.m_qulity);
                itemSlot.GetComponent<KKUIItemRewardSlot>().m_nameLabel.depth = 100;
                itemSlot.GetComponent<KKUIItemRewardSlot>().m_nameLabel.fontSize = 20;
                itemSlot.GetComponent<KKUIItemRewardSlot>().m_nameLabel.pivot = UIWidget.Pivot.Right;
                itemSlot.GetComponent<KKUIItemRewardSlot>().m_nameLabel.gameObject.transform.localPosition = new Vector3(40, -29, 0);

                m_rewardItemslotList.Add(itemSlot);
            }
        }

        // A received reward takes priority over the star check.
        if (receiveed) {
            m_receiveType = RECEIVEEDTY.E_GET;
            m_getRewardBtn.GetComponentInChildren<UISprite>().SetGray();
            m_getRewardLabel.text = Localization.Get("HAD_RECEIVED");
            m_getRewardLabel.color = new Color(0.3f, 0.3f, 0.3f);
        } else if(m_rewardPanel.m_chapterStarNum >= m_needStarNum){
            m_receiveType = RECEIVEEDTY.E_UNGET;
            m_getRewardLabel.text = Localization.Get("RECEIVE_REWARD");
        } else {
            m_receiveType = RECEIVEEDTY.E_UNLOCK;
            m_getRewardLabel.text = Localization.Get("NO_REACH");
        }
    }

    void ClearSlotList() {
        for (int i = 0; i < m_rewardItemslotList.Count; i++) {
            DestroyImmediate(m_rewardItemslotList[i]);
        }
        m_rewardItemslotList.Clear();
    }

    void GetRewardListen(GameObject go) {
        if (m_receiveType == RECEIVEEDTY.E_UNGET) {

            protocol.ReceiveChapterRewardCS cs = new protocol.ReceiveChapterRewardCS();
            cs.chapterId = m_rewardPanel.m_areaInfo.m_id;
            cs.step = m_stepIndex;
            HttpMgr.HttpCmdRequest<protocol.ReceiveChapterRewardCS>(KKNetworkProtocol.ProtocolId.E_RECEIVE_CHAPTER_REWARD_1211, cs, true);
            m_self = this;
        } else if (m_receiveType == RECEIVEEDTY.E_GET) {
            KKPopupWindow.ShowPopupWindow(Localization.Get("HAD_RECEIVED"));
        } else {
            // The shortfall fills the CANT_RECEIVE_1 text: a need of 15 with 9 stars shows 6.
            KKPopupWindow.ShowPopupWindow(string.Format(Localization.Get("CANT_RECEIVE_1"), m_needStarNum - m_rewardPanel.m_chapterStarNum));
        }
    }
}
