/*
 * Level-up popup. Create instantiates the prefab, places it and calls Show, which raises the
 * shared upgrade flag, toggles the unlock sections and fills the old and new level and AP labels.
 * The old values are derived on the assumption that the player has just gained exactly one level.
 * Clicking the background collider clears the flag, resumes a pending task dialog and destroys the
 * popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class KKUserAccountUpgradeWindow : MonoBehaviour {
	public UILabel 			m_titleLabel;

	public GameObject 		m_bgCollider;

	public UILabel 			m_oldMaxApLabel;
	public UILabel 			m_newMaxApLabel;
	public UILabel 			m_oldCharacterLvLabel;
	public UILabel 			m_newCharacterLvLabel;
	public UILabel 			m_oldCurrApLabel;
	public UILabel 			m_newCurrApLabel;
	public GameObject 		m_panelRoot;
	public UILabel 			m_currPlayerLvLabel;
	// 是否包含解锁状态
	public GameObject 		m_haveFunctionState;
	public GameObject 		m_NoneFunctionState;
	public GameObject 		m_haveUnLockState;
	public GameObject 		m_NoneUnlockState;

	public UILabel 			m_nextUnLockLabel;
	public GameObject 		m_currUnlockIcon;
	public GameObject 		m_nextUnlockIcon;
	public UIGrid 			m_currGird;
	public UIGrid 			m_nextGrid;

	private int m_playerLv;

	void Awake () {
		UIEventListener.Get(m_bgCollider).onClick = HideWindow;
		// Scales the panel up from 20 percent to its own size over one second as an opening
		// effect.
		iTween.ScaleFrom (m_panelRoot, new Vector3 (0.2f, 0.2f, 0.2f), 1);
	}

	void OnDestroy () {

	}

	void HideWindow(GameObject go) {
		KKAccountUpgradeData.GetInstance().IsUpgradePanelActive = false;
		// The task dialog continues only after the popup is closed, and only when KKSceneDataMgr
		// marks it as pending.
		if (KKSceneDataMgr.afterTaskDialog)
        {
			TorvoNia.Singleton<KKTaskController>.GetInstance().AfterTaskDialog();
		}
		Destroy (this.gameObject);
	}

	public void Show() {
		KKAccountUpgradeData.GetInstance().IsUpgradePanelActive = true;

		SetState ();

		int currPlayerLv = KKPlayer.sharedInstance ().GetLv ();
		m_currPlayerLvLabel.text = currPlayerLv.ToString();

		m_titleLabel.text = string.Format (Localization.Get ("USER_ACCOUNT_UPGRADE_TITLE"), KKPlayer.sharedInstance().GetLv());

		// The previous level is the current level minus one; at level 5 the labels read 4 and a
		// green 5.
		m_oldCharacterLvLabel.text = (currPlayerLv - 1).ToString();
		m_newCharacterLvLabel.text = string.Format ("[00ff00]{0}[-]", KKPlayer.sharedInstance().GetLv());

		m_oldMaxApLabel.text = KKUserDataMgr.SharedInstance().GetCurrLvMaxAp(currPlayerLv - 1).ToString();
		m_newMaxApLabel.text = string.Format("{0}", KKUserDataMgr.SharedInstance().GetCurrLvMaxAp(currPlayerLv));

		// 旧当前ap
		// 当前ap - (新maxAp - 旧maxAp) = 当前ap - 增加maxAp
		m_oldCurrApLabel.text = (KKPlayer.sharedInstance().GetAp() - KKUserDataMgr.SharedInstance().GetAddingApPerLv(currPlayerLv)).ToString();
		m_newCurrApLabel.text = string.Format ("[00ff00]{0}[-]", KKPlayer.sharedInstance().GetAp());

		// The unlock hint uses the opening level of the first listed function. With a null or
		// empty list, the label keeps its prefab text.
		List<int> list = KKFunctionOpenDataMgr.GetInstance().GetNextLvFunctionOpenTypeList (currPlayerLv);
		if (null != list && list.Count > 0) {
			m_nextUnLockLabel.text = string.Format (Localization.Get ("UNLOCK_NEXT"), KKFunctionOpenDataMgr.GetInstance().GetOpenFunctionLv(list[0]));
		}
	}

	public static GameObject Create()
	{
		GameObject go = Instantiate(Resources.Load("CommonWindows/TeamUpgrade_UI Root")) as GameObject;
		go.transform.position = new Vector3(-120, 120, 120);

		KKUserAccountUpgradeWindow para = go.GetComponent<KKUserAccountUpgradeWindow>();
		para.Show();

		return go;
	}

	/// <summary>
	/// A null next-level list selects the no-function state. Otherwise IsHaveFunctionState decides
	/// whether icons for the functions opened at this level are added before the next-level icons.
	/// </summary>
	void SetState() {
		int currLv = KKPlayer.sharedInstance().GetLv();

		if (null == KKFunctionOpenDataMgr.GetInstance ().GetNextLvFunctionOpenTypeList (currLv)) {
			m_haveFunctionState.SetActive (false);
			m_NoneFunctionState.SetActive (true);
		} else {
			m_haveFunctionState.SetActive (true);
			m_NoneFunctionState.SetActive (false);

			if (!KKFunctionOpenDataMgr.GetInstance().IsHaveFunctionState(currLv)) {
				m_haveUnLockState.SetActive (false);
				m_NoneUnlockState.SetActive (true);
				SetNextUnLock ();
			} else {
				m_haveUnLockState.SetActive (true);
				m_NoneUnlockState.SetActive (false);
				SetCurrUnLock ();
				SetNextUnLock ();
			}
		}
	}

	void SetNextUnLock () {
		m_playerLv = KKPlayer.sharedInstance ().GetLv ();
		List<int> openTypes = KKFunctionOpenDataMgr.GetInstance ().GetNextLvFunctionOpenTypeList(m_playerLv);
	
		// One icon per function type is cloned from the template. The sprite name is the type
		// number as text, so each type needs a sprite with that name.
		for (int i = 0; i < openTypes.Count; i++) {
			GameObject obj = (GameObject)(GameObject.Instantiate(m_nextUnlockIcon));
			obj.transform.parent = m_nextGrid.transform;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;
			obj.SetActive (true);
			obj.GetComponent<UISprite> ().spriteName = openTypes[i].ToString();
			obj.GetComponent<UISprite> ().MakePixelPerfect ();
		}

		// repositionNow makes the UIGrid lay out the new children on its next update.
		m_nextGrid.repositionNow = true;
	}

	void SetCurrUnLock () {
		m_playerLv = KKPlayer.sharedInstance().GetLv();
		List<int> openTypes = KKFunctionOpenDataMgr.GetInstance().GetFunctionOpenTypeList(m_playerLv);
	
		for (int i = 0; i < openTypes.Count; i++) {
			GameObject obj = (GameObject)(GameObject.Instantiate(m_currUnlockIcon));
			obj.transform.parent = m_currGird.transform;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;
			obj.SetActive (true);
			obj.GetComponent<UISprite> ().spriteName = openTypes[i].ToString();
			obj.GetComponent<UISprite> ().MakePixelPerfect ();
		}

		m_currGird.repositionNow = true;
	}
}
