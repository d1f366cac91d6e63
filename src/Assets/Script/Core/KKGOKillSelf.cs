/*
 * Destroys a GameObject after a delay: Create attaches this component and sets m_delay, which
 * Start then uses to schedule Destroy in scaled time.
 */
using UnityEngine;

public class KKGOKillSelf : MonoBehaviour {

    public float m_delay = 1f;

    void Start() {
        Invoke("DelayToDestroy", m_delay);
    }

    void DelayToDestroy() {
        Destroy(gameObject);
    }

    public static void Create(GameObject go, float delay) {
        KKGOKillSelf kkGKS = go.AddComponent<KKGOKillSelf>();
        kkGKS.m_delay = delay;
    }
}
