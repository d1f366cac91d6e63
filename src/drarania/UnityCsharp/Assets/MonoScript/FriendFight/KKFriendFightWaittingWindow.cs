using UnityEngine;
using System.Collections;
using protocol;

public class KKFriendFightWaittingWindow : MonoBehaviour {


    public UILabel m_title;
    public UILabel m_content;
    public UILabel m_twoBtnLeftLabel;
    public GameObject m_twoBtnLeftGo;
    public GameObject m_camera;

    private FriendFightMsg m_FightInfo;
    private int m_PlayerId;

    public static KKFriendFightWaittingWindow m_self { get; private set; }

    private void Awake()
    {
        m_self = this;
        UIEventListener.Get(m_twoBtnLeftGo).onClick = BtnOnClickHandler;
        m_PlayerId = KKPlayer.sharedInstance().GetId();
    }

    private void OnDestroy()
    {
        int targetId = m_FightInfo.attackeId == m_PlayerId ? m_FightInfo.defendId : m_FightInfo.attackeId;
        if (KKInteractionDataMgr.isRequest)
        {
            KKInteractionDataMgr.SendFriendFightReplyMessage(m_FightInfo.indexId, targetId, KKInteractionDataMgr.ReplyType.Cancel);
        }

        m_self = null;
        m_FightInfo = null;
    }

    IEnumerator ShowWindow()
    {
        float elapsedTime = 0;

        float scaleSpeed1 = 8F;
        float scaleSpeed2 = 1F;

        m_camera.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        float lastRealTime = 0.0f;
        float deltaTime = 0.0f;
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
    }

    IEnumerator HideWindow()
    {
        float elapsedTime = 0;

        float scaleSpeed1 = 10F;

        float lastRealTime = 0.0f;
        float deltaTime = 0.0f;
        while (true)
        {
            lastRealTime = Time.realtimeSinceStartup;
            yield return null;
            deltaTime = Time.realtimeSinceStartup - lastRealTime;

            m_camera.transform.localScale -= new Vector3(deltaTime * scaleSpeed1, deltaTime * scaleSpeed1, 1);

            if (m_camera.transform.localScale.x <= 0)
            {
                break;
            }
        }

        Destroy(gameObject);
    }


    void BtnOnClickHandler( GameObject go )
    {
        int targetId = m_FightInfo.attackeId == KKPlayer.sharedInstance().GetId() ? m_FightInfo.defendId : m_FightInfo.attackeId;
        KKInteractionDataMgr.SendFriendFightReplyMessage(m_FightInfo.indexId, targetId, KKInteractionDataMgr.ReplyType.Cancel);

        HideWaittingWindow();

        KKInteractionDataMgr.isRequest = false;
    }

    public void HideWaittingWindow()
    {
        StopCoroutine("Countdown");
        StartCoroutine("HideWindow");
    }

    /// <summary>
    /// 计时器方法
    /// </summary>
    IEnumerator Countdown(long timer)
    {
        string tempText = Localization.Get("INVITE_WAITTING_REPLY");
        while (timer > 0)
        {
            timer--;

            m_content.text = string.Format(tempText, timer);

            yield return new WaitForSeconds(1.0f);
        }

        KKPopupWindow.ShowPopupWindow(Localization.Get("INVITE_TIME_OUT_TIPS"));

        HideWaittingWindow();
    }

    private void Show( FriendFightMsg fight )
    {
        m_FightInfo = fight;
        KKInteractionDataMgr.isRequest = true;

        StopCoroutine("HideWindow");
        m_title.text = Localization.Get( "TIP");
        m_twoBtnLeftGo.SetActive(true);
        m_twoBtnLeftLabel.text = Localization.Get("CANCEL");
        StartCoroutine("ShowWindow");

        StartCoroutine(Countdown(60));
    }

    public static void _Create( FriendFightMsg fight )
    {
        // 载入预设实例
        GameObject windowObj = Instantiate(Resources.Load("CommonWindows/FriendFightWaittingWindow_UI Root")) as GameObject;

        if (windowObj == null)
        {
            return;
        }

        windowObj.transform.localPosition = new Vector3(0, 99, -1003);
        Messenger.Broadcast(KKMacro.CST_UIWINDOW_CREATE);


        windowObj.GetComponent<KKFriendFightWaittingWindow>().Show(fight);
    }
}
