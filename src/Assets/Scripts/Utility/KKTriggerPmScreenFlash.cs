/*
 * Plays a timed full-screen flash and then reports back through a callback. Create instantiates
 * the prefab and calls Show, which stores the callback and activates the object; activation
 * triggers OnEnable, which restarts the animation coroutine. Because the animation starts from
 * OnEnable, Show on an object that is already active does not replay it. Hide deactivates the
 * object and cancels the pending FinishedProc, so the callback is not run.
 */
using UnityEngine;
using System.Collections;

public class KKTriggerPmScreenFlash : MonoBehaviour {
	
	public GameObject m_whiteBg;
	public GameObject m_blackBg;
	
	private Callback m_callBack;
	
	void Awake() {
		DontDestroyOnLoad (gameObject);
	}
	
	private void OnEnable() {
		StopCoroutine("DoFlashAnim");
		StartCoroutine("DoFlashAnim");
	}
	
	/// <summary>
	/// Timeline: one frame after enabling, white shows; 0.25 s later black shows; 0.75 s after
	/// white, FinishedProc clears both. Invoke and WaitForSeconds both use scaled time.
	/// </summary>
	private IEnumerator DoFlashAnim() {
		yield return null;
		m_whiteBg.SetActive(true);
		// Drops any FinishedProc still pending from an earlier run so that only this run's call
		// fires.
		CancelInvoke("FinishedProc");
		Invoke ("FinishedProc", 0.75f);
		yield return new WaitForSeconds(0.25f);
		m_blackBg.SetActive(true);
	}

	private void FinishedProc() {
		m_whiteBg.SetActive(false);
		m_blackBg.SetActive(false);
		if (m_callBack != null) {
			m_callBack();
		}
	}
	
	public void Show(Callback callBack) {
		m_callBack = callBack;
		this.gameObject.SetActive(true);
	}
	
	public void Hide() {
		CancelInvoke ("FinishedProc");
		this.gameObject.SetActive(false);
	}
	
	public static KKTriggerPmScreenFlash Create(Callback callBack) {
		var go = Instantiate(Resources.Load ("CommonWindows/TriggerPmScreenFlash_UI Root")) as GameObject;
		go.transform.position = new Vector3(333f, 444f, 555f);
		var comp = go.GetComponent<KKTriggerPmScreenFlash>();
		
		comp.Show(callBack);
		return comp;
	}
	
}
