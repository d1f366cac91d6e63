/*
 * Fades out and removes one floating tip: a second after starting it enables the TweenAlpha on its
 * first child sprite and label, and 0.3 seconds later destroys itself and leaves
 * KKComeUpTipsWindow's m_tipsList.
 */
using UnityEngine;
using System.Collections;

public class KKComeUpTipsItem: MonoBehaviour {

	float times = 0;
	// Use this for initialization
	void Start () {
		StartCoroutine ("ComeUpTips");
	}
	
	IEnumerator ComeUpTips()
	{
		while(true)
		{
			yield return new WaitForSeconds(1.0f);
			// Stopping this coroutine by name means the fade and removal are scheduled once and
			// the loop does not repeat.
			StopCoroutine("ComeUpTips");
			gameObject.GetComponentInChildren<UISprite>().GetComponent<TweenAlpha>().enabled = true;
			gameObject.GetComponentInChildren<UILabel>().GetComponent<TweenAlpha>().enabled = true;
			Invoke("DeleteGameObject",0.3f);
			yield return null;
		}
	}

	void DeleteGameObject()
	{
		Destroy(gameObject);
		// Destroy takes effect at the end of the frame, so gameObject is still the reference the
		// window's list holds when Remove runs.
		KKComeUpTipsWindow.GetInstance().m_tipsList.Remove(gameObject);
	}
}
