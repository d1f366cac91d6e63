/*
 * A price option button that Init fills from a FlickerItemData, showing its NeedMoney followed by
 * a localized currency label; a static field tracks the one selected button across all instances.
 */
using UnityEngine;

public class KKFlickerTypeBtn : TypeBaseBtn
{
    public UILabel LbValue;
    public GameObject SpSelect;
    public FlickerItemData Data
    {
        get { return m_data; }
        set { m_data = value; }
    }
    public void Init(FlickerItemData mFlickerItemData)
    {
        if (mFlickerItemData == null)
        {
            return;
        }
        Data = mFlickerItemData;
        if (LbValue != null)
        {
            LbValue.text = mFlickerItemData.NeedMoney + Localization.Get("TXT_RMB_NAME");
        }
    }

    static private KKFlickerTypeBtn m_curTypeBtn;

    private FlickerItemData m_data; 
    public override void ClickObj(GameObject go)
    {
        // Clicking the button that is already selected does nothing; otherwise the old marker is
        // hidden, this one is shown and the selection is broadcast.
        if (m_curTypeBtn != null &&m_curTypeBtn == this)
        {
            return;
        }
        if (m_curTypeBtn != null)
        {
            m_curTypeBtn.SpSelect.SetActive(false);
        }
        m_curTypeBtn = this;
        m_curTypeBtn.SpSelect.SetActive(true);
        Messenger.Broadcast<KKFlickerTypeBtn>(KKMacro.CST_FLICTER_SELECT_ITEM, this);
    }
}
