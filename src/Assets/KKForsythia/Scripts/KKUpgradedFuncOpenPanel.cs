/*
 * Shows a window after a building upgrade, listing what the new level unlocks. Create instantiates
 * the panel prefab, sets m_buildingId and registers the window with KKUIWindowMgr, destroying the
 * prefab if registration fails. Start, which runs after that assignment, loads the icon texture
 * for the id, fills the labels and builds one grid item per upgrade text. The close button and the
 * CST_CURR_STEP_ON_CLICK message both close the window through KKUIWindowMgr.
 */
using UnityEngine;
using System.Collections.Generic;

public class KKUpgradedFuncOpenPanel : KKUIWindow 
{
	public int m_buildingId;
	public UITexture m_buildIcon;
	private static KKUpgradedFuncOpenPanel m_self;
	public UILabel m_buildNameLabel;
	public UILabel m_buildLevelLabel;
	public GameObject m_closeBtn;
	public UIGrid m_iconNode;
	public GameObject m_upgradePanel;
	private int m_showUpgradeTextNum;

	private List<string> m_upgradeTextList = new List<string>();

	void Start () 
	{
		// GetInstance returns null until the first panel has started. After that it returns the
		// most recently started panel.
		m_self = this;
		UIEventListener.Get(m_closeBtn).onClick = CloseBtnListen;

		m_buildIcon.mainTexture = Resources.Load(string.Format("Texture/FunctionOpen/function_{0}", m_buildingId)) as Texture;
		m_buildIcon.MakePixelPerfect();

		// The level label receives the building name. The name label receives the localized
		// success text formatted with the level.
		m_buildLevelLabel.text = KKCityBuildingDataMgr.SharedInstance().GetBuildingName(m_buildingId);
		m_buildNameLabel.text = string.Format(Localization.Get("BUILDING_UPGRADE_SUCCESS"), 
			(KKCityBuildingDataMgr.SharedInstance().GetPbBuildLevel(m_buildingId)));
		InitBuildingIcon(m_buildingId);
		m_closeBtn.GetComponent<BoxCollider>().enabled = true;

		// This listener is removed in OnDestroy, so a destroyed panel is never called back.
		Messenger.AddListener(KKMacro.CST_CURR_STEP_ON_CLICK, CloseWindow);
	}

	void OnDestroy()
	{
		Messenger.RemoveListener(KKMacro.CST_CURR_STEP_ON_CLICK, CloseWindow);
	}

	void CloseWindow()
	{
		CloseBtnListen(null);
	}

	public static KKUpgradedFuncOpenPanel GetInstance()
	{
		return m_self;
	}

	public static void Create(int buildId)
	{
		GameObject funcOpenPanel = (GameObject)Instantiate(Resources.Load("Buildings/UpgradePannel/BuildingUpgradedFuncOpenPanel"));
		funcOpenPanel.GetComponent<KKUpgradedFuncOpenPanel>().m_buildingId = buildId;
		if (!KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_UPDRADE_PANNEL_FUNCTIONOPEN, funcOpenPanel))
		{
			Destroy(funcOpenPanel);
		}
		funcOpenPanel.transform.localPosition = new Vector3(0, 0, -2000);
	}

	void _DelayCloseBtnCollider()
	{
		Invoke("DelayCloseBtnCollider", 1.0f);
	}

	void DelayCloseBtnCollider()
	{
		m_closeBtn.GetComponent<BoxCollider>().enabled = true;
	}

	void CloseBtnListen(GameObject go)
	{
		KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_UPDRADE_PANNEL_FUNCTIONOPEN);
	}

	void InitBuildingIcon(int buildId)
	{
		// The current level condition selects the list of texts, and the list's Count sets how
		// many items are built.
		int num = KKCityBuildingDataMgr.SharedInstance().GetCurrentLevelCondition(m_buildingId);
		m_upgradeTextList = KKCityBuildingDataMgr.SharedInstance().GetUpgradeNeedAccountTextList(num);
		m_showUpgradeTextNum = m_upgradeTextList.Count;

		GetBuildingIcon(m_showUpgradeTextNum, buildId);
	}

	/// <summary>
	/// Each item's icon name is "index_buildId". For example, the second item for building 5 is
	/// "1_5".
	/// </summary>
	void GetBuildingIcon(int num, int buildId)
	{	
		for (int i = 0; i < num; i ++)
		{
			GameObject item = (GameObject)Instantiate(Resources.Load("Buildings/UpgradePannel/BuildingUpgradedFuncOpenItem"));

			item.transform.parent = m_iconNode.transform;
			item.transform.localScale = Vector3.one;

			item.GetComponent<KKUpgradedFuncOpenItem>().m_iconName = i + "_" + buildId;
			item.GetComponent<KKUpgradedFuncOpenItem>().m_context = m_upgradeTextList[i];
		}

		// Exactly two items get 300-wide cells. Any other count, including zero or one, gets 250.
		if (num == 2)
		{
			m_iconNode.cellWidth = 300;
		}
		else
		{
			m_iconNode.cellWidth = 250;
		}

		m_iconNode.repositionNow = true;
	}
}
