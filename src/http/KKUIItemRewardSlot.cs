/*
 * Reward slot that shows an item by id with its quality-styled name and, unless hidden, an amount
 * line under it. The static Create overloads instantiate the Backpack/UIItemRewardSlot prefab
 * under a parent and call Show. When the slot is built as a checkbox, each click toggles a check
 * mark and broadcasts the new state together with the slot.
 */
using UnityEngine;
using LocalDataProto;
using protocol;

public class KKUIItemRewardSlot : KKUIItemBaseSlot
{
    public UILabel m_nameLabel;
    public GameObject m_checkBoxGo;
    bool m_isCheckBox = false;
    bool m_isOnCheck = false;

    public override void Init()
    {
        base.Init();
        m_eSlotType = SlotType.E_TYPE_SHOW_ATTR;
    }

    public void Show(int id, int amount, bool isCheckBox, int index,bool hideAmountTxt)
    {
        this.Create(id);
        // The base amount label is always hidden because the amount is written into the name label
        // instead.
        HideAmountLabel(true);
        m_nameLabel.text = KKItemDataMgr.GetItemNameByQuality(m_itemData.m_localItem.m_name, m_itemData.m_localItem.m_qulity);
        m_isCheckBox = isCheckBox;
        m_slotIndex = index;
        if (!hideAmountTxt)
        {
            // Id 100000001 gets a G suffix, so amount 500 gives "Name\n500G"; any other id gives
            // "Name\nx500".
            if (id == 100000001)
            {
                m_nameLabel.text = string.Format("{0}\n{1}G", m_nameLabel.text, amount);
            }
            else
            {
                m_nameLabel.text = string.Format("{0}\nx{1}", m_nameLabel.text, amount);
            }
        }
    }

    public static GameObject Create(int id, int amount, Transform parent)
    {
        return Create(id, amount, parent, false, 0, false);
    }

    public static GameObject Create(int id, int amount, Transform parent, bool isCheckBox, int index)
    {
        return Create(id, amount, parent, isCheckBox, index, false);
    }

    public static GameObject Create(int id, int amount, Transform parent, bool isCheckBox, int index,bool hideAmountTxt)
    {
        GameObject obj = GameObject.Instantiate(Resources.Load("Backpack/UIItemRewardSlot")) as GameObject;
        obj.transform.parent = parent;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;

        KKUIItemRewardSlot r = obj.GetComponent<KKUIItemRewardSlot>();
        r.Show(id, amount,isCheckBox,index,hideAmountTxt);
        return obj;
    }

    public override void ClickHandler()
    {
        if (m_isCheckBox)
        {
            m_isOnCheck = !m_isOnCheck;
            m_checkBoxGo.SetActive(m_isOnCheck);
            // Listeners on CST_BACKPACK_REWARD_ITEM_ON_CHECK receive this slot and whether it is
            // now checked.
            Messenger.Broadcast<KKUIItemRewardSlot,bool>(KKMacro.CST_BACKPACK_REWARD_ITEM_ON_CHECK, this,m_isOnCheck);
        }
    }

    /// <summary>
    /// Clears the check mark and the checked state without broadcasting anything.
    /// </summary>
    public void ResetCheckBox()
    {
        m_checkBoxGo.SetActive(false);
        m_isOnCheck = false;
    }
}
