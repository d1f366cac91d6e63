/*
 * Builds the battle skill bar: Show clones the button prefab four times under the grid, gives each
 * button its slot index 0 to 3 through KKBattleSkillBtn.Show, and asks the grid to lay them out.
 * The reload button asks the current player entity to reload its skill data.
 */
using UnityEngine;

public class KKBattleSkillPanel : MonoBehaviour {
	public UIGrid 			m_gridCS;
	public GameObject		m_skillBtnPreb;
	public GameObject		m_reloadDataBtn;

	// Use this for initialization
	void Awake () {
		UIEventListener.Get( m_reloadDataBtn ).onClick = ReloadDataEvent;
	}

	public void Show() {
		int btnAmount = 4;
		
		UIScrollView scrollView = GetComponentInChildren<UIScrollView> ();
		scrollView.enabled = false;
		
		for (int index = 0; index < btnAmount; index++) {
			GameObject tempObj = GameObject.Instantiate (m_skillBtnPreb) as GameObject;
			tempObj.transform.parent = m_gridCS.transform;
			tempObj.transform.localPosition = Vector3.zero;
			tempObj.transform.localScale = Vector3.one;
			tempObj.SetActive(true);
			// The names are zero-padded, skillBtn00 to skillBtn03, one per slot.
			tempObj.name = string.Format("skillBtn{0:d2}", index);
			
			KKBattleSkillBtn cs = tempObj.GetComponent<KKBattleSkillBtn>();
			cs.Show(index);
			
			if (btnAmount > 4) {
				tempObj.GetComponent<UIDragScrollView>().enabled = true;
			}
		}
		
		m_gridCS.repositionNow = true;
	}	

	void ReloadDataEvent( GameObject go ) {
		KKBattleEntityManager.GetCurrPlayerEntity ().ReloadSkillData ();		
	}
}
