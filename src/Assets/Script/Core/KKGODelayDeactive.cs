/*
 * Hides a GameObject after a delay: Create attaches this component and sets m_delay before Start
 * schedules SetActive(false) in scaled time. The object is kept, not destroyed.
 */
using UnityEngine;

public class KKGODelayDeactive : MonoBehaviour {

    public float m_delay = 1f;

    void Start()
    {
        Invoke("DelayToDeactive", m_delay);
    }

    void DelayToDeactive() {
        gameObject.SetActive(false);
    }

    public static void Create(GameObject go, float delay) {
        KKGODelayDeactive kkGOKillSelf = go.AddComponent<KKGODelayDeactive>();
        kkGOKillSelf.m_delay = delay;
    }
    
}
