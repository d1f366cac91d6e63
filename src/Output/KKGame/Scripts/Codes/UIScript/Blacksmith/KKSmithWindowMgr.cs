/*
 * Blacksmith window with forging, improve and extract tabs. Each of its static factories
 * instantiates the window prefab from Resources and registers it with the window manager under the
 * smith id, destroying the object if registration fails. The factory then picks which tab starts
 * active. The toggle handlers track whether the improve tab is selected. The close button uses
 * that flag, together with whether the window was opened from a character's equipment, to choose
 * between stepping back inside the improve panel and closing the window. The static instance is
 * set in Start and cleared in OnDestroy, so GetInstance returns null outside that span.
 */
using System;
using protocol;

/// <summary>
/// 类名：铁匠铺window4no3
/// 职责：管理，铁匠铺window，
/// 描述：铁匠铺windows，包括，打造装备（武器，防具，饰品，耗材），升级能力，提纯能力，
/// </summary>
public class KKSmithWindowMgr : KKUIWindow
{
    public UnityEngine.GameObject m_closeSmithBtn;
    public UIToggle m_forgingToggle;
    public UIToggle m_improveToggle;
    public UIToggle m_extractToggle;
    public KKEquipmentImprovePanel m_equipmentImprovePanel;
    public UnityEngine.GameObject m_forgingBtnRedPoint;
	/// <summary>
	/// True after the improve tab turns on, false after the forging tab turns on; no other code
	/// changes it.
	/// </summary>
	private bool m_isOnImproveEqPanel;

    /// <summary>
    /// Set only by ShowWithCharacterAndEquipment; when true, closing skips the improve panel's back
    /// step.
    /// </summary>
    private bool m_isComeFromCharacterWindow;

	private static KKSmithWindowMgr m_self;

    void Awake()
    {
        // Only improve and forging are hooked; the extract tab leaves the flag unchanged.
        EventDelegate.Add(m_improveToggle.onChange, ImproveEqOnToggle);
        EventDelegate.Add(m_forgingToggle.onChange, ForgingEqOnToggle);
    }
    
    void Start()
    {
        m_self = this;
        UIEventListener.Get(m_closeSmithBtn).onClick = this.CloseSmithListen;
        UIEventListener.Get(m_closeSmithBtn).onClickPlaySound = this.CloseSmithSound;
    }

    void CloseSmithSound(UnityEngine.GameObject go)
    {
        KKSoundMgr.PlayUiSeByAb(UISoundEffectType.E_BUILDING_MENU_CLOSE);
    }

	public static KKSmithWindowMgr GetInstance()
	{
		return m_self;
	}

    void OnDestroy()
    {
        m_self = null;
    }



    void ImproveEqOnToggle()
    {
        // UIToggle.current is the toggle that raised this change; a toggle turning off is ignored.
        bool curValue = UIToggle.current.value;
        if (enabled && curValue)
        {
            m_isOnImproveEqPanel = true;
            
        }
        
      
    }
    void ForgingEqOnToggle()
    {
        bool curValue = UIToggle.current.value;
        if (enabled && curValue)
        {
            m_isOnImproveEqPanel = false;

        }
    }



    /// <summary>
    /// Returns the component so callers can configure the new window, as CreateForImproveEquipment
    /// does.
    /// </summary>
    public static KKSmithWindowMgr Create()
    {
        UnityEngine.GameObject kKSmithWindowObj = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Buildings/Blacksmith/BlacksmithlWindow")) as UnityEngine.GameObject;

        if (!KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_SMITH, kKSmithWindowObj))
        {
            UnityEngine.Object.Destroy(kKSmithWindowObj);
        }

       
        return kKSmithWindowObj.GetComponent<KKSmithWindowMgr>();
    }

    public static void CreateImproveEqOnToggle()
    {
        UnityEngine.GameObject kKSmithWindowObj = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Buildings/Blacksmith/BlacksmithlWindow")) as UnityEngine.GameObject;

        if (!KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_SMITH, kKSmithWindowObj))
        {
            UnityEngine.Object.Destroy(kKSmithWindowObj);
        }
        KKSmithWindowMgr window = kKSmithWindowObj.GetComponent<KKSmithWindowMgr>();
        // Chooses the tab shown first; CreateSmith sets the opposite pair.
        window.m_improveToggle.startsActive = true;
        window.m_forgingToggle.startsActive = false;
    }

    public static void CreateSmith()
    {
        UnityEngine.GameObject kKSmithWindowObj = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Buildings/Blacksmith/BlacksmithlWindow")) as UnityEngine.GameObject;

        if (!KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_SMITH, kKSmithWindowObj))
        {
            UnityEngine.Object.Destroy(kKSmithWindowObj);
        }
        KKSmithWindowMgr window = kKSmithWindowObj.GetComponent<KKSmithWindowMgr>();
        window.m_improveToggle.startsActive = false;
        window.m_forgingToggle.startsActive = true;
    }

    /// <summary>
    /// Starts on the improve tab with the given equipment already placed in the improve panel.
    /// </summary>
    public void ShowWithCharacterAndEquipment(KKCharacterEquipmentSlot equipmentSlot)
    {
		m_forgingToggle.startsActive = false;
        m_improveToggle.startsActive = true;
        
        m_equipmentImprovePanel.ShowAndAddEquipment(equipmentSlot);
        m_isComeFromCharacterWindow = true;
    }

    public static void CreateForImproveEquipment(KKCharacterEquipmentSlot equipmentSlot)
    {
        KKSmithWindowMgr window = KKSmithWindowMgr.Create();
        window.ShowWithCharacterAndEquipment(equipmentSlot);
		// Turning off the collider keeps the extract tab from being clicked when opened for one
		// piece of equipment.
		window.m_extractToggle.GetComponent<UnityEngine.BoxCollider>().enabled = false;
    }
    
    /// <summary>
    /// Opened from a character, it always closes. On the improve tab with the improving view open,
    /// it first goes back to the character list, and a second press closes. In every other case it
    /// closes.
    /// </summary>
    private void CloseSmithListen(UnityEngine.GameObject go)
    {
        if (m_isComeFromCharacterWindow)
        {
            KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_SMITH);
        }
        else if (m_isOnImproveEqPanel)
        {
            if (m_equipmentImprovePanel.m_isInImprovingPanel)
            {
                m_equipmentImprovePanel.BackToCharacterList(null);
            }
            else
            {
                KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_SMITH);
            }
        }
        else
        {
            KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_SMITH);
        }
    }

}
