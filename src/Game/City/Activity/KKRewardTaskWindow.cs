/*
 * Create opens the task controller and attaches a short-lived component to its view. That
 * component waits one frame, then invokes whatever click handler the reward tab button has, and
 * removes itself.
 */
using System.Collections;
using UnityEngine;

// 悬赏任务入口：打开任务窗口并切到悬赏任务页
public class KKRewardTaskWindow : MonoBehaviour
{
    public static void Create()
    {
        KKTaskController controller = TorvoNia.Singleton<KKTaskController>.GetInstance();
        controller.Open();
        if (controller.view != null)
        {
            controller.view.gameObject.AddComponent<KKRewardTaskWindow>();
        }
    }

    // 等任务窗口 Start 注册完页签事件，再点悬赏页签
    IEnumerator Start()
    {
        // Waiting one frame lets the task window's own Start register the tab handler first;
        // before that, onClick can still be null.
        yield return null;
        KKTaskWindow window = GetComponent<KKTaskWindow>();
        UIEventListener listener = UIEventListener.Get(window.m_rewardBtn.gameObject);
        if (listener.onClick != null)
        {
            listener.onClick(window.m_rewardBtn.gameObject);
        }
        Destroy(this);
    }
}
