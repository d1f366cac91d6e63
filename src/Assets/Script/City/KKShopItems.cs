/*
 * Holds one shop entry's name, icon, price and count. A click writes its item id into the open
 * risker shop window as the item to buy and records this GameObject as the current selection in a
 * static field, which is cleared when any entry is destroyed.
 */
using UnityEngine;

public class KKShopItems : MonoBehaviour
{
    public string m_itemName;
    public string m_itemIcon;
    public int m_itemId;
    public int m_itemGold;
    public int m_discountItemGold;
    public int m_itemNum;

    public GameObject m_sellNull;
    public GameObject m_shopItem;

    public static GameObject m_staCurrSelectedItem;
    public UIAtlas m_atlas;
    // Use this for initialization
    void Start()
    {

    }

    void OnDestroy()
    {
        m_staCurrSelectedItem = null;
    }
    void OnClick()
    {
        // Finds the window by its instantiated clone name, so this needs a window with exactly
        // that name in the scene.
        KKRiskerShopWindow m_uiRiskerShopWindow = GameObject.Find("RiskerShopWindow(Clone)").GetComponent<KKRiskerShopWindow>();
        m_uiRiskerShopWindow.m_buyItemId = m_itemId;
        m_staCurrSelectedItem = this.gameObject;
    }
}
