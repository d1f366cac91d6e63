/*
 * Plays a pop-in scale animation on its GameObject and then runs a callback. The object grows at 3
 * units per second from m_scaleFrom to m_scaleTo, then shrinks at 0.5 per second down to 1. Frame
 * time is measured with realtimeSinceStartup, so the animation runs even when Time.timeScale is 0.
 */
using UnityEngine;
using System.Collections;

public class KKUIPopupAnimation : MonoBehaviour {

	public Callback m_popupFinCB;
	private Vector3 m_scaleFrom = new Vector3(0.2f, 0.2f, 1f);
	private Vector3 m_scaleTo = new Vector3(1.05f, 1.05f, 1f);

	/// <summary>
	/// AddComponent runs Awake at once, so the coroutine starts with the default scales and SetInfo
	/// can still change them before the first frame step.
	/// </summary>
	private void Awake () {
		transform.localScale = m_scaleFrom;
		StartCoroutine("Popup");
	}

	public void SetInfo(Vector3 from, Vector3 to, Callback cb) { // 乘创建前还来得及设置
		m_scaleFrom = from;
		m_scaleTo = to;
		transform.localScale = m_scaleFrom;
		m_popupFinCB = cb;
	}

	private IEnumerator Popup() {
		float elapsedTime = 0f;
		float scaleSpeed1 = 3f;
		float scaleSpeed2 = 0.5f;
		transform.localScale = m_scaleFrom;
		float lastRealTime = 0f;
		float deltaTime = 0f;
		while (true) {
			lastRealTime = Time.realtimeSinceStartup;
			yield return null;
			deltaTime = Time.realtimeSinceStartup - lastRealTime;
			transform.localScale += new Vector3 (deltaTime * scaleSpeed1, deltaTime * scaleSpeed1, 1f);
			// Only x is tested. With the defaults, growing from 0.2 to 1.05 takes about 0.28 s,
			// and settling back to 1 takes about 0.1 s.
			if (transform.localScale.x >= m_scaleTo.x) {
				transform.localScale = m_scaleTo;
				break;
			}
		}

		while (true) {
			lastRealTime = Time.realtimeSinceStartup;
			yield return null;
			deltaTime = Time.realtimeSinceStartup - lastRealTime;
			transform.localScale -= new Vector3(deltaTime * scaleSpeed2, deltaTime * scaleSpeed2, 1f);
			if (transform.localScale.x < 1) {
				transform.localScale = new Vector3(1f, 1f, 1f);
				break;
			}
		}

		if (m_popupFinCB != null) {
			m_popupFinCB();
		}
	}

	public static KKUIPopupAnimation Create(GameObject go, Vector3 from, Vector3 to, Callback cb) {
		KKUIPopupAnimation comp = go.AddComponent<KKUIPopupAnimation>();
		comp.SetInfo(from, to, cb);
		return comp;
	}

	/// <summary>
	/// Keeps the default scales of 0.2 to 1.05 and sets only the finish callback.
	/// </summary>
	public static KKUIPopupAnimation Create(GameObject go, Callback cb) {
		KKUIPopupAnimation comp = go.AddComponent<KKUIPopupAnimation>();
		comp.m_popupFinCB = cb;
		return comp;
	}
}
