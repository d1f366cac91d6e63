/*
 * Queues notice advertisements and shows them one at a time as popup items. Create checks
 * KKNoticeWindowData for stored notices, instantiates the window prefab and hands it those
 * notices. GetNoticeTextureList keeps only type 1 entries and starts ShowNoticeItem, which pops
 * the head of the queue into a new KKNoticeItem. Each item calls back through the static instance
 * to show the next one, and once the queue is empty the window destroys itself. The window's
 * camera is switched off while a battle scene is open.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using protocol;

public class KKNoticesWindow : MonoBehaviour
{
    public GameObject m_noticeBackGround;
    public GameObject m_noticeItem;
    public GameObject m_noticesNode;
    public List<Advertisement> m_noticeList = new List<Advertisement>();
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; notice items reach the window through this, so it is
    /// null once the window is gone.
    /// </summary>
    public static KKNoticesWindow m_self;
    public Texture2D m_cacheTexture;
    public List<Texture2D> m_cacheTextureList = new List<Texture2D>();
    private GameObject notice;
    private Camera m_camera;

    public static KKNoticesWindow GetInstance()
    {
        return m_self;
    }
    void OnDestroy()
    {
        m_self = null;
    }
    public void CloseNitoceWindow()
    {
        Destroy(gameObject);
    }
    void Awake()
    {
        m_camera = transform.root.GetComponentInChildren<Camera>();
        m_self = this;
    }

    void OnEnable()
    {
        // Subscriptions are paired with OnDisable so a disabled window stops toggling its camera.
        Messenger.AddListener(KKMacro.CST_BATTLE_OPEN_SCENE, DoOpenBattleSceneEvent);
        Messenger.AddListener(KKMacro.CST_BATTLE_CLOSE_SCENE, DoCloseBattleSceneEvent);
    }

    void OnDisable()
    {
        Messenger.RemoveListener(KKMacro.CST_BATTLE_OPEN_SCENE, DoOpenBattleSceneEvent);
        Messenger.RemoveListener(KKMacro.CST_BATTLE_CLOSE_SCENE, DoCloseBattleSceneEvent);
    }

    void DoOpenBattleSceneEvent()
    {
        m_camera.enabled = false;
    }

    void DoCloseBattleSceneEvent()
    {
        m_camera.enabled = true;
    }

    /// <summary>
    /// Shows the first queued notice whose url is non-empty, loading its image from the file at url
    /// plus .png and sizing the item's UITexture to the image's pixel size. Entries with an empty
    /// url are dropped and the method recurses to the next; for example a queue of [empty, A] drops
    /// the first and shows A.
    /// </summary>
    public void ShowNoticeItem()
    {
        m_noticesNode.SetActive(true);
        m_noticeBackGround.SetActive(true);
        if (m_noticeList.Count > 0)
        {
            KKWaitingWindow.HideWaitingWindow();
            if (!string.IsNullOrEmpty(m_noticeList[0].url))
            {
                m_cacheTexture = KKFileUtils.CreateTextureFromFile(m_noticeList[0].url + ".png");
                notice = Instantiate(m_noticeItem) as GameObject;
                notice.transform.parent = m_noticesNode.transform;
                notice.transform.localPosition = new Vector3(-87.0f, 60, 0);
                notice.transform.localScale = Vector3.one;
                notice.GetComponent<KKNoticeItem>().m_noticeTexture2D = m_cacheTexture;
                notice.GetComponent<KKNoticeItem>().m_noticeTexture.mainTexture = m_cacheTexture;
                notice.GetComponent<KKNoticeItem>().m_noticeTexture.width = m_cacheTexture.width;
                notice.GetComponent<KKNoticeItem>().m_noticeTexture.height = m_cacheTexture.height;
                notice.GetComponent<KKNoticeItem>().m_noticeIdType = m_noticeList[0].desplayType;
                notice.SetActive(true);
                // The entry is removed after its item exists, so the next call moves on to the
                // following notice.
                m_noticeList.Remove(m_noticeList[0]);
            }
            else
            {
                m_noticeList.Remove(m_noticeList[0]);
                ShowNoticeItem();
            }
        }
        else
        {
            // Empty queue: clear the panel flag set by Create, hide the nodes and destroy the
            // window.
            KKActiveRechargeData.GetInstance().m_isShowPanel = false;
            m_noticesNode.SetActive(false);
            m_noticeBackGround.SetActive(false);            
            Destroy(gameObject);
        }
    }
   
    /// <summary>
    /// Downloads each queued url in turn into m_cacheTextureList, then, when the cache count
    /// matches the queue count, shows the waiting window for 1 second and displays the first
    /// notice; otherwise it yields a frame and tries again.
    /// </summary>
    IEnumerator DoneTexture()
    {
        while (true)
        {
            if (m_noticeList.Count > 0)
            {
                for (int i = 0; i < m_noticeList.Count; i++)
                {
                    WWW www = new WWW(m_noticeList[i].url);
                    yield return www;
                    if (www.isDone)
                    {
                        m_cacheTextureList.Add(www.texture);
                    }
                }
            }
            if (m_cacheTextureList.Count == m_noticeList.Count)
            {
                KKWaitingWindow.ShowWaitingWindow(1.0f);
                ShowNoticeItem();
                break;
            }
            yield return true;
        }
    }
   
    /// <summary>
    /// Copies references to type 1 entries into this window's own list, so popping them leaves
    /// KKNoticeWindowData's list unchanged; entries are appended, not replaced.
    /// </summary>
    public void GetNoticeTextureList( List<Advertisement> noticeList)
    {
        for (int i = 0; i < noticeList.Count; i++)
        {
            if (noticeList[i].desplayType == 1)
            {
                m_noticeList.Add(noticeList[i]);
            }
        }
        if (m_noticeList.Count > 0)
        {
            ShowNoticeItem();
        }
    }

    public void GetNoticeTextureList(Advertisement noticeList)
    {
        if (noticeList.desplayType == 1)
        {
            m_noticeList.Add(noticeList);
        }
        if (m_noticeList.Count > 0)
        {
            ShowNoticeItem();
        }
    }

    public static void Create()
    {
        if (KKNoticeWindowData.GetInstance().m_noticeList.Count > 0)
        {
            GameObject go = (GameObject)Instantiate(Resources.Load("CommonWindows/NoticeWindow_UI Root"));
            go.transform.localPosition = new Vector3(50, 0, -200);
            go.transform.localScale = Vector3.one;
            KKNoticesWindow execludeWindow = go.GetComponent<KKNoticesWindow>();
            KKActiveRechargeData.GetInstance().m_isShowActive = true;
            KKActiveRechargeData.GetInstance().m_isShowPanel = true;
            execludeWindow.GetNoticeTextureList(KKNoticeWindowData.GetInstance().m_noticeList);
        }
    }
    /// <summary>
    /// Like Create(), but hands over only the first stored notice, so at most one notice is queued.
    /// </summary>
    public static void Create( int getHero)
    {
        if (KKNoticeWindowData.GetInstance().m_noticeList.Count > 0)
        {
            GameObject go = (GameObject)Instantiate(Resources.Load("CommonWindows/NoticeWindow_UI Root"));
            go.transform.localPosition = new Vector3(50, 0, -200);
            go.transform.localScale = Vector3.one;
            KKNoticesWindow execludeWindow = go.GetComponent<KKNoticesWindow>();
            KKActiveRechargeData.GetInstance().m_isShowActive = true;
            KKActiveRechargeData.GetInstance().m_isShowPanel = true;
            execludeWindow.GetNoticeTextureList(KKNoticeWindowData.GetInstance().m_noticeList[0]);
        }
    }
}
public class KKNoticeWindowData
{
    private static KKNoticeWindowData m_self = null;
    public List<Advertisement> m_noticeList = new List<Advertisement>();
    public KKNoticeWindowData()
    {
    }
   
    /// <summary>
    /// Created on first call; the same instance is returned afterwards.
    /// </summary>
    public static KKNoticeWindowData GetInstance()
    {
        //create singleton
        if (m_self == null)
        {
            m_self = new KKNoticeWindowData();
        }
        return m_self;
    }
    /// <summary>
    /// Appends to the stored list, so calling it twice with the same list stores each entry twice;
    /// ReverNoticeList empties it.
    /// </summary>
    public void SetNoticeList(List<Advertisement> noticeList)
    {
        for (int i = 0; i < noticeList.Count; i++)
        {
            m_noticeList.Add(noticeList[i]);
        }
    }
    public void ReverNoticeList()
    {
        m_noticeList.Clear();
    }
}
