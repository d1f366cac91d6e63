/*
 * Shows a popup listing the items a chest drops. Show clears any old slots, points the confirm
 * button at either claiming or closing, and sets the matching label. It then creates one slot per
 * drop entry under the grid. Both closing and claiming destroy the slots and hide the panel, and
 * claiming also calls the chest's ReceiveReward.
 */
using UnityEngine;
using System.Collections.Generic;
using LocalDataProto;

public class KKInstanceChestRewardPanel : MonoBehaviour 
{
    public GameObject m_confirmBtn;
    public UIGrid m_slotsGrid;
    public GameObject m_bgCollider;

    private KKChapterChestItem m_currChestItem;
    private List<GameObject> m_slotsGoList = new List<GameObject>();

    void Awake()
    {
        // This is only the default binding, because Show replaces the confirm handler on every
        // call.
        UIEventListener.Get(m_confirmBtn).onClick = ClosePanel;
        UIEventListener.Get(m_bgCollider).onClick = ClosePanel;
    }

    void ClosePanel(GameObject go)
    {
        KKUtils.DestroyGoList(m_slotsGoList);
        gameObject.SetActive(false);
    }

    void ReceiveReward(GameObject go)
    {
        KKUtils.DestroyGoList(m_slotsGoList);
        gameObject.SetActive(false);
        m_currChestItem.ReceiveReward();
    }

    public void Show(KKChapterChestItem chestItem, bool canReceive)
    {
        gameObject.SetActive(true);
        // Clearing first stops slots from a previous chest from piling up when Show runs while the
        // panel is already open.
        KKUtils.DestroyGoList(m_slotsGoList);
        m_currChestItem = chestItem;

        if (canReceive)
        {
            UIEventListener.Get(m_confirmBtn).onClick = ReceiveReward;
            UILabel label = m_confirmBtn.transform.FindChild("Label").GetComponent<UILabel>();
            label.text = Localization.Get("RECEIVE_REWARD");
        }
        else
        {
            UIEventListener.Get(m_confirmBtn).onClick = ClosePanel;
            UILabel label = m_confirmBtn.transform.FindChild("Label").GetComponent<UILabel>();
            label.text = Localization.Get("CLOSE");
        }

        KKLocalItemDrop dropInfo = KKItemDataMgr.SharedInstance().GetDropInfo(chestItem.m_rewardInfo.m_rewardId);
        for (int i = 0; i < dropInfo.m_dropInfoList.Count; ++i)
        {
            GameObject slotGo = KKUIItemRewardSlot.Create(dropInfo.m_dropInfoList[i].m_itemId, dropInfo.m_dropInfoList[i].m_amount, m_slotsGrid.transform);
            m_slotsGoList.Add(slotGo);
        }

        // This asks the grid to lay out the new slots again.
        m_slotsGrid.repositionNow = true;
    }
}
