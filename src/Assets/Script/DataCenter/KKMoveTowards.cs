/*
 * Moves an object's localPosition toward a target in a coroutine whose speed grows linearly with
 * time, then calls an optional callback with the object. Create reuses the component or adds one,
 * and MoveToPosition restarts the move, replacing any earlier target and callback.
 */
using UnityEngine;
using System.Collections;

public class KKMoveTowards : MonoBehaviour {

    public delegate void Finished(GameObject owner);
    public Finished m_onFinished = null;


    public bool m_isUI = false;

    public Vector3 m_targetPos = Vector3.zero;
    public float m_alpha = 0;
    public float m_speed = 0;

  

    IEnumerator MoveTo()
    {
        float elapsedTime = 0;
        // MoveTowards never overshoots, so the loop ends on arrival. The rate is m_speed plus
        // m_alpha times elapsed scaled seconds: 2 + 4 x 0.5 gives 4 units per second after half a
        // second. With both values at zero the object never arrives.
        while (transform.localPosition != m_targetPos)
        {
            
                transform.localPosition = Vector3.MoveTowards(transform.localPosition, m_targetPos, (m_speed + m_alpha * elapsedTime) * Time.deltaTime);
            elapsedTime += Time.deltaTime;
            yield return 0;
        }
        if (m_onFinished != null)
        {
            m_onFinished(gameObject);
        }
    }

    

    public void MoveToPosition(float speed, Vector3 targetPos)
    {
        MoveToPosition(speed, targetPos, null);
    }

    public void MoveToPosition(float speed, Vector3 targetPos, Finished onFinished)
    {
        // Stopping by name works because the coroutine is started with the same string.
        StopCoroutine("MoveTo");
        m_targetPos = targetPos;
        m_onFinished = onFinished;
        m_speed = speed;
        // On an inactive object no move starts and the callback never fires.
        if (gameObject.activeSelf)
        {
            StartCoroutine("MoveTo");
        }
    }


    public static void Create(GameObject go, float speed, float aSpeed, Vector3 targetPos, Finished onFinished = null, bool isUI = false)
    {
        KKMoveTowards kkMT = go.GetComponent<KKMoveTowards>();
        if (kkMT == null) {
            kkMT = go.AddComponent<KKMoveTowards>();
        }
        kkMT.m_isUI = isUI;
        kkMT.m_alpha = aSpeed;
        kkMT.MoveToPosition(speed, targetPos, onFinished);
    }
}
