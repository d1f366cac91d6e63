/*
 * Shows a skill's name, icon and level-dependent description in a popup that is moved under a
 * parent given by the caller. Awake caches the child widgets by path, so the prefab must keep
 * Root/DescLabel, Root/TitleSet/Label and Root/SkillIconSprite.
 */
using UnityEngine;

public class KKBattleSkillDescPanel : MonoBehaviour {
	private UIPanel m_uiPanel;
	private UILabel m_descLabel;
	private UILabel m_skillNameLabel ;
	private UISprite m_skillIconSprite;

	// Use this for initialization
	void Awake () {
		m_uiPanel	= this.GetComponent<UIPanel> ();
		m_descLabel = transform.Find ("Root/DescLabel").GetComponent<UILabel> ();
		m_skillNameLabel = transform.Find ("Root/TitleSet/Label").GetComponent<UILabel> ();
		m_skillIconSprite = transform.Find ("Root/SkillIconSprite").GetComponent<UISprite> ();
	}

	public void Show(LocalDataProto.KKLocalActiveSkillInfo skillInfo, int skillLv, Transform parent, string iconName, bool isCombineSkill)
	{
		this.gameObject.SetActive (true);
		// Reparents the popup and resets its local position and scale, so it sits at the parent's
		// origin at unit size; combine skills use a separate description builder.
		this.transform.parent = parent;
		this.transform.localPosition = Vector3.zero;
		this.transform.localScale = Vector3.one;

		if(isCombineSkill == true) {
			m_descLabel.text = KKSkillDataMgr.GetCombineSkillDesc( skillInfo, skillLv );
		} else {
			m_descLabel.text = KKSkillDataMgr.GetSkillDesc( skillInfo, skillLv );	
		}

		m_skillNameLabel.text = skillInfo.m_name;
		m_skillIconSprite.spriteName = iconName;
		m_skillIconSprite.MakePixelPerfect();
	}

	public void Hide()
	{
		this.gameObject.SetActive (false);
	}
}
