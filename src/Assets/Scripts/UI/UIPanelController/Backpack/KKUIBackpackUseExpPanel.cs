/*
 * Lets the player spend one experience item across several characters. Show fills the grid with
 * one row per character, skipping improvement materials, and tells each row how much experience
 * one item gives. Closing the panel gathers every row with a positive amount into a single upgrade
 * request, or just hides the panel if none has one. While the panel is enabled, the network
 * handler shows the server error or, on success, hides the panel and broadcasts the item's count.
 * Disabling destroys the rows, so the next Show starts from an empty grid.
 */
using System.Collections.Generic;
using UnityEngine;
using LocalDataProto;
using protocol;
using KKNetworkProtocol;
public class KKUIBackpackUseExpPanel : MonoBehaviour
{
    public UIGrid m_grid;
    public GameObject m_closeBtn;
    public KKUIItemBaseItem m_itemData;

    /// <summary>
    /// Read in Show from the first drop entry only; any other entries are ignored.
    /// </summary>
    private int m_expAmount; //使用该物品加的经验
    private List<KKUICharacterUseExpItem> m_itemList = new List<KKUICharacterUseExpItem>();
    void Start()
    {
        UIEventListener.Get(m_closeBtn).onClick = ClosePanel;
    }

    private void OnEnable()
    {
        // Added here and removed in OnDisable, so a response that arrives while the panel is
        // hidden is not handled.
        Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }

    private void OnDisable()
    {
        for (int i = 0; i < m_itemList.Count; i++)
        {
            Destroy(m_itemList[i].gameObject);
        }
        m_itemList.Clear();
        
        Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }

    private void ClosePanel(GameObject go)
    {
        CardUpgradeCS item = new CardUpgradeCS();
        for (int i = 0; i < m_itemList.Count; i++)
        {
            if (m_itemList[i].m_eatAmount > 0)
            {
                // Each chosen card gets its own data entry holding one using-item with this item's
                // id and the row's amount.
                CardUpgradeData data = new CardUpgradeData();
                CardUpgradeUsingItem usingItem = new CardUpgradeUsingItem();
                usingItem.itemId = m_itemData.m_pbItem.itemId;
                usingItem.num = m_itemList[i].m_eatAmount;
                data.cardId = m_itemList[i].m_cardInfo.id;
                data.usingItems.Add(usingItem);
                item.datalist.Add(data);
            }
        }
        if (item.datalist.Count > 0)
        {
            // The panel stays open until a successful response hides it.
            HttpMgr.HttpCmdWaitingRequest<CardUpgradeCS>(ProtocolId.E_CHARACTER_USING_EXP_POTION_1402, item);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void Show(KKUIItemBaseItem baseItem)
    {
        List<Card> characterList = KKCharacterDataMgr.SharedInstance().GetPbCharacterList();
        m_itemData = baseItem;
        KKLocalItemDrop dropInfo = KKItemDataMgr.SharedInstance().GetDropInfo(
                                                    m_itemData.m_localItem.m_packageReference);
        // Requires the drop list to have at least one entry, or the index throws.
        m_expAmount = dropInfo.m_dropInfoList[0].m_amount;

        for (int i = 0; i < characterList.Count; i++)
        {
            if (KKCharacterDataMgr.IsImprMat(characterList[i]))
            {
                continue;
            }
            GameObject go = Instantiate(Resources
                            .Load("Characters/UICharacterUseExpItem")) as GameObject;
            // Uses the index in the full character list, so skipped characters leave gaps, e.g.
            // slot000, slot002.
            go.name = string.Format("slot{0:d3}", i);
            go.transform.parent = m_grid.transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            KKUICharacterUseExpItem item = go.GetComponent<KKUICharacterUseExpItem>();
            item.Show(characterList[i], m_itemData, m_expAmount);
            m_itemList.Add(item);
        }
        m_grid.repositionNow = true;
    }

    private void NetworkProc(KKProtocol.RspMsgCntx msgCntx)
    {
        switch (msgCntx.msgType)
        {
            case ProtocolId.E_CHARACTER_USING_EXP_POTION_1402:
                {
                    if (msgCntx.code != 0)
                    {//请求失败
                        ErrSC err = KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(err.msg);
                    }
                    else
                    {
                        gameObject.SetActive(false);
                        // Sends itemCount as it stands on m_pbItem at this moment; this method
                        // does not change it.
                        Messenger.Broadcast<long, int>(KKMacro.CST_BACKPACK_UPDATE_SLOT_ITEM_AMOUNT,
                                                            m_itemData.m_pbItem.itemId,
                                                            m_itemData.m_pbItem.itemCount);
                    }
                }
                break;
            default:
                break;
        }
    }
}
