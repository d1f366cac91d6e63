/*
 * Shows a popup announcing a newly obtained badge. Create destroys any earlier popup held in the
 * shared KKGetBadgeWindowData, broadcasts the window-create message, instantiates the prefab and
 * calls Show to fill in the badge's name and icon and store its type. Later, Start registers the
 * static instance, wires the two buttons and starts the popup animation on the child camera.
 * Either button destroys the popup and clears the shared reference; the check button first opens
 * the collection window, and the close button first releases the badge id.
 */
using UnityEngine;
using protocol;
using LocalDataProto;

public class KKGetBadgeWindow : MonoBehaviour
{
    public GameObject m_checkBtn;
    public GameObject m_closeBtn;
    public UITexture m_badgeIcon;
    public UILabel m_nameLabel;

    int m_badgeType;
    static KKGetBadgeWindow m_self;

    public static KKGetBadgeWindow GetInstance()
    {
        return m_self;
    }

    void OnDestroy()
    {
        m_self = null;
    }

	void Start () 
    {
        // m_self is set here rather than at creation, so GetInstance returns null between
        // Instantiate and this object's first Start.
        m_self = this;
        UIEventListener.Get(m_checkBtn).onClick = CheckListen;
        UIEventListener.Get(m_closeBtn).onClick = CloseListen;
        UICamera c = transform.GetComponentInChildren<UICamera>();
        KKUIPopupAnimation.Create(c.gameObject, null);
	}

    public static void Create(BadgeInfo info)
    {
        // Only one badge popup exists at a time, so an earlier one is destroyed before the new one
        // is built.
        if (KKGetBadgeWindowData.GetInstance().m_getBadgeWindow!=null)
        {
            Destroy(KKGetBadgeWindowData.GetInstance().m_getBadgeWindow);
            KKGetBadgeWindowData.GetInstance().m_getBadgeWindow = null;
        }  

        Messenger.Broadcast(KKMacro.CST_UIWINDOW_CREATE);
        KKGetBadgeWindowData data = KKGetBadgeWindowData.GetInstance();
        data.m_getBadgeWindow = (GameObject)(Instantiate(Resources.Load("Badge/BadgeRewardWindow_UI Root")));
        data.m_getBadgeWindow.transform.localPosition = new Vector3(0f,500f,0f);
        data.m_getBadgeWindow.transform.localScale = Vector3.one;
        // Show runs right after Instantiate and before this object's Start, so the contents are
        // filled in before the buttons are wired.
        data.m_getBadgeWindow.GetComponent<KKGetBadgeWindow>().Show(info);
    }

    void Show(BadgeInfo info)
    {       
        KKBadgeInfo localInfo = KKBadgeDataMgr.GetInstance().GetLocalBadgeInfo(info.badgeId);
        m_nameLabel.text = localInfo.m_badgeName;
        // The type is kept on the shared data object rather than on this component, so it outlives
        // the window until ResetType clears it.
        KKGetBadgeWindowData.GetInstance().m_badgeType = localInfo.m_badgeType;
        m_badgeIcon.mainTexture = Resources.Load(string.Format("Texture/Badge/{0}",localInfo.m_badgeRes)) as Texture;
        m_badgeIcon.MakePixelPerfect();
    }

    void CheckListen(GameObject go)
    {
        KKFunCollectWin.CreateWinFirstBadge();
        Destroy(gameObject);
        // Clearing the shared reference keeps the data object from pointing at a destroyed window
        // when Create runs next.
        KKGetBadgeWindowData.GetInstance().m_getBadgeWindow = null;
    }

    void CloseListen(GameObject go)
    {    
        KKBadgeDataMgr.GetInstance().ReleaseBadgeId();  
        Destroy(gameObject);
        KKGetBadgeWindowData.GetInstance().m_getBadgeWindow = null;
    }
}
