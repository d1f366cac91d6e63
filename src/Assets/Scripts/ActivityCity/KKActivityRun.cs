/*
 * OpenRun starts a coroutine that loops forever, waiting one second per pass, and CloseRun stops
 * it by the same string name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 跳动动画
/// </summary>
public class KKActivityRun : MonoBehaviour
{

    void Awake()
    {

    }

    void OnEnable()
    {
    }

    public void OpenRun()
    {
        StartCoroutine("Runing");
    }

    public void CloseRun()
    {
        StopCoroutine("Runing");
    }

    IEnumerator Runing()
    {
        while (true)
        {
            yield return new WaitForSeconds(1.0f);
        }
    }
}
