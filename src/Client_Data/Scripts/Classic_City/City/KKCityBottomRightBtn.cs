/*
 * Button component with a type enum, where E_MAX equals the count of real types, plus its label
 * and icon.
 */
using UnityEngine;


public class KKCityBottomRightBtn : MonoBehaviour
{
	public enum BtnType
	{
		E_BACK = 0,
		E_UPGRADE,
		E_FUNC,
		E_MAX
	}

	public UILabel m_btnLabel;
	public UISprite m_iconSprite;
}
