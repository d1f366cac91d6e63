/*
 * Shows one required material as an item slot, with a colored "have / need" label that turns red
 * when the player is short. Create sets the needed amount and builds the label. OnEnableProc
 * rebuilds it from fresh backpack data each time the slot is re-enabled. A CST_COMPOUND_SUCC
 * broadcast for this slot's item also rebuilds it, and KKUIEquipmentPanel sends that broadcast
 * after a forge succeeds. Init adds that listener, so Deinit must run to remove it.
 */
using UnityEngine;

public class KKUIBreakMatSlot : KKUIItemBaseSlot
{
    public UILabel m_nameLabel;

    /// <summary>
    /// Stays 0 until Create runs, and OnEnableProc skips the refresh while it is 0.
    /// </summary>
    private int m_needAmount;

    public override void Init()
    {
        base.Init();

        m_eSlotType = KKUIItemBaseSlot.SlotType.E_TYPE_IMPROVE_MAT;

        Messenger.AddListener<int>(KKMacro.CST_COMPOUND_SUCC, CompoundEqupmentSuccProc);
    }

    public override void Deinit()
    {
        Messenger.RemoveListener<int>(KKMacro.CST_COMPOUND_SUCC, CompoundEqupmentSuccProc);
    }

    public override void OnEnableProc()
    {
        base.OnEnableProc();
        // The item info is looked up again so counts reflect backpack changes made while the slot
        // was hidden.
        if (m_itemData != null && m_needAmount != 0 && KKItemDataMgr.SharedInstance().GetPbItemInfo(GetItemSerId()) != null)
        {
            m_itemData.m_pbItem = KKItemDataMgr.SharedInstance().GetPbItemInfo(GetItemSerId());
            Create(m_itemData.m_pbItem, m_needAmount);

            SetlChooseCardItemRed();
        }
    }
    
    private void SetlChooseCardItemRed()
    {
        KKCharacterWindow window = KKCharacterWindow.GetInstance();
        
        for (int i = 0; i < window.m_pveCardItemList.Count; i++)
        {
            KKUIChooseCardItem item = window.m_pveCardItemList[i].GetComponent<KKUIChooseCardItem>();
            Messenger.Broadcast<protocol.Card>(KKMacro.CST_UPDATE_CHOOSECARDITEM_REDPOINT, item.m_characterBaseItem);
        }
    }

    public void Create(protocol.ItemMsg item, int needAmount)
    {
        base.Create(item);
        m_needAmount = needAmount;
        
        m_nameLabel.text = KKItemDataMgr.GetItemNameByQuality(m_itemData.m_localItem);
        // For this id and the next, the need is checked against the player's gold or crystal
        // balance, and only the needed number is shown.
        if(item.itemId == 100000001)
        {                  
            if(KKPlayer.sharedInstance().GetGold() >= needAmount)
            {            
                m_nameLabel.text = string.Format("[fffed0]{0}[-]", needAmount);
            }
            else
            {
                m_nameLabel.text = string.Format("[ff0000]{0}[-]", needAmount);
            }
            
        }
        else if(item.itemId == 100000002)
        {
            if(KKPlayer.sharedInstance().GetCrystal() >= needAmount)
            {  
                m_nameLabel.text = string.Format("[fffed0]{0}[-]", needAmount);
            }
            else
            {
                m_nameLabel.text = string.Format("[ff0000]{0}[-]", needAmount);
            }
        }
        else
        {
            // Example: itemCount 3 and needAmount 5 give "[ff0000]3[-][fffed0]/5[-]", so only the
            // owned count is red.
            if(item.itemCount >= needAmount)
            {  
                m_nameLabel.text = string.Format("[fffed0]{0}/{1}[-]", item.itemCount, needAmount);
            }
            else
            {
                m_nameLabel.text = string.Format("[ff0000]{0}[-][fffed0]/{1}[-]", item.itemCount, needAmount);
            }
        }
        
        HideAmountLabel(true);
    }

    /// <summary>
    /// Rebuilds the label with the stored server message and need, so it shows the new counts after
    /// compounding.
    /// </summary>
    void CompoundEqupmentSuccProc(int itemId)
    {
        if (itemId == GetItemSerId() && m_itemData != null)
        {
            Create(m_itemData.m_pbItem, m_needAmount);
        }
    }
}
