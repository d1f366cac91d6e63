/*
 * Shows a navigation tip panel whose three dots light up one after another every half second while
 * it is shown. Show and Hide start and stop the animation coroutine by name, and pointList needs
 * at least three entries.
 */
using UnityEngine;
using protocol;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System.Collections;
using LocalDataProto;

public class KKNavMeshTipPanel : MonoBehaviour
{
    public GameObject NavPanel;



    public List<GameObject> pointList = new List<GameObject>();

    public static KKNavMeshTipPanel Instance { get; private set; }
    void Awake()
    {
        Instance = this;
    }
    private bool m_IsShow = false;
    public void Show()
    {
        // Starting the coroutine by its name lets Hide stop it with StopCoroutine of the same
        // name.
        StartCoroutine("SlowPlay");
        m_IsShow = true;
        NavPanel.SetActive(true);
    }

    public void Hide()
    {
        StopCoroutine("SlowPlay");
        m_IsShow = false;
        NavPanel.SetActive(false);
    }

    IEnumerator SlowPlay()
    {
        // One cycle lights one, then two, then three dots, 0.5 s apart; m_IsShow is checked only
        // after a full 1.5 s cycle.
        do
        {
            pointList[0].SetActive(true);
            pointList[1].SetActive(false);
            pointList[2].SetActive(false);
            yield return new WaitForSeconds(0.5f);
            pointList[0].SetActive(true);
            pointList[1].SetActive(true);
            pointList[2].SetActive(false);
            yield return new WaitForSeconds(0.5f);
            pointList[0].SetActive(true);
            pointList[1].SetActive(true);
            pointList[2].SetActive(true);
            yield return new WaitForSeconds(0.5f);
        } while (m_IsShow);
    }

}
