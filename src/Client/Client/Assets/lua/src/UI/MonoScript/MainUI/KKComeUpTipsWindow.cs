/*
 * Shows a rising stack of text tips. AddTipContent queues strings and restarts ComeUpTips, which
 * every 0.3 seconds spawns a tip for the oldest string and pushes all shown tips up 54 units. When
 * the queue is empty it schedules Hide 0.8 seconds later. Hide clears the queue, destroys every
 * remaining tip and deactivates the window, which is kept across scenes with one instance in
 * m_self.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class KKComeUpTipsWindow : MonoBehaviour
{
    public UILabel m_comeUpText;
    public GameObject m_comeUpTips;
    public GameObject m_tipsNode;
    public static KKComeUpTipsWindow m_self;
    public List<GameObject> m_tipsList = new List<GameObject>();
    List<string> m_tipContentList = new List<string>();
    float times = 0;
    private string[] content;


    public static KKComeUpTipsWindow GetInstance()
    {
        return m_self;
    }


    void Awake()
    {
        m_self = this;
        DontDestroyOnLoad(gameObject);
        Camera camera = transform.root.GetComponentInChildren<Camera>();
        KKAppManager.SetCameraViewportRect(camera);
    }
    void OnEnable()
    {
        
    }
    void OnDestroy()
    {
        m_self = null;
    }

    IEnumerator ComeUpTips()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.3f);
            if (m_tipContentList.Count > 0)
            {
                // Cancelling the pending Hide keeps earlier tips on screen while new ones arrive.
                CancelInvoke("Hide");
                GameObject tips = GameObject.Instantiate(m_comeUpTips);
                tips.transform.parent = m_tipsNode.transform;
                tips.transform.localPosition = Vector3.zero;
                tips.transform.localScale = Vector3.one;
                m_tipsList.Add(tips);
                tips.SetActive(true);
                tips.GetComponentInChildren<UILabel>().text = m_tipContentList[0];
                // Every shown tip, including the new one at the origin, moves to 54 units above
                // where it is now.
                for (int i = 0; i < m_tipsList.Count; i++)
                {
                    KKMoveTowards.Create(m_tipsList[i], 150, 0, new Vector3(m_tipsList[i].transform.localPosition.x, m_tipsList[i].transform.localPosition.y + 54, 0));
                }
                m_tipContentList.Remove(m_tipContentList[0]);
            }
            else
            {
                CancelInvoke("Hide");
                Invoke("Hide", 0.8f);
                StopCoroutine("ComeUpTips");
                break;
            }
        }
    }
    void Hide()
    {
        // Drops queued strings and destroys the shown tips so the next show starts empty.
        m_tipContentList.Clear();
        CleanTips();
        this.gameObject.SetActive(false);
    }
    void CleanTips()
    {
        for (int i = 0; i < m_tipsList.Count; i++)
        {
            Destroy(m_tipsList[i]);
        }
        m_tipsList.Clear();
    }
    void _AddTipContent(string content)
    {
        m_tipContentList.Add(content);
        CancelInvoke("Hide");
        // Restarting resets the 0.3 s wait, so a burst of adds shows its first tip 0.3 s after the
        // last add.
        StopCoroutine("ComeUpTips");
        StartCoroutine("ComeUpTips");
    }
    public static void AddTipContent(string content)
    {
        if (m_self != null)
        {
            m_self.gameObject.SetActive(true);
            m_self._AddTipContent(content);
        }
        else
        {
            // Relies on the loaded prefab's Awake setting m_self before the call below.
            GameObject go = (GameObject)Instantiate(Resources.Load("Story/ComeUpTipsWindow_UI Root"));
            go.SetActive(true);
            m_self._AddTipContent(content);
        }
    }

    //list形式添加提示
    public static void AddTipContent(List<string> contentList)
    {
        for (int i = 0; i < contentList.Count; i++)
        {
            AddTipContent(contentList[i]);
        }
    }
}
