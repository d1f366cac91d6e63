/*
 * Battle drop slot: a long press shows the item shortcut window at the slot's screen position, and
 * releasing it closes the window.
 */
using UnityEngine;

public class KKUIBattleDroppingSlot : KKUIItemBaseSlot
{
    public override void Init()
    {
        base.Init();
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
}
