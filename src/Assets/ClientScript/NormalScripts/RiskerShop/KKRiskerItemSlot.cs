/*
 * Item slot used inside shop entries; it refuses replacement and forwards clicks to its shop
 * entry. Quest-box items open a chest preview for buying instead. Other items search the slot's
 * ancestors for each known shop entry type in a fixed order and call OnClick on the first one
 * found.
 */
using UnityEngine;

public class KKRiskerItemSlot : KKUIItemBaseSlot
{
    public override void Init()
    {
        base.Init();
    }

    public override void Deinit()
    {
        base.Deinit();
    }

    public override bool Replace(KKUIItemBaseSlot slot)
    {
        // Always refuses replacement, so the slot keeps its item.
        return false;
    }

    public override void ClickHandler()
    {
        if (m_itemData.m_localItem.m_type == (int)KKGlobal.ItemType.E_QUESTBOX_ITEM)
        {
            KKDynamicChestViewWindow.Create(GetItemSerId(), KKDynamicChestViewWindow.ShowType.E_TYPE_BUY, this);
        }
        else
        {
            // The search starts from the parent, so a shop entry component on the slot itself is
            // skipped; if no type matches, the click does nothing.
            if (transform.parent.GetComponentInParent<KKRiskerShopItem>() != null)
            {
                transform.parent.GetComponentInParent<KKRiskerShopItem>().OnClick();
            }
            else if (transform.parent.GetComponentInParent<KKHonorShopItem>() != null)
            {
                transform.parent.GetComponentInParent<KKHonorShopItem>().OnClick();
            }
            else if (transform.parent.GetComponentInParent<KKTwelveStartShopItem>() != null)
            {
                transform.parent.GetComponentInParent<KKTwelveStartShopItem>().OnClick();
            }
            else if (transform.parent.GetComponentInParent<KKMysticalItem>() != null)
            {
                transform.parent.GetComponentInParent<KKMysticalItem>().OnClick();
            }
			else if (transform.parent.GetComponentInParent<KKVipShopItem>() != null)
			{
				transform.parent.GetComponentInParent<KKVipShopItem>().OnClick();
			}
			else if (transform.parent.GetComponentInParent<KKRealPvpShopItem>() != null)
			{
				transform.parent.GetComponentInParent<KKRealPvpShopItem>().OnClick();
			}
        }
    }

}
