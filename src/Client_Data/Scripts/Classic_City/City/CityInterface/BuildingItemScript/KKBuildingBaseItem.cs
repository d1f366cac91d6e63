/*
 * Drives one building on the city screen. On Awake it reads the building's local record and saved
 * level, and hooks click and sound handlers onto the child "BuildingCollider". It then builds
 * three hidden menu buttons (back, upgrade, function) and loads the texture and ambient effect for
 * the current level. A click on a building in normal mode either calls the overridable
 * EnterBuildingEvent or shows a popup with the unlock requirement. When the upgrade-success
 * message names this building, it plays a one-shot level-up effect and locks the screen, then
 * after short delays reloads the texture and opens the unlock panel. Level 5 is treated as the top
 * level everywhere.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
public class KKBuildingBaseItem : MonoBehaviour
{
	[HideInInspector]
	public int m_buildId;
	[HideInInspector]
	public string m_buildingName;
	[HideInInspector]
	public int m_buildLevel;
	[HideInInspector]
	public string m_detail;
	public UITexture m_buildingTexture;
	[HideInInspector]
	public KKLocalCityBuildingInfo m_localBuild;
	[HideInInspector]
	public List<GameObject> m_btnList = new List<GameObject>();
	public GameObject m_buildingLogo;
	public UILabel m_buildLogolabel;
	public UILabel m_buildLvLabel;
	public GameObject m_buildUpgradeSign;
	public GameObject m_plunderDestroy;
	public GameObject m_plunderEff;
	private Transform m_buildingColliderTrans;
	/// <summary>
	/// Labels kept in step with m_btnList. Init appends to it, so each Init call adds three more
	/// entries.
	/// </summary>
	protected List<string> btnsNameArr = new List<string>();

	/// <summary>
	/// Set by AddBuildingUpgradeTex for the current level and read right after it to place the
	/// texture's parent.
	/// </summary>
	private KKCityBuildingCoor coor;
	/// <summary>
	/// The single ambient effect instance under this building; it is destroyed before any
	/// replacement is created.
	/// </summary>
	private GameObject m_buildingEff;
	/// <summary>
	/// Carries the upgraded id across the Invoke delays, because Invoke callbacks take no
	/// arguments.
	/// </summary>
	private int m_buildingUpgradeId;

	public virtual void Init()
	{
		KKLocalCityBuildingInfo buildingInfo = KKCityBuildingDataMgr.SharedInstance().GetLocalCityBuilding((KKCityBuildingDataMgr.BuildingId)m_buildId);
		m_buildId = buildingInfo.m_id;
		m_buildingName = buildingInfo.m_name;

		m_buildLevel = KKCityBuildingDataMgr.SharedInstance().GetPbBuildLevel(m_buildId);

		// Id 10000004 shows the localized SHOP caption instead of its data name;
		// UpdateBuildiingTexture repeats the same rule.
		if(m_buildId == 10000004)
			m_buildLogolabel.text = Localization.Get("SHOP");
		else
			m_buildLogolabel.text = m_buildingName;

		// A child named BuildingCollider must exist, since all click input and the click sound are
		// attached to it.
		m_buildingColliderTrans = this.transform.FindChild("BuildingCollider");
		UIEventListener.Get(m_buildingColliderTrans.gameObject).onClick = OnClick;
		UIEventListener.Get(m_buildingColliderTrans.gameObject).onDoubleClick = OnDoubleClickEvent;	

		// The order must match BtnType, because the loop below casts each index to that enum.
		btnsNameArr.Add(Localization.Get("BACK"));
		btnsNameArr.Add(Localization.Get("UPGRADE"));
		btnsNameArr.Add(Localization.Get("OPEN"));

		//初始化菜单按钮
		for(int index = 0; index < btnsNameArr.Count; index++)
		{
			GameObject btn = (GameObject)Object.Instantiate(Resources.Load("CityPrefab/BottomRightButton"));
			// The name includes the building id and index, e.g. BottomRightButton_10000002_1, so
			// buttons of different buildings stay distinct.
			btn.name = string.Format("BottomRightButton_{0}_{1}", m_buildId, index);
			
			KKCityBottomRightBtn sc = btn.GetComponent<KKCityBottomRightBtn>();
			sc.m_btnLabel.text = btnsNameArr[index];
			
			//隐藏btn
			btn.SetActive(false);
			m_btnList.Add(btn);
			
			KKCityBottomRightBtn.BtnType type = (KKCityBottomRightBtn.BtnType)index;
			switch(type)
			{
			case KKCityBottomRightBtn.BtnType.E_BACK:
				sc.m_iconSprite.spriteName = "btn_icon_back";
				UIEventListener.Get(m_btnList[index]).onClick = BackBtnEvent;
				break;
			case KKCityBottomRightBtn.BtnType.E_UPGRADE:
				sc.m_iconSprite.spriteName = string.Format("btn_icon_upgrade");
				UIEventListener.Get(m_btnList[index]).onClick = UpgradeBuildingQuery;
				//等级满时，升级按钮变灰
				if(m_buildLevel == 5)
				{
					// At level 5 the button is greyed and relabelled but still clickable;
					// UpgradeBuildingQuery then shows the LEVEL_TOP popup.
					m_btnList[index].GetComponent<UIButton>().defaultColor = Color.gray;
					btnsNameArr[index] = Localization.Get("LEVEL_TOP");
					sc.m_btnLabel.text = btnsNameArr[index];
				}
				break;
			case KKCityBottomRightBtn.BtnType.E_FUNC:
				// The icon sprite is named from the building id, e.g. btn_icon_10000002.
				sc.m_iconSprite.spriteName = string.Format("btn_icon_{0}", m_buildId);
				UIEventListener.Get(m_btnList[index]).onClick = EnterBuildingEvent;
				break;
			default:
				break;
			}
			// Resizes the icon to the native size of the sprite just assigned.
			sc.m_iconSprite.MakePixelPerfect();
		}

		// Loads the level texture, position, labels and effect; passing m_buildId satisfies the id
		// check inside.
		UpdateBuildiingTexture(m_buildId);

		// Added here and removed in Deinit from OnDestroy, so upgrades are still heard while the
		// object is disabled, unlike the delete-button listener.
		Messenger.AddListener<int>(KKMacro.CST_CITY_UPGRADE_BUILDING_SUCC, UpgradeBuilding);
        UIEventListener.Get(m_buildingColliderTrans.gameObject).onClickPlaySound = OpenBuildingSound;
    }

    void OpenBuildingSound(GameObject go)
    {
        // The mine plays a collect sound on click; every other building plays the menu-open sound.
        if (m_buildId == (int)KKCityBuildingDataMgr.BuildingId.E_MINE)
            KKSoundMgr.PlayUiSeByAb(UISoundEffectType.E_MINE_COLLECT);
        else
            KKSoundMgr.PlayUiSeByAb(UISoundEffectType.E_BUILDING_MENU_OPEN);
    }

	/// <summary>
	/// Destroys the current effect, then loads one by building and level, e.g. the mine at level 3
	/// loads SH_Eff_Buildings_Mine_03_01. The light tower delegates to UpdateLightTowerEff and
	/// leaves buildEff null.
	/// </summary>
	void UpdateBuildingEff(int buildingId)
	{
		Object buildEff = null;

		KKUtils.DestroyGo(m_buildingEff);

		switch((KKCityBuildingDataMgr.BuildingId)buildingId)
		{
		case KKCityBuildingDataMgr.BuildingId.E_MINE:
			buildEff = Resources.Load(string.Format("Effects/Buildings/SH_Eff_Buildings_Mine_0{0}_01", m_buildLevel));
			break;
		case KKCityBuildingDataMgr.BuildingId.E_LIGHT_TEMPLE:
			buildEff = Resources.Load(string.Format("Effects/Buildings/SH_Eff_Buildings_LightTemple_0{0}_01", m_buildLevel));
			break;	
		case KKCityBuildingDataMgr.BuildingId.E_TRANING_SCHOOL:
			buildEff = Resources.Load(string.Format("Effects/Buildings/SH_Eff_Buildings_Camp_0{0}_01", m_buildLevel));
			break;
		case KKCityBuildingDataMgr.BuildingId.E_BLACK_SMITH:
			buildEff = Resources.Load(string.Format("Effects/Buildings/SH_Eff_Buildings_Smithy_0{0}_01", m_buildLevel));
			break;
		case KKCityBuildingDataMgr.BuildingId.E_BASTION:
			buildEff = Resources.Load(string.Format("Effects/Buildings/SH_Eff_Buildings_Bastion_0{0}_01", m_buildLevel));
			break;
		case KKCityBuildingDataMgr.BuildingId.E_TRADE_STATION:
			buildEff = Resources.Load(string.Format("Effects/Buildings/SH_Eff_Buildings_Market_0{0}_01", m_buildLevel));
			break;
		case KKCityBuildingDataMgr.BuildingId.E_ADVENTURE_SHOP:
			buildEff = Resources.Load(string.Format("Effects/Buildings/SH_Eff_Buildings_Shop_0{0}_01", m_buildLevel));
			break;
		case KKCityBuildingDataMgr.BuildingId.E_LIGHT_TOWER:
			UpdateLightTowerEff(KKCityBuildingDataMgr.m_staLightId);
			break;
		case KKCityBuildingDataMgr.BuildingId.E_ARENA:
			buildEff = Resources.Load(string.Format("Effects/Buildings/SH_Eff_Buildings_Arena_0{0}_01", m_buildLevel));
			break;
		default:
			break;
		}

		// If the resource is missing, the building has no effect. Otherwise the instance is placed
		// at the building's origin with unit scale.
		if(buildEff != null)
		{
			m_buildingEff = Object.Instantiate(buildEff) as GameObject;

			if(m_buildingEff != null)
			{
				m_buildingEff.transform.parent = transform;
				m_buildingEff.transform.localPosition = Vector3.zero;
				m_buildingEff.transform.localScale = Vector3.one;
			}
		}
	}

	/// <summary>
	/// Rebuilds the light tower effect from the level and the selected light. The suffix picks the
	/// variant, e.g. level 2 with E_ATTACK_300100002 loads LightTower_02_05. An unknown id logs an
	/// error and leaves no effect.
	/// </summary>
	protected void UpdateLightTowerEff(KKCityBuildingDataMgr.LightId lightId)
	{
		if(m_buildingEff != null)
		{
			KKUtils.DestroyGo(m_buildingEff);
			m_buildingEff = null;
		}

		Object buildEff = null;
		switch(lightId)
		{
		case KKCityBuildingDataMgr.LightId.E_DEFENCE_300100001:
			buildEff = Resources.Load(string.Format("Effects/Buildings/SH_Eff_Buildings_LightTower_0{0}_04",m_buildLevel));
			break;
		case KKCityBuildingDataMgr.LightId.E_ATTACK_300100002:
			buildEff = Resources.Load(string.Format("Effects/Buildings/SH_Eff_Buildings_LightTower_0{0}_05",m_buildLevel));
			break;
		case KKCityBuildingDataMgr.LightId.E_SPEED_300100003:
			buildEff =  Resources.Load(string.Format("Effects/Buildings/SH_Eff_Buildings_LightTower_0{0}_01",m_buildLevel));
			break;
		case KKCityBuildingDataMgr.LightId.E_CRITICAL_300100004:
			buildEff = Resources.Load(string.Format("Effects/Buildings/SH_Eff_Buildings_LightTower_0{0}_02", m_buildLevel));
			break;
		case KKCityBuildingDataMgr.LightId.E_SUPER_300100005:
			buildEff = Resources.Load(string.Format("Effects/Buildings/SH_Eff_Buildings_LightTower_0{0}_03", m_buildLevel));
			break;
		default:
			Debug.LogError("Wrong light tower light id = " + (int)lightId);
			break;
		}

		if(buildEff != null)
		{
			m_buildingEff = Object.Instantiate(buildEff) as GameObject;

			if(m_buildingEff != null)
			{
				m_buildingEff.transform.parent = transform;
				m_buildingEff.transform.localPosition = Vector3.zero;
				m_buildingEff.transform.localScale = Vector3.one;

				m_buildingEff.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Override point for opening the building's function. OnClickHandler passes null; the menu
	/// button passes its own object.
	/// </summary>
	public virtual void EnterBuildingEvent(GameObject go)
	{
	}

	public virtual void Deinit()
	{
		Messenger.RemoveListener<int>(KKMacro.CST_CITY_UPGRADE_BUILDING_SUCC, UpgradeBuilding);
	}

	public virtual void Enable()
	{
	}

	public virtual void Disable()
	{
	}

	/// <summary>
	/// Calls Enable first, then listens for the delete-upgrade-button message only while the object
	/// is active.
	/// </summary>
	private void OnEnable()
	{
		Enable();
		Messenger.AddListener<int>(KKMacro.CST_CITY_DELETE_UPDATE_BUTTON, DeleteUpgradeBtn);
	}

	private void OnDisable()
	{
		Disable();
		Messenger.RemoveListener<int>(KKMacro.CST_CITY_DELETE_UPDATE_BUTTON, DeleteUpgradeBtn);
	}

	/// <summary>
	/// Awake runs before OnEnable, so Init completes before the first Enable call.
	/// </summary>
	private void Awake()
	{
		Init ();
	}

	private void OnDestroy()
	{
		Deinit();
	}

	/// <summary>
	/// Builds the locked-building message. Most buildings format FUNCTION_NOTOPEN with a required
	/// level. The smithy and training school format FUNCTION_OPEN_BATTLE with the name of the
	/// required battle level. Any other id returns null.
	/// </summary>
	private string ShowFunctionOpenLv()
	{
		KKCityBuildingDataMgr.BuildingId buildingId = (KKCityBuildingDataMgr.BuildingId)m_buildId;
		string content = null;
		switch(buildingId)
		{
		case KKCityBuildingDataMgr.BuildingId.E_ARENA:
			content = string.Format(Localization.Get("FUNCTION_NOTOPEN"), KKFunctionOpenDataMgr.GetInstance().GetOpenFunctionLv((int)KKFunctionOpen.SystemType.E_ARENA));
			break;
		case KKCityBuildingDataMgr.BuildingId.E_ADVENTURE_SHOP:
			content = string.Format(Localization.Get("FUNCTION_NOTOPEN"), KKFunctionOpenDataMgr.GetInstance().GetOpenFunctionLv((int)KKFunctionOpen.SystemType.E_MSHOP));
			break;
		case KKCityBuildingDataMgr.BuildingId.E_BLACK_SMITH:
			content = string.Format(Localization.Get("FUNCTION_OPEN_BATTLE"), KKInstanceDataMgr.SharedInstance().GetLocalLevelInfo(KKFunctionOpenDataMgr.GetInstance().GetOpenFunctionBattleLvId((int)KKFunctionOpen.SystemType.E_SMITHY)).m_name);
			break;
		case KKCityBuildingDataMgr.BuildingId.E_LIGHT_TOWER:
			content = string.Format(Localization.Get("FUNCTION_NOTOPEN"), KKFunctionOpenDataMgr.GetInstance().GetOpenFunctionLv((int)KKFunctionOpen.SystemType.E_TOWER));
			break;
		case KKCityBuildingDataMgr.BuildingId.E_BASTION:
			content = string.Format(Localization.Get("FUNCTION_NOTOPEN"), KKFunctionOpenDataMgr.GetInstance().GetOpenFunctionLv((int)KKFunctionOpen.SystemType.E_BASTION));
			break;
		case KKCityBuildingDataMgr.BuildingId.E_LIGHT_TEMPLE:
			content = string.Format(Localization.Get("FUNCTION_NOTOPEN"), KKFunctionOpenDataMgr.GetInstance().GetOpenFunctionLv((int)KKFunctionOpen.SystemType.E_TEMPLE));
			break;
		case KKCityBuildingDataMgr.BuildingId.E_TRADE_STATION:
			content = string.Format(Localization.Get("FUNCTION_NOTOPEN"), KKFunctionOpenDataMgr.GetInstance().GetOpenFunctionLv((int)KKFunctionOpen.SystemType.E_TRADE));
			break;
		case KKCityBuildingDataMgr.BuildingId.E_TRANING_SCHOOL:
			content = string.Format(Localization.Get("FUNCTION_OPEN_BATTLE"), KKInstanceDataMgr.SharedInstance().GetLocalLevelInfo(KKFunctionOpenDataMgr.GetInstance().GetOpenFunctionBattleLvId((int)KKFunctionOpen.SystemType.E_SCHOOL)).m_name);
			break;
		case KKCityBuildingDataMgr.BuildingId.E_MINE:
			content = string.Format(Localization.Get("FUNCTION_NOTOPEN"), KKFunctionOpenDataMgr.GetInstance().GetOpenFunctionLv((int)KKFunctionOpen.SystemType.E_MINE));
			break;
		default:
			break;
		}
		return content;
	}

	/// <summary>
	/// A nonzero flag means locked. Ids without a case count as open.
	/// </summary>
	private bool IsFunctionOpened()
	{
		KKCityBuildingDataMgr.BuildingId buildingId = (KKCityBuildingDataMgr.BuildingId)m_buildId;
		bool isOpened = true;

		switch(buildingId)
		{
		case KKCityBuildingDataMgr.BuildingId.E_ARENA:
			if(KKFunctionOpen.GetInstance().m_isOpenArena != 0)
				isOpened = false;
			break;
		case KKCityBuildingDataMgr.BuildingId.E_ADVENTURE_SHOP:
			if(KKFunctionOpen.GetInstance().m_isOpenMshop != 0)
				isOpened = false;
			break;
		case KKCityBuildingDataMgr.BuildingId.E_BLACK_SMITH:
			if(KKFunctionOpen.GetInstance().m_isOpenSmithy != 0)
				isOpened = false;
			break;
		case KKCityBuildingDataMgr.BuildingId.E_LIGHT_TOWER:
			if(KKFunctionOpen.GetInstance().m_isOpenTower != 0)
				isOpened = false;
			break;
		case KKCityBuildingDataMgr.BuildingId.E_BASTION:
			if(KKFunctionOpen.GetInstance().m_isOpenBastion != 0)
				isOpened = false;
			break;
		case KKCityBuildingDataMgr.BuildingId.E_LIGHT_TEMPLE:
			if(KKFunctionOpen.GetInstance().m_isOpenTemple != 0)
				isOpened = false;
			break;
		case KKCityBuildingDataMgr.BuildingId.E_TRADE_STATION:
			if(KKFunctionOpen.GetInstance().m_isOpenTrade != 0)
				isOpened = false;
			break;
		case KKCityBuildingDataMgr.BuildingId.E_TRANING_SCHOOL:
			if(KKFunctionOpen.GetInstance().m_isOpenSchool != 0)
				isOpened = false;
			break;
		case KKCityBuildingDataMgr.BuildingId.E_MINE:
			if(KKFunctionOpen.GetInstance().m_isOpenMine != 0)
				isOpened = false;
			break;
		default:
			break;
		}
		return isOpened;
	}
	
	public virtual void OnClickHandler()
	{
		// Drops any pending delayed call to this method, so a scheduled run cannot repeat the
		// click.
		CancelInvoke ("OnClickHandler");

		// Acts only while the static city mode is the normal building type.
		if(KKCityBuildingDataMgr.m_staBuildingType == KKCityBuildingDataMgr.BuildingType.E_NORMAL_BUILDING)
		{
			if(IsFunctionOpened())
			{
				EnterBuildingEvent(null);
			}
			else
			{
				KKPopupWindow.ShowPopupWindow(ShowFunctionOpenLv());
			}
		}
	}

	private void OnClick(GameObject go)
	{
		if(KKCityBuildingDataMgr.m_staBuildingType == KKCityBuildingDataMgr.BuildingType.E_NORMAL_BUILDING)
		{
			OnClickHandler();
		}
	}

	private void OnDoubleClickEvent(GameObject go)
	{
	}

	public void BackBtnEvent(GameObject go)
	{
		Messenger.Broadcast(KKMacro.CST_CITY_SHOW_DEFAULT_BTN);
	}

	/// <summary>
	/// Sends this item as the payload, so listeners know which building to describe.
	/// </summary>
	public void BuildingDetailBtnEvent(GameObject go)
	{
		Messenger.Broadcast(KKMacro.CST_CITY_SHOW_BUILDING_DETAIL, this);
	}

	/// <summary>
	/// Reads the level from the data manager rather than m_buildLevel. Below level 5 it creates the
	/// upgrade panel first, then broadcasts CST_CITY_UPDATE_BUILDING with this item.
	/// </summary>
	public void UpgradeBuildingQuery(GameObject go)
	{
		if(KKCityBuildingDataMgr.SharedInstance().GetPbBuildLevel(m_buildId) == 5)
		{
			KKPopupWindow.ShowPopupWindow(Localization.Get("LEVEL_TOP"));
		}
		else
		{
			KKUpdateBuilding.CreateUpgradePannel();
			Messenger.Broadcast(KKMacro.CST_CITY_UPDATE_BUILDING, this);
		}
	}

	/// <summary>
	/// Every building item receives this message, and only the item whose id matches reacts. It
	/// refreshes m_buildLevel and plays the level-up effect, then runs the delayed chain below.
	/// </summary>
	void UpgradeBuilding(int buildingId)
	{
		if(buildingId == m_buildId)
		{
			m_buildLevel = KKCityBuildingDataMgr.SharedInstance().GetPbBuildLevel(m_buildId);

			switch(m_buildId)
			{
			case 10000000:
				AddBuildingUpgradeEff(gameObject, "Bation", m_buildLevel);
				break;
			case 10000005:
				AddBuildingUpgradeEff(gameObject, "Arena", m_buildLevel);
				break;
			case 10000004:
				AddBuildingUpgradeEff(gameObject, "Shop", m_buildLevel);
				break;
			case 10000008:
				AddBuildingUpgradeEff(gameObject, "Smithy", m_buildLevel);
				break;
			case 10000003:
				AddBuildingUpgradeEff(gameObject, "LightTemple", m_buildLevel);
				break;
			case 10000006:
				AddBuildingUpgradeEff(gameObject, "LightTower", m_buildLevel);
				break;
			case 10000002:
				AddBuildingUpgradeEff(gameObject, "Mine", m_buildLevel);
				break;
			case 10000007:
				AddBuildingUpgradeEff(gameObject, "Market", m_buildLevel);
				break;
			case 10000001:
				AddBuildingUpgradeEff(gameObject, "Camp", m_buildLevel);
				break;
			default:
				break;
			}
		}

		if(buildingId != m_buildId)
			return;
		m_buildingUpgradeId = buildingId;
		// The 1.5 s lock spans the 1 s texture delay plus the 0.5 s panel delay, so the unlock
		// panel opens just as the lock ends.
		KKLockScreenWindow.Create(1.5F);
		this.Invoke("DelayUpdateTexture", 1F);
	}

	void DelayUpdateTexture()
	{
		UpdateBuildiingTexture(m_buildingUpgradeId);
		KKSoundMgr.PlayUiSeByAb(UISoundEffectType.E_BUILDING_LV_UP);
		this.Invoke("DelayShowUpgradePanel", 0.5F);
	}

	void DelayShowUpgradePanel()
	{
		KKUpgradedFuncOpenPanel.Create(m_buildingUpgradeId);
	}

	/// <summary>
	/// The nine listed ids load the texture the same way. Other ids skip that load but still run
	/// the sizing, label and effect steps.
	/// </summary>
	void UpdateBuildiingTexture(int buildingId)
	{
		if(buildingId == m_buildId)
		{
			switch(m_buildId)
			{
			case 10000000:
				AddBuildingUpgradeTex(m_buildId);
				break;
			case 10000005:
				AddBuildingUpgradeTex(m_buildId);
				break;
			case 10000004:
				AddBuildingUpgradeTex(m_buildId);
				break;
			case 10000008:
				AddBuildingUpgradeTex(m_buildId);
				break;
			case 10000003:
				AddBuildingUpgradeTex(m_buildId);
				break;
			case 10000006:
				AddBuildingUpgradeTex(m_buildId);
				break;
			case 10000002:
				AddBuildingUpgradeTex(m_buildId);
				break;
			case 10000007:
				AddBuildingUpgradeTex(m_buildId);
				break;
			case 10000001:
				AddBuildingUpgradeTex(m_buildId);
				break;
			default:
				break;
			}

			m_buildingTexture.MakePixelPerfect();

			// Scales the native size by 1.25, e.g. 200x160 becomes 250x200. MakePixelPerfect
			// resets the size first, so repeated calls do not compound.
			m_buildingTexture.width = (int)(m_buildingTexture.width * 1.25f);
			m_buildingTexture.height = (int)(m_buildingTexture.height * 1.25f);

			m_buildingTexture.transform.parent.localPosition = new Vector3(coor.GetPosition().x, coor.GetPosition().y, 0);
			
			// Applies the same level-5 greying as Init to index 1, the upgrade button.
			if(KKCityBuildingDataMgr.SharedInstance().GetPbBuildLevel(m_buildId) == 5){
				m_btnList[1].GetComponent<UIButton>().defaultColor = Color.gray;
				btnsNameArr[1] = Localization.Get("LEVEL_TOP");
				m_btnList[1].GetComponent<KKCityBottomRightBtn>().m_btnLabel.text = Localization.Get("LEVEL_TOP");
			}

			if(m_buildId == 10000004)
				m_buildLogolabel.text = Localization.Get("SHOP");
			else
				m_buildLogolabel.text = m_buildingName;

			// A locked building shows no level and a grey caption.
			if(IsFunctionOpened())
			{
				m_buildLvLabel.text = "Lv." + KKCityBuildingDataMgr.SharedInstance().GetPbBuildLevel(m_buildId);
			}
			else
			{
				m_buildLvLabel.text = string.Empty;
				m_buildLogolabel.color = new Color(0.5F, 0.5F, 0.5F);
			}

			// Runs after m_buildLevel has been refreshed, so the effect matches the new level.
			UpdateBuildingEff(buildingId);
		}
	}
	
	/// <summary>
	/// The effect name uses buildLv - 1, the level just left, e.g. a mine reaching level 3 loads
	/// BuildingLvUp_Mine_02. The instance is handed to KKGOKillSelf.Create with 2 seconds.
	/// </summary>
	void AddBuildingUpgradeEff(GameObject go, string buildName, int buildLv)
	{
		GameObject upgradeEff = (GameObject)Instantiate(Resources.Load(string.Format("Effects/UI/SH_Eff_UI_BuildingLvUp_{0}_0{1}", buildName, buildLv - 1)));
		upgradeEff.transform.parent = go.transform;
		upgradeEff.transform.localPosition = Vector3.zero;
		upgradeEff.transform.localScale = Vector3.one;

		upgradeEff.SetActive(true);
		
		KKGOKillSelf.Create(upgradeEff, 2.0f);
	}

	/// <summary>
	/// Stores the coordinates for this level in coor and moves the logo. It then loads the bundle
	/// /AssetBundles/Textures/{id}_0{level}.assetbundle, e.g. 10000002_03.
	/// </summary>
	void AddBuildingUpgradeTex(int buildid)
	{
		int blevel = KKCityBuildingDataMgr.SharedInstance().GetPbBuildLevel(buildid);

		coor = KKCityBuildingDataMgr.SharedInstance().GetBuildingCoorInfo(buildid, blevel);

		m_buildingLogo.transform.localPosition = KKCityBuildingDataMgr.SharedInstance().GetBuildingLogoPos(buildid, blevel);

		string path = KKFileUtils.GetFilePath(string.Format("/AssetBundles/Textures/{0}_0{1}.assetbundle", (int)buildid, blevel));
		
		AssetBundle bunder = KKUtils.LoadAssetBundle(path);
		m_buildingTexture.mainTexture = bunder.mainAsset as Texture2D;

		// Unload(false) releases the bundle but keeps the texture already assigned to
		// m_buildingTexture.
		bunder.Unload(false);
	}

	/// <summary>
	/// For this building at level 5, removes index 1 from both lists, which moves the function
	/// button to index 1. The button object is only removed from the list, not destroyed. It then
	/// asks the city to show its default buttons.
	/// </summary>
	void DeleteUpgradeBtn(int buildingId)
	{
		if(KKCityBuildingDataMgr.SharedInstance().GetPbBuildLevel(buildingId) == 5  && buildingId == m_buildId)
		{
			m_btnList.Remove(m_btnList[1]);
			btnsNameArr.Remove(btnsNameArr[1]);
			Messenger.Broadcast(KKMacro.CST_CITY_SHOW_DEFAULT_BTN);
		}
	}
}
