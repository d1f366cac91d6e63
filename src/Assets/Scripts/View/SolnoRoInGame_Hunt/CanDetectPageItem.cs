/*
 * Fills one page of the detect list with one cloned, activated slot for each local item id, each
 * showing the item's icon at 50 by 50 with its amount label hidden, and then asks the grid to lay
 * them out.
 */
using UnityEngine;
using System.Collections.Generic;

public class CanDetectPageItem : MonoBehaviour {
	
    public HuntDetectItemSolt CanDetectPetModel;
    public UIGrid DetectHang;
    
    public void Init(List<int> ids) {
        for (int i = 0; i < ids.Count; i++) {
            GameObject item = NGUITools.AddChild(DetectHang.gameObject, CanDetectPetModel.gameObject);
            item.SetActive(true);
            HuntDetectItemSolt slotCS = item.GetComponent<HuntDetectItemSolt>();
            slotCS.ItemCreateById(ids[i]);
			slotCS.GetIconSetCS ().m_iconSprite.SetDimensions (50, 50);
        }
        DetectHang.repositionNow = true;
    }
}
