/*
 * Hosts the function-collect window and switches which content panel it shows. The static creators
 * set the tab that should open first, instantiate the window prefab and register it with the
 * window manager. On Start, Init loads the character and badge panels under FuntionRoot, hides
 * every panel, then builds one tab button per FunCollectTypeBtns value. A button's Init or click
 * broadcasts its type, and ChangeFunPanel receives that through the Messenger listener added in
 * OnEnable. ChangeFunPanel hides all panels, then shows the matching one and sets its title.
 */
using System;
using LocalDataProto;
using UnityEngine;

public class KKFunCollectWin : MonoBehaviour
{
	public GameObject FunTypeBtnModel;
	public UIGrid FunTypeBtnGrid;

	public GameObject CharacterTitlePanel;

    public GameObject m_mountPanel;

	public GameObject CloseBtn;

	public GameObject FuntionRoot;

    public UILabel LbTitle;

    private GameObject m_characterPanel;
    private GameObject m_fashionPanel;
    private GameObject m_followPanel;
    private GameObject m_badgePanel;
    
	private void OnEnable()
	{
		// OnEnable runs before Start, so the listener is already in place when the first-open
		// button broadcasts synchronously during Init.
		Messenger.AddListener<FunCollectTypeBtns>(KKMacro.CST_FUNCTION_COLLECT_TYPE, new Callback<FunCollectTypeBtns>(ChangeFunPanel));
	}

	private void OnDisable()
	{
		Messenger.RemoveListener<FunCollectTypeBtns>(KKMacro.CST_FUNCTION_COLLECT_TYPE, new Callback<FunCollectTypeBtns>(ChangeFunPanel));
	}

	/// <summary>
	/// 创建窗口
	/// </summary>
	public static void CreateWinByCharacter()
	{
		// The static value has to be set before Create, because the tab buttons read it inside
		// Init to decide which one selects itself.
		KKFunTypeBtn.FirstOpenType = FunCollectTypeBtns.FUNCOLLECT_TYPE_CHARACTER;
		Create();
	}

	/// <summary>
	/// 创建窗口
	/// </summary>
	public static void CreateWinFirstBadge()
	{
		KKFunTypeBtn.FirstOpenType = FunCollectTypeBtns.FUNCOLLECT_TYPE_BADGE;
		Create();
	}

	private static void Create()
	{
		GameObject obj = Instantiate(Resources.Load("KKFunCollect/KKFunCollect")) as GameObject;
		// If the window manager refuses the window, the new instance is destroyed so no stray copy
		// stays in the scene.
		bool ret = KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_KKFUNCTIONCOLLECT, obj);

		if (!ret)
		{
			Destroy(obj);
		}
	}

	private void Start()
	{
		this.Init();
		UIEventListener.Get(CloseBtn).onClick = this.ClosePanel;
	}

	void ClosePanel(GameObject go)
	{
		KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_KKFUNCTIONCOLLECT);
		// Closing also resets the type held by the badge window data, so the next open does not
		// carry over the old state.
		KKGetBadgeWindowData.GetInstance().ResetType();
	}

	public void Init()
	{
		LoadPrePrefab();
		// Reset runs after LoadPrePrefab so the freshly loaded panels start hidden until a tab
		// selects one.
		Reset();

		// Each enum value gets a button, including types that ChangeFunPanel does not handle;
		// those buttons only show a not-open popup when clicked.
		foreach (FunCollectTypeBtns type in Enum.GetValues(typeof(FunCollectTypeBtns)))
		{
			GameObject item = NGUITools.AddChild(this.FunTypeBtnGrid.gameObject, FunTypeBtnModel);
			item.SetActive(true);
			item.name = type.ToString();
			KKFunTypeBtn titleItem = item.GetComponent<KKFunTypeBtn>();
			// For the FirstOpenType value, Init ticks the toggle and broadcasts, which calls
			// ChangeFunPanel right away.
			titleItem.Init(type);
		}
		// Repositioning happens once, after all children exist, so the grid lays out every button.
		this.FunTypeBtnGrid.Reposition();
	}

	void LoadPrePrefab()
	{
        m_characterPanel = (GameObject)Instantiate(Resources.Load("Windows/KKPlayerSelect"));
        m_characterPanel.transform.parent = this.FuntionRoot.transform;
	    // Changing the parent keeps the world transform, so local position and scale are reset to
	    // sit the panel at the root's origin.
	    m_characterPanel.transform.localPosition =Vector3.zero;
	    m_characterPanel.transform.localScale = Vector3.one;

		m_badgePanel = KKBadgePanel.Create(this.FuntionRoot);
	}

	private void Reset()
	{
		if (this.CharacterTitlePanel!=null)
		{
			this.CharacterTitlePanel.SetActive(false);
		}

        if (m_characterPanel != null)
        {
            m_characterPanel.SetActive(false);
        }

        if (m_fashionPanel != null)
        {
            m_fashionPanel.SetActive(false);
        }

        if (m_mountPanel != null)
        {
            m_mountPanel.SetActive(false);
        }

        if (m_followPanel != null)
        {
            m_followPanel.SetActive(false);
        }

        if (m_badgePanel != null)
        {
            m_badgePanel.SetActive(false);
        }
	}

	public void ChangeFunPanel(FunCollectTypeBtns type)
	{
	    // Hiding everything first ensures only one panel is visible. For an unhandled type, every
	    // panel stays hidden and the title keeps its previous text.
	    Reset();
		if (type == FunCollectTypeBtns.FUNCOLLECT_TYPE_CHARACTER)
		{
		    if (m_characterPanel != null)
		    {
		        m_characterPanel.SetActive(true);
                LbTitle.text = Localization.Get("FUNCOLLECT_TYPE_CHARACTER");
            }
		}
        else if (type == FunCollectTypeBtns.FUNCOLLECT_TYPE_MOUNT)
        {
            if (m_mountPanel != null)
            {
                m_mountPanel.SetActive(true);
                LbTitle.text = Localization.Get("FUNCOLLECT_TYPE_MOUNT");
            }
        }
        else if (type == FunCollectTypeBtns.FUNCOLLECT_TYPE_BADGE)
		{
			if (m_badgePanel != null)
			{
				m_badgePanel.SetActive(true);
			    LbTitle.text = Localization.Get("FUNCOLLECT_TYPE_BADGE");
            }
		}
	}
}	
