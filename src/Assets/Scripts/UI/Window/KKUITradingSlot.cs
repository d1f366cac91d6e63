/*
 * An item slot for trading entries; Init and Deinit defer to the base class, and Replace returns
 * false.
 */
using UnityEngine;

public class KKUITradingSlot : KKUIItemBaseSlot 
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
        return false;
    }

    public override void ClickHandler()
    {

    }

    void ShowTradingItem(KKUIItemBaseSlot slot)
    {

    }
}
