/*
 * A popup showing an image that is loaded from character_property.jpg in Start, where the popup
 * animation is also played on its NGUI camera. Clicking the background destroys it. Create only
 * instantiates the prefab, placed 5000 units up.
 */
using UnityEngine;

public class KKPropetyShowWindow : MonoBehaviour {

	public GameObject                    m_CloseBg;
	public UITexture            		 m_setTexture;

	// Use this for initialization
	void Start () {

		UIEventListener.Get(m_CloseBg).onClick   =   CloseListen;
        UICamera cameraNGUI = this.transform.GetComponentInChildren<UICamera>();
		KKUIPopupAnimation.Create(cameraNGUI.gameObject,null);
		m_setTexture.mainTexture =  KKFileUtils.CreateTextureFromFile("character_property.jpg");

	}


	public static void Create()
	{
	
		GameObject popup_window	=	(GameObject)GameObject.Instantiate(Resources.Load("Characters/CharacterPropetyWindow_UI Root"));
		popup_window.transform.localPosition	=	new Vector3(0,5000,0);
		popup_window.transform.localScale		=	Vector3.one;

	}

	void CloseListen(GameObject go){

		
		Destroy(gameObject);
		
	}
}
