/*
 * Starts and stops a coroutine that waits one second per loop until stopped; the Unity callbacks
 * are empty.
 */
using UnityEngine;
using System.Collections;
public class KKGuildApplicationRun : MonoBehaviour
{
    void Awake()
    {
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    public void OpenElfCenterRun()
    {
        // StopCoroutine halts it only when given the same string.
        StartCoroutine("ElfCenterRuning");
    }

    public void CloseElfCenterRune()
    {
        StopCoroutine("ElfCenterRuning");
    }

    IEnumerator ElfCenterRuning()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
        }
    }
}
