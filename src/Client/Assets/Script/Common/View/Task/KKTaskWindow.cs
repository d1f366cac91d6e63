/*
 * Drives the quest window's four tabs: main, daily, achievement and dispatch. Each tab has a
 * background and checkmark on the left, a list, and a detail panel on the right. Start wires the
 * click handlers, stores the player level and publishes the instance. Each tab handler checks the
 * tab's open level and then shows only its own list and panel. A delayed check compares the stored
 * level with the current one to decide whether to show the upgrade window.
 */
using UnityEngine;

public class KKTaskWindow : KKUIWindow {

	public GameObject m_closeBtn;
	public UIButton m_mainTaskBtn;
	public UIButton m_taskBtn;
	public UIButton m_achBtn;
	public UIButton m_rewardBtn;

	public KKTaskListView m_mainTaskList;
	public KKTaskListView m_taskList;
	public KKTaskListView m_achList;
	public KKTaskListView m_rewardList;

	//toogle切换
	public GameObject m_taskLeftPanel;//left Panel
	
	public GameObject mainTaskBackground;//主线, 背景和框选
	public GameObject mainTaskCheckmark;
	
	public GameObject dayTaskBackground;//每日，背景和框选
	public GameObject dayTaskCheckmark;
	
	public GameObject achTaskBackground;//成就，背景和框选
	public GameObject achTaskCheckmark;//框选

	public  GameObject rewardTaskBackground;
	public  GameObject rewardTaskCheckmard;

	public KKMainTaskPanel m_mainTaskPanel;//右边详细任务面板
	public KKTaskPanel m_taskPanel;//右边详细任务面板
	public KKAchPanel m_achPanel;//右边详细任务面板
	public KKRewardTaskPanel m_rewardPanel;

	/// <summary>
	/// The level last seen by the window; AddgradeLvPanel raises it after showing the upgrade
	/// window, so each gain is shown once.
	/// </summary>
	public int m_lastPlayerLv;

	private static KKTaskWindow m_self;
	/// <summary>
	/// Returns null until Start has run, and again after OnDestroy.
	/// </summary>
	public static KKTaskWindow GetInstance () {
		return m_self;
	}

	void OnDestroy () {
		m_self = null;
	}
	
	void Start () {
		UIEventListener.Get (m_closeBtn).onClick = CloseWindow;
		UIEventListener.Get (m_mainTaskBtn.gameObject).onClick = OnClickMainToggle;
		UIEventListener.Get (m_taskBtn.gameObject).onClick = OnClickDayToggle;
		UIEventListener.Get (m_achBtn.gameObject).onClick = OnClickAchToggle;
		UIEventListener.Get (m_rewardBtn.gameObject).onClick = OnClickRewardToggle;
		m_lastPlayerLv = KKPlayer.sharedInstance ().GetLv ();
		// Set only here, after the listeners and level are in place, so anything reached through
		// GetInstance already has them.
		m_self = this;
		// Players at level 10 or above open on the daily tab and others on the main tab; null is
		// passed because the handlers ignore their argument. If the daily tab's open level is
		// still above the player's, OnClickDayToggle shows its popup and returns without switching
		// any tab.
		if (KKPlayer.sharedInstance ().GetLv () >= 10) {
			OnClickDayToggle (null);
		} else {
			OnClickMainToggle (null);
		}
	}

	public void _DelayAddgradeLvPanel () {
		// Invoke calls the method by name, so renaming DelayAddgradeLvPanel silently stops the
		// call. The 0.1 second delay defers the check past the current frame.
		Invoke("DelayAddgradeLvPanel", 0.1f);
	}

	void DelayAddgradeLvPanel () {
		AddgradeLvPanel (GetInstance().m_lastPlayerLv);
	}

	void AddgradeLvPanel (int lastLv) {
		int currLv = KKPlayer.sharedInstance ().GetLv ();
		// Example: with a stored level of 9 and a current level of 11, one upgrade window is
		// created and 11 is stored. A second call at level 11 does nothing, and a level drop never
		// shows the window.
		if (currLv > lastLv) {
			KKUserAccountUpgradeWindow.Create();
			GetInstance ().m_lastPlayerLv = currLv;
		} 
	}

	public void CloseWindow (GameObject go) {
		UnityEngine.Debug.Log ("Task CloseWindow");
		// When the task controller owns this window, closing goes through the controller;
		// otherwise the window manager closes it by the task window id.
		if (TorvoNia.Singleton<KKTaskController>.GetInstance().view == this)
		{
			TorvoNia.Singleton<KKTaskController>.GetInstance().Close();
		} else {
			KKUIWindowMgr.CloseWindow (KKWindowID.E_WINDOW_ID_TASK);
		}
	}

	//"主线" toggle的回调函数
	void OnClickMainToggle (GameObject go) {
		// The selected tab hides its background and shows its checkmark; the other three tabs do
		// the reverse.
		SetBtnActive (mainTaskBackground, false);
		SetBtnActive (mainTaskCheckmark, true);
		
		SetBtnActive (dayTaskBackground, true);
		SetBtnActive (dayTaskCheckmark, false);
		
		SetBtnActive (achTaskBackground, true);
		SetBtnActive (achTaskCheckmark, false);
		
		SetBtnActive (rewardTaskBackground, true);
		SetBtnActive (rewardTaskCheckmard, false);

		// Only the selected tab's list and detail panel stay active, so one list and one panel are
		// visible.
		SetBtnActive (m_mainTaskList.gameObject, true);
		SetBtnActive (m_taskList.gameObject, false);
		SetBtnActive (m_achList.gameObject, false);
		SetBtnActive (m_rewardList.gameObject, false);
		
		SetBtnActive (m_mainTaskPanel.gameObject, true);
		SetBtnActive (m_taskPanel.gameObject, false);
		SetBtnActive (m_achPanel.gameObject, false);
		SetBtnActive (m_rewardPanel.gameObject, false);
	}
	
	//"每日任务" toggle的回调函数
	void OnClickDayToggle (GameObject go) {
		// This gate is shared by the daily, achievement and dispatch tabs. Below the activity's
		// open level, a popup shows that level formatted into localized text, and the current tab
		// stays as it was.
		int openLv = KKSingleton<KKUIDataMgr>.Instance.GetActivityOpenLvs(800300003);
		if(KKPlayer.sharedInstance().GetLv() < openLv)
		{
			KKPopupWindow.ShowPopupWindow(string.Format(Localization.Get("ACTIVITY_TITLE_181"),openLv));
			return;
		}
		SetBtnActive (mainTaskBackground, true);
		SetBtnActive (mainTaskCheckmark, false);
		
		SetBtnActive (dayTaskBackground, false);
		SetBtnActive (dayTaskCheckmark, true);
		
		SetBtnActive (achTaskBackground, true);
		SetBtnActive (achTaskCheckmark, false);
		
		SetBtnActive (rewardTaskBackground, true);
		SetBtnActive (rewardTaskCheckmard, false);

		SetBtnActive (m_mainTaskList.gameObject, false);
		SetBtnActive (m_taskList.gameObject, true);
		SetBtnActive (m_achList.gameObject, false);
		SetBtnActive (m_rewardList.gameObject, false);
		
		SetBtnActive (m_mainTaskPanel.gameObject, false);
		SetBtnActive (m_taskPanel.gameObject, true);
		SetBtnActive (m_achPanel.gameObject, false);
		SetBtnActive (m_rewardPanel.gameObject, false);
	}
	
	//"成就任务" toggle的回调函数
	void OnClickAchToggle (GameObject go) {
		int openLv = KKSingleton<KKUIDataMgr>.Instance.GetActivityOpenLvs(800300002);
		if(KKPlayer.sharedInstance().GetLv() < openLv)
		{
			KKPopupWindow.ShowPopupWindow(string.Format(Localization.Get("ACTIVITY_TITLE_181"),openLv));
			return;
		}
		SetBtnActive (mainTaskBackground, true);
		SetBtnActive (mainTaskCheckmark, false);
		
		SetBtnActive (dayTaskBackground, true);
		SetBtnActive (dayTaskCheckmark, false);
		
		SetBtnActive (achTaskBackground, false);
		SetBtnActive (achTaskCheckmark, true);
		
		SetBtnActive (rewardTaskBackground, true);
		SetBtnActive (rewardTaskCheckmard, false);

		SetBtnActive (m_mainTaskList.gameObject, false);
		SetBtnActive (m_taskList.gameObject, false);
		SetBtnActive (m_achList.gameObject, true);
		SetBtnActive (m_rewardList.gameObject, false);
		
		SetBtnActive (m_mainTaskPanel.gameObject, false);
		SetBtnActive (m_taskPanel.gameObject, false);
		SetBtnActive (m_rewardPanel.gameObject, false);
		SetBtnActive (m_achPanel.gameObject, true);
	}
	
	//"派遣任务" toggle的回调函数
	void OnClickRewardToggle (GameObject go) {
		int openLv = KKSingleton<KKUIDataMgr>.Instance.GetActivityOpenLvs(800300015);
		if(KKPlayer.sharedInstance().GetLv() < openLv)
		{
			KKPopupWindow.ShowPopupWindow(string.Format(Localization.Get("ACTIVITY_TITLE_181"),openLv));
			return;
		}
		SetBtnActive (mainTaskBackground, true);
		SetBtnActive (mainTaskCheckmark, false);
		
		SetBtnActive (dayTaskBackground, true);
		SetBtnActive (dayTaskCheckmark, false);
		
		SetBtnActive (achTaskBackground, true);
		SetBtnActive (achTaskCheckmark, false);
		
		SetBtnActive (rewardTaskBackground, false);
		SetBtnActive (rewardTaskCheckmard, true);

		SetBtnActive (m_mainTaskList.gameObject, false);
		SetBtnActive (m_taskList.gameObject, false);
		SetBtnActive (m_achList.gameObject, false);
		SetBtnActive (m_rewardList.gameObject, true);
		
		SetBtnActive (m_mainTaskPanel.gameObject, false);
		SetBtnActive (m_taskPanel.gameObject, false);
		SetBtnActive (m_achPanel.gameObject, false);
		SetBtnActive (m_rewardPanel.gameObject, true);
	}
	
	void SetBtnActive (GameObject go, bool isActive) {
		// go.gameObject on a GameObject is the object itself. A null entry throws here, before the
		// rest of the handler runs.
		go.gameObject.SetActive(isActive);
	}
}
