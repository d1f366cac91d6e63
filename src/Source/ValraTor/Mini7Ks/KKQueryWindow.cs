/*
 * Runs one shared confirm/cancel dialog that can also show a check box. Each ShowQueryWindow
 * overload first calls _Create, which broadcasts CST_UIWINDOW_CREATE and either reactivates the
 * stored instance or instantiates the prefab. It then calls SetInfo, which sets the texts, buttons
 * and callbacks and starts the ShowWindow scale-in. Clicks are ignored until that animation
 * finishes; after that, a click starts HideWindow and runs the confirm or cancel callback. Both
 * animations step by real time rather than scaled time.
 */
using UnityEngine;
using System.Collections;

public class KKQueryWindow : MonoBehaviour
{
    public UILabel m_title;
    public UILabel m_content;
    public UILabel m_oneBtnLabel;
    public UILabel m_twoBtnLeftLabel;
    public UILabel m_twoBtnRightLabel;
    public UILabel m_checkBoxLabel;
    public GameObject m_oneBtnGo;
    public GameObject m_twoBtnLeftGo;
    public GameObject m_twoBtnRightGo;
    public GameObject m_CheckBoxGo;
    public GameObject m_camera;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy; the static entry points use it to reach the live
    /// dialog.
    /// </summary>
    private static KKQueryWindow m_self;
    private Callback m_confirmCallback;
    private Callback m_cancelCallback;
    private Callback<bool> m_CheckCallback;
    private UIToggle m_Toggle;
    /// <summary>
    /// Gate for clicks: false on enable and during hide, and true only after ShowWindow settles.
    /// </summary>
    private bool m_canClick;

    void Awake()
    {
        m_self = this;
        UIEventListener.Get(m_oneBtnGo).onClick = BtnOnClickHandler;
        UIEventListener.Get(m_twoBtnLeftGo).onClick = BtnOnClickHandler;
        UIEventListener.Get(m_twoBtnRightGo).onClick = BtnOnClickHandler;
        m_Toggle = m_CheckBoxGo.GetComponent<UIToggle>();

        DontDestroyOnLoad(gameObject);
        Camera camera = transform.root.GetComponentInChildren<Camera>();
        KKAppManager.SetCameraViewportRect(camera);
    }

    void OnDestroy()
    {
        m_self = null;
    }

    void OnEnable()
    {
        m_canClick = false;
        // Clicks also arrive through the CST_BTN_ONCLICK_BY_TIMESCALE_0 message and go through the
        // same handler. The listener is removed in OnDisable, so it only runs while the dialog is
        // active.
        Messenger.AddListener<GameObject>(KKMacro.CST_BTN_ONCLICK_BY_TIMESCALE_0, BtnOnClickHandler);
    }

    void OnDisable()
    {
        CancelInvoke();
        Messenger.RemoveListener<GameObject>(KKMacro.CST_BTN_ONCLICK_BY_TIMESCALE_0, BtnOnClickHandler);
    }
    
    private IEnumerator ShowWindow()
    {
        float elapsedTime = 0;
        float scaleSpeed1 = 8.0f;
        float scaleSpeed2 = 1f;
        // The camera stays hidden for one frame while its scale is set to 0.2, then is shown
        // before the growth loop begins.
        m_camera.SetActive(false);
        m_camera.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        float lastRealTime = 0f;
        float deltaTime = 0f;
        yield return null;
        m_camera.SetActive(true);
        while (true)
        {
            // Elapsed time comes from Time.realtimeSinceStartup, so the animation still runs when
            // Time.timeScale is zero.
            lastRealTime = Time.realtimeSinceStartup;
            yield return null;
            deltaTime = Time.realtimeSinceStartup - lastRealTime;            
            // At 8 per second, growing from 0.2 to the 1.05 clamp takes about 0.11 s.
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
            // Shrinks at 1 per second from 1.05, which takes about 0.05 s, then snaps to exactly
            // 1.
            m_camera.transform.localScale -= new Vector3(deltaTime * scaleSpeed2, deltaTime * scaleSpeed2, 1);
            if (m_camera.transform.localScale.x < 1)
            {
                m_camera.transform.localScale = Vector3.one;
                break;
            }
        }
        m_canClick = true;
    }

    private IEnumerator HideWindow()
    {
        float elapsedTime = 0;
        float scaleSpeed1 = 10.0f;
        m_canClick = false;
        float lastRealTime = 0f;
        float deltaTime = 0f;
        do
        {
            lastRealTime = Time.realtimeSinceStartup;
            yield return null;
            deltaTime = Time.realtimeSinceStartup - lastRealTime;
            // At 10 per second, a full-size camera reaches scale 0 in about 0.1 s; the do-while
            // runs at least once, and the object is deactivated after it ends.
            m_camera.transform.localScale -= new Vector3(deltaTime * scaleSpeed1, deltaTime * scaleSpeed1, 1);
        } while (m_camera.transform.localScale.x > 0);
        gameObject.SetActive(false);
    }

    private void BtnOnClickHandler(GameObject go)
    {
        if (!m_canClick)
        {
            return;
        }

        // Hide starts before the callback runs. If the callback opens another query, SetInfo stops
        // this HideWindow, so the reused dialog stays visible.
        StartCoroutine("HideWindow");

        // The single button and the right button both confirm; the left button cancels.
        if (go == m_oneBtnGo || go == m_twoBtnRightGo)
        {
            OnConfirm(go);
        }
        else if (go == m_twoBtnLeftGo)
        {
            OnCancel(go);
        }
        else
        {
            return;
        }
    }

    private void CanBeClick()
    {
        m_canClick = true;
    }

    private void _HideWindowProc()
    {
        // Closes at once without the hide animation and drops only the cancel callback.
        m_cancelCallback = null;
        gameObject.SetActive(false);
    }

    public static void HideWindowProc()
    {
        if (m_self != null)
        {
            m_self._HideWindowProc();
        }
    }

    private void OnConfirm(GameObject go)
    {
        if (m_confirmCallback != null)
        {
            m_confirmCallback();
        }
    }

    private void OnCancel(GameObject go)
    {
        if (m_cancelCallback != null)
        {
            m_cancelCallback();
        }
    }

    public void OnValueChange()
    {
        // Passes the toggle's current value to the check callback, if one was given.
        if (m_CheckCallback != null) { m_CheckCallback(m_Toggle.value); }
    }

    private void SetInfo(string title, string content, string confirmBtnText, string cancelBtnText, string checkText, Callback confirmCallback, Callback cancelCallback, Callback<bool> checkCallback, bool isOneBtn, bool isCheck = false)
    {
        m_content.text = content;
        m_checkBoxLabel.text = checkText;
        StopCoroutine("HideWindow");
        // A null or empty title is shown as empty text.
        if (string.IsNullOrEmpty(title))
        {
            m_title.text = string.Empty;
        }
        else
        {
            m_title.text = title;
        }
        m_confirmCallback = confirmCallback;
        m_cancelCallback = cancelCallback;
        m_CheckCallback = checkCallback;
        if (isOneBtn)
        {
            m_twoBtnLeftGo.SetActive(false);
            m_twoBtnRightGo.SetActive(false);
            m_oneBtnGo.SetActive(true);

            // In one-button mode, an empty label falls back to the localized CANCEL text, while a
            // click on that button still runs the confirm callback.
            if (!string.IsNullOrEmpty(confirmBtnText))
            {
                m_oneBtnLabel.text = confirmBtnText;
            }
            else
            {
                m_oneBtnLabel.text = Localization.Get("CANCEL");
            }
        }
        else
        {
            m_twoBtnLeftGo.SetActive(true);
            m_twoBtnRightGo.SetActive(true);
            m_oneBtnGo.SetActive(false);

            if (!string.IsNullOrEmpty(confirmBtnText))
            {
                m_twoBtnRightLabel.text = confirmBtnText;
            }
            else
            {
                m_twoBtnRightLabel.text = Localization.Get("CONFIRM");
            }

            if (!string.IsNullOrEmpty(cancelBtnText))
            {
                m_twoBtnLeftLabel.text = cancelBtnText;
            }
            else
            {
                m_twoBtnLeftLabel.text = Localization.Get("CANCEL");
            }
        }

        // The check box is hidden unless isCheck is true; the overloads without a check box pass
        // false.
        m_CheckBoxGo.gameObject.SetActive(isCheck);

        StartCoroutine("ShowWindow");
    }

    public static void ShowQueryWindow(string title, string content, string confirmBtnText, string cancelBtnText, Callback confirmCallback, Callback cancelCallback, bool isOneBtn)
    {
        _Create();
        m_self.SetInfo(title, content, confirmBtnText, cancelBtnText, string.Empty, confirmCallback, cancelCallback, null, isOneBtn);
    }

    public static void ShowQueryWindow(string title, string content, string confirmBtnText, string cancelBtnText, Callback confirmCallback = null, Callback cancelCallback = null)
    {
        // Defaults to the two-button layout.
        ShowQueryWindow(title, content, confirmBtnText, cancelBtnText, confirmCallback, cancelCallback, false);
    }

    public static void ShowQueryWindow(string title, string content, string confirmBtnText, string cancelBtnText, string checkText, Callback confirmCallback, Callback cancelCallback, Callback<bool> checkCallback, bool isCheck = false , bool isOneBtn =false)
    {
        _Create();
        m_self.SetInfo(title, content, confirmBtnText, cancelBtnText, checkText, confirmCallback, cancelCallback, checkCallback, isOneBtn ,isCheck);
    }
    private static void _Create()
    {
        Messenger.Broadcast(KKMacro.CST_UIWINDOW_CREATE);

        if (m_self != null)
        {
            // Reactivating runs OnEnable, which resets m_canClick and subscribes to the click
            // message again.
            m_self.gameObject.SetActive(true);
        }
        else
        {
            // Instantiate runs the prefab's Awake, which stores m_self, so the caller can use it
            // right after _Create returns.
            GameObject go = (GameObject)Instantiate(Resources.Load("CommonWindows/QueryWindow_UI Root"));
            go.transform.localPosition = new Vector3(0, 99, -1003);
        }
    }
}
