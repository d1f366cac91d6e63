/*
 * Drives one notice popup. It wires the close, cancel and buy buttons, picks which of two state
 * panels to show from the notice type, and plays a pop-in animation on the assigned camera object.
 * Each button removes this item's texture from the window's shared cache and asks KKNoticesWindow
 * for the next notice. The buy button also empties the window's queue first, so the window closes
 * instead of showing more, and it may open the shop.
 */
using UnityEngine;
using System.Collections;

public class KKNoticeItem : MonoBehaviour {
    public GameObject m_noticeBtn;
    public UITexture m_noticeTexture;
	public Texture2D m_noticeTexture2D;
    public int m_noticeIdType;
    public GameObject m_unEventState;
    public GameObject m_eventState;
	public GameObject m_cancelBtn;
	public GameObject m_buyBtn;
    public GameObject m_camera;
    bool m_canClick;

    void Start()
    {
        UIEventListener.Get(m_noticeBtn).onClick = NoticeBtnListen;
        UIEventListener.Get(m_cancelBtn).onClick = NoticeBtnListen;
		UIEventListener.Get(m_buyBtn).onClick = BuyBtnListen;
        // Type 1 shows the plain state panel, and every other value, including 2 and 3 used by the
        // buy button, shows the event panel.
        if (m_noticeIdType == 1)
        {
            m_unEventState.SetActive(true);
            m_eventState.SetActive(false);
        }
        else
        {
            m_unEventState.SetActive(false);
            m_eventState.SetActive(true);
        }
        StartCoroutine("ShowWindow");
    }

    public void NoticeBtnListen(GameObject go)
    {
        KKNoticesWindow.GetInstance().m_cacheTextureList.Remove(m_noticeTexture2D);
        KKNoticesWindow.GetInstance().ShowNoticeItem();
        Destroy(gameObject);
    }
	private void BuyBtnListen(GameObject go)
	{		
        // Destroy takes effect at the end of the frame, so the calls below still run on this
        // component.
        Destroy(gameObject);
        KKNoticesWindow.GetInstance().m_cacheTextureList.Remove(m_noticeTexture2D);
        if (m_noticeIdType == 2)
        {
            KKSingleton<KKUISystem>.Instance.ShowUI("KKShop");
        }else  if(m_noticeIdType ==3)
        {
            KKSingleton<KKUISystem>.Instance.m_isTopMonthCards = true;
            KKSingleton<KKUISystem>.Instance.ShowUI("KKShop");
        }
        // Emptying the queue makes the following ShowNoticeItem take its empty branch, which hides
        // the notice nodes and destroys the whole window.
        KKNoticesWindow.GetInstance().m_noticeList.Clear();
        KKNoticesWindow.GetInstance().m_cacheTextureList.Clear();
        KKNoticesWindow.GetInstance().ShowNoticeItem();
	}

    /// <summary>
    /// Grows the camera object from 0.2 to 1.05 at 8 units per real second (about 0.11 s), then
    /// shrinks it at 1 unit per second back to 1 (about 0.05 s), using real time so it still runs
    /// when Time.timeScale is zero.
    /// </summary>
    private IEnumerator ShowWindow()
    {
        float elapsedTime = 0;
        float scaleSpeed1 = 8.0f;
        float scaleSpeed2 = 1f;
        m_camera.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        float lastRealTime = 0f;
        float deltaTime = 0f;
        while (true)
        {
            lastRealTime = Time.realtimeSinceStartup;
            yield return null;
            deltaTime = Time.realtimeSinceStartup - lastRealTime;
            m_camera.transform.localScale += new Vector3(deltaTime * scaleSpeed1, deltaTime * scaleSpeed1, 1);
            if (m_camera.transform.localScale.x >= 1.05f)
            {
                m_camera.transform.localScale = new Vector3(1.05f, 1.05f, 1);
                break;
            }
        }
        while (true)
        {
            lastRealTime = Time.realtimeSinceStartup;
            yield return null;
            deltaTime = Time.realtimeSinceStartup - lastRealTime;
            m_camera.transform.localScale -= new Vector3(deltaTime * scaleSpeed2, deltaTime * scaleSpeed2, 1);
            if (m_camera.transform.localScale.x < 1)
            {
                m_camera.transform.localScale = Vector3.one;
                break;
            }
        }
        m_canClick = true;
    }
}
