/*
 * Holds view bindings for two activity windows and plain data records for activity settings. Each
 * view class's constructor finds its container by class name under the UI system's parent
 * transform, then caches child objects and components by fixed hierarchy paths. Because of this, a
 * view can only be built after that hierarchy exists. The record classes contain only public
 * fields with defaults and fixed-size arrays.
 */
using UnityEngine;
using LitJson;

#region KKActivity

public class KKActivity
{
    // Button
    public GameObject m_CloseButton;
    public GameObject[] m_Obj = new GameObject[2];

    // Transform
    public Transform[] m_Tran = new Transform[1];

    // Label
    public UILabel[] m_Label = new UILabel[1];

    // Texture
    public UITexture[] m_Texture = new UITexture[1];

    // Sprite
    public UISprite[] m_Sprite = new UISprite[1];

    // Toggle
    public UIToggle[] m_Toggle = new UIToggle[1];

    public Camera[] m_Camera = new Camera[1];

    /// <summary>
    /// Transform.Find returns null for a missing path, so a renamed or absent child makes the
    /// following .gameObject access throw, and construction fails.
    /// </summary>
    public KKActivity()
    {
        Transform mTraParent = KKSingleton<KKUISystem>.Instance.parentTran;
        Transform mTraContainer = mTraParent.Find("KKActivity").transform;

        m_CloseButton = mTraContainer.Find("Body/CloseButton").gameObject;
        m_Obj[0] = mTraContainer.Find("Body/Button/PveBtn").gameObject; 
        m_Obj[1] = mTraContainer.Find("Body/Button/PvpBtn").gameObject; 
        m_Tran[0] = mTraContainer.Find("Body").transform; 
    }

    /// <summary>
    /// Returns the class name, which is the same string the constructor uses to find the container
    /// under the parent.
    /// </summary>
    public static string UIName
    {
        get { return typeof(KKActivity).Name; }
    }
}

#endregion

#region KKActivityIng

public class KKActivityIng
{
    // Button
    public GameObject m_CloseButton;
    public Transform m_ShowScrollViewList;
    public Transform m_ShowScreenList;
    public UIPanel m_ShowScreenPanelList;
    public GameObject m_ShowScrollViewVertical;
    public GameObject m_TitleName;

    public GameObject[] m_ActivityIngObj = new GameObject[1];
    public UILabel[] m_ActivityIngLabel = new UILabel[2];

    /// <summary>
    /// The scroll view's root transform, its UIPanel and its Grid child are looked up separately
    /// from the same base path.
    /// </summary>
    public KKActivityIng()
    {
        Transform mTraParent = KKSingleton<KKUISystem>.Instance.parentTran;
        Transform mTraContainer = mTraParent.Find("KKActivityIng").transform;

        m_CloseButton = mTraContainer.Find("CloseButton").gameObject;
        m_ShowScreenList = mTraContainer.Find("ActivityList/KKScrollViewVertical/Grid").transform;
        m_ShowScreenPanelList = mTraContainer.Find("ActivityList/KKScrollViewVertical").GetComponent<UIPanel>();
        m_ShowScrollViewList = mTraContainer.Find("ActivityList/KKScrollViewVertical").transform;
        m_ActivityIngObj[0] = mTraContainer.Find("ActivityShow").gameObject;
        m_TitleName = mTraContainer.Find("Title/Name").gameObject;
        m_ActivityIngLabel[1] = mTraContainer.Find("Title1/Label").GetComponent<UILabel>();
    }

    public static string UIName
    {
        get { return typeof(KKActivityIng).Name; }
    }
}

#endregion

#region ActivityIngXml_1

/// <summary>
/// Activity record. Scalar strings start as string.Empty, while each array field holds 20 slots
/// whose elements start as null for strings and DropItems and as 0 for ints.
/// </summary>
public class ActivityIngXml_1
{
    // ID
    public int XnlDate_1;

    // Name
    public string XnlDate_4 = string.Empty;

    // KeyWords
    public string XnlDate_5 = string.Empty;

    // Describle
    public string XnlDate_6 = string.Empty;

    // TitleImage
    public string XnlDate_7 = string.Empty;

    // ListImage
    public string XnlDate_8 = string.Empty;

    // MapUrl
    public string XnlDate_9 = string.Empty;

    // NpcName
    public string XnlDate_10 = string.Empty;

    // Tip
    public string XnlDate_11 = string.Empty;

    // ConDition
    public string XnlDate_12 = string.Empty;

    // BtnName
    public string XnlDate_13 = string.Empty;

    // ActivityType
    public int XnlDate_2;

    // Limit
    public int XnlDate_3;

    public int XnlDate_14;

    public int XnlDate_15;

    // Prize 
    public protocol.DropItems[] XnlDate_16 = new protocol.DropItems[20];

    // PrizeExp
    public int[] XnlDate_17 = new int[20];

    public int XnlDate_18;

    /// <summary>
    /// Defaults to 1 rather than 0 when no value is assigned.
    /// </summary>
    public int XnlDate_19 = 1;

    public string[] XnlDate_20 = new string[20];

    public string[] XnlDate_21 = new string[20];
}

#endregion

#region ActivityIngXml_3

/// <summary>
/// Record with a fixed array of 20 ints that all start at 0, so any slot that is never filled reads
/// as 0.
/// </summary>
public class ActivityIngXml_3
{
    // ID
    public int XnlDate_1;

    // type
    public int XnlDate_2;

    // anyOne
    public bool XnlDate_3;

    // num
    public int XnlDate_4;

    // id
    public int[] XmlDate = new int[20];
}

#endregion
