/*
 * Displays one mount entry in the mount list and manages its selection. Init finds the unlock
 * condition by the mount's condition id and shows that condition's item as the icon. It greys the
 * entry unless the player holds that item. It then counts the held forging materials, and a count
 * of four or more activates the entry. The static m_curMountItem holds the single selected entry
 * across all instances. A click moves the highlight and broadcasts the entry.
 */
using UnityEngine;
using protocol;
using LocalDataProto;

public class MountItem : MonoBehaviour
{
    public HuntDetectItemSolt Icon;

    public UISprite MountIconBg;
    public UISprite Bg;

    public UILabel LbName;

    public GameObject SelectObj;

    public UILabel LbCurNum;
    
    [HideInInspector]
    public static MountItem m_curMountItem;

    [HideInInspector]
    public bool isGray=true;

    private KKMountInfo m_KKMountInfo;
    public KKMountInfo KKMountInfo
    {
        get
        {
            return m_KKMountInfo;
        }
        set
        {
            m_KKMountInfo = value;
        }
    }
    

    private KKMountConditionInfo m_unlockInfo;
    public KKMountConditionInfo UnlockInfo
    {
        get
        {
            return m_unlockInfo;
        }
        set
        {
            m_unlockInfo = value;
        }
    }
        
    private int m_index;
    public int Index
    {
        get { return m_index; }
        set { m_index = value; }
    }

    private int m_curHaveDebris;
    public int CurHaveDebris
    {
        get { return m_curHaveDebris; }
        set { m_curHaveDebris = value; }
    }
    
    void Start()
	{
		UIEventListener.Get(this.gameObject).onClick = this.CurItemClick;
	}
    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="mountInfo"></param>
    /// <param name="index"></param>
	public void Init(LocalDataProto.KKMountInfo mountInfo,int index)
	{
		if (mountInfo == null)
		{
			return;
		}
        this.KKMountInfo = mountInfo;
		// Clearing the shared selection means the next click on any entry is treated as a new
		// selection and broadcasts.
		m_curMountItem = null;
		m_index = index;        
        
        this.LbName.text = mountInfo.m_mountName;
        //解锁条件数据
        UnlockInfo = KKPersonalityDataMgr.SharedInstance().Data.m_MountConditionList.Find(p => p.m_unlockConditionId==mountInfo.m_mountCondition);

		//解锁条件为获得所对应解锁物品Icon,设置icon
        if (UnlockInfo != null)
		{
            Icon.ItemCreateById(UnlockInfo.m_itemId);
            // Depth 4 keeps the icon sprite drawn above the entry's background sprites.
            Icon.GetIconSprite().depth = 4;
            if (Icon.GetIconSetCS().m_itemFlagSprite != null)
            {
                Icon.GetIconSetCS().m_itemFlagSprite.gameObject.SetActive(false);
            }
		}

		//检查是否解锁，设置激活、灰化状态
		ItemMsg item = UnlockInfo != null ? KKItemDataMgr.SharedInstance().GetPbItemInfo(UnlockInfo.m_itemId) : null;

        if (item == null)
        {
            SetItemGray();
        }
        else
        {
            ItemActive();
        }

        this.CurHaveDebris = IsHaveNum();
        //可激活，设置激活状态
        if (this.CurHaveDebris >= 4)
        {
            ItemActive();
            LbCurNum.gameObject.SetActive(true);
        }

        // For example, 2 held materials produce "(2/4)".
        LbCurNum.text = "(" + CurHaveDebris + "/4)";
        
        //设置icon
		MountIconBg.spriteName = m_KKMountInfo.m_mountIcon;
    }

    /// <summary>
    /// 判断当前拥有碎片数量
    /// </summary>
    int IsHaveNum()
    {
        // IsHaveNum counts the forging recipe entries of the unlock item that the player currently
        // holds. Each entry counts once, whatever its quantity; for example, 4 entries with 3 held
        // give 3. With no unlock info it returns 0.
        if (UnlockInfo == null)
        {
            return 0;
        }
        LocalDataProto.KKLocalEquipmentForging equipmentForging= KKItemDataMgr.SharedInstance().GetEquipmentForgingInfo(UnlockInfo.m_itemId);
        ItemMsg item;
        int m_num = 0;
        for (int i = 0; i < equipmentForging.m_matItemList.Count; i++)
        {
            item = KKItemDataMgr.SharedInstance().GetPbItemInfo(equipmentForging.m_matItemList[i].m_id);
            if (item==null)
            {
                continue;
            }
            m_num = m_num + 1;
        }
        return m_num;
    }

	void SetItemGray()
	{
		Icon.GrayIcon(true);
		MountIconBg.SetGray();
		Bg.SetGray();
		isGray = true;
        // A greyed entry shows its progress count.
        LbCurNum.gameObject.SetActive(true);
	}

	public void ItemActive()
	{
		Icon.GrayIcon(false);
		MountIconBg.ResetOriginAtlas();
		Bg.ResetOriginAtlas();
		isGray = false;
        // An active entry hides the count, unless Init shows it again for the four-or-more case.
        LbCurNum.gameObject.SetActive(false);
	}

    public void CurItemClick(GameObject go)
    {
        if ((m_curMountItem != null) && (m_curMountItem == this))
        {
            return;
        }

        // The old entry's highlight is turned off before this entry becomes current, so only one
        // highlight is visible.
        if (m_curMountItem != null)
        {
            if (m_curMountItem.SelectObj != null)
            {
                m_curMountItem.SelectObj.SetActive(false);
            }
        }

        m_curMountItem = this;
        if (m_curMountItem.SelectObj != null)
        {
            m_curMountItem.SelectObj.SetActive(true);
        }
        Messenger.Broadcast<MountItem>(KKMacro.CST_MOUNT_ITEM, this);
    }
}
