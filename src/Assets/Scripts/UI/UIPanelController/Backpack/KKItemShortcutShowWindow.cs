/*
 * Shows a small detail popup for an item id near a screen position, used for long-press previews.
 * One instance is created from a prefab on first use, kept across scene loads, and reached through
 * the static m_self. Create instantiates it if needed and then calls Show. Show fills the review
 * slot and labels from the item data, then places the panel so it stays inside a 1280-wide layout.
 * Close hides the window without destroying it.
 */
using KKNetworkProtocol;
using UnityEngine;
using protocol;


public class KKItemShortcutShowWindow : MonoBehaviour
{
    public Transform m_showPanelTrans;
    public Transform m_slotRootTrans;
    public UILabel m_itemNameLabel;
    public UILabel m_itemRqrLvLabel; //需要等级
    public UILabel m_keepAmountLabel;
    public UILabel m_itemPriceLabel;
    public UILabel m_itemDescLabel;
    public GameObject m_bgCollider;
    public GameObject m_amountSet;
    public GameObject m_priceSet;
    private KKUIItemReviewSlot m_slotCS;
    private static KKItemShortcutShowWindow m_self;

    /// <summary>
    /// Panel size in layout units; half the width is the horizontal margin used to keep the panel
    /// on screen, and the height is the upward shift used for touches in the lower part of the
    /// screen.
    /// </summary>
    private int m_windowWidth = 388;
    private int m_windowHeight = 244;

    private void Awake()
    {
        GameObject go = Instantiate(Resources
                                    .Load("Backpack/UIReviewSlot")) as GameObject;
        go.transform.parent = m_slotRootTrans;
        go.transform.localPosition = new Vector3(7, 0, 0);
        go.transform.localScale = Vector3.one;
        // Disabling the slot's collider keeps it from receiving touches.
        KKUtils.SetBoxColliderUsable(go.transform, false);
        m_slotCS = go.GetComponent<KKUIItemReviewSlot>();
        m_slotCS.Clear();
        // Keeping the object across scene loads lets the one instance in m_self be reused rather
        // than recreated.
        DontDestroyOnLoad(this.gameObject);
        m_self = this;

        UIEventListener.Get(m_bgCollider).onClick = HideWindow;
    }

    private void OnDestroy()
    {
        m_self = null;
    }

    private void HideWindow(GameObject go)
    {
        gameObject.SetActive(false);
    }

    public void Show(int id, Vector2 screenPos)
    {
        gameObject.SetActive(true);
        m_slotCS.Create(id);
        // The slot's own name label is cleared because the name is shown in m_itemNameLabel
        // instead.
        m_slotCS.m_nameLabel.text = string.Empty;
        m_itemNameLabel.text = KKItemDataMgr.GetItemNameByQuality
                                                        (m_slotCS.m_itemData.m_localItem);
        // Card pieces show the amount the character data reports for the icon name; every other
        // item shows the backpack amount for the id.
        if(m_slotCS.m_itemData.m_localItem.m_type == LocalDataProto.LocalEnumItemType.CardPiece)
        {
            m_keepAmountLabel.text = KKCharacterDataMgr.SharedInstance()
                             .GetPbCharacterAmount(m_slotCS.m_itemData.m_localItem.m_iconName).ToString();
        }
        else
        {
            m_keepAmountLabel.text = KKItemDataMgr.SharedInstance().
                                             GetBackpackItemAmount(id).ToString();
        }

        m_itemPriceLabel.text = m_slotCS.m_itemData.m_localItem.m_sellPrice.ToString();
        m_itemDescLabel.text = m_slotCS.m_itemData.m_localItem.m_desc;

        if (m_slotCS.m_itemData.m_localItem.m_requireLv == 0)
        {
            m_itemRqrLvLabel.text = string.Empty;
        }
        else
        {
            m_itemRqrLvLabel.text = string.Format(Localization.Get("REQUIRE_LV_1"),
                                              m_slotCS.m_itemData.m_localItem.m_requireLv);
        }
        // Currency items hide both the owned-amount row and the sell-price row.
        if (!KKItemDataMgr.SharedInstance().IsCurrency(id))
        {
            m_amountSet.SetActive(true);
            m_priceSet.SetActive(true);
        }
        else
        {
            m_amountSet.SetActive(false);
            m_priceSet.SetActive(false);
        }
        // Converts screen pixels to a 1280-wide layout with its origin at the centre: x maps to x
        // * scale - 640 and y maps to y * scale - 360.
        float scaleRadio = 1280f / (float)Screen.width;
        if (screenPos.y * scaleRadio > 400)
        {
            // Right-edge clamp: on a 1920-wide screen the scale is 0.667, so x 1800 becomes 1200,
            // which is above 1280 - 194; dis = 194 - 80 = 114 and the panel x is 1200 - 640 - 114
            // = 446, which puts its right edge at 640.
            if (screenPos.x * scaleRadio > 1280 - m_windowWidth * 0.5f)
            {//超出右边的范围
                float dis = m_windowWidth * 0.5f - (1280f - screenPos.x * scaleRadio);
                m_showPanelTrans.transform.localPosition = new Vector3(
                                screenPos.x * scaleRadio - 640 - dis,
                                screenPos.y * scaleRadio - 360, 0);
            }
            else if (screenPos.x * scaleRadio < m_windowWidth * 0.5f)
            {//超出左边的范围
                // Left-edge clamp mirrors the right: a scaled x of 50 gives dis = 194 - 50 = 144
                // and a panel x of 50 - 640 + 144 = -446, so the left edge sits at -640.
                float dis = m_windowWidth * 0.5f - screenPos.x * scaleRadio;
                m_showPanelTrans.transform.localPosition = new Vector3(
                                screenPos.x * scaleRadio - 640 + dis,
                                screenPos.y * scaleRadio - 360, 0);
            }
            else
            {
                m_showPanelTrans.transform.localPosition = new Vector3(
                                screenPos.x * scaleRadio - 640,
                                screenPos.y * scaleRadio - 360, 0);
            }
        }
        else
        {
            // Touches at or below scaled height 400 use the same horizontal clamping but raise the
            // panel by m_windowHeight.
            if (screenPos.x * scaleRadio > 1280 - m_windowWidth * 0.5f)
            {
                float dis = m_windowWidth * 0.5f - (1280f - screenPos.x * scaleRadio);
                m_showPanelTrans.transform.localPosition = new Vector3(
                                screenPos.x * scaleRadio - 640 - dis,
                                screenPos.y * scaleRadio - 360 + m_windowHeight, 0);
            }
            else if (screenPos.x * scaleRadio < m_windowWidth * 0.5f)
            {
                float dis = m_windowWidth * 0.5f - screenPos.x * scaleRadio;
                m_showPanelTrans.transform.localPosition = new Vector3(
                                screenPos.x * scaleRadio - 640 + dis,
                                screenPos.y * scaleRadio - 360 + m_windowHeight, 0);
            }
            else
            {
                m_showPanelTrans.transform.localPosition = new Vector3(
                                screenPos.x * scaleRadio - 640,
                                screenPos.y * scaleRadio - 360 + m_windowHeight, 0);
            }
        }
    }

    public static void Close()
    {
        // Does nothing when no window has been created.
        if (m_self != null)
        {
            m_self.HideWindow(null);
        }
    }

    public static void Create(int id, Vector2 screenPos)
    {
        // Show runs right after Instantiate, relying on Awake having already stored the new
        // instance in m_self.
        if (m_self == null)
        {
            GameObject go = Instantiate(Resources
                                    .Load("CommonWindows/ItemShortcutShowWindow")) as GameObject;
            go.transform.position = new Vector3(333, 333, 333);
        }
        m_self.Show(id, screenPos);
    }

    public static void Create(int id, Transform trans)
    {
        Create(id, KKUtils.GetScreenPos(trans));
    }
}
