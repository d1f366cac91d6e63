/*
 * Shortcut entry for one level: Show loads the level and uses its chapter's battle map name as the
 * icon, and a click opens that level's description window as a normal instance.
 */
using UnityEngine;

public class KKStageShortcutItem : MonoBehaviour
{	
	public UISprite m_iconSprite;
	public UILabel m_nameLabel;
	LocalDataProto.KKLocalLevelInfo m_levelInfo;
	void Start ()
	{
	
	}

	public void Show (int levelId)
	{
		m_levelInfo = KKInstanceDataMgr.SharedInstance().GetLocalLevelInfo(levelId);
		m_iconSprite.spriteName = KKInstanceDataMgr.SharedInstance().GetChapterInfo(m_levelInfo.m_chapterId).m_battleMap;
		m_nameLabel.text = m_levelInfo.m_name;
	}
	
	void OnClick ()
	{
		KKInstanceDescWindow.Create(m_levelInfo.m_id, KKInstanceType.E_TYPE_NORMAL);
	}
}
