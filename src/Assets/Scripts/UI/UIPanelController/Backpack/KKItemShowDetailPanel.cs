/*
 * Builds a detail panel for an item slot with up to three sections: the item's compound list, its
 * dropping areas and its equipable characters. Create instantiates the prefab under a parent and
 * calls Show. Show turns on a section only when its list is non-empty, fills that section's grid
 * with one instantiated entry per list element, and asks the grid to reposition. Closing destroys
 * the whole panel object along with its children.
 */
using UnityEngine;
using LocalDataProto;
using protocol;

public class KKItemShowDetailPanel : MonoBehaviour
{
    private const int CST_SYNTHESIS_BG_HEIGHT = 160;
    private const int CST_SYNTHESIS_BG_GAP = 130;
    private const int CST_EQUIP_CHARACTER_BG_HEIGHT = 180;//每行高度
    private const int CST_EQUIP_CHARACTER_BG_GAP = 130;
    private const int CST_GOT_WAY_BG_HEIGHT = 160;
    private const int CST_GOT_WAY_BG_GAP = 110;

    public GameObject m_canSynthesisPanel;
    public GameObject m_canEquipPanel;
    public GameObject m_gotWayPanel;
    public UIGrid m_synthesisGrid;
    public UIGrid m_equipGrid;
    public UIGrid m_gotWayGrid;
    public GameObject m_closeBtn;
    public GameObject m_bgCollider;

    private void Start()
    {
        UIEventListener.Get(m_closeBtn).onClick = ClosePanel;
        UIEventListener.Get(m_bgCollider).onClick = ClosePanel;
    }

    private void ClosePanel(GameObject go)
    {
        // Destroying rather than hiding discards the entries Show created, so each panel instance
        // is shown only once.
        GameObject.Destroy(gameObject);
    }

    /// <summary>
    /// 显示材料合成列表，掉落区域列表，可装备角色列表
    /// </summary>
    public void Show(KKUIItemBaseSlot slot)
    {
        int equipHeight = 0;
        KKLocalItemInfo item = slot.m_itemData.m_localItem;
        // A section stays in its prefab state when its list is empty.
        if (item.m_compoundItemList.Count > 0)
        {
            m_canSynthesisPanel.SetActive(true);
            m_canSynthesisPanel.transform.localPosition = new Vector3(0, -113, 0);
            for (int i = 0; i < item.m_compoundItemList.Count; i++)
            {
                GameObject go = Instantiate(Resources
                            .Load("Backpack/UIReviewSlot")) as GameObject;
                // Zero-padded names make sorting by name match index order; index 7 becomes
                // slot007.
                go.name = string.Format("slot{0:d3}", i);
                go.transform.parent = m_synthesisGrid.transform;
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
                KKUIItemReviewSlot slotCS = go.GetComponent<KKUIItemReviewSlot>();
                slotCS.Create(item.m_compoundItemList[i]);
            }
            // Setting repositionNow makes the grid lay out the new children on its next update.
            m_synthesisGrid.repositionNow = true;
        }
        if (item.m_droppingAreaList.Count > 0)
        {
            m_gotWayPanel.SetActive(true);
            // The drop section sits lower (-242 versus -25) when the compound section is active.
            if (m_canSynthesisPanel.activeSelf)
            {
                m_gotWayPanel.transform.localPosition = new Vector3(0, -242, 0);
            }
            else
            {
                m_gotWayPanel.transform.localPosition = new Vector3(0, -25, 0);
            }

            for (int i = 0; i < item.m_droppingAreaList.Count; i++)
            {
                GameObject go = Instantiate(Resources
                                        .Load("CommonWindows/LevelItem")) as GameObject;
                go.transform.parent = m_gotWayGrid.transform;
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                KKShowInfoItem infoCS = go.GetComponent<KKShowInfoItem>();
                infoCS.Create(item.m_droppingAreaList[i]);
            }
            m_gotWayGrid.repositionNow = true;
        }
        if (item.m_equipableCharacterList.Count > 0)
        {
            m_canEquipPanel.SetActive(true);
            // equipHeight stays 0 here, so this section is placed at the panel origin.
            m_canEquipPanel.transform.localPosition = new Vector3(0, -equipHeight, 0);
            for (int i = 0; i < item.m_equipableCharacterList.Count; i++)
            {
                GameObject go = Instantiate(Resources
                            .Load("Characters/UICharacterReviewSlot")) as GameObject;
                go.transform.parent = m_equipGrid.transform;
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                go.name = string.Format("slot{0:D2}", i);
                // Adding UIDragScrollView lets drags on a character entry scroll the enclosing
                // scroll view.
                go.AddComponent<UIDragScrollView>();
                KKUICharacterReviewSlot slotCS = go.GetComponent<KKUICharacterReviewSlot>();
                slotCS.m_slotIndex = i;
                slotCS.Create(item.m_equipableCharacterList[i]);
                slotCS.HideLvLabel(true);
            }
            m_equipGrid.repositionNow = true;
        }
    }

    public static void Create(Transform parent, KKUIItemBaseSlot slot, Vector3 localPos)
    {
        GameObject go = Instantiate(Resources
                                    .Load("Backpack/ShowDetailPanel")) as GameObject;
        go.transform.parent = parent;
        // localPos is applied after parenting, so it is relative to parent.
        go.transform.localPosition = localPos;
        go.transform.localScale = Vector3.one;
        KKItemShowDetailPanel panelCS = go.GetComponent<KKItemShowDetailPanel>();
        panelCS.Show(slot);
    }
}
