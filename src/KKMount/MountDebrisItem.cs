/*
 * Shows one mount debris slot: an item icon created from an item id, and a "current/needed" count
 * label.
 */
using protocol;
using LocalDataProto;
using UnityEngine;

/// <summary>
/// Mount debris item.坐骑碎片项显示
/// </summary>
public class MountDebrisItem : MonoBehaviour
{
	public HuntDetectItemSolt Item;

    public UILabel LbNum;

	private KKLocalItemInfo m_data;

    private int m_curNum;
    private int m_needNum;
    
    public void SetNumOfCur(int curNum, int needNum)
    {
        m_curNum = curNum;
        m_needNum = needNum;
        if (LbNum != null)
        {
            // For example, 3 and 4 produce "3/4".
            LbNum.text = curNum + "/" + needNum;
        }
    }

	public void Init(int id)
	{
	    // An id of zero or less leaves the slot unchanged.
	    if (id <= 0)
	    {
	        return;
	    }
        m_data = KKItemDataMgr.SharedInstance().GetLocalItemInfo(id);
		Item.ItemCreateById(id);
	}
}
