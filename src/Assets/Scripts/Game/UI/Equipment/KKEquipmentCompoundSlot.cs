/*
 * Handles clicks on one slot in the equipment compound chain that the KKEquipmentCompoundPanel
 * instance keeps in m_compoundEquipmentList. Clicking the first slot asks KKItemDataMgr for that
 * item's compound status. It then switches the panel to the one-key or the ordinary compound view,
 * using up the static isOneKeyCompound flag. Clicking any slot other than the last trims the
 * chain: every later slot is queued in the panel's delete list, then destroyed and removed, so the
 * clicked slot becomes the end of the chain.
 */
using UnityEngine;

public class KKEquipmentCompoundSlot : KKUIItemBaseSlot
{
    private KKUIItemBaseSlot slot;

    public KKEquipmentCompoundSlot():base()
    {

    }

    public override void Init()
    {
        base.Init();
    }

    public override void Deinit()
    {
        base.Deinit();
    }

    /// <summary>
    /// Returns false, so this slot never accepts a replacement item.
    /// </summary>
    public override bool Replace(KKUIItemBaseSlot slot)
    {
        return false;
    }

    public override void ClickHandler()
    {
        KKEquipmentCompoundPanel curEqiupCompoundPanel = KKEquipmentCompoundPanel.GetInstance();

        if (this == curEqiupCompoundPanel.m_compoundEquipmentList[0])
        {
            if (KKItemDataMgr.SharedInstance().IsCompoundEquipment(GetItemSerId()) == KKItemDataMgr.CompoundEquiType.E_COMPOUND_SUCCEED)
            {
                // The static flag is reset after use, so only the next successful click on the
                // first slot takes the one-key path, and later clicks go to ChangeCompound.
                if (KKItemDataMgr.isOneKeyCompound == true)
                {
                    curEqiupCompoundPanel.ChangeOneKeyComound();
                    KKItemDataMgr.isOneKeyCompound = false;
                }
                else
                {
                    curEqiupCompoundPanel.ChangeCompound();
                }
            }
            else if (KKItemDataMgr.SharedInstance().IsCompoundEquipment(GetItemSerId()) != KKItemDataMgr.CompoundEquiType.E_WHITE_EQUIPMENT)
            {
                // Reached when the status is neither success nor white equipment; white equipment
                // leaves the panel view unchanged.
                curEqiupCompoundPanel.ChangeCompound();
            }
        }
        // Example: with four slots and a click on index 1, indices 2 and 3 are removed, leaving
        // two slots with this one last; clicking the last slot skips this whole block.
        if (curEqiupCompoundPanel.m_compoundEquipmentList.IndexOf(this) < curEqiupCompoundPanel.m_compoundEquipmentList.Count - 1)
        {
            curEqiupCompoundPanel.ClearGetStageItem();
            curEqiupCompoundPanel.m_compoundState.SetActive(true);
            curEqiupCompoundPanel.m_GetEquipmentState.SetActive(false);
            for (int curIndex = 0; curIndex < curEqiupCompoundPanel.m_compoundEquipmentList.Count; curIndex++)
            {
                // Later slots are only queued here, because removing them inside this index loop
                // would shift the list; InitCompoundEquipment and the broadcast run once per
                // queued slot.
                if (curIndex > curEqiupCompoundPanel.m_compoundEquipmentList.IndexOf(this))
                {
                    curEqiupCompoundPanel.m_deleteCompoundEquipmentList.Add(curEqiupCompoundPanel.m_compoundEquipmentList[curIndex]);
                    curEqiupCompoundPanel.InitCompoundEquipment(this);
                    Messenger.Broadcast<KKUIItemBaseSlot>(KKMacro.CST_BACKPACK_HIDE_SELECTED_FRAME, slot);
                    this.m_selectedSprite.gameObject.SetActive(true);
                }
            }
            for (int curIndex = 0; curIndex < curEqiupCompoundPanel.m_deleteCompoundEquipmentList.Count; curIndex++)
            {
                Destroy(curEqiupCompoundPanel.m_deleteCompoundEquipmentList[curIndex].gameObject);
                curEqiupCompoundPanel.m_compoundEquipmentList.Remove(curEqiupCompoundPanel.m_deleteCompoundEquipmentList[curIndex]);
                curEqiupCompoundPanel.ShowArrow();
            }
            // Emptying the panel's shared delete list stops the next click from destroying these
            // slots again.
            curEqiupCompoundPanel.m_deleteCompoundEquipmentList.Clear();

        }
    }
}
