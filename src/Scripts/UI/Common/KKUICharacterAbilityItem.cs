/*
 * Shows one attribute row with its name, its preformatted value text and a star that marks a main
 * attribute; ActiveStar toggles the star later without touching the labels.
 */
using UnityEngine;

public class KKUICharacterAbilityItem : MonoBehaviour {
	public UILabel 				m_attrNameLabel;
	public UILabel 				m_valueLabel;
	public GameObject			m_starGo;

	public void Show(string attrName, string value, bool isMainAttr) {
		m_attrNameLabel.text 	= attrName;
		m_valueLabel.text 		= value;
		KKUtils.ActiveGameObject(m_starGo, isMainAttr);
	}

	public void ActiveStar(bool isActive) {
		KKUtils.ActiveGameObject(m_starGo, isActive);
	}
}
