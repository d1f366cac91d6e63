/*
 * Hides the target whenever this component is enabled, then shows it after delay seconds unless
 * disabled first.
 */
using UnityEngine;

public class ActiveAfterTime : MonoBehaviour
{
    public GameObject m_whichOne;
    public float delay;


    void OnEnable()
    {
        m_whichOne.SetActive(false);
        Invoke("Active", delay);
    }

    void OnDisable()
    {
        CancelInvoke("Active");
        m_whichOne.SetActive(false);
    }

    void Active()
    {
        m_whichOne.SetActive(true);
    }
}
