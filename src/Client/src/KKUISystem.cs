/*
 * Manages the client's pop-up windows, loads feature configuration tables and reacts to server
 * replies that drive red-point markers. Init creates a root container under the given transform
 * and creates every feature manager. It also subscribes OnSystemShopResp to the shared network
 * message and CloseAllUI to the close-all message. Windows are loaded by name from the Resources
 * "Windows/" folder and cached in uiObjs. They are tracked in openedUI and openingUI, registered
 * with KKUIWindowMgr under a window id, and handed to any KKBaseUIMgr found in uiMgrs. SetResp
 * sends requests whose replies come back through OnSystemShopResp, which fills shared data in
 * KKUIDataMgr and this object's fields.
 */
using KKNetworkProtocol;
using LitJson;
using LocalDataProto;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Other code, and this class itself, reach it through KKSingleton&lt;KKUISystem&gt;.Instance, so
/// every field here is state shared across the client.
/// </summary>
public class KKUISystem : KKSingleton<KKUISystem>
{
	/// <summary>
	/// Signature of the one-shot callback that GetBuyDiamondYes runs when the player has enough
	/// crystal.
	/// </summary>
	public delegate void BuyGetMoneyBack();

	/// <summary>
	/// Optional per-window managers keyed by window name. ShowUI calls Init then Open on them,
	/// OpenUI calls Open, and CloseUI and DelUI call Close. A name with no entry just skips those
	/// calls.
	/// </summary>
	public Dictionary<string, KKBaseUIMgr> uiMgrs = new Dictionary<string, KKBaseUIMgr>();

	/// <summary>
	/// Cache of instantiated window objects by name. LoadUIPrefab fills it and DelUI removes
	/// entries. While a name is cached, LoadUIPrefab returns that same instance instead of
	/// instantiating again.
	/// </summary>
	public Dictionary<string, GameObject> uiObjs = new Dictionary<string, GameObject>();

	/// <summary>
	/// Open tip windows keyed by int. SetTip empties it and uses key 0. SetTipNew appends at key
	/// Count. OnClickCloseTip destroys every entry and clears it.
	/// </summary>
	public Dictionary<int, GameObject> TipObj = new Dictionary<int, GameObject>();

	public KKShopMgr m_KKShopMgr;

	public KKLotteryResultMgr m_KKLotteryResultMgr;

	public KKRegnMgr m_KKRegnMgr;

	public KKLightTowerMgr m_KKLightTowerMgr;

	public KKMailboxMgr m_KKMailboxMgr;

	public KKLightTempleMgr m_KKLightTempleMgr;

	public KKActivityMgr m_KKActivityMgr;

	public KKActivityIngMgr m_KKActivityIngMgr;

	public KKArenaMgr m_KKArenaMgr;

	public KKArenaChartMgr m_KKArenaChartMgr;

	public ElfCenterMgr m_ElfCenterMgr;

	public KKFourkingsMgr m_KKFourkingsMgr;

	public KKEnterGameUIMgr m_KKEnterGameUIMgr;

	public KKArenaRewardMgr m_KKArenaRewardMgr;

	public KKGuildMgr m_KKGuildMgr;

	public KKGuildRankMgr m_KKGuildRankMgr;

	public KKGuildApplicationMgr m_KKGuildApplicationMgr;

	public KKluckWheelMgr m_KKluckWheelMgr;

	/// <summary>
	/// Parent for every window instantiated by LoadUIPrefab and the tip methods. Init points it at
	/// the "KKUISystem" child. LoadUIPrefab looks it up by scene path when it is still null.
	/// </summary>
	public Transform parentTran;

	/// <summary>
	/// Keeps the transform passed to Init, before parentTran is moved onto the child container.
	/// </summary>
	public Transform parentTranUp;

	/// <summary>
	/// Set by GoToShopDiamond just before it opens the shop.
	/// </summary>
	public bool m_isTopDiamond;

	/// <summary>
	/// Set by GoToShopGold just before it opens the shop.
	/// </summary>
	public bool m_isTopGlod;

	public bool m_isTopMonthCards;

	/// <summary>
	/// Looked up by loginCount - 1 in the login-count reply. It needs an entry for every login
	/// count the server can report, because the indexer throws on a missing key.
	/// </summary>
	public Dictionary<int, RengnXmlData> m_RengnXmlData = new Dictionary<int, RengnXmlData>();

	public bool m_bShowShopDate = true;

	/// <summary>
	/// Shop page rows, rebuilt from scratch on each mall-info reply and keyed by their position in
	/// the reply.
	/// </summary>
	public Dictionary<int, MallPageModel> m_ShopShowDate = new Dictionary<int, MallPageModel>();

	/// <summary>
	/// Shop purchase-option rows, rebuilt alongside m_ShopShowDate and keyed by position.
	/// </summary>
	public Dictionary<int, MallExpendModel> m_ShopClickDate = new Dictionary<int, MallExpendModel>();

	public bool m_isGetRernXmlData = true;

	public Dictionary<int, LightXmlDate> m_LightXmlDate = new Dictionary<int, LightXmlDate>();

	public bool m_isGetLightTwoerXmlData = true;

	public bool m_isClickLightTower = true;

	/// <summary>
	/// While true, the next mailbox list or new-mail reply may light the mailbox red point, and
	/// that reply sets this field back to false. BackStart sets it to true again.
	/// </summary>
	public bool m_isRedTip = true;

	/// <summary>
	/// Set by the activity-state handlers when a reward is claimable but the city UI root is
	/// absent. ResetData clears it.
	/// </summary>
	public bool m_isRedActivity_1;

	public bool m_isRedActivity_2;

	public bool m_LightTempleGlod;

	public bool m_LightTempleDiamond;

	public bool m_LightTempleEffects;

	public bool m_BackAttack;

	public bool m_MailBoxRed;

	public bool m_bIsPreserve;

	public bool m_bEnterDragon;

	public bool m_bEnterStar;

	public bool m_bBuildingDamadeEff;

	public bool m_bEnterGet;

	public bool m_ArenaRed;

	public bool m_ActivityOverData;

	public bool m_ChatShopingShow;

	public bool m_bEnterShopVip;

	public bool m_bResp;

	/// <summary>
	/// Starts true but ResetData sets it to false. The class-0 branches of the activity-state
	/// handlers set it when the city UI root is absent.
	/// </summary>
	public bool m_isRedActivity = true;

	public BuyGetMoneyBack m_BuyGetMoneyBack;

	public int m_isFirstRecharge;

	public int m_MouthDay;

	public int m_ActivityingStyle;

	public int m_ActivyDays;

	public int m_ActivityAllDayGetId;

	/// <summary>
	/// Crystal amount stored by GetBuyDiamond so that the confirm callback GetBuyDiamondYes can
	/// check it later.
	/// </summary>
	public int m_GetBuyDiamondNum;

	public bool m_FirstBackAttack = true;

	/// <summary>
	/// Anchors for city red points. The reply handler uses index 0 for the mailbox, index 2 for the
	/// login reward and index 3 for activities.
	/// </summary>
	public Transform[] m_PointTran = new Transform[5];

	public protocol.MailMsg m_BackAttackMsg = new protocol.MailMsg();

	public int m_SelectSeverId;

	public bool m_guildRed;

	/// <summary>
	/// Filled by the VIP-info reply. The VIP-reward reply compares reward levels against vipLv.
	/// </summary>
	public Vip m_Vip = new Vip();

	public int m_VipMouthDay;

	public int m_MouthDayNum;

	public int m_VipMouthDayNum;

	public Rengn m_Rengn = new Rengn();

	public MailboxDate1 m_MailboxDate1 = new MailboxDate1();

	public LightTower m_LightTower = new LightTower();

	public LightTemple m_LightTemple = new LightTemple();

	/// <summary>
	/// Names shown at least once and not yet deleted by DelUI. OpenUI and CloseUI act only on names
	/// in this list.
	/// </summary>
	public List<string> openedUI = new List<string>();

	/// <summary>
	/// Names currently visible. ShowUI and OpenUI add to it, and CloseUI and DelUI remove from it.
	/// </summary>
	public List<string> openingUI = new List<string>();

	/// <summary>
	/// Sets up the window root, the feature managers and the message listeners. It must run before
	/// LoadXmlData, which calls into managers created here.
	/// </summary>
	public void Init(Transform m_Trans)
	{
		// parentTran is set to the incoming transform first so that ShowUI("KKUISystem")
		// instantiates the container directly under it.
		parentTranUp = m_Trans;
		parentTran = m_Trans;
		// "KKUISystem" has no window-id branch in ShowUI, so the call only loads, activates and
		// records the container.
		ShowUI("KKUISystem");
		// Find works by name because LoadUIPrefab renames each instance to its uiName. From here
		// on, every window is parented under this container.
		parentTran = m_Trans.Find("KKUISystem").transform;
		m_KKShopMgr = new KKShopMgr();
		m_KKLotteryResultMgr = new KKLotteryResultMgr();
		m_KKRegnMgr = new KKRegnMgr();
		m_KKLightTowerMgr = new KKLightTowerMgr();
		m_KKMailboxMgr = new KKMailboxMgr();
		m_KKLightTempleMgr = new KKLightTempleMgr();
		m_KKActivityMgr = new KKActivityMgr();
		m_KKActivityIngMgr = new KKActivityIngMgr();
		m_KKArenaMgr = new KKArenaMgr();
		m_KKArenaChartMgr = new KKArenaChartMgr();
		m_ElfCenterMgr = new ElfCenterMgr();
		m_KKFourkingsMgr = new KKFourkingsMgr();
		m_KKEnterGameUIMgr = new KKEnterGameUIMgr();
		m_KKArenaRewardMgr = new KKArenaRewardMgr();
		m_KKGuildMgr = new KKGuildMgr();
		m_KKGuildRankMgr = new KKGuildRankMgr();
		m_KKluckWheelMgr = new KKluckWheelMgr();
		m_KKGuildApplicationMgr = new KKGuildApplicationMgr();
		// All network replies arrive on this one message, and OnSystemShopResp picks the ones it
		// handles by msgType.
		Messenger.AddListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, OnSystemShopResp);
		Messenger.AddListener(KKMacro.CST_UIWINDOW_CLOSE_ALL, CloseAllUI);
	}

	/// <summary>
	/// Rebuilds every configuration table from its file. Each loader clears its target first, so
	/// calling this again replaces the data instead of appending to it.
	/// </summary>
	public void LoadXmlData()
	{
		LoadTrainingSysXmlData();
		LoadTrainingLockXmlData();
		LoadPmStoreXmlData();
		LoadActivityXmlData();
		LoadMakePlayerXmlData();
		LoadSystemActiveXmlData();
		m_KKRegnMgr.LoadRernXmlData();
		m_KKActivityMgr.LoadTempleXmlData();
		LoadElfCenterXmlData();
	}

	/// <summary>
	/// Reads the ElfCenter protobuf file into the shared info object. It then copies its skin,
	/// skin-condition and reset lists into per-index dictionaries on KKUIDataMgr.
	/// </summary>
	private void LoadElfCenterXmlData()
	{
		// The lists are cleared before ReadPbFile, so the parsed entries do not pile onto those
		// left from an earlier load. The luck-wheel message lists are emptied here too.
		KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterInfo.m_CharacterSkinList.Clear();
		KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterInfo.m_EstablishGuildist.Clear();
		KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterInfo.m_Guildist.Clear();
		KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterInfo.m_ResetList.Clear();
		KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterInfo.m_SkinConditionList.Clear();
		KKSingleton<KKUIDataMgr>.Instance.m_WheelMesg.Clear();
		KKSingleton<KKUIDataMgr>.Instance.m_WheeMylMesg.Clear();
		KKFileUtils.ReadPbFile("/Xml/RC2/ElfCenter.pb", KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterInfo);
		KKSingleton<KKUIDataMgr>.Instance.m_CharacterSkinXml.Clear();
		KKSingleton<KKUIDataMgr>.Instance.m_SkinConditionXml.Clear();
		KKSingleton<KKUIDataMgr>.Instance.m_PmResetXml.Clear();
		for (int i = 0; i < KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterInfo.m_CharacterSkinList.Count; i++)
		{
			CharacterSkinXml characterSkinXml = new CharacterSkinXml();
			characterSkinXml.m_SkinId = KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterInfo.m_CharacterSkinList[i].m_SkinId;
			characterSkinXml.m_SkinName = KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterInfo.m_CharacterSkinList[i].m_SkinName;
			characterSkinXml.m_SkinOrder = KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterInfo.m_CharacterSkinList[i].m_SkinOrder;
			characterSkinXml.m_SkinResource = KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterInfo.m_CharacterSkinList[i].m_SkinResource;
			characterSkinXml.m_SkinType = KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterInfo.m_CharacterSkinList[i].m_SkinType;
			characterSkinXml.m_SkinUnlockCodition = KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterInfo.m_CharacterSkinList[i].m_SkinUnlockCodition;
			// Keys follow list position (0, 1, 2…), and the indexer overwrites any existing key.
			KKSingleton<KKUIDataMgr>.Instance.m_CharacterSkinXml[i] = characterSkinXml;
		}
		for (int j = 0; j < KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterInfo.m_SkinConditionList.Count; j++)
		{
			SkinConditionXml skinConditionXml = new SkinConditionXml();
			// Source and target field names differ in this copy (m_CrystalCost takes
			// m_pmExtendRecoveryPrice, and so on). Keep this exact pairing when changing either
			// type.
			skinConditionXml.m_CrystalCost = KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterInfo.m_SkinConditionList[j].m_pmExtendRecoveryPrice;
			skinConditionXml.m_PriceCost = KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterInfo.m_SkinConditionList[j].m_pmExtendRecoveryId;
			skinConditionXml.m_UnlockId = KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterInfo.m_SkinConditionList[j].m_actionTimes;
			skinConditionXml.m_vipCondition = KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterInfo.m_SkinConditionList[j].m_aceTrainerRefreshPrice;
			KKSingleton<KKUIDataMgr>.Instance.m_SkinConditionXml[j] = skinConditionXml;
		}
		for (int k = 0; k < KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterInfo.m_ResetList.Count; k++)
		{
			PmResetXml pmResetXml = new PmResetXml();
			pmResetXml.m_PmResetOrder = KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterInfo.m_ResetList[k].m_PmResetOrder;
			pmResetXml.m_PmResetPrice = KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterInfo.m_ResetList[k].m_PmResetPrice;
			pmResetXml.m_PmResetReturn = KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterInfo.m_ResetList[k].m_PmResetReturn;
			KKSingleton<KKUIDataMgr>.Instance.m_PmResetXml[k] = pmResetXml;
		}
	}

	/// <summary>
	/// Closes every feature window through its manager and clears all red points. It also sets
	/// m_isRedTip to true so that a later mailbox reply can light the mailbox marker again.
	/// CloseAllUI routes here.
	/// </summary>
	public void BackStart()
	{
		m_KKShopMgr.CloseUI();
		m_KKLotteryResultMgr.CloseUI();
		m_KKLightTempleMgr.CloseUI();
		m_KKMailboxMgr.CloseUI();
		m_KKActivityIngMgr.CloseActivityIngUI();
		m_KKRegnMgr.CloseUI();
		// The activity manager's back callback is cleared before that manager's CloseUI runs.
		m_KKActivityMgr.m_ActivityBack = null;
		m_KKActivityMgr.CloseUI();
		m_KKLightTowerMgr.CloseUI();
		m_KKArenaMgr.CloseArenaUI();
		m_KKArenaChartMgr.CloseArenaUI();
		m_ElfCenterMgr.CloseUI();
		m_isRedTip = true;
		KKSetRedPoint.GetInstance().ClearRedPoint();
	}

	/// <summary>
	/// Resets the per-session flags and counters. m_isRedActivity ends up false here even though
	/// its initial value is true.
	/// </summary>
	public void ResetData()
	{
		m_LightTempleGlod = false;
		m_LightTempleDiamond = false;
		m_MailBoxRed = false;
		m_bIsPreserve = false;
		m_FirstBackAttack = true;
		m_bBuildingDamadeEff = false;
		m_isRedActivity = false;
		// A chained assignment that zeroes the four month-card fields together.
		m_MouthDay = (m_VipMouthDay = (m_MouthDayNum = (m_VipMouthDayNum = 0)));
		m_ArenaRed = false;
		m_ActivityOverData = false;
		m_isRedActivity_1 = false;
		m_isRedActivity_2 = false;
		m_ActivyDays = 0;
		m_ChatShopingShow = false;
		m_SelectSeverId = 0;
	}

	/// <summary>
	/// Opens a window by name. It enforces the light-temple level gate, loads or reuses the cached
	/// instance, activates it and registers it with KKUIWindowMgr. It then records the name and
	/// calls Init followed by Open on any matching manager. Init runs on every call, not only the
	/// first.
	/// </summary>
	public void ShowUI(string uiName)
	{
		// Example: with m_EggOpenLv 20 and a player at level 15, a popup shows the localized text
		// with 20 filled in, and nothing is loaded.
		if (uiName == "KKLightTemple" && KKPlayer.sharedInstance().GetLv() < KKSingleton<KKUIDataMgr>.Instance.m_EggOpenLv)
		{
			string text = string.Format(Localization.Get("ACTIVITY_TITLE_181"), KKSingleton<KKUIDataMgr>.Instance.m_EggOpenLv);
			KKPopupWindow.ShowPopupWindow(text);
			return;
		}
		if (!KKSingleton<KKUISystem>.Instance.openingUI.Equals(uiName))
		{
			// A name loaded before comes back from the uiObjs cache, so reopening reuses the same
			// GameObject.
			GameObject uiPrefab = LoadUIPrefab(uiName);
			uiPrefab.SetActive(true);
			// Each name maps to one KKWindowID. A new window needs a branch here and a matching
			// branch in DelUI. Names without a branch are only activated.
			if (uiName.Equals("KKArena"))
			{
				KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_ARENA, uiPrefab);
			}
			else if (uiName.Equals("KKStarLv"))
			{
				KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_STAR_LEVEL, uiPrefab);
			}
			else if (uiName.Equals("KKMailbox"))
			{
				KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_MAILBOXMGR, uiPrefab);
			}
			else if (uiName.Equals("KKArenaChart"))
			{
				KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_ARENACHART, uiPrefab);
			}
			else if (uiName.Equals("KKShop"))
			{
				KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_TWELVE_START_SHOP, uiPrefab);
			}
			else if (uiName.Equals("KKLightTemple"))
			{
				KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_LIGHTTEMPLE, uiPrefab);
			}
			else if (uiName.Equals("KKLotteryResult"))
			{
				KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_LOTTERYRESULT, uiPrefab);
			}
			else if (uiName.Equals("KKMailbox"))
			{
				KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_MAILBOX, uiPrefab);
			}
			else if (uiName.Equals("KKActivityIng"))
			{
				KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_ACTIVITYING, uiPrefab);
			}
			else if (uiName.Equals("KKRegn"))
			{
				KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_REGNMGR, uiPrefab);
			}
			else if (uiName.Equals("KKActivity"))
			{
				KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_ACTIVITY, uiPrefab);
			}
			else if (uiName.Equals("KKLightTower"))
			{
				KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_LIGHTTOWER, uiPrefab);
			}
			else if (uiName.Equals("ElfCenter"))
			{
				KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_ELFCENTER, uiPrefab);
			}
			else if (uiName.Equals("KKFourkings"))
			{
				KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_FOURKINGS, uiPrefab);
			}
			else if (uiName.Equals("KKHunt"))
			{
				KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_HUNTWIN, uiPrefab);
			}
			else if (uiName.Equals("KKBeastDetect"))
			{
				KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_BEASTFINDWIN, uiPrefab);
			}
			else if (uiName.Equals("KKBeastCompound"))
			{
				KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_BEASTCOMPOUND, uiPrefab);
			}
			else if (uiName.Equals("KKEnterGameUI"))
			{
				KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_ENTERGAMEUI, uiPrefab);
			}
			else if (uiName.Equals("KKArenaReward"))
			{
				KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_REALPVPREWARD, uiPrefab);
			}
			else if (uiName.Equals("KKGuild"))
			{
				KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_GUILD, uiPrefab);
			}
			else if (uiName.Equals("KKGuildRank"))
			{
				KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_GUILDRank, uiPrefab);
			}
			else if (uiName.Equals("KKGuildApplication"))
			{
				KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_GUILDADDLIST, uiPrefab);
			}
			else if (uiName.Equals("KKluckWheel"))
			{
				KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_LUCKWHEEL, uiPrefab);
			}
			// ShowUI can be called repeatedly for the same window, so both lists are guarded
			// against duplicates.
			if (!openingUI.Contains(uiName))
			{
				openingUI.Add(uiName);
			}
			if (!openedUI.Contains(uiName))
			{
				openedUI.Add(uiName);
			}
			// The bool cast uses Unity's object test, which is false for a null or destroyed
			// object.
			if ((bool)uiPrefab && uiMgrs.ContainsKey(uiName))
			{
				uiMgrs[uiName].Init();
				uiMgrs[uiName].Open();
			}
		}
	}

	/// <summary>
	/// Reactivates a window and calls only Open on its manager, not Init. A name never shown still
	/// gets loaded and activated, but it is neither recorded in the lists nor passed to a manager.
	/// </summary>
	public void OpenUI(string uiName)
	{
		GameObject gameObject = LoadUIPrefab(uiName);
		gameObject.SetActive(true);
		if (openedUI.Contains(uiName))
		{
			if (!openingUI.Contains(uiName))
			{
				openingUI.Add(uiName);
			}
			if (uiMgrs.ContainsKey(uiName))
			{
				uiMgrs[uiName].Open();
			}
		}
	}

	/// <summary>
	/// Hides a window without destroying it. The object stays in uiObjs and the name stays in
	/// openedUI, so OpenUI can bring it back. Names never shown return immediately.
	/// </summary>
	public void CloseUI(string uiName)
	{
		if (!openedUI.Contains(uiName))
		{
			return;
		}
		GameObject value = null;
		uiObjs.TryGetValue(uiName, out value);
		value.SetActive(false);
		if (uiMgrs.ContainsKey(uiName))
		{
			uiMgrs[uiName].Close();
		}
		openingUI.Remove(uiName);
	}

	/// <summary>
	/// Fully tears a window down. Mapped names are closed through KKUIWindowMgr, and others are
	/// destroyed directly. The cache entry is dropped, the manager's Close runs, and the name
	/// leaves both lists. An unknown name passes each guarded step with no effect.
	/// </summary>
	public void DelUI(string uiName)
	{
		GameObject value = null;
		if (uiObjs.ContainsKey(uiName))
		{
			uiObjs.TryGetValue(uiName, out value);
			if (uiName.Equals("KKArena"))
			{
				KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_ARENA);
			}
			else if (uiName.Equals("KKStarLv"))
			{
				KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_STAR_LEVEL);
			}
			else if (uiName.Equals("KKMailbox"))
			{
				KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_MAILBOXMGR);
			}
			else if (uiName.Equals("KKArenaChart"))
			{
				KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_ARENACHART);
			}
			else if (uiName.Equals("KKShop"))
			{
				KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_TWELVE_START_SHOP);
			}
			else if (uiName.Equals("KKLightTemple"))
			{
				KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_LIGHTTEMPLE);
			}
			else if (uiName.Equals("KKLotteryResult"))
			{
				KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_LOTTERYRESULT);
			}
			else if (uiName.Equals("KKMailbox"))
			{
				KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_MAILBOX);
			}
			else if (uiName.Equals("KKActivityIng"))
			{
				KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_ACTIVITYING);
			}
			else if (uiName.Equals("KKRegn"))
			{
				KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_REGNMGR);
			}
			else if (uiName.Equals("KKActivity"))
			{
				KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_ACTIVITY);
			}
			else if (uiName.Equals("KKLightTower"))
			{
				KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_LIGHTTOWER);
			}
			else if (uiName.Equals("ElfCenter"))
			{
				KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_ELFCENTER);
			}
			else if (uiName.Equals("KKFourkings"))
			{
				KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_FOURKINGS);
			}
			else if (uiName.Equals("KKHunt"))
			{
				KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_HUNTWIN);
			}
			else if (uiName.Equals("KKBeastDetect"))
			{
				KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_BEASTFINDWIN);
			}
			else if (uiName.Equals("KKBeastCompound"))
			{
				KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_BEASTCOMPOUND);
			}
			else if (uiName.Equals("KKEnterGameUI"))
			{
				KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_ENTERGAMEUI);
			}
			else if (uiName.Equals("KKArenaReward"))
			{
				KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_REALPVPREWARD);
			}
			else if (uiName.Equals("KKGuild"))
			{
				KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_GUILD);
			}
			else if (uiName.Equals("KKGuildRank"))
			{
				KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_GUILDRank);
			}
			else if (uiName.Equals("KKGuildApplication"))
			{
				KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_GUILDADDLIST);
			}
			else if (uiName.Equals("KKluckWheel"))
			{
				KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_LUCKWHEEL);
			}
			else
			{
				// Only names without a window-id branch are destroyed here. For mapped names, this
				// method leaves the object to the CloseWindow call.
				UnityEngine.Object.Destroy(value);
			}
			uiObjs.Remove(uiName);
		}
		if (uiMgrs.ContainsKey(uiName))
		{
			uiMgrs[uiName].Close();
		}
		if (openedUI.Contains(uiName))
		{
			openedUI.Remove(uiName);
		}
		if (openingUI.Contains(uiName))
		{
			openingUI.Remove(uiName);
		}
	}

	/// <summary>
	/// Returns the cached instance, or loads "Windows/" + uiName from Resources. When the resource
	/// is missing it returns null and caches nothing, so the next call tries again. New instances
	/// start inactive, named after uiName, at unit scale.
	/// </summary>
	public GameObject LoadUIPrefab(string uiName)
	{
		GameObject value = null;
		if (uiObjs.TryGetValue(uiName, out value))
		{
			return value;
		}
		GameObject gameObject = Resources.Load("Windows/" + uiName) as GameObject;
		if ((bool)gameObject)
		{
			if (parentTran == null)
			{
				// Fallback for calls made before Init has set parentTran.
				parentTran = GameObject.Find("UIWindowRoot/Camera/ChildRoot/KKUISystem").transform;
			}
			value = InstantiateObject(gameObject, parentTran);
			value.name = uiName;
			value.transform.localScale = Vector3.one;
			value.SetActive(false);
			// For the shop only, when the main UI camera's orthographic size is exactly 8, each of
			// the ten effect cameras TeXiao1 to TeXiao10 is set to 4.4 (the loop runs i = 1
			// through 10).
			if (uiName == "KKShop" && (bool)GameObject.Find("UIWindowRoot") && GameObject.Find("UIWindowRoot/Camera").GetComponent<Camera>().orthographicSize == 8f)
			{
				for (int i = 1; i < 11; i++)
				{
					value.transform.Find("TeXiao/TeXiao" + i + "/Camera_1").GetComponent<Camera>().orthographicSize = 4.4f;
				}
			}
			uiObjs.Add(uiName, value);
		}
		return value;
	}

	/// <summary>
	/// Returns null for a null prefab. With a parent, the instance is attached and gets zero local
	/// position, identity rotation and the prefab's local scale. Without one, it keeps the prefab's
	/// own transform values at the scene root.
	/// </summary>
	public GameObject InstantiateObject(GameObject prefab, Transform parent)
	{
		if (prefab == null)
		{
			return null;
		}
		GameObject gameObject = UnityEngine.Object.Instantiate(prefab);
		if (gameObject != null && parent != null)
		{
			gameObject.transform.parent = parent;
			gameObject.transform.localPosition = Vector3.zero;
			gameObject.transform.localRotation = Quaternion.identity;
			gameObject.transform.localScale = prefab.transform.localScale;
		}
		return gameObject;
	}

	/// <summary>
	/// Acts only for "TweenScale" with a non-null object. Any existing TweenScale is removed and a
	/// fresh one added, so the new tween starts without a previous tween's settings. It scales from
	/// zero to one over TweenTime.
	/// </summary>
	public void AddTweenSprint(string str, GameObject obj, float TweenTime)
	{
		if (str == "TweenScale" && obj != null)
		{
			TweenScale component = obj.GetComponent<TweenScale>();
			UnityEngine.Object.Destroy(component);
			component = obj.AddComponent<TweenScale>();
			component.from = Vector3.zero;
			component.to = new Vector3(1f, 1f, 1f);
			component.duration = TweenTime;
			component.Play();
		}
	}

	/// <summary>
	/// Same replace-and-play pattern with caller-given start and end scales. There is no null
	/// check, so obj must be non-null.
	/// </summary>
	public void AddTweenSprintNew(GameObject obj, float TweenTime, Vector3 FromPos, Vector3 ToPos)
	{
		TweenScale component = obj.GetComponent<TweenScale>();
		UnityEngine.Object.Destroy(component);
		component = obj.AddComponent<TweenScale>();
		component.from = FromPos;
		component.to = ToPos;
		component.duration = TweenTime;
		component.Play();
	}

	/// <summary>
	/// A shrink-in effect: the scale goes from 1.5 down to 1 over TweenTime, again only for
	/// "TweenScale" and a non-null object.
	/// </summary>
	public void AddTweenScale(string str, GameObject obj, float TweenTime)
	{
		if (str == "TweenScale" && obj != null)
		{
			TweenScale component = obj.GetComponent<TweenScale>();
			UnityEngine.Object.Destroy(component);
			component = obj.AddComponent<TweenScale>();
			component.from = new Vector3(1.5f, 1.5f, 1.5f);
			component.to = new Vector3(1f, 1f, 1f);
			component.duration = TweenTime;
			component.Play();
		}
	}

	/// <summary>
	/// Fades a white tint from alpha 1 to alpha 0 over TweenTime. It acts only for "TweenColor" and
	/// a non-null object.
	/// </summary>
	public void AddNewTweenSprint(string str, GameObject obj, float TweenTime)
	{
		if (str == "TweenColor" && obj != null)
		{
			TweenColor component = obj.GetComponent<TweenColor>();
			UnityEngine.Object.Destroy(component);
			component = obj.AddComponent<TweenColor>();
			component.from = new Vector4(1f, 1f, 1f, 1f);
			component.to = new Vector4(1f, 1f, 1f, 0f);
			component.duration = TweenTime;
			component.Play();
		}
	}

	/// <summary>
	/// "TweenHeight" grows the height from a fixed 40 to the given height over TweenTime.
	/// "TweenColor" ignores both TweenTime and height and plays a 2-second ping-pong between alpha
	/// 1 and alpha 0.5.
	/// </summary>
	public void AddTweenSprintHeight(string str, GameObject obj, int height, float TweenTime)
	{
		if (str == "TweenHeight" && obj != null)
		{
			TweenHeight component = obj.GetComponent<TweenHeight>();
			UnityEngine.Object.Destroy(component);
			component = obj.AddComponent<TweenHeight>();
			component.from = 40;
			component.to = height;
			component.duration = TweenTime;
			component.Play();
		}
		if (str == "TweenColor" && obj != null)
		{
			TweenColor component = obj.GetComponent<TweenColor>();
			UnityEngine.Object.Destroy(component);
			component = obj.AddComponent<TweenColor>();
			component.from = new Vector4(1f, 1f, 1f, 1f);
			component.to = new Vector4(1f, 1f, 1f, 0.5f);
			component.duration = 2f;
			component.style = UITweener.Style.PingPong;
			component.Play();
		}
	}

	/// <summary>
	/// Replaces any TweenColor and plays it once from FromColor to ToColor over PlayTime. obj must
	/// be non-null.
	/// </summary>
	public void AddTweenSprintColor(GameObject obj, Vector4 FromColor, Vector4 ToColor, float PlayTime)
	{
		TweenColor component = obj.GetComponent<TweenColor>();
		UnityEngine.Object.Destroy(component);
		component = obj.AddComponent<TweenColor>();
		component.from = FromColor;
		component.to = ToColor;
		component.duration = PlayTime;
		component.style = UITweener.Style.Once;
		component.Play();
	}

	/// <summary>
	/// Treats nowTime as milliseconds since the Unix epoch in UTC and returns local time. For
	/// example, 3600000 gives one hour past the epoch, then shifted to the device's time zone.
	/// </summary>
	public DateTime ToDateTime(long nowTime)
	{
		DateTime dateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		TimeSpan timeSpan = TimeSpan.FromMilliseconds(nowTime);
		dateTime += timeSpan;
		return dateTime.ToLocalTime();
	}

	/// <summary>
	/// Scans every sprite in the atlas without stopping early and returns true if any name matches
	/// str exactly. A null atlas gives false.
	/// </summary>
	public bool IsSpriteName(UIAtlas m_Atlas, string str)
	{
		bool flag = false;
		if (m_Atlas != null)
		{
			for (int i = 0; i < m_Atlas.spriteList.Count; i++)
			{
				if (str == m_Atlas.spriteList[i].name)
				{
					flag = true;
				}
			}
		}
		else
		{
			flag = false;
		}
		return flag;
	}

	/// <summary>
	/// m_Path and m_TextureName are joined with nothing between them, so m_Path needs its own
	/// trailing separator. A missing resource leaves mainTexture null.
	/// </summary>
	public void SetTexture(UITexture m_Texture, string m_Path, string m_TextureName)
	{
		if (m_Texture != null)
		{
			m_Texture.mainTexture = (Texture2D)Resources.Load(m_Path + m_TextureName, typeof(Texture2D));
		}
	}

	/// <summary>
	/// Returns true when current gold covers NeedGold. Otherwise it opens the buy-gold window and
	/// returns false. Example: gold 50 and NeedGold 80 open the window and return false.
	/// </summary>
	public bool OpenRechargeGold(int NeedGold)
	{
		int gold = KKPlayer.sharedInstance().GetGold();
		bool result = true;
		if (gold >= NeedGold)
		{
			result = true;
		}
		else
		{
			KKBuyGoldWindow._Create();
			result = false;
		}
		return result;
	}

	/// <summary>
	/// If the shop is already visible, the shop manager switches it to gold. Otherwise the shop
	/// opens with m_isTopGlod set, but only when m_isOpenShop is 0. Any other value shows the
	/// not-open popup.
	/// </summary>
	public void GoToShopGold()
	{
		if (openingUI.Contains("KKShop"))
		{
			m_KKShopMgr.GoldGet();
		}
		else if (KKFunctionOpen.GetInstance().m_isOpenShop == 0)
		{
			m_isTopGlod = true;
			ShowUI("KKShop");
		}
		else
		{
			KKPopupWindow.ShowPopupWindow(Localization.Get("FUNCTION_NOTOPEN"));
		}
	}

	/// <summary>
	/// Returns true when crystal covers NeedDiamond. Otherwise it shows a confirm dialog whose yes
	/// button runs GoToShopDiamond, and returns false.
	/// </summary>
	public bool OpenRechargeDiamond(int NeedDiamond)
	{
		int crystal = KKPlayer.sharedInstance().GetCrystal();
		bool result = true;
		if (crystal >= NeedDiamond)
		{
			result = true;
		}
		else
		{
			Callback yesCallBack = GoToShopDiamond;
			KKQueryWindow.ShowQueryWindow(Localization.Get("KKDRAGONCORRIDOR_TITLE_6"), Localization.Get("ACTIVITY_TITLE_23"), Localization.Get("CONFIRM"), Localization.Get("CANCEL"), yesCallBack, null, false);
			result = false;
		}
		return result;
	}

	/// <summary>
	/// Mirrors GoToShopGold, using DiamondGet and m_isTopDiamond.
	/// </summary>
	public void GoToShopDiamond()
	{
		if (openingUI.Contains("KKShop"))
		{
			m_KKShopMgr.DiamondGet();
		}
		else if (KKFunctionOpen.GetInstance().m_isOpenShop == 0)
		{
			m_isTopDiamond = true;
			ShowUI("KKShop");
		}
		else
		{
			KKPopupWindow.ShowPopupWindow(Localization.Get("FUNCTION_NOTOPEN"));
		}
	}

	/// <summary>
	/// Stores the required amount and asks for confirmation. Set m_BuyGetMoneyBack before the
	/// player confirms, because the yes button runs GetBuyDiamondYes, which reads both.
	/// </summary>
	public void GetBuyDiamond(int Money, string str)
	{
		Callback yesCallBack = GetBuyDiamondYes;
		m_GetBuyDiamondNum = Money;
		KKQueryWindow.ShowQueryWindow(Localization.Get("KKDRAGONCORRIDOR_TITLE_6"), str, Localization.Get("CONFIRM"), Localization.Get("CANCEL"), yesCallBack, null, false);
	}

	/// <summary>
	/// Checks crystal again at confirm time. If it is enough, the callback runs once and is
	/// cleared. If not, OpenRechargeDiamond shows the shop prompt and the callback is dropped, so
	/// the caller must set it again for a retry.
	/// </summary>
	public void GetBuyDiamondYes()
	{
		if (OpenRechargeDiamond(m_GetBuyDiamondNum))
		{
			if (m_BuyGetMoneyBack != null)
			{
				m_BuyGetMoneyBack();
				m_BuyGetMoneyBack = null;
			}
		}
		else
		{
			m_BuyGetMoneyBack = null;
		}
	}

	/// <summary>
	/// Every table loader follows this pattern. It clears the target, reads the file, takes the
	/// first child named "trainingSys" under the root, then walks its following siblings whatever
	/// their tag. Each row is keyed by a running index starting at 0. A missing child element
	/// leaves that field at its default.
	/// </summary>
	private void LoadTrainingSysXmlData()
	{
		KKSingleton<KKUIDataMgr>.Instance.m_TrainingSysXml.Clear();
		string xml = KKFileUtils.ReadXmlFile("/Xml/RC2/trainingSys.rc2");
		TBXML tBXML = new TBXML(xml);
		TBXML.TBXMLElement rootXMLElement = tBXML.GetRootXMLElement();
		TBXML.TBXMLElement tBXMLElement = tBXML.childElement("trainingSys", rootXMLElement);
		int num = 0;
		TrainingSysXml trainingSysXml;
		// The do-while handles the first element before it tests for the end.
		do
		{
			trainingSysXml = new TrainingSysXml();
			TBXML.TBXMLElement tBXMLElement2 = tBXML.childElement("trainingLv", tBXMLElement);
			if (tBXMLElement2 != null)
			{
				trainingSysXml.m_TrainingLv = KKUtils.ParseInt(tBXML.textForElement(tBXMLElement2));
			}
			tBXMLElement2 = tBXML.childElement("levelUpCost", tBXMLElement);
			if (tBXMLElement2 != null)
			{
				trainingSysXml.m_LevelUpCost = KKUtils.ParseInt(tBXML.textForElement(tBXMLElement2));
			}
			tBXMLElement2 = tBXML.childElement("expPerSecond", tBXMLElement);
			if (tBXMLElement2 != null)
			{
				trainingSysXml.m_ExpPerSecond = KKUtils.ParseInt(tBXML.textForElement(tBXMLElement2));
			}
			// num goes up by one each pass, so keys are 0, 1, 2… in file order.
			if (!KKSingleton<KKUIDataMgr>.Instance.m_TrainingSysXml.ContainsKey(num))
			{
				KKSingleton<KKUIDataMgr>.Instance.m_TrainingSysXml.Add(num, trainingSysXml);
			}
			num++;
			tBXMLElement = (tBXMLElement.nextSibling as TBXML.TBXMLElement);
		}
		while (tBXMLElement != null);
	}

	/// <summary>
	/// Same loader pattern for unit-unlock rows. isOpenDefault is parsed as a bool, and the other
	/// fields are parsed as ints.
	/// </summary>
	private void LoadTrainingLockXmlData()
	{
		KKSingleton<KKUIDataMgr>.Instance.m_TrainingLockXml.Clear();
		string xml = KKFileUtils.ReadXmlFile("/Xml/RC2/trainingUnitUnlockCondition.rc2");
		TBXML tBXML = new TBXML(xml);
		TBXML.TBXMLElement rootXMLElement = tBXML.GetRootXMLElement();
		TBXML.TBXMLElement tBXMLElement = tBXML.childElement("trainingUnitUnlockCondition", rootXMLElement);
		int num = 0;
		TrainingLockXml trainingLockXml;
		do
		{
			trainingLockXml = new TrainingLockXml();
			TBXML.TBXMLElement tBXMLElement2 = tBXML.childElement("trainingUnitId", tBXMLElement);
			if (tBXMLElement2 != null)
			{
				trainingLockXml.m_TrainingUnitId = KKUtils.ParseInt(tBXML.textForElement(tBXMLElement2));
			}
			tBXMLElement2 = tBXML.childElement("isOpenDefault", tBXMLElement);
			if (tBXMLElement2 != null)
			{
				trainingLockXml.m_IsOpenDefaults = KKUtils.ParseBool(tBXML.textForElement(tBXMLElement2));
			}
			tBXMLElement2 = tBXML.childElement("unlockCost", tBXMLElement);
			if (tBXMLElement2 != null)
			{
				trainingLockXml.m_UnlockCost = KKUtils.ParseInt(tBXML.textForElement(tBXMLElement2));
			}
			if (!KKSingleton<KKUIDataMgr>.Instance.m_TrainingLockXml.ContainsKey(num))
			{
				KKSingleton<KKUIDataMgr>.Instance.m_TrainingLockXml.Add(num, trainingLockXml);
			}
			num++;
			tBXMLElement = (tBXMLElement.nextSibling as TBXML.TBXMLElement);
		}
		while (tBXMLElement != null);
	}

	/// <summary>
	/// Same loader pattern for storage rows, with content size and gold and crystal unlock costs.
	/// </summary>
	private void LoadPmStoreXmlData()
	{
		KKSingleton<KKUIDataMgr>.Instance.m_PmStoreXml.Clear();
		string xml = KKFileUtils.ReadXmlFile("/Xml/RC2/pmStore.rc2");
		TBXML tBXML = new TBXML(xml);
		TBXML.TBXMLElement rootXMLElement = tBXML.GetRootXMLElement();
		TBXML.TBXMLElement tBXMLElement = tBXML.childElement("pmStore", rootXMLElement);
		int num = 0;
		PmStoreXml pmStoreXml;
		do
		{
			pmStoreXml = new PmStoreXml();
			TBXML.TBXMLElement tBXMLElement2 = tBXML.childElement("storeContent", tBXMLElement);
			if (tBXMLElement2 != null)
			{
				pmStoreXml.m_StoreContent = KKUtils.ParseInt(tBXML.textForElement(tBXMLElement2));
			}
			tBXMLElement2 = tBXML.childElement("unlockGoldCost", tBXMLElement);
			if (tBXMLElement2 != null)
			{
				pmStoreXml.m_UnlockGoldCost = KKUtils.ParseInt(tBXML.textForElement(tBXMLElement2));
			}
			tBXMLElement2 = tBXML.childElement("unlockCrystalCost", tBXMLElement);
			if (tBXMLElement2 != null)
			{
				pmStoreXml.m_UnlockCrystalCost = KKUtils.ParseInt(tBXML.textForElement(tBXMLElement2));
			}
			if (!KKSingleton<KKUIDataMgr>.Instance.m_PmStoreXml.ContainsKey(num))
			{
				KKSingleton<KKUIDataMgr>.Instance.m_PmStoreXml.Add(num, pmStoreXml);
			}
			num++;
			tBXMLElement = (tBXMLElement.nextSibling as TBXML.TBXMLElement);
		}
		while (tBXMLElement != null);
	}

	/// <summary>
	/// Same loader pattern for unlock-condition rows. The id goes into XnlDate_1 and the level
	/// requirement into XnlDate_2.
	/// </summary>
	private void LoadActivityXmlData()
	{
		KKSingleton<KKUIDataMgr>.Instance.m_ActivityunlockXml.Clear();
		string xml = KKFileUtils.ReadXmlFile("/Xml/RC2/unlockCondition.rc2");
		TBXML tBXML = new TBXML(xml);
		TBXML.TBXMLElement rootXMLElement = tBXML.GetRootXMLElement();
		TBXML.TBXMLElement tBXMLElement = tBXML.childElement("unlockCondition", rootXMLElement);
		int num = 0;
		ActivityunlockXml activityunlockXml;
		do
		{
			activityunlockXml = new ActivityunlockXml();
			TBXML.TBXMLElement tBXMLElement2 = tBXML.childElement("unlockConditionId", tBXMLElement);
			if (tBXMLElement2 != null)
			{
				activityunlockXml.XnlDate_1 = KKUtils.ParseInt(tBXML.textForElement(tBXMLElement2));
			}
			tBXMLElement2 = tBXML.childElement("userLvCondition", tBXMLElement);
			if (tBXMLElement2 != null)
			{
				activityunlockXml.XnlDate_2 = KKUtils.ParseInt(tBXML.textForElement(tBXMLElement2));
			}
			if (!KKSingleton<KKUIDataMgr>.Instance.m_ActivityunlockXml.ContainsKey(num))
			{
				KKSingleton<KKUIDataMgr>.Instance.m_ActivityunlockXml.Add(num, activityunlockXml);
			}
			num++;
			tBXMLElement = (tBXMLElement.nextSibling as TBXML.TBXMLElement);
		}
		while (tBXMLElement != null);
	}

	/// <summary>
	/// Same loader pattern for character-choice rows, with order id, pm id and default level.
	/// </summary>
	private void LoadMakePlayerXmlData()
	{
		KKSingleton<KKUIDataMgr>.Instance.m_MakePlayerXml.Clear();
		string xml = KKFileUtils.ReadXmlFile("/Xml/RC2/PmChoosen.rc2");
		TBXML tBXML = new TBXML(xml);
		TBXML.TBXMLElement rootXMLElement = tBXML.GetRootXMLElement();
		TBXML.TBXMLElement tBXMLElement = tBXML.childElement("PmChoosen", rootXMLElement);
		int num = 0;
		MakePlayerXmlData makePlayerXmlData;
		do
		{
			makePlayerXmlData = new MakePlayerXmlData();
			TBXML.TBXMLElement tBXMLElement2 = tBXML.childElement("orederId", tBXMLElement);
			if (tBXMLElement2 != null)
			{
				makePlayerXmlData.orederId = KKUtils.ParseInt(tBXML.textForElement(tBXMLElement2));
			}
			tBXMLElement2 = tBXML.childElement("pmId", tBXMLElement);
			if (tBXMLElement2 != null)
			{
				makePlayerXmlData.pmId = KKUtils.ParseInt(tBXML.textForElement(tBXMLElement2));
			}
			tBXMLElement2 = tBXML.childElement("defaultLv", tBXMLElement);
			if (tBXMLElement2 != null)
			{
				makePlayerXmlData.defaultLv = KKUtils.ParseInt(tBXML.textForElement(tBXMLElement2));
			}
			if (!KKSingleton<KKUIDataMgr>.Instance.m_MakePlayerXml.ContainsKey(num))
			{
				KKSingleton<KKUIDataMgr>.Instance.m_MakePlayerXml.Add(num, makePlayerXmlData);
			}
			num++;
			tBXMLElement = (tBXMLElement.nextSibling as TBXML.TBXMLElement);
		}
		while (tBXMLElement != null);
	}

	/// <summary>
	/// Same loader pattern, with systemName kept as raw text. A second pass then sets the training
	/// and egg opening levels from rows whose name equals a localized string, so localization must
	/// be loaded first.
	/// </summary>
	private void LoadSystemActiveXmlData()
	{
		KKSingleton<KKUIDataMgr>.Instance.m_SystemActiveXml.Clear();
		string xml = KKFileUtils.ReadXmlFile("/Xml/RC2/systemActive.rc2");
		TBXML tBXML = new TBXML(xml);
		TBXML.TBXMLElement rootXMLElement = tBXML.GetRootXMLElement();
		TBXML.TBXMLElement tBXMLElement = tBXML.childElement("systemActive", rootXMLElement);
		int num = 0;
		do
		{
			SystemActiveXml systemActiveXml = new SystemActiveXml();
			TBXML.TBXMLElement tBXMLElement2 = tBXML.childElement("systemName", tBXMLElement);
			if (tBXMLElement2 != null)
			{
				systemActiveXml.XnlDate_1 = tBXML.textForElement(tBXMLElement2);
			}
			tBXMLElement2 = tBXML.childElement("activeAccountLv", tBXMLElement);
			if (tBXMLElement2 != null)
			{
				systemActiveXml.XnlDate_2 = KKUtils.ParseInt(tBXML.textForElement(tBXMLElement2));
			}
			tBXMLElement2 = tBXML.childElement("systemId", tBXMLElement);
			if (tBXMLElement2 != null)
			{
				systemActiveXml.XnlDate_3 = KKUtils.ParseInt(tBXML.textForElement(tBXMLElement2));
			}
			if (!KKSingleton<KKUIDataMgr>.Instance.m_SystemActiveXml.ContainsKey(num))
			{
				KKSingleton<KKUIDataMgr>.Instance.m_SystemActiveXml.Add(num, systemActiveXml);
			}
			num++;
			tBXMLElement = (tBXMLElement.nextSibling as TBXML.TBXMLElement);
		}
		while (tBXMLElement != null);
		// Only rows whose name text matches one of the two localized titles change anything. A
		// later match overwrites an earlier one, and with no match the levels keep their previous
		// values.
		foreach (int key in KKSingleton<KKUIDataMgr>.Instance.m_SystemActiveXml.Keys)
		{
			if (KKSingleton<KKUIDataMgr>.Instance.m_SystemActiveXml[key].XnlDate_1 == Localization.Get("ACTIVITY_TITLE_48"))
			{
				KKSingleton<KKUIDataMgr>.Instance.m_TraniningOpenLv = KKSingleton<KKUIDataMgr>.Instance.m_SystemActiveXml[key].XnlDate_2;
			}
			else if (KKSingleton<KKUIDataMgr>.Instance.m_SystemActiveXml[key].XnlDate_1 == Localization.Get("ACTIVITY_TITLE_180"))
			{
				// m_EggOpenLv is the level gate that ShowUI checks for "KKLightTemple".
				KKSingleton<KKUIDataMgr>.Instance.m_EggOpenLv = KKSingleton<KKUIDataMgr>.Instance.m_SystemActiveXml[key].XnlDate_2;
			}
		}
	}

	/// <summary>
	/// Shows a single tip. The new window's label gets m_Tip, its Bg1 scales in over 0.2 s, and
	/// both the window and its YesButton close it. Any existing tips are destroyed first, and the
	/// new one is stored at key 0.
	/// </summary>
	public void SetTip(string m_Tip)
	{
		GameObject gameObject = Resources.Load("Windows/KKTip") as GameObject;
		if (gameObject != null)
		{
			GameObject tipWindow = InstantiateObject(gameObject, parentTran);
			UILabel component = tipWindow.transform.Find("Bg1/Label").GetComponent<UILabel>();
			component.text = m_Tip;
			AddTweenSprint("TweenScale", tipWindow.transform.Find("Bg1").gameObject, 0.2f);
			UIEventListener.Get(tipWindow).onClick = OnClickCloseTip;
			UIEventListener.Get(tipWindow.transform.Find("Bg1/Tips1/YesButton").gameObject).onClick = OnClickCloseTip;
			foreach (int key in TipObj.Keys)
			{
				if (TipObj[key] != null)
				{
					UnityEngine.Object.Destroy(TipObj[key]);
				}
			}
			TipObj.Clear();
			TipObj.Add(0, tipWindow);
		}
		// While m_bStar is set, m_bScreenGo is turned off as the tip opens. OnClickCloseTip turns
		// it back on.
		if (KKMonoSingleton<KKUISystemRun>.Instance.m_bStar)
		{
			KKMonoSingleton<KKUISystemRun>.Instance.m_bScreenGo = false;
		}
	}

	/// <summary>
	/// Shows a sized tip on top of existing ones. It sets the background and tip-label sizes, shows
	/// the title only when Title is true, and stores the window at key TipObj.Count. Example: with
	/// keys 0 and 1 present, the new tip gets key 2.
	/// </summary>
	public void SetTipNew(string Tip, int TipWidth, int Width, int Height, bool Title)
	{
		GameObject gameObject = Resources.Load("Windows/KKTipNew") as GameObject;
		if (gameObject != null)
		{
			GameObject tipWindow = InstantiateObject(gameObject, parentTran);
			UILabel titleLabel = tipWindow.transform.Find("Title").GetComponent<UILabel>();
			UILabel tipLabel = tipWindow.transform.Find("Tip").GetComponent<UILabel>();
			tipWindow.transform.Find("Bg").GetComponent<UISprite>().width = Width;
			tipWindow.transform.Find("Bg").GetComponent<UISprite>().height = Height;
			tipWindow.transform.Find("Tip").GetComponent<UILabel>().width = TipWidth;
			if (Title)
			{
				titleLabel.text = Localization.Get("KKDRAGONCORRIDOR_TITLE_6");
			}
			tipLabel.text = Tip;
			AddTweenSprint("TweenScale", tipWindow, 0.2f);
			UIEventListener.Get(tipWindow).onClick = OnClickCloseTip;
			// Clicking any part of this window runs OnClickCloseTip, which closes all tips.
			TipObj[TipObj.Count] = tipWindow;
		}
		if (KKMonoSingleton<KKUISystemRun>.Instance.m_bStar)
		{
			KKMonoSingleton<KKUISystemRun>.Instance.m_bScreenGo = false;
		}
	}

	/// <summary>
	/// Closes every tip at once, not just the clicked one, and restores m_bScreenGo when m_bStar is
	/// set.
	/// </summary>
	private void OnClickCloseTip(GameObject obj)
	{
		foreach (int key in TipObj.Keys)
		{
			if (TipObj[key] != null)
			{
				UnityEngine.Object.Destroy(TipObj[key]);
			}
		}
		TipObj.Clear();
		if (KKMonoSingleton<KKUISystemRun>.Instance.m_bStar)
		{
			KKMonoSingleton<KKUISystemRun>.Instance.m_bScreenGo = true;
		}
	}

	/// <summary>
	/// Splits on '+' and returns the get-th part, counting from 1, when 1 ≤ get ≤ Big. Otherwise it
	/// returns the first part. Big must not exceed the part count. Example: "a+b+c" with get 2 and
	/// Big 3 gives "b", and get 0 gives "a". A null str gives null.
	/// </summary>
	public string GetString(string str, int get, int Big)
	{
		if (str != null)
		{
			string[] array = str.Split('+');
			if (get >= 1 && get <= Big)
			{
				return array[get - 1];
			}
			return array[0];
		}
		return null;
	}

	/// <summary>
	/// Like GetString with a chosen separator, except that a string without the separator returns
	/// "1" rather than the string. Example: "5" gives "1", and "5,7" with get 2 and Big 2 gives
	/// "7".
	/// </summary>
	public string GetStrings(string str, int get, int Big, char char1)
	{
		if (str != null)
		{
			string[] array = str.Split(char1);
			if (array.Length <= 1)
			{
				return "1";
			}
			if (get >= 1 && get <= Big)
			{
				return array[get - 1];
			}
			return array[0];
		}
		return null;
	}

	/// <summary>
	/// Style picks the prefab: 1 is KKScrollViewY, 2 is KKScrollViewX and 3 is KKScrollViewY_TX.
	/// Only those three values load one. The method sets the clip, the grid position, the items per
	/// line and the cell size, then stores the view at DicIcon[0], replacing any earlier entry
	/// without destroying it.
	/// </summary>
	public void AddScrollView(int Style, Transform Tran, Vector3 Pos, Vector4 Clip, Vector3 UiGridPos, int MaxLine, int Width, int Height, Dictionary<int, GameObject> DicIcon)
	{
		GameObject gameObject = null;
		if (Style == 1)
		{
			gameObject = (Resources.Load("Windows/KKScrollViewY") as GameObject);
		}
		else if (Style == 2)
		{
			gameObject = (Resources.Load("Windows/KKScrollViewX") as GameObject);
		}
		else if (Style == 3)
		{
			gameObject = (Resources.Load("Windows/KKScrollViewY_TX") as GameObject);
		}
		GameObject scrollView = KKSingleton<KKUISystem>.Instance.InstantiateObject(gameObject, Tran);
		scrollView.transform.localPosition = Pos;
		scrollView.transform.GetComponent<UIPanel>().clipRange = Clip;
		Transform transform = scrollView.transform.Find("Grid").transform;
		transform.transform.localPosition = UiGridPos;
		UIGrid component = transform.GetComponent<UIGrid>();
		component.maxPerLine = MaxLine;
		component.cellWidth = Width;
		component.cellHeight = Height;
		DicIcon[0] = scrollView;
	}

	/// <summary>
	/// Sends one empty request chosen by id. The reply comes back as a network message that
	/// OnSystemShopResp handles. Ids 1 to 6 map to 6301, 6506, 7401, 9007, 7120 and 1241, and any
	/// other id sends nothing.
	/// </summary>
	public void SetResp(int id, int Data_1, int Data_2)
	{
		switch (id)
		{
		case 1:
		{
			protocol.GetLoginCountCS getLoginCountCS = new protocol.GetLoginCountCS();
			HttpMgr.HttpCmdRequest(ProtocolId.E_RECHARGE_REGN_MSG_6301, getLoginCountCS, false);
			break;
		}
		case 2:
		{
			protocol.GetActivityStateCS getActivityStateCS = new protocol.GetActivityStateCS();
			HttpMgr.HttpCmdRequest(ProtocolId.E_RECHARGE_ACTIVITYING_MSG_6506, getActivityStateCS, false);
			break;
		}
		case 3:
		{
			protocol.GetVipInfoCS getVipInfoCS = new protocol.GetVipInfoCS();
			HttpMgr.HttpCmdRequest(ProtocolId.E_RECHARGE_Vip_MSG_7401, getVipInfoCS, false);
			break;
		}
		case 4:
		{
			protocol.ApplyForAllianceListCS applyForAllianceListCS = new protocol.ApplyForAllianceListCS();
			HttpMgr.HttpCmdRequest(ProtocolId.E_RECHARGE_GUILD_MSG_9007, applyForAllianceListCS, false);
			break;
		}
		case 5:
		{
			protocol.AllianceOperationCS allianceOperationCS = new protocol.AllianceOperationCS();
			HttpMgr.HttpCmdRequest(ProtocolId.E_RECHARGE_LUCKWHEEL_MSG_7120, allianceOperationCS, false);
			break;
		}
		case 6:
		{
			protocol.GetDragonRaidInfoCS getDragonRaidInfoCS = new protocol.GetDragonRaidInfoCS();
			HttpMgr.HttpCmdRequest(ProtocolId.E_RECHARGE_ACTIVITY_MSG_1241, getDragonRaidInfoCS, false);
			break;
		}
		}
	}

	/// <summary>
	/// Uses the named PNG when it exists under AssetBundles/Textures and otherwise falls back to
	/// activity_banner_01.png. CreateTextureFromFile receives only the file name. m_Texture must be
	/// non-null.
	/// </summary>
	public void SetAbTxture(UITexture m_Texture, string m_TextureName)
	{
		string filePath = KKFileUtils.GetFilePath("/AssetBundles/Textures/" + m_TextureName + ".png");
		if (!System.IO.File.Exists(filePath))
		{
			m_Texture.mainTexture = KKFileUtils.CreateTextureFromFile("activity_banner_01.png");
		}
		else
		{
			m_Texture.mainTexture = KKFileUtils.CreateTextureFromFile(m_TextureName + ".png");
		}
	}

	/// <summary>
	/// Creates an x-by-y render texture with a 32-bit depth buffer and makes the camera draw into
	/// it. That texture is then shown on tex, and the camera aspect is recomputed to match.
	/// </summary>
	public void DelayShowTex(UITexture tex, Camera ShowCamera, int x, int y)
	{
		RenderTexture renderTexture = new RenderTexture(x, y, 32, RenderTextureFormat.Default, RenderTextureReadWrite.Default);
		ShowCamera.targetTexture = renderTexture;
		tex.mainTexture = renderTexture;
		ShowCamera.ResetAspect();
	}

	/// <summary>
	/// Counts characters above U+007F, that is, anything outside ASCII. Example: "ab中" gives 1.
	/// </summary>
	public int GetHanNumFromString(string str)
	{
		int num = 0;
		for (int i = 0; i < str.Length; i++)
		{
			if (str[i] > '\u007f')
			{
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// The ASCII complement of GetHanNumFromString, so the two counts add up to str.Length.
	/// Example: "ab中" gives 2.
	/// </summary>
	public int GetABCNumFromString(string str)
	{
		int num = 0;
		for (int i = 0; i < str.Length; i++)
		{
			if (str[i] <= '\u007f')
			{
				num++;
			}
		}
		return num;
	}

	public int IsFirstRecharge()
	{
		return m_isFirstRecharge;
	}

	/// <summary>
	/// Handles the replies it knows by msgType and ignores all others. In each case, code 0 means
	/// the payload is parsed and applied, and any other code shows the server's error message in a
	/// popup.
	/// </summary>
	private void OnSystemShopResp(KKNetworkProtocol.KKProtocol.RspMsgCntx msgCntx)
	{
		switch (msgCntx.msgType)
		{
		// Formation type 1 is stored, parsed into the PVE team and broadcast as a team update.
		// Type 2 is stored and parsed into the PVP team. Type 3 is only stored.
		case ProtocolId.E_GET_FORMATIONS_1501:
			if (msgCntx.code == 0)
			{
				protocol.GetFormationsSC getFormationsSC3 = new protocol.GetFormationsSC();
				KKProtocol.PBDeserialize(getFormationsSC3, msgCntx.cmd);
				for (int j = 0; j < getFormationsSC3.formations.Count; j++)
				{
					if (getFormationsSC3.formations[j].type == 1)
					{
						KKSingleton<KKUIDataMgr>.Instance.SetFormationPVE(getFormationsSC3.formations[j].info);
						KKTeamsData.SharedInstance().ParseFormationInfo(KKTeamsData.SharedInstance().GetPveTeamInfo(), getFormationsSC3.formations[j].info);
						Messenger.Broadcast(KKMacro.CST_UPDATE_TEAM_FORMATION);
					}
					if (getFormationsSC3.formations[j].type == 2)
					{
						KKSingleton<KKUIDataMgr>.Instance.SetFormationPVP(getFormationsSC3.formations[j].info);
						KKTeamsData.SharedInstance().ParseFormationInfo(KKTeamsData.SharedInstance().GetPvpTeamInfo(), getFormationsSC3.formations[j].info);
					}
					if (getFormationsSC3.formations[j].type == 3)
					{
						KKSingleton<KKUIDataMgr>.Instance.SetFormationPVP2(getFormationsSC3.formations[j].info);
					}
				}
			}
			else
			{
				protocol.ErrSC errorMsg2 = KKProtocol.GetErrorMsg(msgCntx.cmd);
				KKPopupWindow.ShowPopupWindow(errorMsg2.msg);
			}
			break;
		case ProtocolId.E_RECHARGE_SHOPDATE_MSG_7100:
			if (msgCntx.code == 0)
			{
				protocol.MallInfoSC mallInfoSC = new protocol.MallInfoSC();
				KKProtocol.PBDeserialize(mallInfoSC, msgCntx.cmd);
				// Every shop table is emptied before the rebuild, so rows missing from this reply
				// disappear.
				m_ShopShowDate.Clear();
				m_ShopClickDate.Clear();
				KKSingleton<KKUIDataMgr>.Instance.m_LotteryShowModel.Clear();
				KKSingleton<KKUIDataMgr>.Instance.m_ShowItemListModel.Clear();
				KKSingleton<KKUIDataMgr>.Instance.vipOpenLv = mallInfoSC.vipOpenLv;
				for (int i = 0; i < mallInfoSC.lotteryShow.Count; i++)
				{
					KKSingleton<KKUIDataMgr>.Instance.m_LotteryShowModel[i] = mallInfoSC.lotteryShow[i];
				}
				for (int k = 0; k < mallInfoSC.showItemList.Count; k++)
				{
					KKSingleton<KKUIDataMgr>.Instance.m_ShowItemListModel[k] = mallInfoSC.showItemList[k];
				}
				for (int l = 0; l < mallInfoSC.pageList.Count; l++)
				{
					MallPageModel mallPageModel = new MallPageModel();
					mallPageModel.mallGoodsId = mallInfoSC.pageList[l].mallGoodsId;
					mallPageModel.orderId = mallInfoSC.pageList[l].orderId;
					mallPageModel.displayPage = mallInfoSC.pageList[l].displayPage;
					mallPageModel.titleContent = mallInfoSC.pageList[l].titleContent;
					mallPageModel.bgPic = mallInfoSC.pageList[l].bgPic;
					mallPageModel.costType = mallInfoSC.pageList[l].costType;
					mallPageModel.costCount = mallInfoSC.pageList[l].costCount;
					mallPageModel.dropId = mallInfoSC.pageList[l].dropId;
					mallPageModel.isSecoundPanel = mallInfoSC.pageList[l].isSecoundPanel;
					mallPageModel.isdouble = mallInfoSC.pageList[l].isdouble;
					m_ShopShowDate.Add(l, mallPageModel);
				}
				for (int m = 0; m < mallInfoSC.expendList.Count; m++)
				{
					MallExpendModel mallExpendModel = new MallExpendModel();
					mallExpendModel.operationId = mallInfoSC.expendList[m].operationId;
					mallExpendModel.operationDescription = mallInfoSC.expendList[m].operationDescription;
					mallExpendModel.expendType = mallInfoSC.expendList[m].expendType;
					mallExpendModel.expendCount = mallInfoSC.expendList[m].expendCount;
					mallExpendModel.totalFreeTimes = mallInfoSC.expendList[m].totalFreeTimes;
					mallExpendModel.cooldownTime = mallInfoSC.expendList[m].cooldownTime;
					mallExpendModel.freeCount = mallInfoSC.expendList[m].freeCount;
					mallExpendModel.prevTime = mallInfoSC.expendList[m].prevTime;
					mallExpendModel.lastCount = mallInfoSC.expendList[m].lastCount;
					m_ShopClickDate.Add(m, mallExpendModel);
				}
				m_MouthDay = mallInfoSC.monthcard;
				m_VipMouthDay = mallInfoSC.vipmonthcard;
				m_MouthDayNum = mallInfoSC.monthcardnum;
				m_VipMouthDayNum = mallInfoSC.vipmonthcardnum;
				KKSingleton<KKUIDataMgr>.Instance.m_MallVipGiftModel.Clear();
				for (int n = 0; n < mallInfoSC.vipGift.Count; n++)
				{
					KKSingleton<KKUIDataMgr>.Instance.m_MallVipGiftModel.Add(n, mallInfoSC.vipGift[n]);
				}
			}
			else
			{
				protocol.ErrSC errorMsg3 = KKProtocol.GetErrorMsg(msgCntx.cmd);
				KKPopupWindow.ShowPopupWindow(errorMsg3.msg);
			}
			break;
		// Acts only while m_isRedTip is set. It counts mails whose type is not 8 and lights the
		// mailbox marker when any exist. Example: types 8, 1 and 2 count 2. m_isRedTip is cleared
		// even when the count is 0.
		case ProtocolId.E_RECHARGE_MAILBOX_MSG_5101:
			if (msgCntx.code == 0)
			{
				if (m_isRedTip)
				{
					protocol.GetMailSC getMailSC3 = new protocol.GetMailSC();
					KKProtocol.PBDeserialize(getMailSC3, msgCntx.cmd);
					int num18 = 0;
					for (int num19 = 0; num19 < getMailSC3.mailList.Count; num19++)
					{
						if (getMailSC3.mailList[num19].mailType != 8)
						{
							num18++;
						}
					}
					if (num18 > 0)
					{
						KKSetRedPoint.GetInstance().SetCityRedPoint(RenPointStyle.E_REDPOINT_MAILBOX, m_PointTran[0], new Vector3(23f, 12f, 0f));
						m_MailBoxRed = true;
					}
					m_isRedTip = false;
				}
			}
			else
			{
				protocol.ErrSC errorMsg7 = KKProtocol.GetErrorMsg(msgCntx.cmd);
				KKPopupWindow.ShowPopupWindow(errorMsg7.msg);
			}
			break;
		// A type-8 mail or a missing mailbox anchor ends processing. Otherwise the first pending
		// tip lights the marker and clears m_isRedTip. After that, the marker lights only while
		// GetIsGame reports true.
		case ProtocolId.E_RECHARGE_MAILBOX_MSG_5106:
			if (msgCntx.code == 0)
			{
				protocol.NewMailSC newMailSC3 = new protocol.NewMailSC();
				KKProtocol.PBDeserialize(newMailSC3, msgCntx.cmd);
				if (newMailSC3.mail.mailType == 8 || !(m_PointTran[0] != null))
				{
					break;
				}
				if (m_isRedTip)
				{
					KKSetRedPoint.GetInstance().SetCityRedPoint(RenPointStyle.E_REDPOINT_MAILBOX, m_PointTran[0], new Vector3(23f, 12f, 0f));
					m_MailBoxRed = true;
					m_isRedTip = false;
				}
				else if (KKMonoSingleton<KKUISystemRun>.Instance.GetIsGame())
				{
					KKSetRedPoint.GetInstance().SetCityRedPoint(RenPointStyle.E_REDPOINT_MAILBOX, m_PointTran[0], new Vector3(23f, 12f, 0f));
					m_MailBoxRed = true;
				}
			}
			else
			{
				protocol.ErrSC errorMsg8 = KKProtocol.GetErrorMsg(msgCntx.cmd);
				KKPopupWindow.ShowPopupWindow(errorMsg8.msg);
			}
			break;
		case ProtocolId.E_PLUNDER_FIGHT_BACK_START_1632:
			if (msgCntx.code == 0)
			{
				KKMonoSingleton<KKUISystemRun>.Instance.AddMegListerBackAttack();
			}
			else
			{
				protocol.ErrSC errorMsg5 = KKProtocol.GetErrorMsg(msgCntx.cmd);
				KKPopupWindow.ShowPopupWindow(errorMsg5.msg);
			}
			break;
		// The config row is indexed by loginCount - 1. A row with vipLvNeed 0 lights the marker
		// when getState < 1, and other rows light it when getState < 2. Example: loginCount 3
		// reads key 2. The marker appears only when CityUIRoot exists.
		case ProtocolId.E_RECHARGE_REGN_MSG_6301:
			if (msgCntx.code == 0)
			{
				protocol.GetLoginCountSC getLoginCountSC3 = new protocol.GetLoginCountSC();
				KKProtocol.PBDeserialize(getLoginCountSC3, msgCntx.cmd);
				if (m_RengnXmlData[getLoginCountSC3.loginCount - 1].vipLvNeed == 0)
				{
					if (getLoginCountSC3.getState < 1 && (bool)GameObject.Find("CityUIRoot"))
					{
						KKSetRedPoint.GetInstance().SetCityRedPoint(RenPointStyle.E_REDPOINT_RWGN, m_PointTran[2], new Vector3(3f, -17f, 0f));
					}
				}
				else if (getLoginCountSC3.getState < 2 && (bool)GameObject.Find("CityUIRoot"))
				{
					KKSetRedPoint.GetInstance().SetCityRedPoint(RenPointStyle.E_REDPOINT_RWGN, m_PointTran[2], new Vector3(3f, -17f, 0f));
				}
			}
			else
			{
				protocol.ErrSC errorMsg4 = KKProtocol.GetErrorMsg(msgCntx.cmd);
				KKPopupWindow.ShowPopupWindow(errorMsg4.msg);
			}
			break;
		case ProtocolId.E_RECHARGE_LIGHTTEMPLE_MSG_7107:
			if (msgCntx.code == 0)
			{
				protocol.MallReadPointSC mallReadPointSC = new protocol.MallReadPointSC();
				KKProtocol.PBDeserialize(mallReadPointSC, msgCntx.cmd);
			}
			else
			{
				protocol.ErrSC errorMsg6 = KKProtocol.GetErrorMsg(msgCntx.cmd);
				KKPopupWindow.ShowPopupWindow(errorMsg6.msg);
			}
			break;
		// Stores the alliance and pushes it to the player. Members with a non-zero alliance id and
		// a position above 0 then request the application list. Requests 5 and 6 follow in every
		// success case.
		case ProtocolId.E_RECHARGE_GUILD_MSG_9000:
			if (msgCntx.code == 0)
			{
				protocol.AllianceInfo allianceInfo = new protocol.AllianceInfo();
				KKProtocol.PBDeserialize(allianceInfo, msgCntx.cmd);
				KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfo = allianceInfo;
				KKPlayer.sharedInstance().SetGuildInfo(allianceInfo);
				if (allianceInfo.allianceId != 0 && allianceInfo.postion > 0)
				{
					SetResp(4, 0, 0);
				}
				SetResp(5, 0, 0);
				SetResp(6, 0, 0);
			}
			else
			{
				protocol.ErrSC errorMsg = KKProtocol.GetErrorMsg(msgCntx.cmd);
				KKPopupWindow.ShowPopupWindow(errorMsg.msg);
			}
			break;
		// Each activity state is matched against m_ActivityIngXml_1 by id, skipping type 14. This
		// list is filled by the 6502 reply, which requests this one at its end. Class 0 needs an
		// award state of exactly 1 on an open activity. Type 12 needs any positive award state.
		// All others need exactly 1. When CityUIRoot is absent, a flag is set in place of the red
		// point.
		case ProtocolId.E_RECHARGE_ACTIVITYING_MSG_6506:
			if (msgCntx.code == 0)
			{
				protocol.GetActivityStateSC getActivityStateSC2 = new protocol.GetActivityStateSC();
				KKProtocol.PBDeserialize(getActivityStateSC2, msgCntx.cmd);
				for (int num = 0; num < getActivityStateSC2.activityState.Count; num++)
				{
					foreach (int key in m_KKActivityIngMgr.m_ActivityIngXml_1.Keys)
					{
						if (m_KKActivityIngMgr.m_ActivityIngXml_1[key].XnlDate_2 == 14 || getActivityStateSC2.activityState[num].activityId != m_KKActivityIngMgr.m_ActivityIngXml_1[key].XnlDate_1)
						{
							continue;
						}
						if (m_KKActivityIngMgr.m_ActivityIngXml_1[key].XnlDate_18 == 0)
						{
							for (int num2 = 0; num2 < getActivityStateSC2.activityState[num].awardState.Count; num2++)
							{
								if (getActivityStateSC2.activityState[num].awardState[num2] == 1 && getActivityStateSC2.activityState[num].isOpen)
								{
									if ((bool)GameObject.Find("CityUIRoot"))
									{
										KKSetRedPoint.GetInstance().SetCityRedPoint(RenPointStyle.E_REDPOINT_ACTIVITYING, m_PointTran[3], new Vector3(3f, -17f, 0f));
									}
									else
									{
										m_isRedActivity = true;
									}
								}
							}
						}
						else if (m_KKActivityIngMgr.m_ActivityIngXml_1[key].XnlDate_2 == 12)
						{
							for (int num3 = 0; num3 < getActivityStateSC2.activityState[num].awardState.Count; num3++)
							{
								if (getActivityStateSC2.activityState[num].awardState[num3] > 0 && getActivityStateSC2.activityState[num].isOpen)
								{
									if ((bool)GameObject.Find("CityUIRoot"))
									{
										KKSetRedPoint.GetInstance().SetCityRedPoint(RenPointStyle.E_REDPOINT_ACTIVITYING, m_PointTran[3], new Vector3(3f, -17f, 0f));
									}
									else
									{
										m_isRedActivity_1 = true;
									}
								}
							}
						}
						else
						{
							for (int num4 = 0; num4 < getActivityStateSC2.activityState[num].awardState.Count; num4++)
							{
								if (getActivityStateSC2.activityState[num].awardState[num4] == 1 && getActivityStateSC2.activityState[num].isOpen)
								{
									if ((bool)GameObject.Find("CityUIRoot"))
									{
										KKSetRedPoint.GetInstance().SetCityRedPoint(RenPointStyle.E_REDPOINT_ACTIVITYING, m_PointTran[3], new Vector3(3f, -17f, 0f));
									}
									else
									{
										m_isRedActivity_1 = true;
									}
								}
							}
						}
					}
				}
			}
			else
			{
				protocol.ErrSC errorMsg10 = KKProtocol.GetErrorMsg(msgCntx.cmd);
				KKPopupWindow.ShowPopupWindow(errorMsg10.msg);
			}
			break;
		// Replaces the stored state only for ids already present, so new ids are not added. A
		// closed activity stops here. Otherwise it applies the same matching as 6506, except that
		// the class-0 branch leaves the whole handler at the first award state equal to 1.
		case ProtocolId.E_RECHARGE_ACTIVITYING_MSG_6503:
			if (msgCntx.code == 0)
			{
				protocol.UpdateActivityStateSC updateActivityStateSC2 = new protocol.UpdateActivityStateSC();
				KKProtocol.PBDeserialize(updateActivityStateSC2, msgCntx.cmd);
				ActivityIngXml_3 activityIngXml_ = new ActivityIngXml_3();
				activityIngXml_.XnlDate_1 = updateActivityStateSC2.activityState.activityId;
				activityIngXml_.XnlDate_2 = updateActivityStateSC2.activityState.progress;
				activityIngXml_.XnlDate_3 = updateActivityStateSC2.activityState.isOpen;
				for (int num5 = 0; num5 < updateActivityStateSC2.activityState.awardState.Count; num5++)
				{
					// Award states are copied by position into XmlDate.
					activityIngXml_.XmlDate[num5] = updateActivityStateSC2.activityState.awardState[num5];
				}
				if (m_KKActivityIngMgr.m_ActivityIngXml_3.ContainsKey(activityIngXml_.XnlDate_1))
				{
					m_KKActivityIngMgr.m_ActivityIngXml_3.Remove(activityIngXml_.XnlDate_1);
					m_KKActivityIngMgr.m_ActivityIngXml_3.Add(activityIngXml_.XnlDate_1, activityIngXml_);
				}
				if (!updateActivityStateSC2.activityState.isOpen)
				{
					break;
				}
				foreach (int key2 in m_KKActivityIngMgr.m_ActivityIngXml_1.Keys)
				{
					if (m_KKActivityIngMgr.m_ActivityIngXml_1[key2].XnlDate_2 == 14 || updateActivityStateSC2.activityState.activityId != m_KKActivityIngMgr.m_ActivityIngXml_1[key2].XnlDate_1)
					{
						continue;
					}
					if (m_KKActivityIngMgr.m_ActivityIngXml_1[key2].XnlDate_18 == 0)
					{
						for (int num6 = 0; num6 < updateActivityStateSC2.activityState.awardState.Count; num6++)
						{
							if (updateActivityStateSC2.activityState.awardState[num6] == 1)
							{
								if ((bool)GameObject.Find("CityUIRoot"))
								{
									KKSetRedPoint.GetInstance().SetCityRedPoint(RenPointStyle.E_REDPOINT_ACTIVITYING, m_PointTran[3], new Vector3(3f, -17f, 0f));
								}
								else
								{
									m_isRedActivity = true;
								}
								return;
							}
						}
						continue;
					}
					if (m_KKActivityIngMgr.m_ActivityIngXml_1[key2].XnlDate_2 == 12)
					{
						for (int num7 = 0; num7 < updateActivityStateSC2.activityState.awardState.Count; num7++)
						{
							if (updateActivityStateSC2.activityState.awardState[num7] > 0)
							{
								if ((bool)GameObject.Find("CityUIRoot"))
								{
									KKSetRedPoint.GetInstance().SetCityRedPoint(RenPointStyle.E_REDPOINT_ACTIVITYING, m_PointTran[3], new Vector3(3f, -17f, 0f));
								}
								else
								{
									m_isRedActivity_1 = true;
								}
							}
						}
						continue;
					}
					for (int num8 = 0; num8 < updateActivityStateSC2.activityState.awardState.Count; num8++)
					{
						if (updateActivityStateSC2.activityState.awardState[num8] == 1)
						{
							if ((bool)GameObject.Find("CityUIRoot"))
							{
								KKSetRedPoint.GetInstance().SetCityRedPoint(RenPointStyle.E_REDPOINT_ACTIVITYING, m_PointTran[3], new Vector3(3f, -17f, 0f));
							}
							else
							{
								m_isRedActivity_1 = true;
							}
						}
					}
				}
				break;
			}
			protocol.ErrSC errorMsg11 = KKProtocol.GetErrorMsg(msgCntx.cmd);
			KKPopupWindow.ShowPopupWindow(errorMsg11.msg);
			break;
		// Requests VIP info first, then rebuilds the activity list in reply order and finally
		// requests the activity states, so the state reply finds a fresh list.
		case ProtocolId.E_RECHARGE_ACTIVITYING_MSG_6502:
			if (msgCntx.code == 0)
			{
				protocol.GetActivityListSC getActivityListSC2 = new protocol.GetActivityListSC();
				KKProtocol.PBDeserialize(getActivityListSC2, msgCntx.cmd);
				SetResp(3, 0, 0);
				m_KKActivityIngMgr.m_ActivityIngXml_1.Clear();
				int num13 = 0;
				int num14 = 0;
				for (int num15 = 0; num15 < getActivityListSC2.activityList.Count; num15++)
				{
					ActivityIngXml_1 activityIngXml_5 = new ActivityIngXml_1();
					activityIngXml_5.XnlDate_1 = getActivityListSC2.activityList[num15].activityId;
					activityIngXml_5.XnlDate_2 = getActivityListSC2.activityList[num15].activityType;
					// Grouping in XnlDate_19: types 1, 5, 6 and 11 or above give 3, types 2 to 4
					// give 1, and everything else gives 2. The overrides below then win. Example:
					// type 19 first gets 3 and ends as 1, and type 8 gets 2.
					if (getActivityListSC2.activityList[num15].activityType == 1 || getActivityListSC2.activityList[num15].activityType == 5 || getActivityListSC2.activityList[num15].activityType == 6 || getActivityListSC2.activityList[num15].activityType >= 11)
					{
						activityIngXml_5.XnlDate_19 = 3;
					}
					else if (getActivityListSC2.activityList[num15].activityType >= 2 && getActivityListSC2.activityList[num15].activityType <= 4)
					{
						activityIngXml_5.XnlDate_19 = 1;
					}
					else
					{
						activityIngXml_5.XnlDate_19 = 2;
					}
					if (getActivityListSC2.activityList[num15].activityType == 19)
					{
						activityIngXml_5.XnlDate_19 = 1;
					}
					if (getActivityListSC2.activityList[num15].activityType == 20)
					{
						activityIngXml_5.XnlDate_19 = 3;
					}
					if (getActivityListSC2.activityList[num15].activityType == 25)
					{
						activityIngXml_5.XnlDate_19 = 2;
					}
					if (getActivityListSC2.activityList[num15].activityType == 28)
					{
						activityIngXml_5.XnlDate_19 = 1;
					}
					// XnlDate_3 is a 1-based position counted separately for class 0 and for all
					// other classes. Example: classes 0, 1, 0 give 1, 1, 2.
					if (getActivityListSC2.activityList[num15].activityClass == 0)
					{
						num13++;
						activityIngXml_5.XnlDate_3 = num13;
					}
					else
					{
						num14++;
						activityIngXml_5.XnlDate_3 = num14;
					}
					// When several activities share type 5 or 12, the last one in the list sets
					// the id.
					if (getActivityListSC2.activityList[num15].activityType == 5)
					{
						m_ActivyDays = getActivityListSC2.activityList[num15].activityId;
					}
					if (getActivityListSC2.activityList[num15].activityType == 13)
					{
						m_ChatShopingShow = true;
					}
					if (getActivityListSC2.activityList[num15].activityType == 12)
					{
						m_ActivityAllDayGetId = getActivityListSC2.activityList[num15].activityId;
					}
					activityIngXml_5.XnlDate_4 = getActivityListSC2.activityList[num15].activityName;
					activityIngXml_5.XnlDate_5 = getActivityListSC2.activityList[num15].activityIcon;
					activityIngXml_5.XnlDate_6 = getActivityListSC2.activityList[num15].activityDateDescription;
					activityIngXml_5.XnlDate_7 = getActivityListSC2.activityList[num15].activityStartDate;
					activityIngXml_5.XnlDate_8 = getActivityListSC2.activityList[num15].activityEndDate;
					activityIngXml_5.XnlDate_9 = getActivityListSC2.activityList[num15].timeInDay_1;
					activityIngXml_5.XnlDate_10 = getActivityListSC2.activityList[num15].timeInDay_2;
					activityIngXml_5.XnlDate_11 = getActivityListSC2.activityList[num15].timeInDay_3;
					activityIngXml_5.XnlDate_12 = getActivityListSC2.activityList[num15].activityIntro;
					activityIngXml_5.XnlDate_13 = getActivityListSC2.activityList[num15].activityTips;
					activityIngXml_5.XnlDate_14 = getActivityListSC2.activityList[num15].activityCondition;
					activityIngXml_5.XnlDate_15 = getActivityListSC2.activityList[num15].activitySpeArgs;
					activityIngXml_5.XnlDate_18 = getActivityListSC2.activityList[num15].activityClass;
					for (int num16 = 0; num16 < getActivityListSC2.activityList[num15].rewardDrops.Count; num16++)
					{
						activityIngXml_5.XnlDate_16[num16] = getActivityListSC2.activityList[num15].rewardDrops[num16];
					}
					for (int num17 = 0; num17 < getActivityListSC2.activityList[num15].rewardRequire.Count; num17++)
					{
						activityIngXml_5.XnlDate_17[num17] = getActivityListSC2.activityList[num15].rewardRequire[num17];
					}
					for (int num18 = 0; num18 < getActivityListSC2.activityList[num15].requireText.Count; num18++)
					{
						activityIngXml_5.XnlDate_20[num18] = getActivityListSC2.activityList[num15].requireText[num18];
					}
					for (int num19 = 0; num19 < getActivityListSC2.activityList[num15].requireStr.Count; num19++)
					{
						activityIngXml_5.XnlDate_21[num19] = getActivityListSC2.activityList[num15].requireStr[num19];
					}
					m_KKActivityIngMgr.m_ActivityIngXml_1.Add(num15, activityIngXml_5);
				}
				m_ActivityOverData = true;
				SetResp(2, 0, 0);
				KKMonoSingleton<KKUISystemRun>.Instance.m_bActivityIngData_1 = true;
			}
			else
			{
				protocol.ErrSC errorMsg9 = KKProtocol.GetErrorMsg(msgCntx.cmd);
				KKPopupWindow.ShowPopupWindow(errorMsg9.msg);
			}
			break;
		// Stores each reward by vipId. The marker lights when any reward has state 0 at a level at
		// or below the current VIP level from the 7401 reply. Example: vipLv 3 with reward vipId 2
		// in state 0 lights it.
		case ProtocolId.E_SHOP_VIP_PACKAGE_6303:
			if (msgCntx.code == 0)
			{
				protocol.VipAwardSC vipAwardSC2 = new protocol.VipAwardSC();
				KKProtocol.PBDeserialize(vipAwardSC2, msgCntx.cmd);
				bool flag3 = false;
				for (int num9 = 0; num9 < vipAwardSC2.vipReward.Count; num9++)
				{
					int vipId = vipAwardSC2.vipReward[num9].vipId;
					KKSingleton<KKUIDataMgr>.Instance.m_VipReward[vipId] = vipAwardSC2.vipReward[num9];
					if (vipAwardSC2.vipReward[num9].state == 0 && vipId <= KKSingleton<KKUISystem>.Instance.m_Vip.vipLv)
					{
						flag3 = true;
					}
				}
				if (flag3)
				{
					if ((bool)GameObject.Find("CityUIRoot"))
					{
						KKSetRedPoint.GetInstance().SetCityRedPoint(RenPointStyle.E_REDPOINT_ACTIVITYING, m_PointTran[3], new Vector3(3f, -17f, 0f));
					}
					else
					{
						m_isRedActivity_1 = true;
					}
				}
			}
			else
			{
				protocol.ErrSC errorMsg12 = KKProtocol.GetErrorMsg(msgCntx.cmd);
				KKPopupWindow.ShowPopupWindow(errorMsg12.msg);
			}
			break;
		case ProtocolId.E_RECHARGE_Vip_MSG_7401:
			if (msgCntx.code == 0)
			{
				protocol.GetVipInfoSC getVipInfoSC3 = new protocol.GetVipInfoSC();
				KKProtocol.PBDeserialize(getVipInfoSC3, msgCntx.cmd);
				KKSingleton<KKUISystem>.Instance.m_Vip.vipLv = getVipInfoSC3.vipLv;
				KKSingleton<KKUISystem>.Instance.m_Vip.vipRate = getVipInfoSC3.vipRate;
				KKSingleton<KKUISystem>.Instance.m_Vip.vipNeedCrystal = getVipInfoSC3.vipNeedCrystal;
			}
			else
			{
				protocol.ErrSC errorMsg13 = KKProtocol.GetErrorMsg(msgCntx.cmd);
				KKPopupWindow.ShowPopupWindow(errorMsg13.msg);
			}
			break;
		// Rebuilds the training list from the player's character cards. It skips slots with petId
		// 0, takes the first card whose id matches each remaining pet, and ignores pets with no
		// matching card.
		case ProtocolId.E_ELF_CENTER_1681:
			if (msgCntx.code == 0)
			{
				protocol.GetTrainingsSC getTrainingsSC2 = new protocol.GetTrainingsSC();
				KKProtocol.PBDeserialize(getTrainingsSC2, msgCntx.cmd);
				KKSingleton<KKUIDataMgr>.Instance.m_TrainingCards.Clear();
				List<protocol.Card> pbCharacterList = KKCharacterDataMgr.SharedInstance().GetPbCharacterList();
				for (int i = 0; i < getTrainingsSC2.items.Count; i++)
				{
					if (getTrainingsSC2.items[i].petId == 0L)
					{
						continue;
					}
					for (int j = 0; j < pbCharacterList.Count; j++)
					{
						if (pbCharacterList[j].id == getTrainingsSC2.items[i].petId)
						{
							KKSingleton<KKUIDataMgr>.Instance.m_TrainingCards.Add(pbCharacterList[j]);
							break;
						}
					}
				}
			}
			else
			{
				protocol.ErrSC errorMsg14 = KKProtocol.GetErrorMsg(msgCntx.cmd);
				KKPopupWindow.ShowPopupWindow(errorMsg14.msg);
			}
			break;
		// Notice type 1 sets the guild flag for members whose position is above 0. Type 2 replaces
		// the stored alliance id with targetId.
		case ProtocolId.E_RECHARGE_GUILD_MSG_9016:
			if (msgCntx.code == 0)
			{
				protocol.AllianceNoticeSC allianceNoticeSC2 = new protocol.AllianceNoticeSC();
				KKProtocol.PBDeserialize(allianceNoticeSC2, msgCntx.cmd);
				if (allianceNoticeSC2.noticeType == 1)
				{
					if (KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfo.postion > 0)
					{
						m_guildRed = true;
					}
				}
				else if (allianceNoticeSC2.noticeType == 2)
				{
					KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfo.allianceId = allianceNoticeSC2.targetId;
				}
			}
			else
			{
				protocol.ErrSC errorMsg15 = KKProtocol.GetErrorMsg(msgCntx.cmd);
				KKPopupWindow.ShowPopupWindow(errorMsg15.msg);
			}
			break;
		// The loop runs at most once, so the guild flag is set exactly when the application list
		// is non-empty. Nothing here clears it.
		case ProtocolId.E_RECHARGE_GUILD_MSG_9007:
			if (msgCntx.code == 0)
			{
				protocol.ApplyForAllianceListSC applyForAllianceListSC2 = new protocol.ApplyForAllianceListSC();
				KKProtocol.PBDeserialize(applyForAllianceListSC2, msgCntx.cmd);
				for (int i = 0; i < applyForAllianceListSC2.items.Count; i++)
				{
					m_guildRed = true;
					break;
				}
			}
			else
			{
				protocol.ErrSC errorMsg16 = KKProtocol.GetErrorMsg(msgCntx.cmd);
				KKPopupWindow.ShowPopupWindow(errorMsg16.msg);
			}
			break;
		// The stored wheel data is updated only while no "KKluckWheel" child exists under
		// parentTran. While that window exists, this reply changes nothing here. Both reward lists
		// are cleared and refilled.
		case ProtocolId.E_RECHARGE_LUCKWHEEL_MSG_7120:
			if (msgCntx.code == 0)
			{
				if (!parentTran.Find("KKluckWheel"))
				{
					protocol.TurntableInfoSC turntableInfoSC2 = new protocol.TurntableInfoSC();
					KKProtocol.PBDeserialize(turntableInfoSC2, msgCntx.cmd);
					KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.startTime = turntableInfoSC2.startTime;
					KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.overTime = turntableInfoSC2.overTime;
					KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.countSurplus = turntableInfoSC2.countSurplus;
					KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.crystalSurplus = turntableInfoSC2.crystalSurplus;
					KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.crystalNeed = turntableInfoSC2.crystalNeed;
					KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.turntableType = turntableInfoSC2.turntableType;
					KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.showRank = turntableInfoSC2.showRank;
					KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.totalNum = turntableInfoSC2.totalNum;
					KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.turntableRule = turntableInfoSC2.turntableRule;
					KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.playerRank = turntableInfoSC2.playerRank;
					KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.itemAwardList.Clear();
					KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.turntableRankAwardList.Clear();
					for (int num13 = 0; num13 < turntableInfoSC2.itemAwardList.Count; num13++)
					{
						KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.itemAwardList.Add(turntableInfoSC2.itemAwardList[num13]);
					}
					for (int num14 = 0; num14 < turntableInfoSC2.turntableRankAwardList.Count; num14++)
					{
						KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.turntableRankAwardList.Add(turntableInfoSC2.turntableRankAwardList[num14]);
					}
				}
			}
			else
			{
				protocol.ErrSC errorMsg17 = KKProtocol.GetErrorMsg(msgCntx.cmd);
				KKPopupWindow.ShowPopupWindow(errorMsg17.msg);
			}
			break;
		// Applied only while no "KKActivity" child exists under parentTran. openingIds is written
		// by index without being cleared first. Battle ids must be unique within a reply, because
		// Dictionary.Add throws on a repeat.
		case ProtocolId.E_RECHARGE_ACTIVITY_MSG_1241:
			if (msgCntx.code == 0)
			{
				if (!KKSingleton<KKUISystem>.Instance.parentTran.Find("KKActivity"))
				{
					protocol.GetDragonRaidInfoSC getDragonRaidInfoSC2 = new protocol.GetDragonRaidInfoSC();
					KKProtocol.PBDeserialize(getDragonRaidInfoSC2, msgCntx.cmd);
					KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.m_DragonDate1.m_DragonDate2.Clear();
					KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.m_DragonDate1.remainingBattleNum = getDragonRaidInfoSC2.battleNum;
					for (int num20 = 0; num20 < getDragonRaidInfoSC2.openingIds.Count; num20++)
					{
						KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.m_DragonDate1.openingIds[num20] = getDragonRaidInfoSC2.openingIds[num20];
					}
					for (int num21 = 0; num21 < getDragonRaidInfoSC2.battles.Count; num21++)
					{
						DragonDate2 dragonDate2 = new DragonDate2();
						dragonDate2.id = getDragonRaidInfoSC2.battles[num21].id;
						dragonDate2.difficultyLevel = getDragonRaidInfoSC2.battles[num21].difficultyLevel;
						KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.m_DragonDate1.m_DragonDate2.Add(getDragonRaidInfoSC2.battles[num21].id, dragonDate2);
					}
				}
			}
			else
			{
				protocol.ErrSC errorMsg18 = KKProtocol.GetErrorMsg(msgCntx.cmd);
				KKPopupWindow.ShowPopupWindow(errorMsg18.msg);
			}
			break;
		// Takes only type-100 notices with text. It splits on commas, wraps the first part in a
		// colour tag, appends the second part plainly and drops the rest. Example: "A,won" becomes
		// "[89FC75]A[-]won".
		case ProtocolId.E_MARQUEE_CONTENT_MSG_5006:
			if (msgCntx.code == 0)
			{
				protocol.GetNoticeSC getNoticeSC3 = new protocol.GetNoticeSC();
				KKProtocol.PBDeserialize(getNoticeSC3, msgCntx.cmd);
				for (int num = 0; num < getNoticeSC3.noticeMsgs.Count; num++)
				{
					if (getNoticeSC3.noticeMsgs[num].msgType == 100 && getNoticeSC3.noticeMsgs[num].msg != null && getNoticeSC3.noticeMsgs[num].msg != string.Empty)
					{
						string[] array = getNoticeSC3.noticeMsgs[num].msg.Split(',');
						string text = string.Empty;
						for (int num2 = 0; num2 < array.Length; num2++)
						{
							if (num2 == 0)
							{
								text = text + "[89FC75]" + array[num2] + "[-]";
							}
							else if (num2 == 1)
							{
								text += array[num2];
							}
						}
						int num3 = 0;
						string newCell = string.Empty;
						// Messages starting with the player's own name go to the personal list
						// capped at 10, but only while the wheel window exists. Otherwise they
						// join the shared list capped at 27.
						if (array[0] == KKPlayer.sharedInstance().GetName())
						{
							if ((bool)KKSingleton<KKUISystem>.Instance.parentTran.Find("KKluckWheel"))
							{
								for (int num4 = 0; num4 < KKSingleton<KKUIDataMgr>.Instance.m_WheeMylMesg.Count; num4++)
								{
									num3++;
									if (num4 == 0)
									{
										newCell = KKSingleton<KKUIDataMgr>.Instance.m_WheeMylMesg[num4];
									}
								}
								// The loop only counts the entries and remembers the first. At the
								// cap, that first string is removed before the add, which keeps
								// the size at the cap. Example: 10 entries remain 10.
								if (num3 >= 10)
								{
									KKSingleton<KKUIDataMgr>.Instance.m_WheeMylMesg.Remove(newCell);
									KKSingleton<KKUIDataMgr>.Instance.m_WheeMylMesg.Add(text);
								}
								else
								{
									KKSingleton<KKUIDataMgr>.Instance.m_WheeMylMesg.Add(text);
								}
								// The personal list is refreshed on screen only while the wheel
								// window is active.
								if (KKSingleton<KKUISystem>.Instance.parentTran.Find("KKluckWheel").gameObject.active)
								{
									KKSingleton<KKUISystem>.Instance.m_KKluckWheelMgr.UpDataMesgUI();
								}
							}
							else
							{
								for (int num5 = 0; num5 < KKSingleton<KKUIDataMgr>.Instance.m_WheelMesg.Count; num5++)
								{
									num3++;
									if (num5 == 0)
									{
										newCell = KKSingleton<KKUIDataMgr>.Instance.m_WheelMesg[num5];
									}
								}
								if (num3 >= 27)
								{
									KKSingleton<KKUIDataMgr>.Instance.m_WheelMesg.Remove(newCell);
									KKSingleton<KKUIDataMgr>.Instance.m_WheelMesg.Add(text);
								}
								else
								{
									KKSingleton<KKUIDataMgr>.Instance.m_WheelMesg.Add(text);
								}
							}
						}
						else
						{
							for (int num6 = 0; num6 < KKSingleton<KKUIDataMgr>.Instance.m_WheelMesg.Count; num6++)
							{
								num3++;
								if (num6 == 0)
								{
									newCell = KKSingleton<KKUIDataMgr>.Instance.m_WheelMesg[num6];
								}
							}
							if (num3 >= 27)
							{
								KKSingleton<KKUIDataMgr>.Instance.m_WheelMesg.Remove(newCell);
								KKSingleton<KKUIDataMgr>.Instance.m_WheelMesg.Add(text);
							}
							else
							{
								KKSingleton<KKUIDataMgr>.Instance.m_WheelMesg.Add(text);
							}
							// The shared list goes to the wheel manager whenever the window
							// exists, whether or not it is active.
							if ((bool)KKSingleton<KKUISystem>.Instance.parentTran.Find("KKluckWheel"))
							{
								KKSingleton<KKUISystem>.Instance.m_KKluckWheelMgr.SetWebUIData2();
							}
						}
					}
				}
			}
			else
			{
				protocol.ErrSC errorMsg19 = KKProtocol.GetErrorMsg(msgCntx.cmd);
				KKPopupWindow.ShowPopupWindow(errorMsg19.msg);
			}
			break;
		}
	}

	/// <summary>
	/// Runs on the close-all broadcast and does exactly what BackStart does.
	/// </summary>
	private void CloseAllUI()
	{
		BackStart();
	}
}
