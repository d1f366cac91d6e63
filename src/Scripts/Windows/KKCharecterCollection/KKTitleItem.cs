/*
 * Drives one entry in a title list: its sprites are greyed out, then restored when active data is
 * present. A static field shared by all items tracks which one is selected. Clicking an item moves
 * the selection highlight from the previous item to this one. It then broadcasts the item's title,
 * active data and in-use flag, which a listening KKTitleDesc receives through Init.
 * UpdateTitleState sets the in-use marker and sends the same broadcast.
 */
using UnityEngine;
using protocol;
using LocalDataProto;

public class KKTitleItem : MonoBehaviour
{
    public UISprite Icon;
    public UISprite UseIcon;
    public UISprite Bg;
    public UISprite Line;
    public GameObject SelectObj;

    [HideInInspector]
    public static KKTitleItem m_curKKTitleItem = null;

    private KKTitleInfo m_data;
    private TitleInfo m_activeData;

    void Awake()
    {
        UIEventListener.Get(this.gameObject).onClick = CurItemClick;
    }

    public void Init(KKTitleInfo data , TitleInfo mTitleInfo)
    {
        // Stored before the null check, so the active data is replaced even when data is null.
        m_activeData = mTitleInfo;

        if (data == null)
        {
            return;
        }

        m_data = data;
        // Clearing the shared selection means the next click on any item, including one selected
        // before, is handled as a new selection.
        m_curKKTitleItem = null;
        SetItemGray();

        if (mTitleInfo != null)
        {
            SetItemActivate();
        }
        UseTheTitle(false);
    }

    public void UseTheTitle(bool isUse)
    {
        UseIcon.gameObject.SetActive(isUse);
    }

    public void UpdateTitleState(bool isUse)
    {
        UseTheTitle(isUse);
        // The flag is read back from the marker just set, so it equals isUse.
        Messenger.Broadcast<KKTitleInfo , TitleInfo, bool>(KKMacro.CST_CHARCTER_TITLE_ITEM, m_data, m_activeData, UseIcon.gameObject.activeSelf);
    }

    void SetItemGray()
    {
        if (this.Icon != null)
        {
            Icon.SetGray();
        }

        if (this.UseIcon != null)
        {
            UseIcon.SetGray();
        }

        if (this.Bg != null)
        {
            Bg.SetGray();
        }

        if (this.Line != null)
        {
            Line.SetGray();
        }
    }

    void SetItemActivate()
    {
        if (this.Icon != null)
        {
            Icon.ResetOriginAtlas();
        }

        if (this.UseIcon != null)
        {
            UseIcon.ResetOriginAtlas();
        }

        if (this.Bg != null)
        {
            Bg.ResetOriginAtlas();
        }

        if (this.Line != null)
        {
            Line.ResetOriginAtlas();
        }
    }
    
    public void CurItemClick(GameObject go)
    {
        // Clicking the already selected item does nothing and sends no broadcast.
        if (m_curKKTitleItem != null && m_curKKTitleItem == this)
        {
            return;
        }

        if (m_curKKTitleItem != null && m_curKKTitleItem.SelectObj != null)
        {
            m_curKKTitleItem.SelectObj.SetActive(false);
        }

        m_curKKTitleItem = this;

        if (m_curKKTitleItem.SelectObj != null)
        {
            m_curKKTitleItem.SelectObj.SetActive(true);
        }
        // The in-use flag sent to listeners is taken from whether the use marker is currently
        // shown.
        Messenger.Broadcast<KKTitleInfo, TitleInfo, bool>(KKMacro.CST_CHARCTER_TITLE_ITEM, m_data, m_activeData, UseIcon.gameObject.activeSelf);
    }
}
