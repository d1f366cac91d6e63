/*
 * Shows a login notice panel: on start it copies the configured text into the label and makes the
 * close button destroy the panel, while a static reference lets other code reach the live
 * instance.
 */
using UnityEngine;

public class KKLoginNotice : MonoBehaviour {


    public string m_loginNoticetext;

    public UILabel m_noticeLabel;
    public GameObject m_closeBtn;


    private static KKLoginNotice m_self;

    /// <summary>
    /// Falls back to a scene search when Awake has not yet set the reference; returns null if no
    /// panel exists.
    /// </summary>
    public static KKLoginNotice GetInstance()
    {
        if (m_self == null)
        {
            m_self = FindObjectOfType<KKLoginNotice>();
        }
        return m_self;
    }

    void Awake()
    {
        m_self = this;
    }

	void Start () {

        UIEventListener.Get(m_closeBtn).onClick = ClosebtnListen;

        m_noticeLabel.text = m_loginNoticetext;
	}

    private void OnDestroy()
    {
        // Clearing the reference makes a later GetInstance search the scene again.
        m_self = null;
    }

	void Update () {
	
	}


    private void ClosebtnListen(GameObject go)
    {
        // Destroys the whole panel, which runs OnDestroy.
        Destroy(gameObject);
    }
}
