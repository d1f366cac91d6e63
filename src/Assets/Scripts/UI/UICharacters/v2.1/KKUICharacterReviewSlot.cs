/*
 * Builds character slot objects for review display from one prefab, with long-press turned off,
 * either filled from a card or left empty.
 */
using UnityEngine;

public class KKUICharacterReviewSlot : KKUICharacterBaseSlot
{
    public override void Init()
    {
        base.Init();
        SetLongPressable(false);
    }

    /// <summary>
    /// Leaves parenting and position to the caller; Vector2.one becomes a Vector3 scale of (1, 1,
    /// 0).
    /// </summary>
    public static GameObject CreateByCardInfo(protocol.Card cardInfo, bool hideName)
    {
        GameObject _object = Instantiate(Resources.Load("Characters/UICharacterReviewSlot")) as GameObject;
        _object.transform.localScale = Vector2.one;
        KKUICharacterReviewSlot _slot = _object.GetComponent<KKUICharacterReviewSlot>();
        _slot.Create(cardInfo);
        _slot.HideNameLabel(hideName);

        return _object;
    }

    public static GameObject CreateByCardInfo(protocol.Card cardInfo, bool hideName, Transform parent)
    {
        GameObject _object = Instantiate(Resources.Load("Characters/UICharacterReviewSlot")) as GameObject;
        // Parent is set before the local position and scale, so both are relative to the new
        // parent.
        _object.transform.parent = parent;
        _object.transform.localPosition = Vector3.zero;
        _object.transform.localScale = Vector2.one;
        KKUICharacterReviewSlot _slot = _object.GetComponent<KKUICharacterReviewSlot>();
        _slot.Create(cardInfo);
        _slot.HideNameLabel(hideName);

        return _object;
    }

    /// <summary>
    /// 创建一个空的Slot
    /// </summary>
    /// <returns></returns>
    public static GameObject CreateEmpty()
    {
        // Create is never called, so the slot carries no card data and keeps the prefab's default
        // name label.
        GameObject _object = Instantiate(Resources.Load("Characters/UICharacterReviewSlot")) as GameObject;
        _object.transform.localScale = Vector2.one;

        return _object;
    }
}
