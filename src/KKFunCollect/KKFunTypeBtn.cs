/*
 * Implements a tab button of the function-collect window. The static m_curTypeBtn is shared by all
 * instances and records the selected tab. The static FirstOpenType picks which button selects
 * itself during Init. A click on any type other than character, mount or badge re-ticks the
 * current tab and shows a not-open popup. Any other click makes the button current and broadcasts
 * its type.
 */
using UnityEngine;
using LocalDataProto;
public class KKFunTypeBtn : TypeBaseBtn
{
    private static KKFunTypeBtn m_curTypeBtn;

    private FunCollectTypeBtns m_type;
    public FunCollectTypeBtns Type
    {
        get
        {
            return m_type;
        }
        set
        {
            m_type = value;
        }
    }

    /// <summary>
    /// Character is the default first tab unless a creator overrides it.
    /// </summary>
    static FunCollectTypeBtns m_firstOpenType = FunCollectTypeBtns.FUNCOLLECT_TYPE_CHARACTER;
    public static FunCollectTypeBtns FirstOpenType
    {
        get
        {
            return m_firstOpenType;
        }
        set
        {
            m_firstOpenType = value;
        }
    }

    public void Init(FunCollectTypeBtns type)
    {
        this.Type = type;
        this.uiLable.text = Localization.Get(Type.ToString());

        //首次开启选中项
        if (type == FirstOpenType)
        {
            this.m_toggle.value = true;
            ClickObj(null);
        }
    }

    public override void ClickObj(GameObject go)
    {
        // Clicking the tab that is already current does nothing, so no duplicate broadcast is
        // sent.
        if ((m_curTypeBtn != null) && (m_curTypeBtn == this))
        {
            return;
        }
        if (m_type != FunCollectTypeBtns.FUNCOLLECT_TYPE_CHARACTER && m_type != FunCollectTypeBtns.FUNCOLLECT_TYPE_MOUNT && m_type != FunCollectTypeBtns.FUNCOLLECT_TYPE_BADGE)
        {
            // Putting the toggle back on the previous tab keeps the visible selection on the panel
            // that is still shown.
            m_curTypeBtn.m_toggle.value = true;
            KKPopupWindow.ShowPopupWindow(Localization.Get("FUNCOLLECT_MOUNT_STATE_UNOPEN"));
            return;
        }
        m_curTypeBtn = this;
        Messenger.Broadcast<FunCollectTypeBtns>(KKMacro.CST_FUNCTION_COLLECT_TYPE, m_type);
    }
}
