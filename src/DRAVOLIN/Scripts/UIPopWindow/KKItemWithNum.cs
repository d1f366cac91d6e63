/*
 * Shows one item slot with a count: Init skips ids of zero or below, caches the item's local info,
 * builds the slot by id and writes num, which defaults to 0.
 */
using LocalDataProto;
using UnityEngine;
/// <summary>
/// 物品带数量
/// </summary>
public class KKItemWithNum : MonoBehaviour
{
    public HuntDetectItemSolt Item;
    public UILabel LbNum;
    KKLocalItemInfo m_data;
    public void Init(int id,int num = 0)
    {
        if (id <= 0)
        {
            return;
        }
        m_data = KKItemDataMgr.SharedInstance().GetLocalItemInfo(id);
        Item.ItemCreateById(id);
        if (LbNum != null)
        {
            LbNum.text = num.ToString();
        }
    }
}
