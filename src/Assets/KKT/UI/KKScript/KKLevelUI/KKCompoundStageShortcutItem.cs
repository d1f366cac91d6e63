/*
 * Shows one level as a clickable list entry: Show caches the level's local info and sets the name
 * and icon, Start colors the background by index parity, and a click opens the description window
 * for an unlocked level or a locked popup otherwise. Show must run before any click.
 */
using UnityEngine;

public class KKCompoundStageShortcutItem : MonoBehaviour {

    public UISprite m_iconSprite;
    public UILabel m_nameLabel;
    public UISprite m_itemBg;

    public int m_indexNum;

	LocalDataProto.KKLocalLevelInfo m_levelInfo;

    void Start()
    {
        // Odd indices get red and even get blue, so rows alternate.
        if (m_indexNum % 2 != 0)
        {
            m_itemBg.spriteName = "setting_red_bg";
        }else if (m_indexNum % 2 == 0)
        {
            m_itemBg.spriteName = "setting_bule_bg";
        }
    }

    public void Show(int levelId)
    {
        m_levelInfo = KKInstanceDataMgr.SharedInstance().GetLocalLevelInfo(levelId);
        // The icon is the battle map of the level's chapter.
        m_iconSprite.spriteName = KKInstanceDataMgr.SharedInstance().GetChapterInfo(m_levelInfo.m_chapterId).m_battleMap;
        m_nameLabel.text = m_levelInfo.m_name;
    }

    void OnClick()
    {
        if (KKInstanceDataMgr.SharedInstance().IsLevelUnlock(m_levelInfo.m_id))
        {
            KKInstanceDescWindow.Create(m_levelInfo.m_id, KKInstanceType.E_TYPE_NORMAL);
        }
        else
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("LEVEL_IS_LOCK"));
        }
    }
}
