/*
 * Base for type buttons: routes clicks to virtual ClickObj and caches the toggle and child label
 * for subclasses.
 */
using UnityEngine;

public class TypeBaseBtn : MonoBehaviour {
	protected UIToggle m_toggle;

	protected UILabel uiLable;

	void Awake()
	{
		UIEventListener.Get(this.gameObject).onClick = ClickObj;
		m_toggle = GetComponent<UIToggle>();
		uiLable = GetComponentInChildren<UILabel> ();
	}

	public virtual void ClickObj(GameObject go)
	{

	}
}
