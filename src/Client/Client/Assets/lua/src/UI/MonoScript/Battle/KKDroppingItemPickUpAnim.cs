/*
 * Plays the pickup animation for a dropped item shown in the UI. The item pops up in scale and
 * settles, then after a short wait flies to a target point and shrinks; on arrival it is destroyed
 * and a battle reward message is broadcast. Create adds this component to the item and calls
 * AddAnim, which stores the item data and target that DoFlying and MoveToTargetFinished read
 * later.
 */
using UnityEngine;
using System.Collections;
using protocol;

/// <summary>
/// 拾取掉落物时的动画
/// </summary>
public class KKDroppingItemPickUpAnim : MonoBehaviour
{
    Vector3 m_targetPos;
    ItemMsg m_itemInfo;
    //---------------------------------------------------------------------
    public void AddAnim(GameObject item, ItemMsg itemInfo, Vector3 targetPos)
    {
        m_itemInfo = itemInfo;
        m_targetPos = targetPos;
        TweenScale tweener;
        // Scale timeline on unscaled time: from 0 to 0.3 s it grows from 0.3 to 1.2, from 0.3 to
        // 0.45 s it settles to 1, and from 0.9 to 1.4 s it shrinks to 0.2. The later two tweens
        // are added as separate components, so each keeps its own delay.
        tweener = TweenScale.Begin(item, 0.3f, new Vector3(0.3f, 0.3f, 1f), new Vector3(1.2f, 1.2f, 1f), UITweener.Method.EaseInOut);
        tweener.ignoreTimeScale = true;

        tweener = item.AddComponent<TweenScale>();
        tweener.from = new Vector3(1.2f, 1.2f, 1f);
        tweener.to= Vector3.one;
        tweener.delay = 0.3f;
        tweener.duration = 0.15f;
        tweener.ignoreTimeScale = true;

        tweener = item.AddComponent<TweenScale>();
        tweener.from = Vector3.one;
        tweener.to= new Vector3(0.2f, 0.2f, 1f);
        tweener.delay = 0.9f;
        tweener.duration = 0.5f;
        tweener.ignoreTimeScale = true;
        StartCoroutine("DoFlying");
    }
    //---------------------------------------------------------------------
    private IEnumerator DoFlying()
    {
        // The flight starts at 0.6 s, after the pop and settle and before the final shrink begins
        // at 0.9 s.
        yield return new WaitForSeconds(0.6f);
        KKMoveTowards.Create(gameObject, 1500f, 200f, m_targetPos,MoveToTargetFinished,true);
    }
    //---------------------------------------------------------------------
    void MoveToTargetFinished(GameObject go)
    {
        Destroy(go);
        // Item id 100000001 is reported as E_GOLD and any other id as E_ITEM, each with the item's
        // count.
        if (m_itemInfo.itemId == 100000001)//金币
        {
            Messenger.Broadcast<KKBattleDroppingItem.DroppingType, int>(KKMacro.CST_BATTLE_REWARD_ITEM, KKBattleDroppingItem.DroppingType.E_GOLD, m_itemInfo.itemCount);
        }
        else
        {
            Messenger.Broadcast<KKBattleDroppingItem.DroppingType, int>(KKMacro.CST_BATTLE_REWARD_ITEM, KKBattleDroppingItem.DroppingType.E_ITEM, m_itemInfo.itemCount);
        }
       
    }
    //---------------------------------------------------------------------
    public static void Create(GameObject item, ItemMsg itemInfo, Vector3 targetPos)
    {
        KKDroppingItemPickUpAnim script = item.AddComponent<KKDroppingItemPickUpAnim>();
        script.AddAnim(item,itemInfo, targetPos);
    }
    //---------------------------------------------------------------------
}
