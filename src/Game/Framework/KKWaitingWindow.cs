/*
 * Keeps one shared waiting overlay. ShowWaitingWindow creates it from Resources on first use,
 * shows it, and starts a timer that hides it after maxWaitTime seconds; HideWaitingWindow hides it
 * early. It survives scene loads, and OnDestroy clears the reference so the next Show creates it
 * again.
 */
using UnityEngine;

// 等待窗口 (网络请求等待中遮挡界面), 超时后自动隐藏
public class KKWaitingWindow : MonoBehaviour
{
    private static KKWaitingWindow m_self;

    void Awake()
    {
        m_self = this;
        DontDestroyOnLoad(gameObject);
    }

    void OnDestroy()
    {
        m_self = null;
    }

    private void HideProc()
    {
        CancelInvoke("HideProc");
        gameObject.SetActive(false);
    }

    public static void ShowWaitingWindow(float maxWaitTime)
    {
        if (m_self == null)
        {
            GameObject go = (GameObject)Instantiate(Resources.Load("CommonWindows/WaitingWindow_UI Root"));
            m_self = go.GetComponent<KKWaitingWindow>();
            if (m_self == null)
            {
                m_self = go.AddComponent<KKWaitingWindow>();
            }
        }
        m_self.gameObject.SetActive(true);
        // Cancelling first makes a repeated Show restart the timeout instead of adding a second
        // hide.
        m_self.CancelInvoke("HideProc");
        m_self.Invoke("HideProc", maxWaitTime);
    }

    public static void HideWaitingWindow()
    {
        if (m_self != null)
        {
            m_self.HideProc();
        }
    }
}
