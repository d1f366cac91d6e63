/*
 * Lets the player feed experience potions to one card. Show adds a slot for each potion the player
 * holds, and each click runs EatExpPotion, which levels the card locally right away. ClosePanel
 * then sends every slot's eaten count in one upgrade request, subtracts those counts from the
 * local item records and destroys the slots.
 */
using System.Collections.Generic;
using KKNetworkProtocol;
using LocalDataProto;
using protocol;
using UnityEngine;

// 精灵界面里给当前精灵喝经验药水：点药水即时加经验，关闭时一并提交服务器
public class KKUICharacterUseExpPanel : MonoBehaviour
{
    public UIGrid m_grid;
    public GameObject m_closeBtn;

    private KKUICharacterBaseItem m_characterData;
    private List<KKUIExpPotionSlot> m_slotList = new List<KKUIExpPotionSlot>();

    void Start()
    {
        UIEventListener.Get(m_closeBtn).onClick = ClosePanel;
    }

    public void Show(KKUICharacterBaseItem characterData)
    {
        m_characterData = characterData;
        gameObject.SetActive(true);
        ClearSlots();

        List<KKLocalItemInfo> potionList = KKItemDataMgr.SharedInstance().GetExpPotionList();
        for (int i = 0; i < potionList.Count; i++)
        {
            ItemMsg item = KKItemDataMgr.SharedInstance().GetPbItemInfo(potionList[i].m_id);
            if (item == null || item.itemCount <= 0)
            {
                // Potions that are not owned, or whose count is zero, get no slot.
                continue;
            }

            KKUIExpPotionSlot slot = KKUIExpPotionSlot.CreateByInfo(item);
            slot.transform.parent = m_grid.transform;
            slot.transform.localPosition = Vector3.zero;
            slot.transform.localScale = Vector3.one;
            slot.m_eatingCallBack = EatExpPotion;
            m_slotList.Add(slot);
        }
        m_grid.repositionNow = true;
    }

    // 药水格子被点一次，返回是否可以喝
    private bool EatExpPotion(KKUIExpPotionSlot slot)
    {
        Card card = m_characterData.m_pbCharacter;
        if (KKCharacterDataMgr.SharedInstance().IsCharacterLvIsMax(card))
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("CHARACTER_IS_TOP_LV"));
            return false;
        }

        // The experience amount is the first entry of the drop package that the potion references.
        KKLocalItemDrop dropInfo = KKItemDataMgr.SharedInstance().GetDropInfo(slot.m_itemData.m_localItem.m_packageReference);
        // The local card is levelled immediately, and the server is only told when the panel
        // closes.
        KKCharacterDataMgr.SharedInstance().LevelUp(card, dropInfo.m_dropInfoList[0].m_amount);
        return true;
    }

    private void ClosePanel(GameObject go)
    {
        CardUpgradeData data = new CardUpgradeData();
        data.cardId = m_characterData.GetSerId();
        for (int i = 0; i < m_slotList.Count; i++)
        {
            KKUIExpPotionSlot slot = m_slotList[i];
            if (slot.m_eatingCount > 0)
            {
                CardUpgradeUsingItem usingItem = new CardUpgradeUsingItem();
                usingItem.itemId = slot.m_itemData.m_pbItem.itemId;
                usingItem.num = slot.m_eatingCount;
                data.usingItems.Add(usingItem);
                // The local item count is lowered here on close, by the total eaten, not on each
                // click.
                slot.m_itemData.m_pbItem.itemCount -= slot.m_eatingCount;
            }
        }

        // The request is sent only when at least one potion was eaten; closing without any clicks
        // sends nothing.
        if (data.usingItems.Count > 0)
        {
            CardUpgradeCS cs = new CardUpgradeCS();
            cs.datalist.Add(data);
            HttpMgr.HttpCmdWaitingRequest<CardUpgradeCS>(ProtocolId.E_CHARACTER_USING_EXP_POTION_1402, cs);
        }

        // Slots are destroyed and the list is emptied so that the next Show starts fresh.
        ClearSlots();
        gameObject.SetActive(false);
    }

    private void ClearSlots()
    {
        for (int i = 0; i < m_slotList.Count; i++)
        {
            Destroy(m_slotList[i].gameObject);
        }
        m_slotList.Clear();
    }
}
