/*
 * Component whose Awake registers the guild manager's web listener. It can also run a coroutine
 * that wakes every second, started and stopped by its string name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class KKGuildRun : MonoBehaviour
{
    #region MonoBehaviour
    void Awake()
    {
        KKSingleton<KKUISystem>.Instance.m_KKGuildMgr.AddWebListener();
    }
    void OnEnable()
    {
    }

    void OnDisable()
    {
    }
    #endregion

    #region 1s刷新
    public void OpenElfCenterRun()
    {
        StartCoroutine("ElfCenterRuning");
    }
    /// <summary>
    /// StopCoroutine with a string halts only coroutines started with that same string, as
    /// OpenElfCenterRun does.
    /// </summary>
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
    #endregion
}
