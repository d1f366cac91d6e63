/*
 * Drives the building upgrade confirmation panel. CreateUpgradePannel instantiates the prefab and
 * registers it as a window. While enabled, the component is the static instance and listens for
 * the update-building message. That handler, UpdateBuilding, fills the icon, labels and currency
 * slots, caches the gold, ore and crystal costs for the current level, and greys each cost the
 * player cannot afford. Confirm sends an upgrade request only when gold and ore suffice, and
 * otherwise shows a shortage popup. Cancel recentres the panel and closes the window. ResetSprite
 * restores greyed slots once the player has enough.
 */
using UnityEngine;

public class KKUpdateBuilding : KKUIWindow {
	public GameObject m_buildUpdatePannel;
	public GameObject m_cancelUpdateBtn;
	public GameObject m_confirmUpdateBtn;

	public UILabel m_expendGoldNum;
	public UILabel m_expendOreNum;
	public UILabel m_expendCrystalNum;
	public GameObject m_goldIcon;
	public GameObject m_oreIcon;
	public GameObject m_crystalIcon;
	/// <summary>
	/// These sprites are taken from the currency slots by InitCurrencySlot and stay null until
	/// UpdateBuilding has run, so ResetSprite and DecideExpend need that call first.
	/// </summary>
	private UISprite m_goldNotEnough;
	private UISprite m_goldBackground;
	private UISprite m_oreNotEnough;
	private UISprite m_oreBackground;

	public UILabel m_updateBuildingLabel;
	public UISprite m_tipsCityIcon;
	public UITexture m_cityIcon;
	public UILabel m_upgradeDescribeLabel;

	public static KKUpdateBuilding m_self;
	public KKUIItemBaseSlot m_goldSlot;
	public KKUIItemBaseSlot m_oreSlot;
	
	/// <summary>
	/// The costs and building id are cached by UpdateBuilding for the later button and ResetSprite
	/// checks. The costs keep their previous values when the level is outside 1 to 4.
	/// </summary>
	int gold;
	int ore;
	int crystal;
	int buildingId;
	/// <summary>
	/// Returns the instance set in OnEnable. It is cleared only in OnDestroy, so a disabled panel
	/// is still returned.
	/// </summary>
	public static KKUpdateBuilding GetInstance()
	{
		return m_self;
	}

	void Start () 
	{
		// The handlers are attached once, in Start, replacing any earlier onClick delegate on
		// these buttons.
		UIEventListener.Get(m_cancelUpdateBtn).onClick = CancelUpdateListen;
		UIEventListener.Get(m_confirmUpdateBtn).onClick = ConfirmUpdateListen;
	}

	/// <summary>
	/// Builds item data for the gold and ore slots and has each slot call CreateIconSet. It then
	/// keeps each slot's icon sprite and background so they can be greyed or restored later. It
	/// runs on every UpdateBuilding call.
	/// </summary>
	void InitCurrencySlot()
	{
		LocalDataProto.KKLocalItemInfo goldItem = KKItemDataMgr.SharedInstance().GetLocalItemInfo(100000001);
		KKStartForgingSlot ss = m_goldSlot.GetComponent<KKStartForgingSlot>();
		KKUIItemBaseItem bi  = new KKUIItemBaseItem(); 
		bi.m_id = 100000001;
		protocol.ItemMsg pbitem2 = new protocol.ItemMsg();
		pbitem2.itemId = 100000001;
		bi.m_pbItem = pbitem2;
		bi.m_localItem = goldItem;
		bi.m_iconName = "test001";
		ss.m_itemData = bi;
		ss.CreateIconSet();
		m_goldNotEnough = ss.GetComponentInChildren<KKUIItemIconSet>().m_iconSprite;
		m_goldBackground = ss.GetComponent<KKStartForgingSlot>().bg;

		LocalDataProto.KKLocalItemInfo oreItem = KKItemDataMgr.SharedInstance().GetLocalItemInfo(110000005);
		KKStartForgingSlot oo = m_oreSlot.GetComponent<KKStartForgingSlot>();
		KKUIItemBaseItem oi  = new KKUIItemBaseItem(); 
		oi.m_id = 110000005;
		protocol.ItemMsg pbitem3 = new protocol.ItemMsg();
		pbitem3.itemId = 110000005;
		oi.m_pbItem = pbitem3;
		oi.m_localItem = oreItem;
		oi.m_iconName = "test001";
		oo.m_itemData = oi;
		oo.CreateIconSet();
		m_oreNotEnough = oo.GetComponentInChildren<KKUIItemIconSet>().m_iconSprite;
		m_oreBackground = oo.GetComponent<KKStartForgingSlot>().bg;
	}

	void OnEnable()
	{
		m_self = this;
		// Adding the listener here and removing it in OnDisable means the panel reacts to upgrade
		// messages only while it is active.
		Messenger.AddListener<KKBuildingBaseItem>(KKMacro.CST_CITY_UPDATE_BUILDING, UpdateBuilding);
	}
	
	void OnDisable()
	{
		Messenger.RemoveListener<KKBuildingBaseItem>(KKMacro.CST_CITY_UPDATE_BUILDING, UpdateBuilding);
	}

	void OnDestroy()
	{
		m_self = null;
	}

	/// <summary>
	/// Un-greys a currency only when the player now has enough of it, compared against the costs
	/// cached by the last UpdateBuilding. A currency that is still short stays grey.
	/// </summary>
	public void ResetSprite()
	{
		if (KKPlayer.sharedInstance().GetCityOre() >= ore) 
		{
			m_oreNotEnough.ResetOriginAtlas();
			m_oreBackground.ResetOriginAtlas();
		}

		if (KKPlayer.sharedInstance().GetGold() >= gold) 
		{
			m_goldNotEnough.ResetOriginAtlas();
			m_goldBackground.ResetOriginAtlas();
		}
	}

	/// <summary>
	/// Both branches show the gold and ore icons and amounts and hide the crystal icon. The second
	/// branch also greys each currency the player lacks. Nothing here restores a greyed slot;
	/// ResetSprite does that.
	/// </summary>
	void DecideExpend()
	{
		if (KKPlayer.sharedInstance().GetGold() >= gold && KKPlayer.sharedInstance().GetCityOre() >= ore) 
		{
			m_goldIcon.SetActive(true);
			m_oreIcon.SetActive(true);
			m_crystalIcon.SetActive(false);
			m_expendGoldNum.text = gold.ToString();
			m_expendOreNum.text = ore.ToString();
		}
		
		if (KKPlayer.sharedInstance().GetGold() < gold || KKPlayer.sharedInstance().GetCityOre() < ore) 
		{
			m_goldIcon.SetActive(true);
			m_oreIcon.SetActive(true);
			m_crystalIcon.SetActive(false);
			m_expendGoldNum.text = gold.ToString();
			m_expendOreNum.text = ore.ToString();
			if (KKPlayer.sharedInstance().GetGold() < gold)
			{
				m_goldNotEnough.SetGray();
				m_goldBackground.SetGray();
			}

			if (KKPlayer.sharedInstance().GetCityOre() < ore)
			{
				m_oreNotEnough.SetGray();
				m_oreBackground.SetGray();
			}
		}
	}

	public static void CreateUpgradePannel()
	{
		// Loads the prefab from Resources and places it at z -2000. If the window manager refuses
		// to create the window, the new object is destroyed again.
		GameObject upgradePannel = (GameObject)Instantiate(Resources.Load("Buildings/UpgradePannel/BuildingUpdatePanel"));
		upgradePannel.transform.localPosition = new Vector3(0, 0, -2000);

		if (!KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_UPDRADE_PANNEL, upgradePannel))
		{
			Destroy(upgradePannel);
		}
	}

	/// <summary>
	/// Sets the tip sprite by building id and loads the next level's texture from an asset bundle
	/// named id_0(level+1). For example, building 10000001 at level 2 loads
	/// 10000001_03.assetbundle. Unload(false) frees the bundle but keeps the loaded texture.
	/// </summary>
	public void InitCityIcon(int buildingId, int buildingLv)
	{
		m_tipsCityIcon.spriteName = buildingId.ToString();
		string uicomponentFile = KKFileUtils.GetFilePath(string.Format("/AssetBundles/Textures/{0}_0{1}.assetbundle", buildingId, buildingLv + 1));
		AssetBundle buildingIconFile = KKUtils.LoadAssetBundle(uicomponentFile);
		m_cityIcon.mainTexture = (Texture)(buildingIconFile.mainAsset as Texture2D);
		buildingIconFile.Unload(false);
		
		m_tipsCityIcon.MakePixelPerfect();
		m_cityIcon.MakePixelPerfect();
		
		// Each listed id gets its own tip position and its own icon scale and position. Any other
		// id keeps whatever position and scale the transforms already had.
		switch (buildingId)
		{
			//大本营
		case 10000000:
			m_tipsCityIcon.transform.localPosition = new Vector3(-298, 0, 0);
			m_cityIcon.transform.localScale = new Vector3(0.4f, 0.4f, 1f);
			m_cityIcon.transform.localPosition = new Vector3(-277, -7, 0);
			break;
			//市场
		case 10000005:
			m_tipsCityIcon.transform.localPosition = new Vector3(-284, 0, 0);
			m_cityIcon.transform.localScale = new Vector3(0.45f, 0.45f, 1f);
			m_cityIcon.transform.localPosition = new Vector3(-273, -23, 0);
			break;
			//屯田区
		case 10000004:
			m_tipsCityIcon.transform.localPosition = new Vector3(-280, 0, 0);
			m_cityIcon.transform.localScale = new Vector3(0.45f, 0.45f, 1f);
			m_cityIcon.transform.localPosition = new Vector3(-302, -3, 0);
			break;
			//仓库
		case 10000008:
			m_tipsCityIcon.transform.localPosition = new Vector3(-280, 0, 0);
			m_cityIcon.transform.localScale = new Vector3(0.45f, 0.45f, 1f);
			m_cityIcon.transform.localPosition = new Vector3(-274, -3, 0);
			break;
			//兵工厂
		case 10000003:
			m_tipsCityIcon.transform.localPosition = new Vector3(-268, 0, 0);
			m_cityIcon.transform.localScale = new Vector3(0.4f, 0.4f, 1f);
			m_cityIcon.transform.localPosition = new Vector3(-285, 0, 0);
			break;
			//酒馆
		case 10000006:
			m_tipsCityIcon.transform.localPosition = new Vector3(-288, 0, 0);
			m_cityIcon.transform.localScale = new Vector3(0.45f, 0.4f, 1f);
			m_cityIcon.transform.localPosition = new Vector3(-288, 4, 0);
			break;
			//练兵场
		case 10000007:
			m_tipsCityIcon.transform.localPosition = new Vector3(-286, 0, 0);
			m_cityIcon.transform.localScale = new Vector3(0.45f, 0.45f, 1f);
			m_cityIcon.transform.localPosition = new Vector3(-269, 0, 0);
			break;
			//矿井
		case 10000001:
			m_tipsCityIcon.transform.localPosition = new Vector3(-287, 0, 0);
			m_cityIcon.transform.localScale = new Vector3(0.4f, 0.4f, 1f);
			m_cityIcon.transform.localPosition = new Vector3(-280, -16, 0);
			break;
			//贸易站
		case 10000002:
			m_tipsCityIcon.transform.localPosition = new Vector3(-298, 0, 0);
			m_cityIcon.transform.localScale = new Vector3(0.6f, 0.6f, 1f);
			m_cityIcon.transform.localPosition = new Vector3(-288, -2, 0);
			break;
		}
	}

	/// <summary>
	/// Gets the building's level from the data manager, shows its name with the current and next
	/// level, caches the costs and colours the slots. InitCurrencySlot must run before DecideExpend
	/// so the sprites exist.
	/// </summary>
	public void UpdateBuilding(KKBuildingBaseItem baseitem)
	{
		InitCurrencySlot();

		buildingId = baseitem.m_buildId;
		int curLevel = KKCityBuildingDataMgr.SharedInstance().GetPbBuildLevel(baseitem.m_buildId);
		InitCityIcon(buildingId, curLevel);

		int nextLevel = curLevel + 1;
		string buildingName = KKCityBuildingDataMgr.SharedInstance().GetBuildingName(buildingId);
		m_updateBuildingLabel.text = string.Format(Localization.Get("UPDATE_BUILDING_YES_NO"), buildingName, curLevel, nextLevel);
		m_upgradeDescribeLabel.text = KKCityBuildingDataMgr.SharedInstance().GetBuildingUpgradeIntroduce(buildingId, curLevel);

		// Levels 1 to 4 read condition index level - 1, so level 3 uses entry 2. Any other level
		// leaves gold, ore and crystal unchanged.
		switch(curLevel)
		{
		case 1:
			ExpendResource(curLevel - 1);
			break;

		case 2:
			ExpendResource(curLevel - 1);
			break;

		case 3:
			ExpendResource(curLevel - 1);
			break;

		case 4:
			ExpendResource(curLevel - 1);
			break;

		default:
			break;
		}
		DecideExpend();
	}

	/// <summary>
	/// Reads the costs from the shared level-condition list by index alone. The building id plays
	/// no part, so every building at a given level gets the same costs.
	/// </summary>
	void ExpendResource(int num)
	{
		gold = KKCityBuildingDataMgr.SharedInstance().m_localBuildLevelCondList[num].m_needGold;
		ore = KKCityBuildingDataMgr.SharedInstance().m_localBuildLevelCondList[num].m_needOre;
		crystal = KKCityBuildingDataMgr.SharedInstance().m_localBuildLevelCondList[num].m_needCrystal;
	}

	private void CancelUpdateListen(GameObject go)
	{
		m_buildUpdatePannel.transform.localPosition = Vector3.zero;
		KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_UPDRADE_PANNEL);
	}

	/// <summary>
	/// Sends the upgrade request, carrying only the building id, when gold and ore both cover the
	/// cached costs. Otherwise the first shortage found, checking gold before ore, decides the
	/// popup. An ore shortage also broadcasts the buy-ore message.
	/// </summary>
	private void ConfirmUpdateListen(GameObject go)
	{
		if (KKPlayer.sharedInstance().GetGold() >= gold && KKPlayer.sharedInstance().GetCityOre() >= ore)
		{
			protocol.BuildingUpgradeCS cs = new protocol.BuildingUpgradeCS();
			cs.buildingId = buildingId;
			HttpMgr.HttpCmdRequest<protocol.BuildingUpgradeCS>(KKNetworkProtocol.ProtocolId.E_UPDATE_BUILDING_1102, cs, true);
		}
		else if (KKPlayer.sharedInstance().GetGold() < gold)
		{
			KKPopupWindow.ShowPopupWindow(Localization.Get("GOLD_INSUFFICIENT"));
		}
		else if (KKPlayer.sharedInstance().GetCityOre() < ore)
		{
			KKPopupWindow.ShowPopupWindow(Localization.Get("ORE_NUM_INSUFFICIENT"));
			Messenger.Broadcast(KKMacro.CST_SHOW_BUY_ORE_WINDOW);
		}
		else if (KKPlayer.sharedInstance().GetCrystal() < crystal)
		{
			KKPopupWindow.ShowPopupWindow(Localization.Get("CRYSTAL_NUM_INSUFFICIENT"));
		}
	}
}
