/*
 * Runs the blacksmith's item lottery window. It shows a reward preview for each lottery source,
 * sends single and ten-draw requests, and plays the chest animation and staged reveal of what was
 * won. Button handlers set m_extracteType and send a request through HttpMgr. NetworkProc gets the
 * reply through the Messenger listener added in OnEnable and passes it to OnceItemLottery or
 * TenItemLottery. Those start timed steps through Invoke and coroutines that read shared fields,
 * so each reply is stored in a field before the delayed callbacks run. Free-draw counts and
 * cooldowns come from the shared m_ShopClickDate table, which Update reads every frame and
 * OnceItemLottery writes after a draw.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

using KKNetworkProtocol;
using protocol;
using LocalDataProto;

/// <summary>
/// Window registered with KKUIWindowMgr under E_WINDOW_ID_EXTRACT_PANEL. Most public fields are
/// scene references set in the inspector, and m_self points at the live instance.
/// </summary>
public class KKExtractequipmentPanel : KKUIWindow
{
	/// <summary>
	/// Preview buttons for the gold, crystal and friendship sources. Start binds them to openers
	/// that set type to 1, 2 and 3.
	/// </summary>
	public GameObject m_goldPreviewBtn;
	public GameObject m_crystalPreviewBtn;
	public GameObject m_friendNumBtn;
	public GameObject m_extractPreviewPannel;

	/// <summary>
	/// Tab buttons inside the preview panel. Each tab shows one of the three grids below and
	/// reloads it for the current type.
	/// </summary>
	public GameObject m_forgematerialBtn;
	public GameObject m_plansBtn;
	public GameObject m_otherBtn;

	/// <summary>
	/// Click and UnClick pairs are the selected and unselected looks of the three tabs. Every tab
	/// handler turns on one Click object and the other two UnClick objects.
	/// </summary>
	public GameObject m_forgeClick;
	public GameObject m_forgeUnClick;
	public GameObject m_planClick;
	public GameObject m_planUnClick;
	public GameObject m_otherClick;
	public GameObject m_otherUnClick;

	public GameObject m_closeBtn;

	public GameObject m_plansPannel;
	public GameObject m_forgematerialPannel;
	public GameObject m_otherPannel;

	/// <summary>
	/// AddItem parents preview slots by category: 1 goes to m_forgematerialGrid, 2 to m_planGrid
	/// and 3 to m_otherGrid.
	/// </summary>
	public UIGrid m_planGrid;
	public UIGrid m_forgematerialGrid;
	public UIGrid m_otherGrid;

	/// <summary>
	/// Replaced by GainLvItemId with the full lottery table on every load. It is filled at run
	/// time, so it is hidden in the inspector.
	/// </summary>
	[HideInInspector]
	public List<KKItemLotteryInfo> m_localItemLotteryInfoList;

	public UILabel m_goldFreeTimeLabel;
	public UILabel m_goldFreeNumLabel;

	public UILabel m_crystalFreeTimeLabel;
	public UILabel m_crystalFreeNumLabel;

	/// <summary>
	/// Shows the single gold draw cost or the free text. SetTimeGo rewrites it every frame.
	/// </summary>
	public UILabel m_needGoldNumLabel;
	public UILabel m_needNumAgainLabel;
	public UILabel m_tenNeedNumAgainLabel;
	public UILabel m_tenNeedGoldNumLabel;

	public UILabel m_needCrystalNumLabel;
	public UILabel m_tenNeedCrystalNumLabel;

	public UILabel m_needFriendNumLabel;

	/// <summary>
	/// Colliders over the three preview grids. AddItem turns off the open grid's BoxCollider when
	/// it made fewer than four background rows.
	/// </summary>
	public GameObject m_forgeBoxcoller;
	public GameObject m_planBoxcoller;
	public GameObject m_otherBoxcoller;

	public GameObject m_goldOnceExtractBtn;
	public GameObject m_crystalOnceExtractBtn;
	public GameObject m_friendOnceExtractBtn;

	public GameObject m_onceExractPannel;
	public GameObject m_itemNode;
	public UILabel m_itemNameLabel;
	public GameObject goldExtractAgainBtn;

	/// <summary>
	/// The one slot shown in the single-draw result. ShowLotteryItemPannel destroys the old one
	/// before it makes a new one.
	/// </summary>
	GameObject itemOnceExtract;

	public GameObject m_closeOnceExtractPannelBtn;

	public GameObject m_onceGoldIcon;
	public GameObject m_onceCrystalIcon;
	public GameObject m_onceFriendIcon;

	public UILabel m_itemDescLabel;
	public UILabel m_eqDescLabel;
	public GameObject m_goldTenExtractBtn;
	public GameObject m_crystalTenExtractBtn;
	public GameObject m_tenExtractPannel;
	public GameObject m_goldTenAgainExtractBtn;
	public GameObject m_closeTenExtractPannelBtn;
	public UIGrid m_tenItemNode;
	public GameObject m_addItemNode;
	public GameObject m_goldIcon;
	public GameObject m_crystalIcon;

	/// <summary>
	/// Every slot made for a ten-draw result. CleanTenExtractItem destroys them when the next
	/// ten-draw reply arrives.
	/// </summary>
	List<GameObject> m_tenExtractItemList = new List<GameObject>();

	/// <summary>
	/// Queue of single-result parts that DelayItemDescribePannel shows one at a time from the
	/// front. ShowLotteryItemPannel fills it in a fixed order.
	/// </summary>
	public List<GameObject> m_itemDescribeList = new List<GameObject>();

	/// <summary>
	/// Queue that DelayTenItemPannel uses from the front. It holds the congratulation label and the
	/// background first, then one entry per won item or card.
	/// </summary>
	public List<KKItemData> m_itemTenDescribeList = new List<KKItemData>();

	/// <summary>
	/// A click here while the ten-draw queue still has entries switches the reveal to its short
	/// 0.01 s wait.
	/// </summary>
	public GameObject m_tenExtractBg;

	/// <summary>
	/// Lottery-table item ids that match the player level and the current type. GainLvItemId
	/// appends without clearing, so CleanItemList must run before each load or ids pile up.
	/// </summary>
	List<int> m_goldLvListId = new List<int>();

	/// <summary>
	/// Ids that AddItem turns into slots. All three tabs use it, not only the plans tab.
	/// </summary>
	List<int> m_plansIdList = new List<int>();
	/// <summary>
	/// Ids that LoadOther found among forging recipe materials, so they can be left out of the
	/// other tab.
	/// </summary>
	List<int> m_forgeMaterialIdList = new List<int>();

	/// <summary>
	/// Preview slots that AddItem made. CleanItemList destroys them.
	/// </summary>
	List<GameObject> m_extractItemList = new List<GameObject>();

	/// <summary>
	/// Template row that CreatePreviewBackground clones once per background bar.
	/// </summary>
	public GameObject m_slotBarGO;

	public UIGrid m_firgeBackgroundGrid;
	public UIGrid m_planBackgroundGrid;
	public UIGrid m_otherBackgroundGrid;

	List<GameObject> m_previewBgList = new List<GameObject>();

	List<KKLocalEquipmentForging> m_localEquipmentForgingList = new List<KKLocalEquipmentForging>();

	public GameObject m_goldExtractBtnRed;
	public GameObject m_extractequipmentBtnRed;
	public GameObject m_crystalExtractBtnRed;

	/// <summary>
	/// Values used as indexes into m_ShopClickDate. Free counts and cooldowns are read from the
	/// E_GOLDFREENUM and E_CRYSTALFREE rows, and the chip-draw cost from the E_FRIENDNUM row.
	/// </summary>
	public enum ExtendType
	{
		E_GOLDFREENUM = 0,
        E_TENGOLDNUM = 5,

		E_CRYSTALFREE =2,
		E_TENCRYSTALNUM =7,

		E_FRIENDNUM =9
	}

	/// <summary>
	/// Opening effect that AddOnceItemEff makes for every source, not only gold. It is destroyed
	/// when a result panel closes or a new reply arrives.
	/// </summary>
	GameObject m_lotteryGoldSenceEff;

	/// <summary>
	/// Chest model made by DelayShowChest. DestroyOnceEff fades it out and destroys it, and
	/// DestroyItween destroys it if it is still there.
	/// </summary>
	GameObject m_lotteryGoldChest;

	GameObject m_showChestEff;

	GameObject m_openChestEff;

	/// <summary>
	/// Reply kept so DelayDestroyChest can show it 3 s later. Invoke cannot pass arguments, so the
	/// reply has to live in a field.
	/// </summary>
	protocol.SummonHeroSC m_itemLotteryInstance;

	public GameObject m_showGetItemPannel;
	public GameObject m_itemDescribeBg;
	public GameObject m_congratulationLabel;
	public GameObject m_itemDescribeLabel;

	/// <summary>
	/// Set when a single draw won a card that is not an improvement material. It stops
	/// ShowLotteryItemPannel from starting the reveal until DelayCharacterDropWindow runs 1 s
	/// later.
	/// </summary>
	private bool m_isPlayDelay;

	/// <summary>
	/// Only the most recent pair of quality effects is held here. SetActiveDescride destroys that
	/// pair.
	/// </summary>
	GameObject m_itemQulityResidentEff;
	GameObject m_itemQulityEff;

	public GameObject m_congratulationTenLabel;
	public GameObject m_itemTenDescribeBg;
	public GameObject m_showTenItemPannel;

	/// <summary>
	/// Set together with m_isPlayDelay from the card the single draw returned.
	/// </summary>
	KKLocalCharacterInfo m_characterInfo;

	/// <summary>
	/// Fast-reveal flag. TenExtractBgListen sets it and DelayTenItemPannel clears it when its queue
	/// is empty.
	/// </summary>
	private bool m_isPlayExtract;

	/// <summary>
	/// Ten-draw reply kept for InitTenItem, which Invoke calls 2.8 s after the reply arrives.
	/// </summary>
	protocol.SummonHeroTenSC m_tenItemInstance;

	/// <summary>
	/// LotteryType value of the last request. It chooses how replies are shown, what the again
	/// buttons repeat, and whether closing reopens the chip panel (values above 3 are chip draws).
	/// </summary>
	private int m_extracteType;
	/// <summary>
	/// m_chestType and m_chestNum carry AddOnceItemEff's arguments to _DelayShowChest across an
	/// Invoke. Chest type 3 selects the friendship chest.
	/// </summary>
	private int m_chestType;
	private int m_chestNum;
	private int m_freeExtracteGold;
	
	/// <summary>
	/// Button group of the single-draw result. ExtractAgainBtnHide and ExtractAgainBtnShow fade it
	/// out and in.
	/// </summary>
	public GameObject m_btnsNode;
	public GameObject m_lotteryAgaingBtn;

	public GameObject m_tenBtnsNode;

	public UILabel m_goldRemainNumLabel;
	public UILabel m_panelRemainNumLabel;
	public UILabel m_cryRemainNumLabel;

	/// <summary>
	/// Chip exchange panel. Its four buttons send single draws with modes 4 to 7.
	/// </summary>
	public GameObject m_fragmentPanel;
	public GameObject m_closeFragmentBtn;
	public GameObject m_pdBtn;
	public GameObject m_mdBtn;
	public GameObject m_ddBtn;
	public GameObject m_sdBtn;

	public UILabel m_pdLabel;
	public UILabel m_mdLabel;
	public UILabel m_ddLabel;
	public UILabel m_sdLabel;

	public GameObject m_closeWindowBtn;

	/// <summary>
	/// Mode values sent in the draw requests: 1 and 2 are currency draws, 4 to 7 are chip draws.
	/// The code checks 3 for the friendship chest and treats any value above 3 as a chip draw.
	/// </summary>
	public enum LotteryType
	{
		E_CRYSTAL    = 1,       
		E_GOLD       = 2,      
		E_PDCHIP     = 4,     
		E_MDCHIP     = 5,    
		E_DDCHIP     = 6,   
		E_SDCHIP     = 7, 
	}

    /// <summary>
    /// Background textures that InitExtractTextrue fills from asset bundles.
    /// </summary>
    public UITexture m_goldTextrue;
    public UITexture m_crystalTextrue;
    public UITexture m_chipTextrue;

	/// <summary>
	/// Gate for the ten-draw reveal. After it shows a card that is not an improvement material,
	/// DelayTenItemPannel waits until ControlPlayHero sets this to false, then sets it back to
	/// true.
	/// </summary>
	bool m_isPlay = true;

	/// <summary>
	/// Scratch value that LoadOther overwrites for each recipe.
	/// </summary>
	private LocalDataProto.KKLocalEquipmentForging forging;

	/// <summary>
	/// Row count that CreatePreviewBackground computes and AddItem then reads.
	/// </summary>
	int maxBar;

	/// <summary>
	/// Set in Start and cleared in OnDestroy. GetInstance returns it, and Update checks it before
	/// refreshing the red points.
	/// </summary>
	public static KKExtractequipmentPanel m_self;

	/// <summary>
	/// Binds every click handler, fills the fixed labels from the shop table and loads the three
	/// background textures. Unity calls it once, after the first OnEnable has already added the
	/// network listener.
	/// </summary>
	void Start()
	{
		m_self = this;

		UIEventListener.Get(m_goldPreviewBtn).onClick 		= OpenextractPreviewPannel;
		UIEventListener.Get(m_crystalPreviewBtn).onClick 	= OpencrystalPreviewPannel;
		UIEventListener.Get(m_friendNumBtn).onClick 		= OpenFriendNumPreviewPannel;
		UIEventListener.Get(m_forgematerialBtn).onClick 	= OpenforgematerialPannel;
		UIEventListener.Get(m_plansBtn).onClick 			= OpenPlansPannel;
		UIEventListener.Get(m_otherBtn).onClick 			= OpenOtherPannel;
		UIEventListener.Get(m_closeBtn).onClick 			= ClosePreviewPannel;
		UIEventListener.Get(m_goldOnceExtractBtn).onClick 	= GoldOnceExteactListen;              
		UIEventListener.Get(goldExtractAgainBtn).onClick 	= GoldExtractAgainListen;				
		UIEventListener.Get(m_closeOnceExtractPannelBtn).onClick 	= CloseOncePannelListen;
        UIEventListener.Get(m_goldTenExtractBtn).onClick 			= GoldTenExtractListen;          		
        UIEventListener.Get(m_goldTenAgainExtractBtn).onClick 		= GoldTenAgainExtractListen;		
	    UIEventListener.Get(m_closeTenExtractPannelBtn).onClick 	= CloseTenExtractPannel;
		UIEventListener.Get(m_crystalOnceExtractBtn).onClick 		= CrystalOnceExtractListen;
        UIEventListener.Get(m_friendOnceExtractBtn).onClick 		= FriendOnceExtractListen;
        UIEventListener.Get(m_crystalTenExtractBtn).onClick 		= CrystalTenExtractListen;
        UIEventListener.Get(m_pdBtn).onClick 						= PbExtractListen;
        UIEventListener.Get(m_mdBtn).onClick 						= MbExtractListen;
        UIEventListener.Get(m_ddBtn).onClick 						= DbExtractListen;
        UIEventListener.Get(m_sdBtn).onClick 						= SbExtractListen;
        UIEventListener.Get(m_closeFragmentBtn).onClick 			= CloseFragmentPanel;
        UIEventListener.Get(m_closeWindowBtn).onClick 				= CloseWindow;

		// Clicking the ten-draw background speeds up the remaining reveal.
		UIEventListener.Get(m_tenExtractBg).onClick 				= TenExtractBgListen;

		InitFreeData();

        InitExtractTextrue();
	}

    /// <summary>
    /// For each background, loads its own asset bundle, uses the bundle's main asset as the
    /// texture, then calls Unload(false). This frees the bundle but keeps the texture that was just
    /// assigned.
    /// </summary>
    void InitExtractTextrue()
    {
        string startBg = KKFileUtils.GetFilePath(string.Format("/AssetBundles/Textures/call_hero_bg1.assetbundle"));
        AssetBundle ab = KKUtils.LoadAssetBundle(startBg);

        m_goldTextrue.mainTexture = ab.mainAsset as Texture2D;
        ab.Unload(false);

        // Resizes the widget to the texture's own pixel size.
        m_goldTextrue.MakePixelPerfect();


        startBg = KKFileUtils.GetFilePath(string.Format("/AssetBundles/Textures/call_hero_bg2.assetbundle"));
        ab = KKUtils.LoadAssetBundle(startBg);

        m_crystalTextrue.mainTexture = ab.mainAsset as Texture2D;
        ab.Unload(false);

        m_crystalTextrue.MakePixelPerfect();

        startBg = KKFileUtils.GetFilePath(string.Format("/AssetBundles/Textures/call_hero_bg3.assetbundle"));
        ab = KKUtils.LoadAssetBundle(startBg);

        m_chipTextrue.mainTexture = ab.mainAsset as Texture2D;
        ab.Unload(false);

        m_chipTextrue.MakePixelPerfect();
    }

	/// <summary>
	/// Instantiates the window prefab from Resources and hands it to KKUIWindowMgr. If the manager
	/// does not accept it, the new object is destroyed.
	/// </summary>
	public static KKExtractequipmentPanel Create()
	{
		string path = "Buildings/Blacksmith/ExtractequipmentWindow";
		GameObject obj = Instantiate(Resources.Load (path)) as GameObject;
		if (!KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_EXTRACT_PANEL, obj)) 
		{
			GameObject.Destroy(obj);			
		}
		return obj.GetComponent<KKExtractequipmentPanel>();
	}

	public void CloseWindow(GameObject go)
	{
		KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_EXTRACT_PANEL);
	}

	/// <summary>
	/// Only has an effect while ten-draw entries are still waiting to be shown.
	/// </summary>
	void TenExtractBgListen(GameObject go)
	{
		if (m_itemTenDescribeList.Count > 0)
		{
			m_isPlayExtract = true;
		}
	}

	public static KKExtractequipmentPanel GetInstance()
	{
		return m_self;
	}

	void OnDestroy()
	{
		m_self = null;
	}

	/// <summary>
	/// The listener is added on enable and removed on disable, so a hidden window does not handle
	/// network replies. The friendship currency display is switched on and off at the same times.
	/// </summary>
	void OnEnable()
	{
		Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
		Messenger.Broadcast<bool>(KKMacro.CST_SHOW_FRIENDSHIP_CURRENCY, true);
	}

	void OnDisable()
	{
		Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
		Messenger.Broadcast<bool>(KKMacro.CST_SHOW_FRIENDSHIP_CURRENCY, false);
	}

	/// <summary>
	/// Reference time, in realtimeSinceStartup seconds, for the GoldFreeRemainTime countdown.
	/// </summary>
	public float m_lastTime;
	/// <summary>
	/// Fills labels from fixed rows of m_ShopClickDate: row 0 is the single gold free count, row 1
	/// the ten-gold cost, row 2 the crystal free count and single cost, and row 3 the ten-crystal
	/// cost.
	/// </summary>
	private void InitFreeData()
	{
		m_goldFreeNumLabel.text 	 		= string.Format(Localization.Get("TODAY_FREE_NUM"), KKSingleton<KKUISystem>.Instance.m_ShopClickDate[0].freeCount);
		m_crystalFreeNumLabel.text 	= string.Format(Localization.Get("TODAY_FREE_NUM_CRYSTAL"), KKSingleton<KKUISystem>.Instance.m_ShopClickDate[2].freeCount);

		m_tenNeedGoldNumLabel.text 	 		= KKSingleton<KKUISystem>.Instance.m_ShopClickDate[1].expendCount.ToString();
		m_needCrystalNumLabel.text 	 		= KKSingleton<KKUISystem>.Instance.m_ShopClickDate[2].expendCount.ToString();
		m_tenNeedCrystalNumLabel.text 		= KKSingleton<KKUISystem>.Instance.m_ShopClickDate[3].expendCount.ToString();

		// The index is (int)E_SDCHIP + 3, which is 7 + 3 = 10.
		m_needFriendNumLabel.text 		= KKSingleton<KKUISystem>.Instance.m_ShopClickDate[(int)LotteryType.E_SDCHIP + 3].expendCount.ToString();

		// Each remain label takes the lastCount of its source's free row. The argument for the
		// other currency is 0 because ChangeRemainNum ignores it.
		ChangeRemainNum((int)LotteryType.E_GOLD, KKSingleton<KKUISystem>.Instance.m_ShopClickDate[(int)ExtendType.E_GOLDFREENUM].lastCount, 0);
		ChangeRemainNum((int)LotteryType.E_CRYSTAL, 0, KKSingleton<KKUISystem>.Instance.m_ShopClickDate[(int)ExtendType.E_CRYSTALFREE].lastCount);
	}

	/// <summary>
	/// E_GOLD formats goldNum into the gold label; any other type formats cryNum into the crystal
	/// label. A positive count is inserted into the text, and zero or less shows the key's text
	/// with no number.
	/// </summary>
	private void ChangeRemainNum(int type, int goldNum, int cryNum)
	{
		if (type == (int) LotteryType.E_GOLD)
		{
			if (goldNum > 0)
			{
				m_goldRemainNumLabel.text	=	string.Format(Localization.Get("GOLD_SEND_MATERIALS"), goldNum);
			}
			else
			{
				m_goldRemainNumLabel.text	=	Localization.Get("THIS_GOLD_SEND_MATERIALS");
			}
		}
		else
		{
			if (cryNum > 0)
			{
				m_cryRemainNumLabel.text 	=	string.Format(Localization.Get("CRYSTAL_SEND_EQUIMENT"), cryNum);
			}
			else
			{
				m_cryRemainNumLabel.text 	=	Localization.Get("THIS_CRYSTAL_SEND_EQUIMENT");
			}
		}
	}

	/// <summary>
	/// Recomputes both free-draw countdowns every frame and refreshes the red points while an
	/// instance is registered.
	/// </summary>
	void Update()
	{
		SetTimeGo((int)ExtendType.E_GOLDFREENUM);
		SetTimeGo((int)ExtendType.E_CRYSTALFREE);
		
        if (m_self != null)
        {
            KKExtractequipmentDataManager.GetInstance().SetExtractEquipmentRed((int)ExtendType.E_GOLDFREENUM);
            KKExtractequipmentDataManager.GetInstance().SetExtractEquipmentRed((int)ExtendType.E_CRYSTALFREE);
        }
	}

	/// <summary>
	/// Remaining cooldown is cooldownTime minus the seconds since prevTime, clamped at zero.
	/// prevTime is milliseconds since the epoch, turned into a DateTime by ToDateTime. Example: a
	/// 600 s cooldown with 200 s passed leaves 400 s, shown as 00:06:40.
	/// </summary>
	void SetTimeGo(int objStyle)
	{
		TimeSpan timespan = KKServerTime.getInstance().GetServerDateTime() - ToDateTime(KKSingleton<KKUISystem>.Instance.m_ShopClickDate[objStyle].prevTime);

		int coolDouwnTime = KKSingleton<KKUISystem>.Instance.m_ShopClickDate[objStyle].cooldownTime;

		int lostSeconds =  (int)timespan.TotalSeconds;

		long leftSeconds =  coolDouwnTime - lostSeconds;

        // The clamp keeps an expired cooldown at 00:00:00 instead of going negative.
        leftSeconds = 	leftSeconds > 0 ? leftSeconds : 0;

		System.TimeSpan day  = System.TimeSpan.FromSeconds(leftSeconds);

		if (objStyle == (int)ExtendType.E_GOLDFREENUM)
		{
			// TotalHours is cast rather than using Hours, so hours do not wrap at a day: 90000 s
			// shows as 25:00:00.
			m_goldFreeTimeLabel.text = string.Format("{0:D2}:{1:D2}:{2:D2}", (int)day.TotalHours, day.Minutes, day.Seconds) + Localization.Get("FREEED");

			// The free text replaces the cost only when the countdown is at zero and free uses
			// remain. Otherwise the cost from the same row is shown.
			if ((int)day.TotalHours == 0 && day.Minutes == 0 && day.Seconds == 0 && KKSingleton<KKUISystem>.Instance.m_ShopClickDate[objStyle].freeCount > 0)
			{
				m_needGoldNumLabel.text = Localization.Get("FREE_NUM");

				m_goldFreeTimeLabel.text = string.Empty;
			}
			else
			{
				m_needGoldNumLabel.text = KKSingleton<KKUISystem>.Instance.m_ShopClickDate[objStyle].expendCount.ToString();
			}

			// With no gold free uses left, the countdown text is hidden whatever the time.
			if (KKSingleton<KKUISystem>.Instance.m_ShopClickDate[objStyle].freeCount <=0)
			{
				m_goldFreeTimeLabel.text = string.Empty;
			}
		}
		else if (objStyle ==(int) ExtendType.E_CRYSTALFREE)
		{
			m_crystalFreeTimeLabel.text 	= string.Format("{0:D2}:{1:D2}:{2:D2}",(int) day.TotalHours, day.Minutes, day.Seconds) + Localization.Get("FREEED");

			if ((int)day.TotalHours == 0 && day.Minutes == 0 &&day.Seconds == 0 && KKSingleton<KKUISystem>.Instance.m_ShopClickDate[objStyle].freeCount > 0)
			{
				m_needCrystalNumLabel.text 		= Localization.Get("FREE_NUM");

				m_crystalFreeTimeLabel.text = string.Empty;
			}
			else
			{
				m_needCrystalNumLabel.text 		= KKSingleton<KKUISystem>.Instance.m_ShopClickDate[objStyle].expendCount.ToString();
			}
		}
	}

	/// <summary>
	/// Each frame, compares the real time since m_lastTime with row 0's cooldown. When the cooldown
	/// has passed, it resets m_lastTime, adds a red point to the single gold button and stops
	/// itself by name.
	/// </summary>
	IEnumerator GoldFreeRemainTime()
	{
		float elapsedTime = 0.0f;

		float leftTime = 0.0f;

		while (true)
		{
		
			elapsedTime = Time.realtimeSinceStartup - m_lastTime;
			
			if (elapsedTime < KKSingleton<KKUISystem>.Instance.m_ShopClickDate[0].cooldownTime)
			{				
				leftTime = KKSingleton<KKUISystem>.Instance.m_ShopClickDate[0].cooldownTime - elapsedTime;				
			}
			else
			{
				m_lastTime = Time.realtimeSinceStartup;

				KKSetRedPoint.GetInstance().InitOperationRedPoint(m_goldOnceExtractBtn, new Vector3(120, 24f, 0f));

				StopCoroutine("GoldFreeRemainTime");
			}

			
			yield return null;
		}
	}

	/// <summary>
	/// Turns seconds into HH:MM:SS. Example: 3725 gives 01:02:05 (3725/3600 is 1, 3725/60%60 is 2,
	/// 3725%60 is 5).
	/// </summary>
	string TimeLabel(float Time)
	{		
		return string.Format("{0:D2}:{1:D2}:{2:D2}", (int)(Time/ 3600), (int)(Time / 60 % 60), (int)(Time % 60));
	}

	/// <summary>
	/// Treats the value as milliseconds after the Unix epoch in UTC and returns it in local time.
	/// Example: 60000 is one minute after the epoch.
	/// </summary>
	public static System.DateTime ToDateTime(long nowTime)
	{
		System.DateTime startTime = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);

		System.TimeSpan toNow = System.TimeSpan.FromMilliseconds(nowTime);
		startTime = startTime.Add(toNow);
		startTime = startTime.ToLocalTime();
		return startTime;
	}
	
	/// <summary>
	/// The three preview openers differ only in the type they set. Each clears old slots and always
	/// opens on the forge material tab.
	/// </summary>
	void OpenextractPreviewPannel(GameObject go)
	{
		CleanItemList();

		m_extractPreviewPannel.SetActive(true);

		m_forgeClick.SetActive(true);
		m_forgeUnClick.SetActive(false);

		m_planClick.SetActive(false);
		m_planUnClick.SetActive(true);

		m_otherClick.SetActive(false);
		m_otherUnClick.SetActive(true);

		m_plansPannel.SetActive(false);
		m_forgematerialPannel.SetActive(true);
		m_otherPannel.SetActive(false);

		m_forgeBoxcoller.SetActive(true);
		m_planBoxcoller.SetActive(false);
		m_otherBoxcoller.SetActive(false);

		// Storing the source in type lets later tab switches reload the same source.
		type = 1;
		LoadForgeMaterial(type);

	}

	/// <summary>
	/// Source of the open preview: 1 gold, 2 crystal, 3 friendship. GainLvItemId compares it with
	/// each entry's m_lotteryType.
	/// </summary>
	int type;
	void OpencrystalPreviewPannel(GameObject go)
	{
		CleanItemList();

		m_extractPreviewPannel.SetActive(true);
		
		m_forgeClick.SetActive(true);
		m_forgeUnClick.SetActive(false);
		
		m_planClick.SetActive(false);
		m_planUnClick.SetActive(true);
		
		m_otherClick.SetActive(false);
		m_otherUnClick.SetActive(true);
		
		m_plansPannel.SetActive(false);
		m_forgematerialPannel.SetActive(true);
		m_otherPannel.SetActive(false);

		m_forgeBoxcoller.SetActive(true);
		m_planBoxcoller.SetActive(false);
		m_otherBoxcoller.SetActive(false);

		type = 2;
		LoadForgeMaterial(type);
	}


	void OpenFriendNumPreviewPannel(GameObject go)
	{
		CleanItemList();
		
		m_extractPreviewPannel.SetActive(true);
		
		m_forgeClick.SetActive(true);
		m_forgeUnClick.SetActive(false);
		
		m_planClick.SetActive(false);
		m_planUnClick.SetActive(true);
		
		m_otherClick.SetActive(false);
		m_otherUnClick.SetActive(true);
		
		m_plansPannel.SetActive(false);
		m_forgematerialPannel.SetActive(true);
		m_otherPannel.SetActive(false);

		m_forgeBoxcoller.SetActive(true);
		m_planBoxcoller.SetActive(false);
		m_otherBoxcoller.SetActive(false);

		type = 3;
		LoadForgeMaterial(type);
	}

	List<int> m_goldTypeList = new List<int>();
	
	/// <summary>
	/// Clicking the tab that is already open returns at once, so the grid is not rebuilt.
	/// </summary>
	void OpenforgematerialPannel(GameObject go)
	{
		if (m_forgematerialPannel.active)
			return;

		CleanItemList();

		m_forgeClick.SetActive(true);
		m_forgeUnClick.SetActive(false);
		
		m_planClick.SetActive(false);
		m_planUnClick.SetActive(true);
		
		m_otherClick.SetActive(false);
		m_otherUnClick.SetActive(true);
		
		m_plansPannel.SetActive(false);
		m_forgematerialPannel.SetActive(true);
		m_otherPannel.SetActive(false);

		m_forgeBoxcoller.SetActive(true);
		m_planBoxcoller.SetActive(false);
		m_otherBoxcoller.SetActive(false);

		// Reuses the source that the last preview opener stored.
		LoadForgeMaterial(type);


	}

	void OpenPlansPannel(GameObject go)
	{
		if (m_plansPannel.active)
			return;

		CleanItemList();
		
		m_forgeClick.SetActive(false);
		m_forgeUnClick.SetActive(true);
		
		m_planClick.SetActive(true);
		m_planUnClick.SetActive(false);
		
		m_otherClick.SetActive(false);
		m_otherUnClick.SetActive(true);
		
		m_plansPannel.SetActive(true);
		m_forgematerialPannel.SetActive(false);
		m_otherPannel.SetActive(false);

		m_forgeBoxcoller.SetActive(false);
		m_planBoxcoller.SetActive(true);
		m_otherBoxcoller.SetActive(false);

		LoadPlans(type);
	}

	/// <summary>
	/// Besides switching tabs, this resets the other list's scroll position before loading it.
	/// </summary>
	void OpenOtherPannel(GameObject go)
	{
		if (m_otherPannel.active)
			return;

		CleanItemList();
		
		m_forgeClick.SetActive(false);
		m_forgeUnClick.SetActive(true);
		
		m_planClick.SetActive(false);
		m_planUnClick.SetActive(true);
		
		m_otherClick.SetActive(true);
		m_otherUnClick.SetActive(false);
		
		m_plansPannel.SetActive(false);
		m_forgematerialPannel.SetActive(false);
		m_otherPannel.SetActive(true);

		m_forgeBoxcoller.SetActive(false);
		m_planBoxcoller.SetActive(false);
		m_otherBoxcoller.SetActive(true);

		// Same position and clip offset that ClosePreviewPannel restores, so the list starts at
		// its first row.
		m_otherPannel.transform.localPosition = new Vector3(0f, -42f, 0f);
		m_otherPannel.GetComponent<UIPanel>().clipOffset = new Vector2(0f, 0f);

		LoadOther(type);
	}

	void ShowLotteryBtn()
	{
		m_lotteryAgaingBtn.SetActive(true);
	}

	void HideLotteryBtn()
	{
		m_lotteryAgaingBtn.SetActive(false);
	}

	/// <summary>
	/// Destroys the preview slots and rows, hides the panel and puts both scroll panels back at
	/// their start offsets for the next open.
	/// </summary>
	void ClosePreviewPannel(GameObject go)
	{
		CleanItemList();

		m_extractPreviewPannel.SetActive(false);

		m_forgematerialPannel.transform.localPosition = new Vector3(0f, -40f, 0f);
		m_forgematerialPannel.GetComponent<UIPanel>().clipOffset = new Vector2(0f, 0f);
		m_otherPannel.transform.localPosition = new Vector3(0f, -42f, 0f);
		m_otherPannel.GetComponent<UIPanel>().clipOffset = new Vector2(0f, 0f);
	}

	/// <summary>
	/// Makes one slot per id in m_plansIdList under the grid chosen by type, renames the slots by
	/// quality, then builds the background rows. An empty id list makes no slots and no rows, and
	/// maxBar keeps its old value.
	/// </summary>
	void AddItem(int type)
	{
		if (m_plansIdList.Count > 0)
		{
			for (int i=0; i<m_plansIdList.Count; i++)
			{
                GameObject go = (GameObject)Instantiate(Resources.Load("Buildings/Blacksmith/UIMateralForgingSlot"));
				
				switch (type)
				{
				case 1:
					go.transform.parent = m_forgematerialGrid.transform;
					break;
				case 2:
					go.transform.parent = m_planGrid.transform;
					break;
				case 3:
					go.transform.parent = m_otherGrid.transform;
					break;
					
				default:
					break;
				}
                go.transform.localPosition = Vector3.zero;
				go.transform.localScale = Vector3.one;

				m_extractItemList.Add(go);
				
				KKMateralForgingSlot kkMateralForgingSlot = go.GetComponent<KKMateralForgingSlot>();

				KKUIItemBaseItem kkUIItemBaseItem = new KKUIItemBaseItem();

				protocol.ItemMsg itemMsg;

				itemMsg = new protocol.ItemMsg();

				itemMsg.itemId = m_plansIdList[i];

				// The local item record gives the slot its quality-coloured name and icon data.
				LocalDataProto.KKLocalItemInfo kkLocalItemInfo = KKItemDataMgr.SharedInstance ().GetLocalItemInfo ((int)m_plansIdList [i]);

				kkUIItemBaseItem.m_pbItem = itemMsg;

				kkUIItemBaseItem.m_localItem = kkLocalItemInfo;
				
				go.GetComponent<KKMateralForgingSlot>().m_MateralNameLabel.text = KKItemDataMgr.GetItemNameByQuality(kkLocalItemInfo.m_name, kkLocalItemInfo.m_qulity);

				//不需要显示数量
				kkMateralForgingSlot.m_hideAmountLabel = true;

				kkMateralForgingSlot.m_itemData = kkUIItemBaseItem;

				kkMateralForgingSlot.CreateIconSet();
			}

			// Numbers slots from quality 7 down to 1, so a grid that sorts by name lists higher
			// quality first. Example: qualities [3,5,3] become slot000 for the 5, then slot001 and
			// slot002 for the two 3s in list order. Qualities outside 1 to 7 keep their prefab
			// name.
			int perBarNum = 0;

			for (int currentQuality = 7; currentQuality > 0; currentQuality--)
			{
				for (int j=0; j<m_extractItemList.Count; j++)
				{
					
					if (m_extractItemList[j].GetComponent<KKMateralForgingSlot>().GetItemQuality() == currentQuality)
					{
						m_extractItemList[j].name = string.Format("slot{0:d3}", perBarNum++);
					}
				}
			}

			switch (type)
			{
			case 1:
				
				m_forgematerialGrid.repositionNow = true;
				
				CreatePreviewBackground(m_firgeBackgroundGrid);
				
				// With fewer than four background rows, the open grid's collider is turned off.
				if (maxBar < 4)
				{
					m_forgeBoxcoller.GetComponent<BoxCollider>().enabled = false;
				}
				break;
			case 2:
				
				m_planGrid.repositionNow = true;

				CreatePreviewBackground(m_planBackgroundGrid);
				
				if (maxBar < 4)
				{
					m_planBoxcoller.GetComponent<BoxCollider>().enabled = false;
				}
				break;
			case 3:
				
				m_otherGrid.repositionNow = true;
				
				CreatePreviewBackground(m_otherBackgroundGrid);
				
				if (maxBar < 4)
				{
					m_otherBoxcoller.GetComponent<BoxCollider>().enabled = false;
				}
				break;
				
			default:
				break;
			}
		}
    }

	/// <summary>
	/// Makes one row per six slots, rounded up, and any count below 3 becomes a single row.
	/// Examples: 13 slots make 3 rows, 7 slots make 2 which becomes 1, and 0 slots make 1. Even
	/// rows are tinted white and odd rows keep the template colour.
	/// </summary>
	void CreatePreviewBackground(UIGrid grid)
	{			
		maxBar = m_extractItemList.Count / 6;


		if ((m_extractItemList.Count % 6) != 0)
		{
			maxBar = maxBar + 1;
		}

		if (maxBar < 3) 
		{
			maxBar = 1;
		}

		for (int i=0; i<maxBar; i++)
		{
			GameObject go = GameObject.Instantiate(m_slotBarGO) as GameObject;
			
			go.transform.parent = grid.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			
			go.SetActive(true);
			
			go.name = string.Format("bar{0:D2}", i);
			
			m_previewBgList.Add(go);
			
			if (i %2 == 0)
			{
				UISprite uiSprite = go.GetComponent<UISprite>();
				uiSprite.color = Color.white;
			}
		}

		grid.repositionNow = true;		
	}

	/// <summary>
	/// Appends the id of every lottery entry whose inclusive level range holds the player level and
	/// whose m_lotteryType equals the argument. Example: level 20 matches an entry with min 10 and
	/// max 30. An item listed twice is added twice.
	/// </summary>
	void GainLvItemId(int type)
	{
		m_localItemLotteryInfoList = KKItemDataMgr.SharedInstance().GetItemLotteryList();

		for (int i=0; i<m_localItemLotteryInfoList.Count; i++)
		{
			if ((int)KKPlayer.sharedInstance().GetLv() >= m_localItemLotteryInfoList[i].m_accountLvMin &&
			    (int)KKPlayer.sharedInstance().GetLv() <= m_localItemLotteryInfoList[i].m_accountLvMax && m_localItemLotteryInfoList[i].m_lotteryType == (int)type)
			{
				m_goldLvListId.Add((int)m_localItemLotteryInfoList[i].m_itemId);
			}
		}
	}


	/// <summary>
	/// Keeps only the level-matched ids that KKItemDataMgr reports as plans, and shows them in the
	/// plans grid.
	/// </summary>
	void LoadPlans(int Type)
	{
        GainLvItemId(type);

        for (int i = 0; i < m_goldLvListId.Count; i++)
        {
            if (KKItemDataMgr.SharedInstance().IsPlan((int)m_goldLvListId[i]))
            {
                m_plansIdList.Add(m_goldLvListId[i]);
            }
        }

        AddItem(2);
    }

	/// <summary>
	/// The other tab shows level-matched ids that are not materials of any equipment forging
	/// recipe. Every recipe's material list is checked against the level list.
	/// </summary>
	void LoadOther(int Type)
	{
		GainLvItemId(type);

		m_localEquipmentForgingList = KKItemDataMgr.SharedInstance().GetEquipmentForgingList();

		for (int i=0; i<m_localEquipmentForgingList.Count;i++)
		{
			forging = KKItemDataMgr.SharedInstance().GetEquipmentForgingInfo(m_localEquipmentForgingList[i].m_equipmentId);

			for (int j=0; j<forging.m_matItemList.Count; j++)
			{
				for (int k=0; k<m_goldLvListId.Count; k++)
				{
					if (forging.m_matItemList[j].m_id == m_goldLvListId[k])
					{
						m_forgeMaterialIdList.Add(m_goldLvListId[k]);
					}
				}
			}
		}

		// Each List.Remove call drops the first matching occurrence of a collected material id
		// from m_goldLvListId.
		for (int i=0; i<m_goldLvListId.Count; i++)
		{
			for (int j=0; j<m_forgeMaterialIdList.Count; j++)
			{
				m_goldLvListId.Remove((int)m_forgeMaterialIdList[j]);
			}
		}

		for (int i=0; i<m_goldLvListId.Count; i++)
		{
			m_plansIdList.Add(m_goldLvListId[i]);
		}

		AddItem(3);
	}

	/// <summary>
	/// Keeps only the level-matched ids that KKItemDataMgr reports as materials, and shows them in
	/// the forge material grid.
	/// </summary>
	void LoadForgeMaterial(int Type)
	{
		GainLvItemId(Type);

		for (int i=0; i<m_goldLvListId.Count; i++)
		{
			if (KKItemDataMgr.SharedInstance().IsMaterial(m_goldLvListId[i]))
			{
				m_plansIdList.Add(m_goldLvListId[i]);
			}
		}
		AddItem(1);
	}

	/// <summary>
	/// Destroys the preview slots and rows and empties every list that a load fills. Every opener
	/// and tab handler calls it before loading, because GainLvItemId and the loaders only append.
	/// </summary>
	void CleanItemList()
	{
		for (int i=0; i<m_extractItemList.Count; i++)
		{
			GameObject.Destroy(m_extractItemList[i]);
		}

		for (int i=0; i<m_previewBgList.Count; i++)
		{
			GameObject.Destroy(m_previewBgList[i]);
		}

		m_previewBgList.Clear();

		m_extractItemList.Clear();

		m_goldLvListId.Clear();

		m_plansIdList.Clear();

		m_forgeMaterialIdList.Clear();
	}

	/// <summary>
	/// Sends a single-draw request with the given mode. NetworkProc handles the reply under the
	/// same protocol id.
	/// </summary>
	void ExtractOnceItem(int type)
	{
		protocol.SummonHeroCS sc = new protocol.SummonHeroCS();

		sc.mode = type;
		HttpMgr.HttpCmdRequest<protocol.SummonHeroCS>(ProtocolId.E_RECHARGE_HERO_ONE_MSG_7201, sc, true);
	}

	void GoldOnceExteactListen(GameObject go)
	{
		m_extracteType = (int)LotteryType.E_GOLD;

		ExtractOnceItem(m_extracteType);
	}

	/// <summary>
	/// Every branch sends the same thing: another single draw with whatever mode was used last.
	/// </summary>
	void GoldExtractAgainListen(GameObject go)
	{
		if (m_extracteType == (int)LotteryType.E_CRYSTAL)
		{
			ExtractOnceItem(m_extracteType);
		}
		else if (m_extracteType == (int)LotteryType.E_GOLD)
		{
			ExtractOnceItem(m_extracteType);
		}
		else
		{
			ExtractOnceItem(m_extracteType);
		}
	}

	void CrystalOnceExtractListen(GameObject go)
	{
		m_extracteType = (int)LotteryType.E_CRYSTAL;

		ExtractOnceItem(m_extracteType);
	}

	/// <summary>
	/// Unlike the other single-draw buttons, this one does not send a request. It opens the chip
	/// panel, where the four chip buttons send the draws.
	/// </summary>
	void FriendOnceExtractListen(GameObject go)
	{
		InitFragmentPanel();
	}

	void PbExtractListen(GameObject go)
	{
		m_extracteType = (int)LotteryType.E_PDCHIP;
		
		ExtractOnceItem(m_extracteType);
	}

	void MbExtractListen(GameObject go)
	{
		m_extracteType = (int)LotteryType.E_MDCHIP;
		
		ExtractOnceItem(m_extracteType);
	}

	void DbExtractListen(GameObject go)
	{
		m_extracteType = (int)LotteryType.E_DDCHIP;
		
		ExtractOnceItem(m_extracteType);
	}

	void SbExtractListen(GameObject go)
	{
		m_extracteType = (int)LotteryType.E_SDCHIP;
		
		ExtractOnceItem(m_extracteType);
	}

	void CloseFragmentPanel(GameObject go)
	{
		m_fragmentPanel.SetActive(false);
	}

	/// <summary>
	/// Rows 10 to 13 of the shop table serve the four chip buttons in order. Each compares the
	/// backpack amount of the row's expendType with its expendCount. Example: 3 owned and 5 needed
	/// gives the NOT_ENOUGH_CHIP text with 3 and 5.
	/// </summary>
	void InitFragmentPanel()
	{
		m_fragmentPanel.SetActive(true);

		int pdNum = KKItemDataMgr.SharedInstance().GetBackpackItemAmount(KKSingleton<KKUISystem>.Instance.m_ShopClickDate[10].expendType);
		
		int pdNeedNum = KKSingleton<KKUISystem>.Instance.m_ShopClickDate[10].expendCount;
		
		if (pdNum < pdNeedNum)
		{
			m_pdLabel.text = string.Format(Localization.Get ("NOT_ENOUGH_CHIP"), pdNum, pdNeedNum);
		}
		else
		{
			m_pdLabel.text = string.Format(Localization.Get ("RESET_CHIP"), pdNum, pdNeedNum);
		}

		int mdNum = KKItemDataMgr.SharedInstance().GetBackpackItemAmount(KKSingleton<KKUISystem>.Instance.m_ShopClickDate[11].expendType);
		
		int mdNeedNum = KKSingleton<KKUISystem>.Instance.m_ShopClickDate[11].expendCount;
		
		if (mdNum < mdNeedNum)
		{
			m_mdLabel.text = string.Format(Localization.Get ("NOT_ENOUGH_CHIP"), mdNum, mdNeedNum);
		}
		else
		{
			m_mdLabel.text = string.Format(Localization.Get ("RESET_CHIP"), mdNum, mdNeedNum);
		}


		int ddNum = KKItemDataMgr.SharedInstance().GetBackpackItemAmount(KKSingleton<KKUISystem>.Instance.m_ShopClickDate[12].expendType);
		
		int ddNeedNum = KKSingleton<KKUISystem>.Instance.m_ShopClickDate[12].expendCount;
		
		if (ddNum < ddNeedNum)
		{
			m_ddLabel.text = string.Format(Localization.Get ("NOT_ENOUGH_CHIP"), ddNum, ddNeedNum);
		}
		else
		{
			m_ddLabel.text = string.Format(Localization.Get ("RESET_CHIP"), ddNum, ddNeedNum);
		}
		

		int sdNum = KKItemDataMgr.SharedInstance().GetBackpackItemAmount(KKSingleton<KKUISystem>.Instance.m_ShopClickDate[13].expendType);
		
		int sdNeedNum = KKSingleton<KKUISystem>.Instance.m_ShopClickDate[13].expendCount;
		
		if (sdNum < sdNeedNum)
		{
			m_sdLabel.text = string.Format(Localization.Get ("NOT_ENOUGH_CHIP"), sdNum, sdNeedNum);
		}
		else
		{			
			m_sdLabel.text = string.Format(Localization.Get ("RESET_CHIP"), sdNum, sdNeedNum);
		}
	}

	/// <summary>
	/// Clears tweens and the chest, sets the currency panel's alpha back to 1 and removes the
	/// result effects and parts. After a chip draw it reopens the chip panel 0.01 s later, so the
	/// chip counts are read again.
	/// </summary>
	void CloseOncePannelListen(GameObject go)
	{
		DestroyItween();

		GameObject obj = GameObject.Find("CurrencyUIRoot");

		obj.GetComponent<UIPanel>().alpha = 1.0f;

		GameObject.Destroy(m_lotteryGoldSenceEff);

		SetActiveDescride();

		m_onceExractPannel.SetActive(false);

		if (m_extracteType > 3)
		{
			Invoke("InitFragmentPanel", 0.01f);
		}
	}

	/// <summary>
	/// Overload with no parameters that forwards null, for callers that cannot pass a GameObject.
	/// </summary>
	void CloseOncePannelListen()
	{
		CloseOncePannelListen(null);
	}

	/// <summary>
	/// Sends a ten-draw request with the given mode. NetworkProc handles the reply under the same
	/// protocol id.
	/// </summary>
	void TenExtractItem(int type)
	{
		protocol.SummonHeroTenCS sc = new protocol.SummonHeroTenCS();

		sc.mode = type;
		HttpMgr.HttpCmdRequest<protocol.SummonHeroTenCS>(ProtocolId.E_RECHARGE_HERO_TEN_MSG_7202, sc, true);
	}

	void GoldTenExtractListen(GameObject go)
	{
		m_extracteType = (int)LotteryType.E_GOLD;
		
		TenExtractItem(m_extracteType);
	}

	void CrystalTenExtractListen(GameObject go)
	{
		m_extracteType = (int)LotteryType.E_CRYSTAL;
		
		TenExtractItem(m_extracteType);
	}


	/// <summary>
	/// Repeats only gold or crystal ten-draws. Any other stored mode sends nothing.
	/// </summary>
	void GoldTenAgainExtractListen(GameObject go)
	{
		if (m_extracteType == (int)LotteryType.E_GOLD)
		{
			TenExtractItem(m_extracteType);
		}
		else if (m_extracteType == (int)LotteryType.E_CRYSTAL)
		{	
			TenExtractItem(m_extracteType);
		}
	}

	void CloseTenExtractPannel(GameObject go)
	{
		m_tenExtractPannel.SetActive(false);
	}

	void CleanTenExtractItem()
	{
		for (int i=0; i<m_tenExtractItemList.Count; i++)
		{
			GameObject.Destroy(m_tenExtractItemList[i]);
		}
		m_tenExtractItemList.Clear();
	}

	/// <summary>
	/// Same logic as ChangeRemainNum, but for the result panel's label: crystal gets the crystal
	/// text and every other type gets the gold text.
	/// </summary>
	void ChangePanelNumLabel(int type, int remainNum)
	{
		if (type == (int)LotteryType.E_CRYSTAL)
		{
			if (remainNum > 0)
			{
				m_panelRemainNumLabel.text	=	string.Format(Localization.Get("CRYSTAL_SEND_EQUIMENT"), remainNum);
			}
			else
			{
				m_panelRemainNumLabel.text	=	Localization.Get("THIS_CRYSTAL_SEND_EQUIMENT");
			}
		}
		else
		{
			if (remainNum > 0)
			{
				m_panelRemainNumLabel.text 	=	string.Format(Localization.Get("GOLD_SEND_MATERIALS"), remainNum);
			}
			else
			{
				m_panelRemainNumLabel.text 	=	Localization.Get("THIS_GOLD_SEND_MATERIALS");
			}
		}
	}

	/// <summary>
	/// Opens the single result panel, plays the sound and starts the chest effects for the source.
	/// It schedules DelayDestroyChest to show the reward 3 s later, at the point when
	/// DestroyOnceEff begins fading the chest.
	/// </summary>
	void OnceItemLottery(protocol.SummonHeroSC instance)
	{
		m_onceExractPannel.SetActive(true);

		m_itemLotteryInstance = instance;
		
		PlayOnceItemSound();

		if (m_extracteType == (int)LotteryType.E_CRYSTAL)
		{
			AddOnceItemEff((int)LotteryType.E_CRYSTAL, 1);

			Invoke("DelayDestroyChest", 3.0f);
			
			m_onceCrystalIcon.SetActive(true);
			m_onceGoldIcon.SetActive(false);
			m_onceFriendIcon.SetActive(false);
			
			// Copying freeCount, prevTime and lastCount from the reply into the shared row makes
			// SetTimeGo restart the countdown on the next Update.
			KKSingleton<KKUISystem>.Instance.m_ShopClickDate[(int)ExtendType.E_CRYSTALFREE].freeCount = instance.freeCount;
			KKSingleton<KKUISystem>.Instance.m_ShopClickDate[(int)ExtendType.E_CRYSTALFREE].prevTime = instance.prevTime;
			m_needNumAgainLabel.text = KKSingleton<KKUISystem>.Instance.m_ShopClickDate[(int)ExtendType.E_CRYSTALFREE].expendCount.ToString();
			
			m_crystalFreeNumLabel.text = string.Format(Localization.Get("TODAY_FREE_NUM_CRYSTAL"),KKSingleton<KKUISystem>.Instance.m_ShopClickDate[(int)ExtendType.E_CRYSTALFREE].freeCount);
			
			ChangePanelNumLabel((int)LotteryType.E_CRYSTAL, instance.lastCount);
			
			ChangeRemainNum((int)LotteryType.E_CRYSTAL, 0, instance.lastCount);
			
			KKSingleton<KKUISystem>.Instance.m_ShopClickDate[(int)ExtendType.E_CRYSTALFREE].lastCount = instance.lastCount;
		}
		else if (m_extracteType == (int)LotteryType.E_GOLD)
		{
			AddOnceItemEff((int)LotteryType.E_GOLD, 1);

			Invoke("DelayDestroyChest", 3.0f);
			
			m_onceCrystalIcon.SetActive(false);
			m_onceGoldIcon.SetActive(true);
			m_onceFriendIcon.SetActive(false);
			
			KKSingleton<KKUISystem>.Instance.m_ShopClickDate[(int)ExtendType.E_GOLDFREENUM].freeCount = instance.freeCount;
			KKSingleton<KKUISystem>.Instance.m_ShopClickDate[(int)ExtendType.E_GOLDFREENUM].prevTime = instance.prevTime;
			
			m_goldFreeNumLabel.text = string.Format(Localization.Get("TODAY_FREE_NUM"),KKSingleton<KKUISystem>.Instance.m_ShopClickDate[(int)ExtendType.E_GOLDFREENUM].freeCount);
			m_needNumAgainLabel.text = KKSingleton<KKUISystem>.Instance.m_ShopClickDate[(int)ExtendType.E_GOLDFREENUM].expendCount.ToString();
			
			ChangePanelNumLabel((int)LotteryType.E_GOLD, instance.lastCount);
			
			ChangeRemainNum((int)LotteryType.E_GOLD, instance.lastCount, 0);
			
			KKSingleton<KKUISystem>.Instance.m_ShopClickDate[(int)ExtendType.E_GOLDFREENUM].lastCount = instance.lastCount;
		}
		else
		{
			// Chip draws hide the chip panel, use chest type 3 and take the again-cost from the
			// E_FRIENDNUM row. They update no free counts.
			m_fragmentPanel.SetActive(false);
			AddOnceItemEff(3, 1);
			Invoke("DelayDestroyChest", 3.0f);
			
			m_onceCrystalIcon.SetActive(false);
			m_onceGoldIcon.SetActive(false);
			m_onceFriendIcon.SetActive(true);
			
			m_needNumAgainLabel.text = KKSingleton<KKUISystem>.Instance.m_ShopClickDate[(int)ExtendType.E_FRIENDNUM].expendCount.ToString();
		}
	}

	/// <summary>
	/// The parameter has the same name as the m_extracteType field and hides it, so the switch uses
	/// the argument. It spawns the appear and open effects under the single panel for a count of 1
	/// and under the ten panel otherwise, shows the chest after 1 s and starts the 3 s fade.
	/// </summary>
	void AddOnceItemEff(int m_extracteType, int extracteNum)
	{
		m_chestType = m_extracteType;
		m_chestNum	=	extracteNum;

		string showChestEffPath = null;
		string openChestEffPath = null;

		Vector3 chestsize = Vector3.one;

		switch (m_extracteType)
		{
		case (int)LotteryType.E_CRYSTAL:

			showChestEffPath = "Effects/UI/SH_Eff_UI_SmithUI_Lottery_Crystal_01";
			openChestEffPath = "Effects/UI/SH_Eff_UI_SmithUI_Lottery_Crystal_03";

			chestsize = new Vector3(250f, 250f, 250f);

			break;

		case (int)LotteryType.E_GOLD:

			showChestEffPath = "Effects/UI/SH_Eff_UI_SmithUI_Lottery_Gold_01";
			openChestEffPath = "Effects/UI/SH_Eff_UI_SmithUI_Lottery_Gold_03";

			chestsize = new Vector3(300f, 300f, 300f);

			break;

		case 3:

			showChestEffPath = "Effects/UI/SH_Eff_UI_SmithUI_Lottery_FriendShip_01";
			openChestEffPath = "Effects/UI/SH_Eff_UI_SmithUI_Lottery_FriendShip_03";

			chestsize = new Vector3(280f, 280f, 280f);

			break;
			
		default:
			break;
		}

		m_lotteryGoldSenceEff = (GameObject) Instantiate(Resources.Load(showChestEffPath));

		if (extracteNum == 1)
		{
			m_lotteryGoldSenceEff.transform.parent = m_onceExractPannel.transform;
		}
		else
		{
			m_lotteryGoldSenceEff.transform.parent = m_tenExtractPannel.transform;
		}
		
		m_lotteryGoldSenceEff.transform.localPosition = Vector3.zero;
		m_lotteryGoldSenceEff.transform.localScale    = Vector3.one;
		
		m_showChestEff = (GameObject) Instantiate(Resources.Load(openChestEffPath));
		
		if (extracteNum == 1)
		{
			m_showChestEff.transform.parent = m_onceExractPannel.transform;
		}
		else
		{
			m_showChestEff.transform.parent = m_tenExtractPannel.transform;
		}
		
		m_showChestEff.transform.localPosition  = Vector3.zero;
		m_showChestEff.transform.localScale     = Vector3.one;
		
		// Invoke cannot pass arguments, so the chest type and count wait in fields for
		// _DelayShowChest.
		Invoke("_DelayShowChest", 1.0f);
		
		StartCoroutine("DestroyOnceEff");
	}

	/// <summary>
	/// Reads the arguments that AddOnceItemEff stored in fields.
	/// </summary>
	void _DelayShowChest()
	{
		DelayShowChest(m_chestType, m_chestNum);
	}

	/// <summary>
	/// Loads the chest model for the source, scales it to 250, 300 or 280 and places it at (27,
	/// -86), then adds the matching effect at the origin. The panel is again chosen by num.
	/// </summary>
	void DelayShowChest(int type, int num)
	{
		string path = null;

		string showEffPath = null;

		Vector3 chestSize = Vector3.one;

		switch (type)
		{
		case (int)LotteryType.E_CRYSTAL:

			path = "Prefabs/LotteryEquipment/SH_SceneModel_CrystalChest";
			showEffPath = "Effects/UI/SH_Eff_UI_SmithUI_Lottery_Crystal_04";

			chestSize = new Vector3(250f, 250f, 250f);

			break;

		case (int)LotteryType.E_GOLD:

			path = "Prefabs/LotteryEquipment/SH_SceneModel_GoldChest";
			showEffPath = "Effects/UI/SH_Eff_UI_SmithUI_Lottery_Gold_04";
			chestSize = new Vector3(300f, 300f, 300f);

			break;

		case 3:

			path = "Prefabs/LotteryEquipment/SH_SceneModel_FriendShipChest";
			showEffPath = "Effects/UI/SH_Eff_UI_SmithUI_Lottery_FriendShip_04";
			chestSize = new Vector3(280f, 280f, 280f);

			break;

		default:
			break;
		}

		m_lotteryGoldChest = (GameObject) Instantiate(Resources.Load(path));

		if (num == 1)
		{
			m_lotteryGoldChest.transform.parent = m_onceExractPannel.transform;
		}
		else
		{
			m_lotteryGoldChest.transform.parent = m_tenExtractPannel.transform;
		}

		m_lotteryGoldChest.transform.localPosition = new Vector3(27f, -86f, 0f);
		m_lotteryGoldChest.transform.localScale = chestSize;

		m_openChestEff = (GameObject) Instantiate(Resources.Load(showEffPath));
		
		if (num == 1)
		{
			m_openChestEff.transform.parent = m_onceExractPannel.transform;
		}
		else
		{
			m_openChestEff.transform.parent = m_tenExtractPannel.transform;
		}
		
		m_openChestEff.transform.localPosition = Vector3.zero;
		m_openChestEff.transform.localScale = Vector3.one;

	}

	void DestroyOnceAgainEffs()
	{
		GameObject.Destroy(m_lotteryGoldSenceEff);

		SetActiveDescride();
	}

	SkinnedMeshRenderer m_SMRenderer;

	/// <summary>
	/// After 3 s, if the chest has a skinned mesh, switches its material to a transparent shader
	/// and lerps alpha toward 0. The effects are destroyed at the end either way. Without a skinned
	/// mesh the chest itself stays until DestroyItween removes it.
	/// </summary>
	IEnumerator DestroyOnceEff()
	{
   		yield return new WaitForSeconds(3.0f);

		m_SMRenderer = m_lotteryGoldChest.GetComponentInChildren<SkinnedMeshRenderer>();

		if (m_SMRenderer != null)
		{
			m_SMRenderer.material.shader = Shader.Find("DH/Transparent/SimpleAlphaZon");
			
			// The colour is set to opaque white first, so the fade runs from white to white with
			// zero alpha. Color.Lerp clamps t at 1, so alpha reaches 0 at 1 s (at 0.6 s alpha is
			// 0.4), and the chest is destroyed once t passes 1.2 s.
			m_SMRenderer.material.color = Color.white;
			
			float lerpingTime = 0.0f;
			
			Color srcColor = Color.white;
			Color destColor = Color.white;
			
			srcColor.r = m_SMRenderer.material.color.r;
			srcColor.g = m_SMRenderer.material.color.g;
			srcColor.b = m_SMRenderer.material.color.b;
			srcColor.a = m_SMRenderer.material.color.a;
			
			destColor.r = m_SMRenderer.material.color.r;
			destColor.g = m_SMRenderer.material.color.g;
			destColor.b = m_SMRenderer.material.color.b;
			destColor.a = 0.0f;

			Color lerpedColor = srcColor;

			while (true) {
				
				lerpingTime += Time.deltaTime;
				lerpedColor = Color.Lerp(srcColor, destColor, lerpingTime);
				
				if (m_SMRenderer != null) 
				{
					m_SMRenderer.material.color = lerpedColor;
				}

				if (lerpingTime > 1.2f)
				{
					GameObject.Destroy(m_lotteryGoldChest);

					StopCoroutine("DestroyOnceEff");
					break;
				}

				yield return null;
			}
		}

		GameObject.Destroy(m_showChestEff);
		GameObject.Destroy(m_openChestEff);
	}

	/// <summary>
	/// Called by name 3 s after a single-draw reply, using the reply stored in
	/// m_itemLotteryInstance.
	/// </summary>
	void DelayDestroyChest()
	{
		ShowLotteryItemPannel(m_itemLotteryInstance);
	}

	/// <summary>
	/// Picks the display from the ids: item only gives a material slot, card only gives a character
	/// slot, and both give the item slot plus the card handling. With both ids zero no slot is
	/// made, but the panel parts are still queued and revealed.
	/// </summary>
	void ShowLotteryItemPannel(protocol.SummonHeroSC instance)
	{
		m_eqDescLabel.text		= string.Empty;
		m_itemDescLabel.text 	= string.Empty;
		m_itemNameLabel.text 	= string.Empty;

		m_showGetItemPannel.SetActive(true);

		if (itemOnceExtract != null)
		{
			GameObject.Destroy(itemOnceExtract);
		}

		if (instance.lottery.itemId != 0 && instance.lottery.cardId == 0)
		{
			itemOnceExtract = (GameObject) Instantiate(Resources.Load("Buildings/Blacksmith/UIMateralForgingSlot"));
			
			itemOnceExtract.transform.parent = m_itemNode.transform;	
			
			itemOnceExtract.transform.localPosition    = Vector3.zero;
			itemOnceExtract.transform.localScale       = Vector3.one;
			
			KKMateralForgingSlot kkMateralForgingSlot = itemOnceExtract.GetComponent<KKMateralForgingSlot>();

			KKUIItemBaseItem kkUIItemBaseItem = new KKUIItemBaseItem();

			protocol.ItemMsg itemMsg;

			itemMsg = new protocol.ItemMsg();

			itemMsg.itemId = instance.lottery.itemId;
			
			LocalDataProto.KKLocalItemInfo kkLocalItemInfo = KKItemDataMgr.SharedInstance ().GetLocalItemInfo ((int)instance.lottery.itemId);

			kkUIItemBaseItem.m_pbItem = itemMsg;

			kkUIItemBaseItem.m_localItem = kkLocalItemInfo;

			kkMateralForgingSlot.m_MateralNameLabel.gameObject.SetActive(false);

			kkMateralForgingSlot.m_itemData = kkUIItemBaseItem;

			kkMateralForgingSlot.CreateIconSet();

			// The amount label reads "x" followed by the count, for example x3.
			kkMateralForgingSlot.SetAmountLabelEx("x" + instance.lottery.count.ToString ());

			AddItemQulityEff(kkMateralForgingSlot.m_itemData.m_localItem.m_qulity, m_itemNode, 1);

			m_itemNameLabel.text = KKItemDataMgr.GetItemNameByQuality(kkMateralForgingSlot.m_itemData.m_localItem.m_name, kkMateralForgingSlot.m_itemData.m_localItem.m_qulity);

			// Equipment puts its properties in the item description label and its text in
			// m_eqDescLabel. Other items put their text in the item label and clear the equipment
			// label.
			if (kkMateralForgingSlot.m_itemData.m_localItem.m_equipmentProperty != null)
			{
				KKItemAttrShowPanel.ShowEquipmentProperty(kkMateralForgingSlot.m_itemData.m_localItem.m_equipmentProperty, m_itemDescLabel, kkLocalItemInfo.m_qulity);
				
				m_eqDescLabel.text = "　　" + kkMateralForgingSlot.m_itemData.m_localItem.m_desc;
			}
			else
			{
				m_itemDescLabel.text = kkMateralForgingSlot.m_itemData.m_localItem.m_desc;
				m_eqDescLabel.text = string.Empty;
			}
			
		}
		else if (instance.lottery.itemId == 0 && instance.lottery.cardId != 0)
		{
			itemOnceExtract = Instantiate(Resources.Load ("Buildings/TrainingSchool/UITrainingCharacterStorageSlot")) as GameObject;
			
			itemOnceExtract.transform.parent = m_itemNode.gameObject.transform;		
			
			itemOnceExtract.transform.localScale    = Vector3.one;
			itemOnceExtract.transform.localPosition = Vector3.zero;
			
			KKUITrainingCharacterSlot trainingCharacterSlot = itemOnceExtract.GetComponent<KKUITrainingCharacterSlot>();

			KKUICharacterBaseItem  itemData = new KKUICharacterBaseItem();
			
			protocol.Card pbCharacter = new protocol.Card();

			itemData.m_localCharacter = KKCharacterDataMgr.SharedInstance().GetLocalCharacter((int)(instance.lottery.cardId));			
			
			trainingCharacterSlot.m_itemData = itemData;
			
			pbCharacter.level = 1;

			LocalDataProto.KKLocalCharacterInfo kkLocalCharacter = KKCharacterDataMgr.SharedInstance().GetLocalCharacter((int)(instance.lottery.cardId));

			pbCharacter.star = kkLocalCharacter.m_summonStar;
			
			itemData.m_pbCharacter = pbCharacter;
			
			trainingCharacterSlot.CreateIconSet();
			
			
			m_itemDescLabel.text = trainingCharacterSlot.GetLocalCharacter().m_desc;
			
			AddItemQulityEff(trainingCharacterSlot.m_itemData.GetQuality(), m_itemNode, 2);
			
			// The collider is turned off so the character slot does not react to clicks in the
			// result.
			itemOnceExtract.GetComponent<BoxCollider>().enabled = false;

			// Only cards that are not improvement materials take the 1 s delayed path.
			if (!KKCharacterDataMgr.IsImprMat(kkLocalCharacter))
			{
				m_isPlayDelay = true;

				m_characterInfo = kkLocalCharacter;

				Invoke("DelayCharacterDropWindow", 1.0f);
			}
		}
		else if (instance.lottery.itemId != 0 && instance.lottery.cardId != 0) 
		{
			itemOnceExtract = (GameObject) Instantiate(Resources.Load("Buildings/Blacksmith/UIMateralForgingSlot"));
			
			itemOnceExtract.transform.parent = m_itemNode.transform;		
			
			itemOnceExtract.transform.localPosition    = Vector3.zero;
			itemOnceExtract.transform.localScale       = Vector3.one;
			
			KKMateralForgingSlot kkMateralForgingSlot = itemOnceExtract.GetComponent<KKMateralForgingSlot>();
			
			KKUIItemBaseItem kkUIItemBaseItem = new KKUIItemBaseItem();
			
			protocol.ItemMsg itemMsg;
			
			itemMsg = new protocol.ItemMsg();
			
			itemMsg.itemId = instance.lottery.itemId;
			
			LocalDataProto.KKLocalItemInfo kkLocalItemInfo = KKItemDataMgr.SharedInstance ().GetLocalItemInfo ((int)instance.lottery.itemId);
			
			kkUIItemBaseItem.m_pbItem = itemMsg;
			
			kkUIItemBaseItem.m_localItem = kkLocalItemInfo;
			
			kkMateralForgingSlot.m_MateralNameLabel.gameObject.SetActive(false);
			
			kkMateralForgingSlot.m_itemData = kkUIItemBaseItem;
			
			kkMateralForgingSlot.CreateIconSet();
			
			kkMateralForgingSlot.SetAmountLabelEx("x" + instance.lottery.count.ToString ());
			
			AddItemQulityEff(kkMateralForgingSlot.m_itemData.m_localItem.m_qulity, m_itemNode, 1);
			
			m_itemNameLabel.text = KKItemDataMgr.GetItemNameByQuality(kkMateralForgingSlot.m_itemData.m_localItem.m_name, kkMateralForgingSlot.m_itemData.m_localItem.m_qulity);
			
			if (kkMateralForgingSlot.m_itemData.m_localItem.m_equipmentProperty != null)
			{
				KKItemAttrShowPanel.ShowEquipmentProperty(kkMateralForgingSlot.m_itemData.m_localItem.m_equipmentProperty, m_itemDescLabel, kkLocalItemInfo.m_qulity);
				
				m_eqDescLabel.text = "　　" + kkMateralForgingSlot.m_itemData.m_localItem.m_desc;
			}
			else
			{
				m_itemDescLabel.text = kkMateralForgingSlot.m_itemData.m_localItem.m_desc;
				m_eqDescLabel.text = string.Empty;
			}

			LocalDataProto.KKLocalCharacterInfo kkLocalCharacter = KKCharacterDataMgr.SharedInstance().GetLocalCharacter((int)(instance.lottery.cardId)); 

			if (!KKCharacterDataMgr.IsImprMat(kkLocalCharacter))
			{
				m_isPlayDelay = true;
				
				m_characterInfo = kkLocalCharacter;

				Invoke("DelayCharacterDropWindow", 1.0f);
			}
		}

		// Queue order is the order of reveal, 0.3 s apart: background, congratulation label, item
		// node, description.
		m_itemDescribeList.Add(m_itemDescribeBg);
		m_itemDescribeList.Add(m_congratulationLabel);
		m_itemDescribeList.Add(m_itemNode);
		m_itemDescribeList.Add(m_itemDescribeLabel);

		Invoke("DelayShowExtractAgainBtn", 0.5f);

		// If a card set m_isPlayDelay, DelayCharacterDropWindow starts this coroutine instead.
		if (!m_isPlayDelay)
		{
			StartCoroutine("DelayItemDescribePannel");
		}

	}

	/// <summary>
	/// Clears the delay flag and starts the reveal that ShowLotteryItemPannel held back.
	/// </summary>
	void DelayCharacterDropWindow()
	{
		m_isPlayDelay = false;

		StartCoroutine("DelayItemDescribePannel");
	}
	
	void DelayShowExtractAgainBtn()
	{
		ExtractAgainBtnShow(m_btnsNode);
	}

	void DelayshowTenExtractAgainBtn()
	{
		ExtractAgainBtnShow(m_tenBtnsNode);
	}

	void PlayOnceItemSound()
	{
		KKSoundMgr.PlayUiSeByAb(UISoundEffectType.E_EQUIPMENT_ITEM_LOTTERY_01);
	}

	GameObject m_destroyExtractBtn;

	/// <summary>
	/// Quality is first capped at 6. itemType 1 maps qualities 1 to 6 straight to the six effect
	/// colours. Any other itemType uses bands: 1 is white, 2 to 3 green, 4 to 6 blue. Example: item
	/// quality 8 is capped to 6 and gets red, and a character of quality 5 gets blue.
	/// </summary>
	void AddItemQulityEff(int itemQulity, GameObject parent, int itemType)
	{	
		string residentEff = null;
		string itemEff     = null;

		if (itemQulity > 6)
		{
			itemQulity = 6;
		}

		if (itemType == 1)
		{
			switch (itemQulity)
			{
			case 1:
				residentEff = "Effects/UI/SH_Eff_UI_SmithUI_whiteItemGet_02";
				itemEff = "Effects/UI/SH_Eff_UI_SmithUI_whiteItemGet_01";
				break;
			case 2:
				residentEff = "Effects/UI/SH_Eff_UI_SmithUI_greenItemGet_02";
				itemEff = "Effects/UI/SH_Eff_UI_SmithUI_greenItemGet_01";
				break;
			case 3:
				residentEff = "Effects/UI/SH_Eff_UI_SmithUI_blueItemGet_02";
				itemEff = "Effects/UI/SH_Eff_UI_SmithUI_blueItemGet_01";
				break;
			case 4:
				residentEff = "Effects/UI/SH_Eff_UI_SmithUI_purpleItemGet_02";
				itemEff = "Effects/UI/SH_Eff_UI_SmithUI_purpleItemGet_01";
				break;
			case 5:
				residentEff = "Effects/UI/SH_Eff_UI_SmithUI_orangeItemGet_02";
				itemEff = "Effects/UI/SH_Eff_UI_SmithUI_orangeItemGet_01";
				break;
			case 6:
				residentEff = "Effects/UI/SH_Eff_UI_SmithUI_redItemGet_02";
				itemEff = "Effects/UI/SH_Eff_UI_SmithUI_redItemGet_01";
				break;
			default:
				break;
			}
		}
		else
		{
			if (itemQulity == 1)
			{
				residentEff = "Effects/UI/SH_Eff_UI_SmithUI_whiteItemGet_02";
				itemEff = "Effects/UI/SH_Eff_UI_SmithUI_whiteItemGet_01";
				
			}
			else if (itemQulity > 1 && itemQulity < 4)
			{
				residentEff = "Effects/UI/SH_Eff_UI_SmithUI_greenItemGet_02";
				itemEff = "Effects/UI/SH_Eff_UI_SmithUI_greenItemGet_01";
				
			}
			else if (itemQulity > 3 && itemQulity < 7)
			{
				residentEff = "Effects/UI/SH_Eff_UI_SmithUI_blueItemGet_02";
				itemEff = "Effects/UI/SH_Eff_UI_SmithUI_blueItemGet_01";
			}
			else if (itemQulity > 6 && itemQulity < 11)
			{
				residentEff = "Effects/UI/SH_Eff_UI_SmithUI_purpleItemGet_02";
				itemEff = "Effects/UI/SH_Eff_UI_SmithUI_purpleItemGet_01";
			}
			else if (itemQulity > 10 && itemQulity < 15)
			{
				residentEff = "Effects/UI/SH_Eff_UI_SmithUI_orangeItemGet_02";
				itemEff = "Effects/UI/SH_Eff_UI_SmithUI_orangeItemGet_01";
			}
			else if (itemQulity > 14 && itemQulity < 19)
			{
				residentEff = "Effects/UI/SH_Eff_UI_SmithUI_redItemGet_02";
				itemEff = "Effects/UI/SH_Eff_UI_SmithUI_redItemGet_01";
			}
		}

		// Only the latest pair is kept in the fields. Pairs made for ten-draw slots are children
		// of those slots and are destroyed with them.
		m_itemQulityResidentEff  = (GameObject) Instantiate(Resources.Load(string.Format(residentEff)));
		
		m_itemQulityResidentEff.transform.parent 		= parent.transform;
		m_itemQulityResidentEff.transform.localPosition = Vector3.zero;
		m_itemQulityResidentEff.transform.localScale   	= Vector3.one;
		
		m_itemQulityEff  = (GameObject) Instantiate(Resources.Load(itemEff));
		
		m_itemQulityEff.transform.parent        = parent.transform;
		m_itemQulityEff.transform.localPosition = Vector3.zero;
		m_itemQulityEff.transform.localScale    = Vector3.one;
  	}

	/// <summary>
	/// Resets the single result. It empties the queue, removes the TweenScale components the reveal
	/// added so the next reveal adds fresh ones, destroys the quality effects and hides every part.
	/// </summary>
	void SetActiveDescride()
	{
		m_itemDescribeList.Clear();

		Destroy(m_itemDescribeBg.GetComponent<TweenScale>());
		Destroy(m_congratulationLabel.gameObject.GetComponent<TweenScale>());
		Destroy(m_itemNode.GetComponent<TweenScale>());
		Destroy(m_itemDescribeLabel.GetComponent<TweenScale>());

		Destroy(m_itemQulityResidentEff);
		Destroy(m_itemQulityEff);

		m_itemDescribeBg.SetActive(false);
		m_congratulationLabel.gameObject.SetActive(false);
		m_itemNode.SetActive(false);
		m_itemDescribeLabel.SetActive(false);

		m_showGetItemPannel.SetActive(false);
	}

	/// <summary>
	/// Every 0.3 s, takes the front part, adds a tween that scales it from 1.5 to 1 over 0.2 s and
	/// shows it. It stops once the queue is empty. Example: four parts appear at 0.3, 0.6, 0.9 and
	/// 1.2 s.
	/// </summary>
	IEnumerator DelayItemDescribePannel()
	{
		while (true)
		{
			yield return new WaitForSeconds(0.3f);

			if (m_itemDescribeList.Count > 0)
			{
				TweenScale ts = m_itemDescribeList[0].AddComponent<TweenScale>();
				ts.from = new Vector3(1.5f,1.5f, 1.5f);
				ts.to = Vector3.one;
				ts.duration = 0.2f;
				ts.method = UITweener.Method.EaseInOut;

				m_itemDescribeList[0].SetActive(true);
				m_itemDescribeList.Remove(m_itemDescribeList[0]);
			}
			else
			{
				StopCoroutine("DelayItemDescribePannel");
			}
		}
	}

	/// <summary>
	/// Turns the result buttons back on when the ten-draw buttons finish fading in, then removes
	/// the finished tweens.
	/// </summary>
	void ShowExtractAgainBtnCollider()
	{
		goldExtractAgainBtn.GetComponent<BoxCollider>().enabled = true;
		m_goldTenAgainExtractBtn.GetComponent<BoxCollider>().enabled = true;
		m_closeOnceExtractPannelBtn.GetComponent<BoxCollider>().enabled = true;
		m_closeTenExtractPannelBtn.GetComponent<BoxCollider>().enabled = true;

		DestroyItween();
	}

	/// <summary>
	/// Turns the again and close buttons off while a ten-draw reveal plays, so they cannot be
	/// pressed part way through.
	/// </summary>
	void HideExtractAgainBtnCollider()
	{
		goldExtractAgainBtn.GetComponent<BoxCollider>().enabled = false;
		m_goldTenAgainExtractBtn.GetComponent<BoxCollider>().enabled = false;
		m_closeOnceExtractPannelBtn.GetComponent<BoxCollider>().enabled = false;
		m_closeTenExtractPannelBtn.GetComponent<BoxCollider>().enabled = false;
	}

	/// <summary>
	/// Clears old slots, spawns the chest effects under the ten panel and sets the again-cost from
	/// row 3 or row 1. It queues the label and background first and stores the reply for
	/// InitTenItem, which runs 2.8 s later.
	/// </summary>
	void TenItemLottery(protocol.SummonHeroTenSC instance)
	{
		m_tenExtractPannel.SetActive(true);

        KKSoundMgr.PlayUiSeByAb(UISoundEffectType.E_EQUIPMENT_ITEM_LOTTERY_02);
		
		CleanTenExtractItem();

		if (m_extracteType == (int)LotteryType.E_CRYSTAL)
		{
			AddOnceItemEff((int)LotteryType.E_CRYSTAL, 10);

			m_crystalIcon.SetActive(true);
			m_goldIcon.SetActive(false);

			m_tenNeedNumAgainLabel.text 	= KKSingleton<KKUISystem>.Instance.m_ShopClickDate[3].expendCount.ToString();
		}
		else if (m_extracteType == (int)LotteryType.E_GOLD)
		{
			AddOnceItemEff((int)LotteryType.E_GOLD, 10);

			m_crystalIcon.SetActive(false);
			m_goldIcon.SetActive(true);

			m_tenNeedNumAgainLabel.text 	= KKSingleton<KKUISystem>.Instance.m_ShopClickDate[1].expendCount.ToString();
		}

		m_itemTenDescribeList.Add(GetItemData(m_congratulationTenLabel.gameObject, 0, null));

		m_itemTenDescribeList.Add(GetItemData(m_itemTenDescribeBg, 0, null));

		m_tenItemInstance = instance;

		Invoke("InitTenItem", 2.8f);
	}

	/// <summary>
	/// Packs an object and its reveal kind for the ten-draw queue: 0 is an item or a fixed panel
	/// part, 1 a character, 2 an item that came with a card.
	/// </summary>
	KKItemData GetItemData(GameObject item, int type, LotteryMsg lotteryInfo)
	{
		KKItemData kkItemData = new KKItemData
		{
			m_item = item,
			m_type = type,
			m_lotteryInfo = lotteryInfo
		};

		return kkItemData;
	}

	/// <summary>
	/// Queue entry used by DelayTenItemPannel. m_lotteryInfo is null for fixed panel parts.
	/// </summary>
	public class KKItemData
	{
		public GameObject m_item;
		public int m_type;
		public int m_card;
		public LotteryMsg m_lotteryInfo;
	}

	/// <summary>
	/// Sorts each reward: card only is 1, card and item is 2, anything else is 3 (an item). The
	/// first ten go into the grid and any further ones under m_addItemNode. Example: with 11
	/// rewards, index 10 goes to the extra node.
	/// </summary>
	void InitTenItem()
	{
		for (int i=0; i<m_tenItemInstance.lotterys.Count; i++)
		{
			int itemType = 3;

			if (m_tenItemInstance.lotterys[i].cardId != 0 && m_tenItemInstance.lotterys[i].itemId == 0 )
			{
				itemType = 1;
			}
			else if (m_tenItemInstance.lotterys[i].cardId != 0 && m_tenItemInstance.lotterys[i].itemId != 0)
			{
				itemType = 2;
			}

			if (i < 10)
			{
				InstantiateItem(10, itemType, m_tenItemInstance.lotterys[i]);
			}
			else
			{
				InstantiateItem(1, itemType, m_tenItemInstance.lotterys[i]);
			}
		}

		// The grid is told to reposition after all new children are added.
		m_tenItemNode.repositionNow = true;

		m_showTenItemPannel.SetActive(true);
		
		StartCoroutine("DelayTenItemPannel");
	}

	void CleanItemData()
	{
		for (int i=0; i<m_itemTenDescribeList.Count; i++)
		{
			m_itemTenDescribeList.Remove(m_itemTenDescribeList[i]);
		}

		m_itemTenDescribeList.Clear();
	}

	/// <summary>
	/// Types 2 and 3 make a material slot queued as kind 2 or 0. Type 1 makes a character slot
	/// queued as kind 1. Every slot starts inactive so the reveal can show it.
	/// </summary>
	void InstantiateItem(int num, int type, LotteryMsg lotteryInfo)
	{
		if (type == 2 || type == 3)
		{
			GameObject go = (GameObject) Instantiate(Resources.Load("Buildings/Blacksmith/UIMateralForgingSlot"));
			
			if (num == 10)
			{
				go.transform.parent = m_tenItemNode.transform;	
			}
			else
			{
				go.transform.parent = m_addItemNode.transform;	
			}

			go.transform.localPosition    = Vector3.zero;
			go.transform.localScale       = Vector3.one;

			m_tenExtractItemList.Add(go);
			
			KKMateralForgingSlot kkMateralForgingSlot = go.GetComponent<KKMateralForgingSlot>();

			KKUIItemBaseItem kkUIItemBaseItem = new KKUIItemBaseItem();

			protocol.ItemMsg itemMsg;
			
			itemMsg = new protocol.ItemMsg();
			
			itemMsg.itemId = lotteryInfo.itemId;
			
			LocalDataProto.KKLocalItemInfo kkLocalItemInfo = KKItemDataMgr.SharedInstance ().GetLocalItemInfo ((int)lotteryInfo.itemId);
			
			kkUIItemBaseItem.m_pbItem = itemMsg;
			
			kkUIItemBaseItem.m_localItem = kkLocalItemInfo;
			
			go.GetComponent<KKMateralForgingSlot>().m_MateralNameLabel.text = KKItemDataMgr.GetItemNameByQuality(kkLocalItemInfo.m_name, kkLocalItemInfo.m_qulity);
			
			kkMateralForgingSlot.m_itemData = kkUIItemBaseItem;
			
			kkMateralForgingSlot.CreateIconSet();
			
			kkMateralForgingSlot.SetAmountLabelEx("x" + lotteryInfo.count.ToString ());
			
			AddItemQulityEff(kkLocalItemInfo.m_qulity, go, 1);

			go.SetActive(false);

			kkMateralForgingSlot.m_eSlotType = KKUIItemBaseSlot.SlotType.E_TYPE_TRADE;

			if (type == 2)
			{
				m_itemTenDescribeList.Add(GetItemData(go, 2, lotteryInfo));
			}
			else
			{
				m_itemTenDescribeList.Add(GetItemData(go, 0, lotteryInfo));
			}
		}
		else
		{
			GameObject go = Instantiate(Resources.Load ("Buildings/TrainingSchool/UITrainingCharacterStorageSlot")) as GameObject;

			if (num == 10)
			{
				go.transform.parent = m_tenItemNode.transform;	
			}
			else
			{
				go.transform.parent = m_addItemNode.transform;	
			}	

			// Character slots start at 0.8 scale, and their reveal tween ends at 0.85.
			go.transform.localScale    = new Vector3(0.8f, 0.8f, 0f);
			go.transform.localPosition = Vector3.zero;
			
			KKUITrainingCharacterSlot trainingCharacterSlot = go.GetComponent<KKUITrainingCharacterSlot>();
			
			KKUICharacterBaseItem  itemData = new KKUICharacterBaseItem();

			KKLocalCharacterInfo kkLocalCharacter = KKCharacterDataMgr.SharedInstance().GetLocalCharacter((int)lotteryInfo.cardId);

			protocol.Card pbCharacter = new protocol.Card();
			pbCharacter.star = kkLocalCharacter.m_summonStar;
			
			itemData.m_pbCharacter = pbCharacter;
			
			pbCharacter.level = 1;
			
			itemData.m_localCharacter = kkLocalCharacter;
			
			trainingCharacterSlot.m_itemData = itemData;
			
			trainingCharacterSlot.CreateIconSet();

			m_itemDescLabel.text = trainingCharacterSlot.GetLocalCharacter().m_desc;

			AddItemQulityEff(trainingCharacterSlot.m_itemData.GetQuality(), go, 2);

			go.GetComponent<BoxCollider>().enabled = false;

			go.SetActive(false);

			m_tenExtractItemList.Add(go);

			m_itemTenDescribeList.Add(GetItemData(go, 1, lotteryInfo));

		}

	}
	
	/// <summary>
	/// Waits 0.3 s, or 0.01 s in fast mode, then shows the front entry with a scale tween. After a
	/// card that is not an improvement material, it pauses until m_isPlay is cleared. When the
	/// queue is empty, it ends fast mode and fades in the ten-draw buttons.
	/// </summary>
	IEnumerator DelayTenItemPannel()
	{
		while (true)
		{
			if (m_isPlayExtract)
			{
				yield return new WaitForSeconds(0.01f);
			}
			else
			{
				yield return new WaitForSeconds(0.3f);
			}

			if (m_itemTenDescribeList.Count > 0)
			{
				TweenScale ts = m_itemTenDescribeList[0].m_item.AddComponent<TweenScale>();
				ts.from = new Vector3(1.5f,1.5f, 1.5f);

				if (m_itemTenDescribeList[0].m_type == 1)
				{
					ts.to = new Vector3(0.85f, 0.85f, 0f);
				}
				else
				{
					ts.to = Vector3.one;
				}

				ts.duration = 0.2f;
				ts.method = UITweener.Method.EaseInOut;
				
				m_itemTenDescribeList[0].m_item.SetActive(true);

				if (m_itemTenDescribeList[0].m_type == 2 || m_itemTenDescribeList[0].m_type == 1)
				{
					if (m_itemTenDescribeList[0].m_lotteryInfo != null && m_itemTenDescribeList[0].m_lotteryInfo.cardId > 0)
					{
						KKLocalCharacterInfo info = KKCharacterDataMgr.SharedInstance().GetLocalCharacter((int)m_itemTenDescribeList[0].m_lotteryInfo.cardId);

						if (!KKCharacterDataMgr.IsImprMat(info))
						{
							// Checked every frame. m_isPlay is set back to true so the next card
							// pauses the reveal again.
							while (true) 
							{
								if (!m_isPlay)
								{
									m_isPlay = true;
									break;
								}
								
								yield return null;
							}
						}
					}
				}
				
				m_itemTenDescribeList.Remove(m_itemTenDescribeList[0]);
			}
			else
			{
				m_isPlayExtract = false;

				StopCoroutine("DelayTenItemPannel");

				ExtractAgainBtnShow(m_tenBtnsNode);

				break;
			}
		}
	}


	/// <summary>
	/// Releases the pause that DelayTenItemPannel holds after a card.
	/// </summary>
	void ControlPlayHero()
	{
		m_isPlay = false;
	}

	/// <summary>
	/// Clears the previous ten-draw result: the opening effect, the reveal tweens on the label,
	/// background and slots, and the visible parts.
	/// </summary>
	void DestroyTenAgainEffs()
	{
		GameObject.Destroy(m_lotteryGoldSenceEff);
		Destroy(m_congratulationTenLabel.GetComponent<TweenScale>());
		Destroy(m_itemTenDescribeBg.GetComponent<TweenScale>());

		for (int i=0; i<m_tenExtractItemList.Count; i++)
		{
			Destroy(m_tenExtractItemList[i].GetComponent<TweenScale>());
		}

		m_congratulationTenLabel.gameObject.SetActive(false);
		m_itemTenDescribeBg.SetActive(false);
		m_showTenItemPannel.SetActive(false);
	}

	/// <summary>
	/// A non-zero code shows the server's error message. On success, the old effects and tweens are
	/// removed before the new ones start, because the fields hold only the latest objects.
	/// </summary>
	void NetworkProc(KKNetworkProtocol.KKProtocol.RspMsgCntx msgCntx)
	{
		switch (msgCntx.msgType) 
		{
		case KKNetworkProtocol.ProtocolId.E_RECHARGE_HERO_ONE_MSG_7201:
			if (msgCntx.code != 0)
			{
				protocol.ErrSC err = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
				
				KKPopupWindow.ShowPopupWindow(err.msg);
			}
			else
			{
				protocol.SummonHeroSC scInfo = new protocol.SummonHeroSC ();
				
				KKNetworkProtocol.KKProtocol.PBDeserialize<protocol.SummonHeroSC>(scInfo, msgCntx.cmd);
				
				DestroyItween();
				
				ExtractAgainBtnHide(m_btnsNode);				
				
				DestroyOnceAgainEffs();				
				
				OnceItemLottery(scInfo);
			}
			break;
			
		case KKNetworkProtocol.ProtocolId.E_RECHARGE_HERO_TEN_MSG_7202:
			
			if (msgCntx.code != 0)
			{
				protocol.ErrSC err = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
				
				KKPopupWindow.ShowPopupWindow(err.msg);
			}
			else
			{
				protocol.SummonHeroTenSC scInfo = new protocol.SummonHeroTenSC ();
				
				KKNetworkProtocol.KKProtocol.PBDeserialize<protocol.SummonHeroTenSC>(scInfo, msgCntx.cmd);

				DestroyTenAgainEffs();

				ExtractAgainBtnHide(m_tenBtnsNode);

				HideExtractAgainBtnCollider();

				DestroyOnceAgainEffs();	
				
				TenItemLottery(scInfo);
			}

			break;
			
		default:
			break;
		}
	}

	/// <summary>
	/// Adds a 0.1 s alpha tween to the currency root and to the button group, without setting
	/// m_toAlpha, then clears single-result effects. DestroyItween removes these tweens with
	/// GetComponent, which finds one component per object.
	/// </summary>
	void ExtractAgainBtnHide(GameObject btn)
	{
		GameObject obj = GameObject.Find("CurrencyUIRoot");

		NGUIPanelTweenAlpha tweenPanelAlpha		 = obj.AddComponent<NGUIPanelTweenAlpha>();

		tweenPanelAlpha.m_time = 0.1f;

		tweenPanelAlpha.m_uiPanelCS = obj.GetComponent<UIPanel>();

		NGUIPanelTweenAlpha tweenPanelAlpha1	 = btn.AddComponent<NGUIPanelTweenAlpha>();
		
		tweenPanelAlpha1.m_time = 0.1f;
		
		tweenPanelAlpha1.m_uiPanelCS = btn.GetComponent<UIPanel>();

		DestroyOnceAgainEffs();
	}

	/// <summary>
	/// Fades the currency root and the button group to alpha 1 over 1 s, and remembers the group
	/// for DestroyItween. The single-draw group then removes its tweens when done, while the
	/// ten-draw group also re-enables its buttons. The again button is hidden for chip draws.
	/// </summary>
	void ExtractAgainBtnShow(GameObject btn)
	{
		m_destroyExtractBtn = btn;

		GameObject obj = GameObject.Find("CurrencyUIRoot");

		NGUIPanelTweenAlpha tweenPanelAlpha		 = obj.AddComponent<NGUIPanelTweenAlpha>();
		
		tweenPanelAlpha.m_toAlpha = 1.0f;
		
		tweenPanelAlpha.m_time = 1.0f;
		
		tweenPanelAlpha.m_uiPanelCS = obj.GetComponent<UIPanel>();
		
		NGUIPanelTweenAlpha tweenPanelAlpha1	 = btn.AddComponent<NGUIPanelTweenAlpha>();
		
		tweenPanelAlpha1.m_toAlpha = 1.0f;
		
		tweenPanelAlpha1.m_time = 1.0f;
		
		tweenPanelAlpha1.m_uiPanelCS = btn.GetComponent<UIPanel>();

		if (btn == m_btnsNode)
		{
			tweenPanelAlpha1.m_finishedCallback = DestroyItween;
		}
		else
		{
			tweenPanelAlpha1.m_finishedCallback = ShowExtractAgainBtnCollider;
		}

		if (m_extracteType > 3)
		{
			HideLotteryBtn();
		}
		else
		{
			ShowLotteryBtn();
		}
	}

	/// <summary>
	/// Looks up CurrencyUIRoot by name and removes its alpha tween and the remembered button
	/// group's tween. Then it destroys the chest and both chest effects if they still exist.
	/// </summary>
	void DestroyItween()
	{
		GameObject obj = GameObject.Find("CurrencyUIRoot");

		if (obj.GetComponent<NGUIPanelTweenAlpha>() != null)
		{
			GameObject.Destroy(obj.GetComponent<NGUIPanelTweenAlpha>());
		}

		if (m_destroyExtractBtn != null && m_destroyExtractBtn.GetComponent<NGUIPanelTweenAlpha>() != null)
		{
			GameObject.Destroy(m_destroyExtractBtn.GetComponent<NGUIPanelTweenAlpha>());
		}

		if (m_lotteryGoldChest != null)
		{
			GameObject.Destroy(m_lotteryGoldChest);	
		}
		
		if (m_showChestEff != null)
		{
			GameObject.Destroy(m_showChestEff);	
		}
		
		if (m_openChestEff != null)
		{
			GameObject.Destroy(m_openChestEff);	
		}
	}
}
