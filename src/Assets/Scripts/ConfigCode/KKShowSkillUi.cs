/*
 * Builds a skill window with two buttons. Create loads the prefab from Resources, places it, and
 * calls Show. Show stores both callbacks, sets the texts, and clones the skill item template under
 * the grid once per skill. Each button runs its own callback and then destroys the window. A
 * real-time PvP timeout message closes the window through CloseWindow, which runs the left
 * callback; that listener is added in Awake and removed in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class KKShowSkillWindow : MonoBehaviour {
    public enum ShowType
    {
        E_CHANGE_PM = 0,
        E_USE_PP,
        E_MAX,
    };

    public UILabel m_tipsLabel;
    public UILabel m_windowLabel;
    public GameObject m_leftBtn;
    public GameObject m_rightBtn;
    public UIGrid    m_skillItemNode;
    public GameObject m_skillItem;

    /// <summary>
    /// Both are set by Show; either may be null, and then its button only closes the window.
    /// </summary>
    private Callback m_leftCallBack;
    private Callback m_rightCallBack;

    void Awake()
    {
        UIEventListener.Get(m_leftBtn).onClick  = LeftListen;
        UIEventListener.Get(m_rightBtn).onClick = RightListen;
        // OnDestroy removes this listener, so timeouts sent after the window is gone do not reach
        // it.
        Messenger.AddListener(KKMacro.RTP_OP_TIME_OUT, RealPvpOpTimeOutProc);
    }

    void OnDestroy()
    {
        Messenger.RemoveListener(KKMacro.RTP_OP_TIME_OUT, RealPvpOpTimeOutProc);
    }

    void RealPvpOpTimeOutProc()
    {
        CloseWindow(this.gameObject);
    }

    /// <summary>
    /// The go argument is not used. A timeout acts like the left button: Unity defers Destroy to
    /// the end of the frame, so the callback still runs while the window exists.
    /// </summary>
    public void CloseWindow(GameObject go)
    {
        GameObject.Destroy(this.gameObject);

        if (m_leftCallBack != null)
        {
            m_leftCallBack.Invoke();
        }
    }

    public static void Create(List<KKSkillInfo> skillList, string title, string content, string leftBtnContext, string rightBtnContext, 
                              Callback leftCallBack, Callback rightCallBack)
    {
        GameObject a      = (GameObject)GameObject.Instantiate(Resources.Load("Characters/ShowSkillWindow_UI Root"));
                   a.transform.localPosition = new Vector3(0, -500,  0);
                   a.transform.localScale    = Vector3.one;
        a.GetComponent<KKShowSkillWindow>().Show(skillList, title, content, leftBtnContext, rightBtnContext, leftCallBack, rightCallBack);
    }

    void Show(List<KKSkillInfo> skillList, string title, string content, string leftBtnContext, string rightBtnContext, Callback leftCallBack, Callback rightCallBack)
    {
        m_leftCallBack  = leftCallBack;
        m_rightCallBack = rightCallBack;

        m_tipsLabel.text   = title;
        m_windowLabel.text = content;

        m_leftBtn.GetComponentInChildren<UILabel>().text  = leftBtnContext;
        m_rightBtn.GetComponentInChildren<UILabel>().text = rightBtnContext;

        // skillList must not be null; an empty list shows no skill rows.
        for (int i = 0; i < skillList.Count; i ++)
        {
            GameObject a = GameObject.Instantiate(m_skillItem) as GameObject;
            a.transform.parent      = m_skillItemNode.transform;
            a.transform.localPosition = Vector3.zero;
            a.transform.localScale    = Vector3.one;
            // Each clone is activated after being parented and reset to zero position and unit
            // scale under the grid.
            a.SetActive(true);

            KKShowSkillItem ski = a.GetComponent<KKShowSkillItem>();
            ski.Create(skillList[i]);
        }
    }

    /// <summary>
    /// The callback runs before Destroy is called.
    /// </summary>
    void LeftListen(GameObject go)
    {
        if (m_leftCallBack != null)
        {
            m_leftCallBack();
        }

        GameObject.Destroy(this.gameObject);
    }

    void RightListen(GameObject go)
    {
        if (m_rightCallBack != null)
        {
            m_rightCallBack();
        }

        GameObject.Destroy(this.gameObject);
    }
}
