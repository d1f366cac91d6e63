/*
 * Shows a one-button quest tips dialog. Each ShowQuestTipsWindow call instantiates a new prefab,
 * whose Awake records it as m_self, attaches the popup animation to its UI camera and wires the
 * button. The title and content are set after that. Clicking the button destroys that window.
 */
using UnityEngine;

public class KKQuestTipsWindow : MonoBehaviour
{
    private static KKQuestTipsWindow m_self;

    public UILabel m_title;
    public UILabel m_content;
    public GameObject m_oneBtnGo;
    public GameObject m_camera;

    void Awake()
    {
        m_self = this;

        UIEventListener.Get(m_oneBtnGo).onClick = BtnOnClickHandler;

        UICamera uiCamera = transform.GetComponentInChildren<UICamera>();
        KKUIPopupAnimation.Create(uiCamera.gameObject, null);

        DontDestroyOnLoad(gameObject);
    }

    private void BtnOnClickHandler(GameObject go)
    {
        Destroy(gameObject);
    }

    private void SetInfo(string title, string content)
    {
        m_title.text = title;
        m_content.text = content;
    }

    public static void ShowQuestTipsWindow(string title, string content)
    {
        GameObject go = (GameObject)Instantiate(Resources.Load("CommonWindows/QuestTipsWindow_UI Root"));
        go.transform.localPosition = new Vector3(0, 99, -1003);
        go.transform.localScale = Vector3.one;
        if (m_self != null)
        {
            m_self.SetInfo(title, content);
        }

        Messenger.Broadcast(KKMacro.CST_UIWINDOW_CREATE);
   }
}
