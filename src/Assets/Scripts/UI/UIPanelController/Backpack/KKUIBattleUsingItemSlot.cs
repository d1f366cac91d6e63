/*
 * Battle item slot: a click on a non-empty slot broadcasts a pre-use event, and a long press shows
 * the shortcut window. While enabled, the slot listens for the skill-panel event to refresh its
 * amount. SubItemAmount consumes one item locally.
 */
using UnityEngine;
using protocol;

public class KKUIBattleUsingItemSlot : KKUIItemBaseSlot
{
    public UILabel m_nameLabel;

    public override void Init()
    {
        base.Init();
    }

    public override void OnEnableProc()
    {
        base.OnEnableProc();
        // Paired with the removal in OnDisableProc so a disabled slot never receives refresh
        // events.
        Messenger.AddListener(KKMacro.CST_BATTLE_SHOW_SKILL_PANEL, UpdateInfos);
    }

    public override void OnDisableProc()
    {
        base.OnDisableProc();
        Messenger.RemoveListener(KKMacro.CST_BATTLE_SHOW_SKILL_PANEL, UpdateInfos);
    }

    public override void ClickHandler()
    {
        if (!IsEmpty())
        {
            Messenger.Broadcast<KKUIBattleUsingItemSlot>(KKMacro.CST_BATTLE_PRE_USING_ITEM, this);
        }
    }

    public override void LongPressed(KKUIItemBaseSlot slot, bool isHilited)
    {
        if (isHilited)
        {
            KKItemShortcutShowWindow.Create(GetItemSerId(), KKUtils.GetScreenPos(transform));    
        }
        else
        {
            KKItemShortcutShowWindow.Close();
        }
    }

    public void SubItemAmount()
    {
        // The local count drops by one and reaching 0 destroys the slot: with 1 left, one use
        // removes it; with 3 left, the label shows 2.
        m_itemData.m_pbItem.itemCount--;
        if (m_itemData.m_pbItem.itemCount <= 0)
        {
            Destroy(gameObject);
        }
        else
        {
            UpdateAmountText();
        }
    }

    public void SetName(string name)
    {
        m_nameLabel.text = name;
    }

    private void UpdateInfos()
    {
        UpdateSlotItemAmount();
    }

    public static KKUIBattleUsingItemSlot Create(ItemMsg item, Transform parent)
    {
        GameObject go = (GameObject)Instantiate(Resources
                        .Load("Backpack/UIBattleUsingItemSlot"));
        go.transform.parent = parent;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        KKUIBattleUsingItemSlot slot = go.GetComponent<KKUIBattleUsingItemSlot>();
        slot.Create(item);
        // The name label is set after Create because it needs the loaded item data and quality.
        slot.SetName(KKItemDataMgr.GetItemNameByQuality(
                                              slot.m_itemData.m_localItem.m_name, slot.GetItemQuality()));
        return slot;
    }
}
