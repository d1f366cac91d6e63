/*
 * Review slot that extends KKUIItemBaseSlot and shows the item's quality-styled name. The static
 * Create loads the Backpack/UIReviewSlot prefab and parents it under root at pos with unit scale.
 * It then toggles the slot's box colliders and fills it from an ItemMsg when one is given.
 */
using UnityEngine;
using protocol;
using LocalDataProto;

public class KKUIItemReviewSlot : KKUIItemBaseSlot
{
    public UILabel m_nameLabel;

    public override void Init()
    {
        base.Init();
        m_eSlotType = SlotType.E_TYPE_SHOW_ATTR;
        m_nameLabel.text = string.Empty;
    }

	public override void Create(int id)
	{
		base.Create(id);
		// The name is built from m_itemData's name and quality, read after base.Create(id) has run
		// for the id.
		m_nameLabel.text = KKItemDataMgr.GetItemNameByQuality(m_itemData.m_localItem.m_name, m_itemData.m_localItem.m_qulity);
	}

	public static KKUIItemReviewSlot Create(Transform root, Vector3 pos, bool hideCollider)
    {
        return Create(root, pos, hideCollider, null);
    }

    public static KKUIItemReviewSlot Create(Transform root, Vector3 pos, bool hideCollider, ItemMsg itemMsg)
    {
        GameObject obj = GameObject.Instantiate(Resources.Load("Backpack/UIReviewSlot")) as GameObject;

        obj.transform.parent = root;
        obj.transform.localPosition = pos;
        obj.transform.localScale = Vector3.one;

        // hide col
        KKUtils.SetBoxColliderUsable(obj.transform, !hideCollider);

        KKUIItemReviewSlot r = obj.GetComponent<KKUIItemReviewSlot>();

        // Without an ItemMsg, the slot is returned with no item shown.
        if (null != itemMsg)
        {
            r.Create(itemMsg);
        }

        return r;
    }
}
