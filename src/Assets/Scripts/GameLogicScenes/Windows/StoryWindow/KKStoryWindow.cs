/*
 * Runs a queued dialogue sequence for one story id. AddTalkItem loads the story rows from
 * KKStoryDataMgr, copies each column into parallel lists and builds one hidden talk item per row,
 * passing each item its own line and a preview of the next speaker. Each StartTalk call reveals
 * the next queued item. Once the queue is empty, it fires the finish callback, clears every list
 * and the shared story list, and hides the window. The static m_self is set in Awake and cleared
 * in OnDestroy, and every entry point goes through it.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


public class KKStoryWindow : MonoBehaviour 
{

    public GameObject m_talkItem;

    public GameObject m_talkNode;

    public GameObject m_topCoverBackGround;
    public GameObject m_bottomCoverBackGround;

    public UITexture m_leftPortr;

    public UILabel m_leftHeroNameLabel;

    public UITexture m_rightPortr;

    public UILabel m_rightHeroNameLabel;

    public GameObject m_leftGameOb;

    public GameObject m_rightGameOb;

    public static KKStoryWindow m_self;

    /// <summary>
    /// Queue of built talk items that are not yet shown; ShowTalk takes index 0, so items appear in
    /// story order.
    /// </summary>
    public List<GameObject> m_talkItemList = new List<GameObject> ();

    List<string> m_portraitList = new List<string> ();

    List<int> m_portraitPosList = new List<int> ();

    List<string> m_talkNameList = new List<string> ();

    List<string> m_talkTextList = new List<string> ();

    List<bool> m_isMaskerList = new List<bool> ();

    List<float> m_offsetXList = new List<float> ();

    Callback FinishedCallBack;

    private List<KKLocalStoryInfo> storyList = new List<KKLocalStoryInfo> ();
    public GameObject m_coverBg;


    public static KKStoryWindow GetInstance ()
    {
        return m_self;
    }

    void Awake ()
    {
        m_self = this;
    }
    
    void OnDestroy ()
    {
        m_self = null;
    }

    /// <summary>
    /// Each run shows one item and ends. On an empty queue it calls back, cleans up and deactivates
    /// the object, and deactivating the object also stops this coroutine.
    /// </summary>
    IEnumerator ShowTalk ()
    {
        while (true) {
            if (m_talkItemList.Count > 0) {
                m_talkItemList [0].SetActive (true);
                m_talkItemList.Remove (m_talkItemList [0]);
                break;
            } else if (m_talkItemList.Count == 0) {
                if (FinishedCallBack != null) {
                    FinishedCallBack ();
                }

                CleanData ();
                gameObject.SetActive (false);
            }

            yield return null;
        }

    }

    void CleanData ()
    {
        // GetStoryList points storyList at the manager's own list object, so clearing the
        // manager's list empties that shared list as well.
        KKStoryDataMgr.SharedInatance ().CleanStoryList ();
        m_portraitList.Clear ();
        m_portraitPosList.Clear ();
        m_talkNameList.Clear ();
        m_talkTextList.Clear ();
        m_isMaskerList.Clear ();
        m_offsetXList.Clear ();
        storyList.Clear ();
        m_rightHeroNameLabel.gameObject.SetActive (false);
        m_leftHeroNameLabel.gameObject.SetActive (false);
        // Puts both portraits back to untinted white so the next story starts from a neutral look.
        m_leftPortr.color = new Color (1, 1, 1);
        m_rightPortr.color = new Color (1, 1, 1);
        m_leftGameOb.SetActive (false);
        m_rightGameOb.SetActive (false);
        m_self.gameObject.SetActive (false);
    }

    void GetStoryList (int storyBeginId)
    {
        KKStoryDataMgr.SharedInatance ().GetStoryInfo (storyBeginId);
        // This shares the manager's list reference rather than taking a copy. The loop then
        // appends one entry per row to each parallel list, so index i matches in all six lists.
        // The lists are only emptied by CleanData.
        m_self.storyList = KKStoryDataMgr.SharedInatance ().m_storyList;
        for (int i = 0; i < m_self.storyList.Count; i++) {
            m_self.m_portraitPosList.Add (m_self.storyList [i].m_poatrautPos);
            m_self.m_talkNameList.Add (m_self.storyList [i].m_name);
            m_self.m_talkTextList.Add (m_self.storyList [i].m_content);
            m_self.m_portraitList.Add (m_self.storyList [i].m_portraitName);
            m_self.m_isMaskerList.Add (m_self.storyList [i].m_isMask);
            m_self.m_offsetXList.Add (m_self.storyList [i].m_offsetX);
        }
    }

    public void StartTalk ()
    {
        // Stops any running reveal before starting a new one, so two coroutines never take items
        // from the queue at once.
        StopCoroutine ("ShowTalk");
        StartCoroutine ("ShowTalk");
    }

    public static void AddTalkItem (int storyBeginId, Callback Finished)
    {
        if (m_self != null) {
            // An existing window is reactivated and reused, so its lists must already have been
            // emptied by the previous story's CleanData.
            m_self.gameObject.SetActive (true);
            m_self.GetStoryList (storyBeginId);
            m_self._AddTalkItem (m_self.storyList.Count, m_self.m_portraitList, m_self.m_portraitPosList, m_self.m_talkNameList, m_self.m_talkTextList, m_self.m_isMaskerList, m_self.m_offsetXList, Finished);
        } else {
            Object prefab = Resources.Load ("Story/StoryWindow_UI Root");
            GameObject go = (GameObject)Object.Instantiate (prefab);
            go.transform.localScale = Vector3.one;
            go.SetActive (true);
            // This relies on the prefab's Awake having set m_self during Instantiate, because the
            // code never reads a component from go.
            m_self.GetStoryList (storyBeginId);
            m_self._AddTalkItem (m_self.storyList.Count, m_self.m_portraitList, m_self.m_portraitPosList, m_self.m_talkNameList, m_self.m_talkTextList, m_self.m_isMaskerList, m_self.m_offsetXList, Finished);
        }
    }

    /// <summary>
    /// Precondition: every list has at least talknum entries. When the lists start empty,
    /// talkName.Count equals talknum, so the last-index test matches the final row.
    /// </summary>
    void _AddTalkItem (int talknum, List<string> portraitRes, List<int> portraitPos, List<string> talkName, List<string> talkText, List<bool> isMask, List<float> offset, Callback Finished)
    {
        for (int i = 0; i < talknum; ++ i) {

            GameObject talkGameob = GameObject.Instantiate (m_talkItem) as GameObject;
            talkGameob.transform.parent = m_talkNode.transform;
            talkGameob.transform.localPosition = new Vector3 (-189, -206, 0);
            talkGameob.transform.localScale = Vector3.one;
            m_talkItemList.Add (talkGameob);
            KKStoryItem storyItem = talkGameob.GetComponent<KKStoryItem> ();

            // The final item has no follow-up speaker. For 3 rows, items 0 and 1 get the name,
            // portrait and position of rows 1 and 2, and item 2 gets empty values.
            if (i == talkName.Count - 1) {
                storyItem.m_backName = string.Empty;
                storyItem.m_nextPortraitName = string.Empty;
                storyItem.m_nextPortraitPos = 0;
            } else {
                storyItem.m_backName = talkName [i + 1];
                storyItem.m_nextPortraitName = portraitRes [i + 1];
                storyItem.m_nextPortraitPos = portraitPos [i + 1];
                storyItem.m_nextPortraitOffsetX = offset [i + 1];
            }
            storyItem.m_portraitPosition = portraitPos [i];
            storyItem.m_portraitRes = portraitRes [i];
            storyItem.m_talkName = talkName [i];
            storyItem.m_talkText = talkText [i];
            storyItem.m_isMaskCoverBg = isMask [i];
            storyItem.m_portraitOffsetX = offset [i];
            
            // The callback is stored only when there is at least one row. With zero rows,
            // StartTalk finds an empty queue and cleans up at once.
            m_self.FinishedCallBack = Finished;
        } 
        
        
        StartTalk ();
    }


}
