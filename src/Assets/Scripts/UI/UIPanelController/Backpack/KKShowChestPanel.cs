/*
 * Previews the rewards in a chest's drop table and lets the player confirm opening it. Show
 * rebuilds one reward slot per drop entry and tracks them in m_slotsGoList, so closing or
 * confirming can destroy them before the panel is hidden. Confirming first hands off to the
 * attribute panel's chest-use handler.
 */
using UnityEngine;
using System.Collections.Generic;
using LocalDataProto;
using protocol;

/// <summary>
/// 未使用宝箱时，可预览掉落物品
/// </summary>
public class KKShowChestPanel : MonoBehaviour
{
    public GameObject m_confirmBtn;
    public UIGrid m_slotsGrid;
    public GameObject m_bgCollider;
    public KKItemAttrShowPanel itemAttrShowPanel;
    private List<GameObject> m_slotsGoList = new List<GameObject>();

    private void Awake()
    {
        UIEventListener.Get(m_confirmBtn).onClick = ConfirmUseListen;
        UIEventListener.Get(m_bgCollider).onClick = ClosePanel;
    }

    private void ClosePanel(GameObject go)
    {
        KKUtils.DestroyGoList(m_slotsGoList);
        gameObject.SetActive(false);
    }

    private void ConfirmUseListen(GameObject go)
    {
        itemAttrShowPanel.UseChestListen();
        KKUtils.DestroyGoList(m_slotsGoList);
        gameObject.SetActive(false);
    }

    public void Show(KKUIItemBaseSlot chestItemSolt)
    {
        gameObject.SetActive(true);
        // Clearing first stops repeated Show calls from stacking old reward slots.
        KKUtils.DestroyGoList(m_slotsGoList);
        // The drop table is looked up by the chest slot's drop id, not its item id.
        KKLocalItemDrop dropInfo = KKItemDataMgr.SharedInstance().GetDropInfo(chestItemSolt.GetItemDropId());
        for (int i = 0; i < dropInfo.m_dropInfoList.Count; i++)
        {
            GameObject go = KKUIItemRewardSlot.Create(dropInfo.m_dropInfoList[i].m_itemId,
                                                            dropInfo.m_dropInfoList[i].m_amount,
                                                            m_slotsGrid.transform);
            m_slotsGoList.Add(go);
        }
        m_slotsGrid.repositionNow = true;
    }
}
