// Stand-in for NGUI's UIFollowTarget: keeps a UI object over a 3D target (game camera -> viewport -> UI camera).
using System;
using UnityEngine;

public class UIFollowTarget : MonoBehaviour
{
    [NonSerialized]
    public Transform target;
    [NonSerialized]
    public Camera gameCamera;
    [NonSerialized]
    public Camera uiCamera;

    void Update()
    {
        if (target == null || gameCamera == null || uiCamera == null)
        {
            return;
        }
        Vector3 pos = uiCamera.ViewportToWorldPoint(gameCamera.WorldToViewportPoint(target.position));
        if (transform.parent != null)
        {
            pos = transform.parent.InverseTransformPoint(pos);
        }
        transform.localPosition = new Vector3(MathF.Floor(pos.x), MathF.Floor(pos.y), 0f);
    }
}
