/*
 * Fills a row with an ability's value before and after a change and its gain shown with a plus
 * sign; Create leaves the name label untouched.
 */
using UnityEngine;
using LocalDataProto;

// 属性改变条目
public class KKUICharacterAbilityChangeItem : MonoBehaviour {
	public UILabel 	m_abilityNameLabel;
	public UILabel 	m_beforeLabel;
	public UILabel 	m_afterLabel;
	public UILabel 	m_addLabel;

	public void Create(int beforeValue, int afterValue, int addValue) {
		m_beforeLabel.text 	= beforeValue.ToString();
		m_afterLabel.text 	= afterValue.ToString();
		m_addLabel.text 	= "+" + addValue.ToString();
	}
}
