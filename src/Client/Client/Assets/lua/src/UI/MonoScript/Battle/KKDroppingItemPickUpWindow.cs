/*
 * Shows a picked-up drop as a UI slot near where it happened on screen and hands that slot to an
 * animation. Gold always flies to a fixed gold position, other items fly to the chest position
 * only when asked to, and the rest disappear after half a second. Awake and OnDestroy keep one
 * instance in m_self, and Create loads the window prefab when none exists.
 */
using UnityEngine;
using protocol;

/// <summary>
/// 战斗中掉落物的ui显示
/// </summary>
public class KKDroppingItemPickUpWindow : MonoBehaviour
{
    private static KKDroppingItemPickUpWindow m_self;
    public Transform m_itemRootTrans;

    Vector3 m_goldPos = new Vector3(-480f, 264f, 0f);
    Vector3 m_chestPos = new Vector3(-573f, 264f, 0f);
    //---------------------------------------------------------------------
    void Awake()
    {
        m_self = this;
    }
    //---------------------------------------------------------------------
    void OnDestroy()
    {
        m_self = null;
    }
    //---------------------------------------------------------------------
    private void _Show(ItemMsg itemInfo, Vector3 screenPos,bool needFlying)
    {
        gameObject.SetActive(true);
        // Converts screen pixels to a 1280-wide UI space centred on zero. For example, with
        // Screen.width 1920, x 960 gives 960 * 0.667 - 640 = 0. Y is also scaled by
        // KKUtils.GetScreenAspect, and the slot is placed 100 units above the point.
        float aspectratio =1280.0f/Screen.width;
        float posX = screenPos.x * aspectratio - 640f;
        float posY = (screenPos.y * aspectratio - 360f) * KKUtils.GetScreenAspect();
        KKUIItemReviewSlot item = KKUIItemReviewSlot.Create(m_itemRootTrans, new Vector3(posX, posY + 100f, 0f), false);
        item.Create(itemInfo.itemId);
        if (itemInfo.itemId == 100000001)
        {
            KKDroppingItemPickUpAnim.Create(item.gameObject, itemInfo, m_goldPos);
        }
        else if(needFlying)
        {
            KKDroppingItemPickUpAnim.Create(item.gameObject, itemInfo, m_chestPos);
        }
        else
        {
            KKGOKillSelf.Create(item.gameObject, 0.5f);
        }
        
    }
    //---------------------------------------------------------------------
    //是否需要飞往背包
    public static void Create(ItemMsg itemInfo, Vector3 screenPos,bool needFlying)
    {
        if (m_self == null)
        {
            // Relies on the instantiated prefab's Awake setting m_self, since the line after this
            // block dereferences it.
            GameObject go = (GameObject)Instantiate(Resources.Load("CommonWindows/DroppingItemPickUp_UI Root"));
            go.transform.position = new Vector3(225f, 225f, 225f);
        }
        m_self._Show(itemInfo, screenPos,needFlying);
    }
    //---------------------------------------------------------------------
}
