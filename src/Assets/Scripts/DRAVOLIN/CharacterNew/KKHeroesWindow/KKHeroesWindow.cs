/*
 * Heroes window with three tabs driven by toggles. Each toggle handler changes the title sprite
 * when its toggle turns on. Create registers the new prefab instance with KKUIWindowMgr; if
 * registration is refused, it destroys the instance and returns null. The two CreateAndShow
 * helpers then either switch to the fetter tab or mark the list panel to open on unsummoned
 * characters. Closing goes through the window manager and broadcasts a red-point update.
 */
using UnityEngine;


public class KKHeroesWindow : KKUIWindow {

	public GameObject				      m_closeBtn;

	public KKUICharacterListPanel         m_characterListPanelCS;
	public KKCharacterFetterPanel         m_fetterPanelCS;


	public UIToggle m_allCollectedToggle;
	public UIToggle m_handbookToggle;
	public UIToggle m_fetterToggle;

	public UISprite m_titleSprite;

	void Start () {


		UIEventListener.Get(m_closeBtn).onClick 	  = 	CloseWindow;
		

		EventDelegate.Add(m_allCollectedToggle.onChange, AllCollectedOnToggle);
		EventDelegate.Add(m_handbookToggle.onChange, HandbookOnToggle);
		EventDelegate.Add(m_fetterToggle.onChange, FetterOnToggle);

		m_fetterPanelCS.CheckAndUpdateRedPoint();

	}

	void AllCollectedOnToggle() {
		bool isOn = UIToggle.current.value;

		// NGUI fires onChange when a toggle turns on and when it turns off. The isOn test ignores
		// the turn-off, and base.enabled ignores changes while the component is disabled.
		if (base.enabled && isOn)
		{
			m_titleSprite.spriteName = "all_collected_text";
			m_titleSprite.MakePixelPerfect();
		}
	}

	void HandbookOnToggle() {
		bool isOn = UIToggle.current.value;
		
		if (base.enabled && isOn)
		{
			m_titleSprite.spriteName = "handbook_text";
			m_titleSprite.MakePixelPerfect();
		}
	}

	void FetterOnToggle() {
		bool isOn = UIToggle.current.value;

		if (base.enabled && isOn)
		{
			m_titleSprite.spriteName = "fetter_text";
			m_titleSprite.MakePixelPerfect();
		}
	}
		
	private void TestCase_CreateCharacterList() {

		
	}

	private void ShowFetterWindow() {
		// All three toggles are set explicitly, so the fetter tab ends up as the only one switched
		// on.
		m_allCollectedToggle.value = false;
		m_handbookToggle.value = false;
		m_fetterToggle.value = true;
	}

	private void ShowSummonWindow() {
		m_characterListPanelCS.directToUnsummon = true;
	}

	public static GameObject Create()
	{
		GameObject window = Instantiate(Resources.Load("UIWindows/HeroesWindow")) as GameObject;

		// A false result means the manager would not take the window; the caller receives null and
		// the CreateAndShow helpers return early.
		if (!KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_HEROES, window))
		{
			Destroy(window);
			return null;
		}
		return window;
	}


	public static void CreateAndShowFetterWindow() {
		GameObject window = Create();
		if (window == null) {
			return;
		}
		
		KKHeroesWindow heroesWindow = window.GetComponent<KKHeroesWindow>();
		heroesWindow.ShowFetterWindow();
	}

	public static void CreateAndShowSummonWindow() {
		GameObject window = Create();
		if (window == null) {
			return;
		}
		
		KKHeroesWindow heroesWindow = window.GetComponent<KKHeroesWindow>();
		heroesWindow.ShowSummonWindow();
	}
	
	#region 按钮事件处理
	
	//关闭界面
	private void CloseWindow(GameObject go) {
		KKUIWindowMgr.CloseWindow (KKWindowID.E_WINDOW_ID_HEROES);
		Messenger.Broadcast(KKMacro.CST_CITY_UPDATE_HEROES_BTN_RED_POINT);
	}

	#endregion
}
