/*
 * Pop-in effect that runs each time the object is enabled. The scale starts at 0.2, grows at
 * m_zoomInSpeed per real second until it reaches 1.2, then shrinks at m_zoomOutSpeed until it
 * settles at 1.
 */
using UnityEngine;
using System.Collections;

public class KKTweenScaleInOut : MonoBehaviour {

	private float elapsedTime;
	
	public float m_zoomInSpeed = 8.0f;
	public float m_zoomOutSpeed = 1.0f;

	void OnEnable () {
		StartCoroutine("DoZoomInOut");
	}
	
	private IEnumerator DoZoomInOut() {
		float elapsedTime = 0f;
		transform.localScale = new Vector3 (0.2f, 0.2f, 1f);
		float lastRealTime = 0f;
		float deltaTime = 0f;
		// Real time is used, so the effect still plays when timeScale is 0. With the default
		// speeds, growing from 0.2 to 1.2 takes about 0.125 s and shrinking back to 1 takes about
		// 0.2 s.
		while (true) {
			lastRealTime = Time.realtimeSinceStartup;
			yield return null;
			deltaTime = Time.realtimeSinceStartup - lastRealTime;
			transform.localScale += new Vector3 (deltaTime * m_zoomInSpeed, deltaTime * m_zoomInSpeed, 1f);
			if (transform.localScale.x >= 1.2f) {
				// Clamping resets all axes, including z, which the additions above change every
				// frame.
				transform.localScale = new Vector3 (1.2f, 1.2f, 1f);
				break;
			}
		}
		
		while (true) {
			lastRealTime = Time.realtimeSinceStartup;
			yield return null;
			deltaTime = Time.realtimeSinceStartup - lastRealTime;
			transform.localScale -= new Vector3 (deltaTime * m_zoomOutSpeed, deltaTime * m_zoomOutSpeed, 1f);		
			if (transform.localScale.x <= 1f) {
				transform.localScale = new Vector3 (1f, 1f, 1f);
				break;
			}
		}
	}

}
