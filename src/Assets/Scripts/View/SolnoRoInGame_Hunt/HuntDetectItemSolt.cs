/*
 * Item slot on top of KKUIItemBaseSlot that shows an item either from a server ItemMsg with its
 * amount label visible or from a bare id with the amount hidden; Init, Deinit and ClickHandler
 * only call the base.
 */
using protocol;
using UnityEngine;

public class HuntDetectItemSolt : KKUIItemBaseSlot {
    public HuntDetectItemSolt() {

    }
    public override void Init() {
        base.Init();
    }

    public override void Deinit() {
        base.Deinit();
    }

    /// <summary>
    /// 重写父的方法
    /// </summary>
    public override void ClickHandler() {
        base.ClickHandler();
        if (m_itemData != null) {
        }
    }

    public void ItemCreateByMsg(ItemMsg item) {
        Create(item);
        HideAmountLabel(false);
    }

    public void ItemCreateById(int id) {
        Create(id);
        HideAmountLabel(true);
    }
}
