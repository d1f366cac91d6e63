/*
 * Fades out and removes one resource tip: one second after starting it enables the TweenAlpha on
 * its first child sprite and label, and 0.3 seconds later destroys itself and leaves
 * KKComeResourceWindow's m_tipsList.
 */
using UnityEngine;
using System.Collections;

public class KKComeReourceItem : MonoBehaviour
{

    float times = 0;
	/// <summary>
	/// Slot whose game object KKComeResourceWindow fills with the resource icon.
	/// </summary>
	public KKUIItemBaseSlot m_equipmentSlot;
    // Use this for initialization
    void Start()
    {
        StartCoroutine("ComeUpTips");
    }

    IEnumerator ComeUpTips()
    {
        while (true)
        {
            yield return new WaitForSeconds(1.0f);
            // Stopping this coroutine by name means the fade and removal are scheduled once.
            StopCoroutine("ComeUpTips");
            gameObject.GetComponentInChildren<UISprite>().GetComponent<TweenAlpha>().enabled = true;
            gameObject.GetComponentInChildren<UILabel>().GetComponent<TweenAlpha>().enabled = true;
            Invoke("DeleteGameObject", 0.3f);
            yield return null;
        }
    }

    void DeleteGameObject()
    {
        Destroy(gameObject);
        KKComeResourceWindow.GetInstance().m_tipsList.Remove(gameObject);
    }
}
