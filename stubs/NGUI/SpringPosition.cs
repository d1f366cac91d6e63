// Stand-in for NGUI's SpringPosition: moves an object to a target local position over frames.
using System;
using UnityEngine;

public class SpringPosition : MonoBehaviour
{
    // 未设目标时停在原处
    public Vector3 target;
    public float strength = 10f;

    void Awake()
    {
        target = transform.localPosition;
    }

    void Update()
    {
        Vector3 pos = transform.localPosition + (target - transform.localPosition) * (1f - MathF.Exp(-strength * Time.deltaTime));
        if (Vector3.Distance(pos, target) < 0.1f)
        {
            pos = target;
            enabled = false;
        }
        transform.localPosition = pos;
    }

    /// <summary>
    /// This stub has no onFinished callback, and Begin is internal here, while NGUI's
    /// SpringPosition.Begin is public.
    /// </summary>
    internal static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPosition sp = NGUITools.FindComponent<SpringPosition>(go);
        if (sp == null)
        {
            sp = go.AddComponent<SpringPosition>();
        }
        sp.target = pos;
        sp.strength = strength;
        sp.enabled = true;
        return sp;
    }
}
