/*
 * Tells the engine host, in place of prefab files, what each Resources prefab path carries.
 * RegisterPrefab names the scripts on a prefab's root. RegisterPrefabObject names a child path,
 * optionally with a false starting active state and scripts for it. RegisterPrefabReference points
 * a field on the object at one path to the object at another path, where an empty path means the
 * root. RegisterPrefabInit runs a callback on each built object. Several helpers also load a
 * registered prefab through Resources.Load and edit its components directly, wiring slot fields,
 * toggle groups, starting toggles and label texts. Those edits therefore rely on the same prefab's
 * components having been registered first.
 */
using UnityEngine;

/// <summary>
/// 预制体表: 预制体文件不存在, 这里记下 Resources 路径的预制体挂着哪些脚本 (代替Unity的预制体)
/// </summary>
public static class PrefabTable
{
    /// <summary>
    /// Keys are Resources paths, the same strings Load&lt;T&gt; and Resources.Load take further
    /// down.
    /// </summary>
    public static void Register()
    {
        //切换场景: 加载窗口上的脚本负责载入场景
        EngineHost.RegisterPrefab("Windows/LoadingSceneWindow", typeof(AsyncLoadingScene));

        //通用弹窗: Awake 设下 m_self, 实例化后立即经 m_self 使用
        EngineHost.RegisterPrefab("CommonWindows/QueryWindow_UI Root", typeof(KKQueryWindow));
        EngineHost.RegisterPrefab("CommonWindows/PopupWindow_UI Root", typeof(KKPopupWindow));
        EngineHost.RegisterPrefab("CommonWindows/QuestTipsWindow_UI Root", typeof(KKQuestTipsWindow));
        EngineHost.RegisterPrefab("CommonWindows/LockScreenWindow_UI Root", typeof(KKLockScreenWindow));
        EngineHost.RegisterPrefab("CommonWindows/MarqueeWindow_UI Root", typeof(KKMarqueeWindow));
        EngineHost.RegisterPrefab("CommonWindows/CombatPowerUpdateWindow_UI Root", typeof(KKCombatPowerUpdateWindow));
        EngineHost.RegisterPrefab("CommonWindows/DroppingItemPickUp_UI Root", typeof(KKDroppingItemPickUpWindow));
        EngineHost.RegisterPrefab("CommonWindows/ItemShortcutShowWindow", typeof(KKItemShortcutShowWindow));
        // The weak tutorial root and the full tutorial root are separate prefabs, each with its
        // own manager.
        EngineHost.RegisterPrefab("CommonWindows/Tutorial UI Root(Weak)", typeof(KKWeakTutorialMgr));
        EngineHost.RegisterPrefab("Story/ComeUpTipsWindow_UI Root", typeof(KKComeUpTipsWindow));
        EngineHost.RegisterPrefab("Story/ComeUpResourceWindow_UI Root", typeof(KKComeResourceWindow));
        EngineHost.RegisterPrefab("Story/StoryWindow_UI Root", typeof(KKStoryWindow));
        EngineHost.RegisterPrefab("CommonWindows/Tutorial UI Root", typeof(KKTutorialMgr));
        // The Sweep window's hidden buttons are registered in RegisterChapter.
        EngineHost.RegisterPrefab("Sweep/Sweep", typeof(KKSweep));

        //实例化后不取脚本的弹窗: 脚本自己在 Awake/Start 里显示
        EngineHost.RegisterPrefab("Windows/SystemSetting_Root", typeof(KKSystemSettingWindow));
        //设置窗口的开关: 开关在按钮的点击监听之前 (先切换, 再由窗口按设置定下); 滑动条的 onChange 交给窗口
        foreach (string toggle in new[] { "m_musicBtn", "m_soundBtn", "m_haemalSwtichBtn", "m_activityPushBtn", "m_routinePushBtn" })
        {
            // Each of the five sound and push switches gets only a UIToggle on the child of that
            // name.
            EngineHost.RegisterPrefabObject("Windows/SystemSetting_Root", toggle, typeof(UIToggle));
        }
        foreach (string slider in new[] { "m_musicRegulation", "m_soundRegulation", "Anchor-Center/SettingPanel/Scroll View/BaseSettingPanel/OtherSet/Slider" })
        {
            // Each slider gets UISlider plus SettingSliderEvents; the third is addressed by its
            // full child path.
            EngineHost.RegisterPrefabObject("Windows/SystemSetting_Root", slider, typeof(UISlider), typeof(SettingSliderEvents));
        }
        //登录公告 (账号登录回包里有公告时弹出)
        EngineHost.RegisterPrefab("CommonWindows/LoginNoticeWindow_UI Root", typeof(KKLoginNotice));
        EngineHost.RegisterPrefab("Characters/CharacterPropetyWindow_UI Root", typeof(KKPropetyShowWindow));
        EngineHost.RegisterPrefab("Characters/CharacterSetShowWindow_UI Root", typeof(KKCharacterSetShowWindow));
        EngineHost.RegisterPrefab("RiskerShop/MysticalShopWindow_UI Root", typeof(KKMysticalEnterWindow));
        EngineHost.RegisterPrefab("Badge/BadagePanel", typeof(KKBadgePanel));
        EngineHost.RegisterPrefab("Badge/BadgeRewardWindow_UI Root", typeof(KKGetBadgeWindow));
        // This window's model rack, camera and button grid are registered further down, in the
        // order its Awake expects.
        EngineHost.RegisterPrefab("Windows/KKPlayerSelect", typeof(KKPlayerSelectRun));
        //先隐藏再取脚本: Awake 须在实例化时就置下功能开放标记
        EngineHost.RegisterPrefab("Buildings/FunctionOpen/FunctionOpenRoot", typeof(KKFunctionOpenWindow));

        //窗口栈窗口: CreateWindow 先取 KKUIWindow, 窗口类须已在预制体上
        EngineHost.RegisterPrefab("RiskerShop/RiskerShopWindow", typeof(KKRiskerShopWindow));
        EngineHost.RegisterPrefab("RiskerShop/MysticalShopPanel", typeof(KKMysticalShopPanel));
        EngineHost.RegisterPrefab("RiskerShop/TwelveStartShopWindow", typeof(KKTwelveStartShopWindow));
        EngineHost.RegisterPrefab("RiskerShop/VipShopPanel", typeof(KKVipShopWindow));
        EngineHost.RegisterPrefab("ArenaShop/ArenaShopWindow", typeof(KKHonorShopWindow));
        EngineHost.RegisterPrefab("Buildings/UpgradePannel/BuildingUpdatePanel", typeof(KKUpdateBuilding));
        EngineHost.RegisterPrefab("Buildings/TradePost/TradePostWindow", typeof(KKTradePostWindow));
        EngineHost.RegisterPrefab("Buildings/TrainingSchool/TrainingSchoolWindow", typeof(KKTrainingSchoolWindow));
        // The blacksmith window's toggles and pages are wired in RegisterEquipment.
        EngineHost.RegisterPrefab("Buildings/Blacksmith/BlacksmithlWindow", typeof(KKSmithWindowMgr));
        EngineHost.RegisterPrefab("Buildings/Blacksmith/ExtractequipmentWindow", typeof(KKExtractequipmentPanel));
        EngineHost.RegisterPrefab("UIWindows/HeroesWindow", typeof(KKHeroesWindow));
        EngineHost.RegisterPrefab("UIWindows/CharacterWindow", typeof(KKCharacterWindow));
        EngineHost.RegisterPrefab("UIWindows/TeamsWindow", typeof(KKTeamsWindow));
        EngineHost.RegisterPrefab("UIWindows/InstanceDescWindow", typeof(KKInstanceDescWindow));
        EngineHost.RegisterPrefab("UIWindows/RealPvpWindow", typeof(KKRealPvpWindow));
        //实时 PVP: 匹配中的转圈图在自己的一组里 (匹配时整组显示)
        EngineHost.RegisterPrefabObject("UIWindows/RealPvpWindow", "SearchPanel/m_searchTex");
        //实时 PVP 的开始匹配与好友切磋的准备: 按钮
        EngineHost.RegisterPrefabObject("UIWindows/RealPvpWindow", "m_startMatchBtn", typeof(UIButton));
        // For PrivatePvpWindow only the m_prepareBtn child is registered here.
        EngineHost.RegisterPrefabObject("UIWindows/PrivatePvpWindow", "m_prepareBtn", typeof(UIButton));
        EngineHost.RegisterPrefab("UIWindows/QuickRecoveryWindow", typeof(KKQuickRecoveryWindow));
        EngineHost.RegisterPrefab("UIWindows/WorldMapWindow", typeof(KKWorldMapWindow));
        EngineHost.RegisterPrefab("UIWindows/ShowPlayerInfoWindow", typeof(KKShowPlayerInfoWindow));
        EngineHost.RegisterPrefab("EveryPackage/EveryPackageWindow", typeof(KKEveryPackageWindow));
        // The chapter and reward panels of this window are registered in RegisterChapter.
        EngineHost.RegisterPrefab("PvePrepareWindow/PvePrepareWindow", typeof(KKPvePrePareWindow));
        EngineHost.RegisterPrefab("PlunderWar/PlunderWarWindow", typeof(KKPlunderWindow));
        // The exchange window's pages, slots and toggles are built in RegisterPetExchange.
        EngineHost.RegisterPrefab("PetExchange/CharacterExchangeWindow", typeof(KKCharacterExchangeWindow));
        EngineHost.RegisterPrefab("Flicker/KKFlicker", typeof(KKFlickerWin));
        EngineHost.RegisterPrefab("KKFunCollect/KKFunCollect", typeof(KKFunCollectWin));
        // The cell templates of its four lists are registered just below, followed by an init that
        // detaches them.
        EngineHost.RegisterPrefab("Windows/TaskWindow", typeof(KKTaskWindow));
        // Its tab toggles and attribute panel slots are wired in RegisterShops.
        EngineHost.RegisterPrefab("Windows/BackpackWindow", typeof(KKBackpackWindow));
        EngineHost.RegisterPrefab("Windows/BugFeedBackPanel", typeof(KKBugSubmitPanel));
        // The chat prefab is edited twice later: RegisterSocial hides two tabs and
        // RegisterCityWindows adds the emoji item.
        EngineHost.RegisterPrefab("Windows/ChatPanel", typeof(KKChatPanel));
        //地图窗口的根挂着面板 (区域图上自己的图标 KKOnMapCenter 按它居中)
        EngineHost.RegisterPrefab("Windows/MapWindow", typeof(KKMapWindow), typeof(UIPanel));
        // RegisterSocial reorganizes this prefab's add-friend page.
        EngineHost.RegisterPrefab("CityPrefab/Friends/FriendPanel", typeof(KKFriendListWindow));
        EngineHost.RegisterPrefab("CityPrefab/FriendFight/FriendFightWindow", typeof(KKFriendFightWindow));

        //KKUISystem 界面 ("Windows/" + 界面名): 界面上自带的脚本; 界面都放在 KKUISystem 下, 它本身只是容器 (Find 查界面是否打开着)
        EngineHost.RegisterContainerPrefab("Windows/KKUISystem");
        EngineHost.RegisterPrefab("Windows/KKGuild", typeof(KKGuildRun));
        EngineHost.RegisterPrefab("Windows/KKGuildHeadPortrait", typeof(KKGuildHeadPortraitRun));
        EngineHost.RegisterPrefab("Windows/KKGuildLogs", typeof(KKGuildLogsRun));
        EngineHost.RegisterPrefab("Windows/KKFourkings", typeof(KKFourkingsRun));
        EngineHost.RegisterPrefab("Windows/KKLightTower", typeof(KKLightTowerEffect));
        // KKHunt's detector templates are registered in RegisterHunt.
        EngineHost.RegisterPrefab("Windows/KKHunt", typeof(CanDetectWin));
        EngineHost.RegisterPrefab("Windows/KKBeastDetect", typeof(BeastFind));
        // The beast compound window's three chip items are added by an init in RegisterHunt.
        EngineHost.RegisterPrefab("Windows/KKBeastCompound", typeof(BeastCompound));
        EngineHost.RegisterPrefab("Windows/KKluckWheel", typeof(KKluckWheelRun));

        //主城: 建筑地图与按钮红点
        EngineHost.RegisterPrefab("CityPrefab/CityMapPanel", typeof(KKCityBuildingMgr));
        EngineHost.RegisterPrefab("CityPrefab/SocialButton", typeof(KKFriendRedPoint));
        EngineHost.RegisterPrefab("CityPrefab/SpriteButton", typeof(KKButtonRedMgr));
        // SceneTable supplies each building child name and script type, and every pair becomes a
        // child object of the city map prefab.
        SceneTable.RegisterBuildingItems((child, type) => EngineHost.RegisterPrefabObject("CityPrefab/CityMapPanel", child, type));
        //矿场的"收矿"提示也在建筑地图里 (别人的主城实例化这张地图后把它藏起来)
        EngineHost.RegisterPrefabObject("CityPrefab/CityMapPanel", "CollectOre");

        //战斗里的角色与双方的玩家实体在运行时建出
        EngineHost.RegisterRuntimeScript(typeof(KKCharacterEntity));
        // Both entity scripts are registered without a prefab because their objects are created at
        // runtime.
        EngineHost.RegisterRuntimeScript(typeof(KKBattlePlayerEntity));

        //预制体里子对象上的脚本
        EngineHost.RegisterPrefabObject("RiskerShop/RiskerShopWindow", "m_riskerShopPanel", typeof(KKRiskerShopPanel));
        //任务窗口各列表的格子, 主城的主线任务栏
        EngineHost.RegisterPrefabObject("Windows/TaskWindow", "m_mainTaskList/m_cellItem", typeof(KKMainTaskItem));
        // The four lists use the same cell name under different parents, so each path gets its own
        // item script.
        EngineHost.RegisterPrefabObject("Windows/TaskWindow", "m_taskList/m_cellItem", typeof(KKDayTaskItem));
        EngineHost.RegisterPrefabObject("Windows/TaskWindow", "m_achList/m_cellItem", typeof(KKAchTaskItem));
        EngineHost.RegisterPrefabObject("Windows/TaskWindow", "m_rewardList/m_cellItem", typeof(KKRewardTaskPanelItem));
        //格子模板是列表引用的单独预制体, 不在窗口里 (模板上的脚本不运行, 复制出的格子才有任务)
        EngineHost.RegisterPrefabInit("Windows/TaskWindow", go =>
        {
            // Passing true includes inactive lists, so list pages that start hidden are detached
            // too.
            foreach (KKTaskListView list in go.GetComponentsInChildren<KKTaskListView>(true))
            {
                // Moving each cell template out of the instance leaves the list's m_cellItem
                // reference pointing at an object outside the window.
                list.m_cellItem.transform.parent = null;
            }
        });
        EngineHost.RegisterPrefab("CityPrefab/Task/CityTaskWindow_UI Root", typeof(KKCityTaskWindow));
        EngineHost.RegisterPrefabObject("CityPrefab/Task/CityTaskWindow_UI Root", "m_mainTaskItem", typeof(KKCityMainTaskItem));
        //建筑升级面板的金币与矿石格
        EngineHost.RegisterPrefabObject("Buildings/UpgradePannel/BuildingUpdatePanel", "m_goldSlot", typeof(KKStartForgingSlot));
        EngineHost.RegisterPrefabObject("Buildings/UpgradePannel/BuildingUpdatePanel", "m_oreSlot", typeof(KKStartForgingSlot));
        //交易所右边显示选中交易品的格子
        EngineHost.RegisterPrefabObject("Buildings/TradePost/TradePostWindow", "m_currShowSlot", typeof(KKUITradingSlot));
        //精灵展示面板左右两个携带道具格
        EngineHost.RegisterPrefabObject("Characters/CharacterShowPanel", "m_leftItemSlot", typeof(KKEquipmentTakeSlot));
        EngineHost.RegisterPrefabObject("Characters/CharacterShowPanel", "m_rightItemSlot", typeof(KKEquipmentTakeSlot));
        //神殿的抽取按钮: 按钮下 data 标签记着抽取方式 (1/2 金币一次/十连, 3/4 钻石, 5/6 VIP)
        EngineHost.RegisterPrefabInit("Windows/KKLightTemple", go =>
        {
            // Button order fixes the codes: Left/OneBtn gets "1", Left/TenBtn "2", Between gets
            // "3" and "4", Right gets "5" and "6".
            string[] buttons = { "Left/OneBtn", "Left/TenBtn", "Between/OneBtn", "Between/TenBtn", "Right/OneBtn", "Right/TenBtn" };
            for (int i = 0; i < buttons.Length; i++)
            {
                // Runs on every built instance; a button path missing from the prefab throws here.
                go.transform.Find("Body/" + buttons[i] + "/data").GetComponent<UILabel>().text = (i + 1).ToString();
            }
        });
        //活动奖励档的领取按钮: 奖励里精灵的 id 标签默认 "0"
        EngineHost.RegisterPrefabInit("Windows/KKActivityIngGet", go =>
        {
            // The ItemId label and its four children ItemId1 to ItemId4 all start at "0".
            Transform ids = go.transform.Find("GetButton/ItemId");
            ids.GetComponent<UILabel>().text = "0";
            for (int i = 1; i <= 4; i++)
            {
                ids.Find("ItemId" + i).GetComponent<UILabel>().text = "0";
            }
        });
        //资源到账的飘字: 飘字模板 (不激活, 复制出的才激活) 与其上的道具格
        EngineHost.RegisterPrefabObject("Story/ComeUpResourceWindow_UI Root", "m_comeUpTips/m_equipmentSlot", typeof(KKStartForgingSlot));
        // The template's slot child is registered before the template itself, which starts
        // inactive.
        EngineHost.RegisterPrefabObject("Story/ComeUpResourceWindow_UI Root", "m_comeUpTips", false, typeof(KKComeReourceItem));

        //收集窗口的角色页: Awake 按 "Body/..." 全局查找模型架, 相机与按钮列表
        EngineHost.RegisterPrefabObject("Windows/KKPlayerSelect", "Body/Player/Players/Players");
        // The camera is registered so the role page can find and use it.
        EngineHost.RegisterPrefabObject("Windows/KKPlayerSelect", "Body/Player/Camera", typeof(Camera));
        EngineHost.RegisterPrefabObject("Windows/KKPlayerSelect", "Body/KKScrollViewX/Grid", typeof(UIGrid));
        //登录公告: 公告格是模板 (复制出的才激活); 进战斗时关掉窗口的相机
        EngineHost.RegisterPrefabObject("CommonWindows/NoticeWindow_UI Root", "Camera", typeof(Camera));
        EngineHost.RegisterPrefabObject("CommonWindows/NoticeWindow_UI Root", "m_noticeItem", false, typeof(KKNoticeItem));
        EngineHost.RegisterPrefabObject("CommonWindows/MarqueeWindow_UI Root", "Camera", typeof(Camera));
        //头顶名字: 称号图开始时隐藏, 戴着称号的玩家才显示
        EngineHost.RegisterPrefabObject("Prefabs/Player/PlayerName", "TitleTexture", false, typeof(UITexture));
        //场景里的角色 (自己, 别的玩家, 雕像): 角色下的交互范围是标为 OtherPlayer 的触发胶囊 (雕像把半径放大), 主角走进别人的就出现交互按钮
        EngineHost.RegisterPrefabInit("Prefabs/Player/SelfPlayer", go =>
        {
            GameObject area = go.transform.Find("Player/InteractionArea").gameObject;
            area.tag = KKSceneDataMgr.Tag_OtherPlayer;
            // isTrigger lets the player walk into the area and raise trigger events instead of
            // colliding with it.
            area.AddComponent<CapsuleCollider>().isTrigger = true;
        });

        //野外队伍栏的精灵卡: 血条的前景是精灵图
        EngineHost.RegisterPrefab("Characters/Field/fieldCardItem", typeof(KKFieldCardItem));
        // The HP bar's foreground widget is given a UISprite.
        EngineHost.RegisterPrefabObject("Characters/Field/fieldCardItem", "m_hpProgress/foregroundWidget", typeof(UISprite));
        //地图窗口: 世界地图上各区域的传送点 (以区域 id 命名的碰撞盒), 图鉴面板 (点图鉴按钮才打开)
        EngineHost.RegisterPrefabObject("Windows/MapWindow", "m_WorldMap/110000002", typeof(BoxCollider));
        // Only areas 110000002, 110000003 and 110000005 get world map colliders here.
        EngineHost.RegisterPrefabObject("Windows/MapWindow", "m_WorldMap/110000003", typeof(BoxCollider));
        EngineHost.RegisterPrefabObject("Windows/MapWindow", "m_WorldMap/110000005", typeof(BoxCollider));
        // The handbook panel starts hidden with its script; its reward panel below is hidden too.
        EngineHost.RegisterPrefabObject("Windows/MapWindow", "m_HandBookPanel", false, typeof(KKHandBookPanel));
        //图鉴的奖励面板 (点奖励按钮才打开): 领取按钮与奖励格在面板里
        EngineHost.RegisterPrefabObject("Windows/MapWindow", "m_HandBookPanel/m_RewardPanel", false);
        // The handbook script's button and grid fields point into the nested reward panel, since
        // those objects sit there and not directly under the handbook panel.
        EngineHost.RegisterPrefabReference("Windows/MapWindow", "m_HandBookPanel", "m_ReceiveRewardBtn", "m_HandBookPanel/m_RewardPanel/m_ReceiveRewardBtn");
        EngineHost.RegisterPrefabReference("Windows/MapWindow", "m_HandBookPanel", "itemGrid", "m_HandBookPanel/m_RewardPanel/itemGrid");
        //区域名在标题栏里 (切到 NPC 导航时整栏隐藏)
        EngineHost.RegisterPrefabReference("Windows/MapWindow", "", "m_AreaNameLabel", "AreaTitle/AreaNameLabel");

        // The find page is registered before its parent page and also starts hidden.
        EngineHost.RegisterPrefabObject("Windows/ElfCenter", "Body/Home/Find", false, typeof(KKElfCenterHomeFindRun));
        //精灵中心: 打开时只显示所选的一页 (默认我的电脑)
        EngineHost.RegisterPrefabObject("Windows/ElfCenter", "Body/Home", false);
        // Every page except My Computer starts hidden, so opening the window shows the default
        // page.
        EngineHost.RegisterPrefabObject("Windows/ElfCenter", "Body/Recovery", false);
        EngineHost.RegisterPrefabObject("Windows/ElfCenter", "Body/Training", false);
        EngineHost.RegisterPrefabObject("Windows/ElfCenter", "Body/MyComputer/OpenBackPack", false);
        EngineHost.RegisterPrefabObject("Windows/ElfCenter", "Body/MyComputer/OpenPetBreak", false);
        for (int i = 1; i <= 6; i++)
        {
            // Hides the lock icon in each of the six team positions, Pos1 to Pos6.
            EngineHost.RegisterPrefabObject("Windows/ElfCenter", "Body/MyComputer/Left/Pos" + i + "/ElfCenterIcon/IconLock", false);
        }
        // Select, IconLock, Lock and Down start hidden on every standalone icon.
        EngineHost.RegisterPrefabObject("Windows/ElfCenterIcon", "Select", false);
        EngineHost.RegisterPrefabObject("Windows/ElfCenterIcon", "IconLock", false);
        EngineHost.RegisterPrefabObject("Windows/ElfCenterIcon", "Lock", false);
        EngineHost.RegisterPrefabObject("Windows/ElfCenterIcon", "Down", false);
        //图鉴里已收集精灵的小装备格
        EngineHost.RegisterPrefab("Backpack/UIEquipmentSmallItem", typeof(KKCharacterSmallEquipmentItem));
        // The equipment slot child gets the backpack slot script.
        EngineHost.RegisterPrefabObject("Backpack/UIEquipmentSmallItem", "m_equpmentSlot", typeof(KKUIBackpackSlot));
        //精灵界面: 进化页里的技能格只是模板
        EngineHost.RegisterPrefabObject("UIWindows/CharacterWindow", "m_trasferPanel/m_skillItem", false);
        //精灵界面: 左右携带道具格
        EngineHost.RegisterPrefab("Characters/CharacterShowPanel", typeof(KKCharacterShowPanel));
        EngineHost.RegisterPrefabObject("Characters/CharacterShowPanel", "m_leftItemSlot", typeof(KKEquipmentTakeSlot));
        EngineHost.RegisterPrefabObject("Characters/CharacterShowPanel", "m_rightItemSlot", typeof(KKEquipmentTakeSlot));

        //剧情对白: 对白条是模板 (复制出的逐条显示), 文字打完才显示翻页箭头
        EngineHost.RegisterPrefabObject("Story/StoryWindow_UI Root", "m_talkItem", false, typeof(KKStoryItem));
        // The page arrow starts hidden inside the hidden talk template, so copies start without
        // it.
        EngineHost.RegisterPrefabObject("Story/StoryWindow_UI Root", "m_talkItem/m_arrowNode", false);
        // The talk label gets the typewriter effect and the events script that follows it.
        EngineHost.RegisterPrefabObject("Story/StoryWindow_UI Root", "m_talkItem/m_talkLabel", typeof(TypewriterEffect), typeof(StoryItemEvents));

        // These helpers run after the registrations above because several load prefabs registered
        // there, such as ChatPanel, FriendPanel and BackpackWindow, and fetch their scripts with
        // GetComponent.
        RegisterSocial();
        RegisterShops();
        RegisterEquipment();
        RegisterElfCenter();
        RegisterRaids();
        RegisterHunt();
        RegisterPromo();
        RegisterPetExchange();
        RegisterChapter();
        RegisterCityWindows();
        RegisterPetJobs();
        RegisterLottery();
    }

    //章节宝箱, 扫荡结果, 买金币
    private static void RegisterChapter()
    {
        //章节窗口: 章节项 (模板) 的宝箱按钮打开同窗口里的奖励面板, 面板里每档奖励一项 (模板)
        const string CST_PVE = "PvePrepareWindow/PvePrepareWindow";
        // The chapter panel script lives on m_preparePanel, and its chapter item is a hidden
        // template.
        EngineHost.RegisterPrefabObject(CST_PVE, "m_preparePanel", typeof(KKPveChapterPanel));
        EngineHost.RegisterPrefabObject(CST_PVE, "m_preparePanel/m_chapterItem", false, typeof(KKPveChapterItem));
        EngineHost.RegisterPrefabObject(CST_PVE, "m_rewardPanel", false, typeof(KKPveRewardPanel));
        EngineHost.RegisterPrefabObject(CST_PVE, "m_rewardPanel/m_rewardItem", false, typeof(KKPveRewardItem));
        // Two-way link: each chapter item copy reaches the reward panel, and the reward panel
        // reaches back to the prepare panel through m_chapterPanel.
        EngineHost.RegisterPrefabReference(CST_PVE, "m_preparePanel/m_chapterItem", "m_rewardPanel", "m_rewardPanel");
        EngineHost.RegisterPrefabReference(CST_PVE, "m_rewardPanel", "m_chapterPanel", "m_preparePanel");
        EngineHost.RegisterPrefab("CommonWindows/BuyGoldWindow_UI Root", typeof(KKBuyGoldWindow));
        //扫荡结果: 确定与再扫一次的按钮, 每次扫荡一行里的金币经验标记, 等结果逐个亮出后才显示
        EngineHost.RegisterPrefabObject("Sweep/Sweep", "m_confirmBtn", false);
        EngineHost.RegisterPrefabObject("Sweep/Sweep", "m_sweepAgainBtn", false);
        EngineHost.RegisterPrefab("Sweep/SweepItem", typeof(KKSweepItem));
        // The gold, exp and empty markers of each sweep row start hidden.
        EngineHost.RegisterPrefabObject("Sweep/SweepItem", "m_addGold", false);
        EngineHost.RegisterPrefabObject("Sweep/SweepItem", "m_addExp", false);
        EngineHost.RegisterPrefabObject("Sweep/SweepItem", "m_nullItemSate", false);
    }

    //训练家升级窗口; 好友已发申请的一行 (可撤回); 公会的申请与排行界面上自带的脚本; 跑马灯; 聊天表情
    private static void RegisterCityWindows()
    {
        EngineHost.RegisterPrefab("CommonWindows/TeamUpgrade_UI Root", typeof(KKUserAccountUpgradeWindow));
        EngineHost.RegisterPrefab("CityPrefab/Friends/WaitRequestItem", typeof(KKWaitRequestItem));
        EngineHost.RegisterPrefab("Windows/KKGuildApplication", typeof(KKGuildApplicationRun));
        EngineHost.RegisterPrefab("Windows/KKGuildRank", typeof(KKGuildRankRun));
        //跑马灯的一条 (模板, 复制出的才激活并向左滚动)
        EngineHost.RegisterPrefabObject("CommonWindows/MarqueeWindow_UI Root", "m_marqueeItem", false, typeof(KKMarqueeItem));
        //聊天的表情格 (模板): 点选的表情写进当前频道的输入框
        KKChatPanel chat = Load<KKChatPanel>("Windows/ChatPanel");
        chat.m_spriteItem.SetActive(false);
        // Every copied emoji item carries the panel reference set on the template.
        chat.m_spriteItem.AddComponent<KKChatSpriteItem>().m_chatPanel = chat;
        //背包属性栏的 "获取途径": 道具信息窗口 (左边的道具格) 带着合成面板, 面板的 "获取途径" 里是掉落该道具的关卡格
        EngineHost.RegisterPrefab("CommonWindows/ShowItemInfoWindow_UI Root", typeof(KKShowItemInfoWindow));
        // Loaded right after its registration, so the window script is already present.
        KKShowItemInfoWindow info = Load<KKShowItemInfoWindow>("CommonWindows/ShowItemInfoWindow_UI Root");
        // Slot adds a review slot script to the child and stores it in the window's field.
        info.m_leftItemSlot = Slot<KKUIItemReviewSlot>(info, "m_leftItemSlot");
        EngineHost.RegisterPrefab("EquimentCompound/CompoundStageShortcutItem", typeof(KKShowInfoItem));
    }

    //背包里对精灵用药, 精灵界面的技能替换, 训练营
    private static void RegisterPetJobs()
    {
        //用药: 选技能的面板里的技能格模板只用在这里, 不连学技能窗口与精灵界面的技能页
        EngineHost.RegisterPrefabObject("Backpack/BackPackUseItemWindow_UIRoot", "m_showPetSkillPanel/m_skillItem", false, typeof(KKUICharacterReplaceSkillItem));
        // The init runs on each instance. DestroyImmediate removes the unlock item and skill panel
        // the template points to at once, before any later code runs.
        EngineHost.RegisterPrefabInit("Backpack/BackPackUseItemWindow_UIRoot", go =>
        {
            KKUICharacterReplaceSkillItem skill = go.transform.Find("m_showPetSkillPanel/m_skillItem").GetComponent<KKUICharacterReplaceSkillItem>();
            Object.DestroyImmediate(skill.m_unLockSkillItem.gameObject);
            Object.DestroyImmediate(skill.m_skillPanel.gameObject);
        });
        //精灵界面技能页的替换面板: 上阵技能格模板 (点它选要换下的技能) 指回替换面板, 不连学技能窗口
        const string CST_SKILL = "m_skillPanel/m_replaceSkillPanel/m_usingSkillItem";
        // The skill panel script sits on m_skillPanel, and the replace item template starts
        // hidden.
        EngineHost.RegisterPrefabObject("UIWindows/CharacterWindow", "m_skillPanel", typeof(KKUICharacterSkillPanel));
        EngineHost.RegisterPrefabObject("UIWindows/CharacterWindow", CST_SKILL, false, typeof(KKUICharacterReplaceSkillItem));
        // The template's m_replacePanel field points to the replace panel containing it.
        EngineHost.RegisterPrefabReference("UIWindows/CharacterWindow", CST_SKILL, "m_replacePanel", "m_skillPanel/m_replaceSkillPanel");
        //改造页的个体值六边形图: 画线脚本在预制体上 (复制值窗口关闭时经它的全局实例画回当前值)
        EngineHost.RegisterPrefabObject("UIWindows/CharacterWindow", "m_resetPanel/m_meshNode", typeof(KKUICharacterDrawAblityLine));
        //左边的出战精灵一列, 每格高 85 (关窗口时按 y = -85·j 找第 j 只)
        EngineHost.RegisterPrefabInit("UIWindows/CharacterWindow", go =>
        {
            // Destroys the unlock skill item the using-skill template points to, on every window
            // instance.
            Object.DestroyImmediate(go.transform.Find(CST_SKILL).GetComponent<KKUICharacterReplaceSkillItem>().m_unLockSkillItem.gameObject);
            UIGrid cards = go.GetComponent<KKCharacterWindow>().m_pveCardNode;
            cards.maxPerLine = 1;
            // With one card per line and a cell height of 85, card j sits at y = -85·j; the third
            // card (j = 2) is at y = -170.
            cards.cellHeight = 85;
            //技能页的技能格排成一列 (拖动排序按上下位置排)
            go.transform.Find("m_skillPanel/m_skillItemGrid").GetComponent<UIGrid>().maxPerLine = 1;
        });
        //精灵个体值弹窗: 六个个体值标签
        KKCharacterShowAbilityWindow ability = Load<KKCharacterShowAbilityWindow>("Characters/CharacterShowAbilityWindow_UI Root");
        // Six labels, m_valueLabel1 to m_valueLabel6, fill array indices 0 to 5.
        ability.m_valueLabels = new UILabel[6];
        for (int i = 0; i < ability.m_valueLabels.Length; i++)
        {
            ability.m_valueLabels[i] = Slot<UILabel>(ability, "m_valueLabel" + (i + 1));
        }
        //训练营: 选去训练的精灵放在待训练格里 (点它放回列表)
        EngineHost.RegisterPrefabObject("Buildings/TrainingSchool/TrainingSchoolWindow", "m_readytrainingSlot", typeof(KKReadyTrainingSlot));
    }

    //掠夺战, 四天王, 冠军之路, 竞技场排行榜
    private static void RegisterRaids()
    {
        //掠夺战: 对手防守阵容的五个精灵格
        KKPlunderWindow plunder = Load<KKPlunderWindow>("PlunderWar/PlunderWarWindow");
        // Uses the length of the array the window already has, and the children are named from
        // slot0 upward.
        for (int i = 0; i < plunder.m_plunderTargetTeam.Length; i++)
        {
            plunder.m_plunderTargetTeam[i] = Slot<KKPlunderCharacterTeamSlot>(plunder, "TargetTeam/slot" + i);
        }
        //四天王: 各天王下 data 标签记着今天是否开放 (默认 "0"), 难度按钮下的记着是否已解锁 (默认 "1")
        EngineHost.RegisterPrefabInit("Windows/KKFourkings", go =>
        {
            string[] kings = { "One", "Two", "Three", "Four" };
            for (int i = 0; i < kings.Length; i++)
            {
                // Each of the four kings gets "0", and each difficulty button Lv/1 to Lv/4 gets
                // "1".
                go.transform.Find("Body/FourKings/" + kings[i] + "/data").GetComponent<UILabel>().text = "0";
                go.transform.Find("Body/Lv/" + (i + 1) + "/data").GetComponent<UILabel>().text = "1";
            }
        });
        //排行榜: 各页签下 Mark 标签记着页签的排行种类; 前三名的送花按钮下 data1 记着名次, data2 是玩家 id (默认 "0"), 查看按钮下 data3 记着名次
        EngineHost.RegisterPrefabInit("Windows/KKArenaChart", go =>
        {
            string[] tabs = { "ArenaButton", "PreWarButton", "FightingButton", "GetCardsButton", "LvButton", "ShopingButton", "RealPvpButton" };
            // Paired with tabs by index: ArenaButton gets "0" and RealPvpButton "8"; codes 6 and 7
            // are not assigned.
            string[] marks = { "0", "1", "2", "3", "4", "5", "8" };
            for (int i = 0; i < tabs.Length; i++)
            {
                go.transform.Find("Frame/List/" + tabs[i] + "/Mark").GetComponent<UILabel>().text = marks[i];
            }
            for (int i = 1; i <= 3; i++)
            {
                // Pos1 to Pos3 each get their rank in data1 and data3, with "0" in data2.
                Transform pos = go.transform.Find("Texture/Pos/Pos" + i + "/Pos");
                pos.Find("GetZanBtn/data1").GetComponent<UILabel>().text = i.ToString();
                pos.Find("GetZanBtn/data2").GetComponent<UILabel>().text = "0";
                pos.Find("LookData/data3").GetComponent<UILabel>().text = i.ToString();
            }
        });
    }

    //狩猎: 可探测精灵的窗口里各类探测器一项 (模板), 每项下按页排的精灵格 (模板)
    private static void RegisterHunt()
    {
        const string CST_DETECT = "CanDetectModel/CanDetectItems/DupliItem";
        EngineHost.RegisterPrefabObject("Windows/KKHunt", "CanDetectModel", false);
        EngineHost.RegisterPrefabObject("Windows/KKHunt", CST_DETECT, false);
        // The pet item under the detector template is itself a hidden template carrying
        // HuntDetectItemSolt.
        EngineHost.RegisterPrefabObject("Windows/KKHunt", CST_DETECT + "/CanDetectPetModel", false, typeof(HuntDetectItemSolt));
        //地上的拾取物: 主角走进它的触发盒时出现拾取按钮
        EngineHost.RegisterPrefabInit("Prefabs/PickUpItem/PickUp_PokeBall", go =>
        {
            go.tag = KKSceneDataMgr.Tag_PickUp;
            BoxCollider box = go.AddComponent<BoxCollider>();
            // A 2×2×2 trigger box centered on the pickup, tagged so walking into it is recognized
            // as a pickup.
            box.size = new Vector3(2f, 2f, 2f);
            box.isTrigger = true;
        });
        //精灵中心的房子: 西墙上的门 (走进去到屋里出口门的 point 处), 门前的 point 是从屋里出来时的落点
        EngineHost.RegisterPrefabInit("Prefabs/Building/PMCenter", go =>
        {
            Transform door = go.transform.Find("PMCenter_Entrance");
            // The entrance sits 3 units west of the house's center with a 1×2×2 trigger box.
            door.localPosition = new Vector3(-3f, 0f, 0f);
            door.gameObject.tag = KKSceneDataMgr.Tag_Door;
            BoxCollider box = door.gameObject.AddComponent<BoxCollider>();
            box.size = new Vector3(1f, 2f, 2f);
            box.isTrigger = true;
            // The point is a child of the door, so with no rotation or scale it ends at
            // house-local (-5, 0, 0), outside the door.
            door.Find("point").localPosition = new Vector3(-2f, 0f, 0f);
        });
        //异兽探测与淬炼: 契约格模板; 淬炼窗口里契约所需的三个碎片格
        EngineHost.RegisterPrefabObject("Windows/KKBeastDetect", "BeastItemModel", false);
        // Both beast windows hide their BeastItemModel template.
        EngineHost.RegisterPrefabObject("Windows/KKBeastCompound", "BeastItemModel", false);
        EngineHost.RegisterPrefabInit("Windows/KKBeastCompound", go =>
        {
            BeastCompound compound = go.GetComponent<BeastCompound>();
            compound.ChipItems = new BeastItem[3];
            for (int i = 0; i < compound.ChipItems.Length; i++)
            {
                // Chip0 to Chip2 under ChipItems each get a new BeastItem, stored in the same
                // order.
                compound.ChipItems[i] = go.transform.Find("ChipItems/Chip" + i).gameObject.AddComponent<BeastItem>();
            }
        });
    }

    //装备与铁匠铺
    private static void RegisterElfCenter()
    {
        //精灵升级解锁技能的窗口: 换技能的面板与其中的上阵技能格是模板 (复制出的才激活), 技能格点选时记到面板上
        const string CST_UNLOCK = "Characters/UnLockSkillWindow_UI Root";
        //精灵头像的等级标签在预制体里叫 LvLabel (精灵中心按这个名字找)
        EngineHost.RegisterPrefab("Characters/UICharacterIconSet", typeof(KKUICharacterIconSet));
        // An empty owner path points the field of the root script, here m_lvLabel, to the LvLabel
        // child.
        EngineHost.RegisterPrefabReference("Characters/UICharacterIconSet", "", "m_lvLabel", "LvLabel");
        EngineHost.RegisterPrefab(CST_UNLOCK, typeof(KKCharacterUnLockSkillWindow));
        EngineHost.RegisterPrefabObject(CST_UNLOCK, "m_replaceItem", false, typeof(KKCharacterSkillUnlockSkillItem));
        EngineHost.RegisterPrefabObject(CST_UNLOCK, "m_replaceItem/m_skillItem", false, typeof(KKUICharacterReplaceSkillItem));
        // The skill item template's m_unLockSkillItem points to its parent, the replace item, so a
        // picked skill is recorded on that panel.
        EngineHost.RegisterPrefabReference(CST_UNLOCK, "m_replaceItem/m_skillItem", "m_unLockSkillItem", "m_replaceItem");
    }

    /// <summary>
    /// Registers the equip-choice, compound and blacksmith children first, then loads the
    /// blacksmith prefab and wires its toggles directly.
    /// </summary>
    private static void RegisterEquipment()
    {
        //选携带道具的窗口: 道具格模板 (点格子选中) 与 "没有道具" 的提示开始时隐藏
        EngineHost.RegisterPrefab("Characters/EquipmentWindow_UI Root", typeof(KKChooseEquipmentWindow));
        EngineHost.RegisterPrefabObject("Characters/EquipmentWindow_UI Root", "m_itemSlot", false, typeof(KKTakeItemSlot));
        // The "no items" hint starts hidden along with the slot template.
        EngineHost.RegisterPrefabObject("Characters/EquipmentWindow_UI Root", "m_nullState", false);

        //装备合成面板: 合成链上的装备格 (点击回到链上这一级), 要合成的装备格只是展示
        EngineHost.RegisterPrefab("EquimentCompound/EquipmentCompoundWindow_UI Root", typeof(KKEquipmentCompoundPanel));
        EngineHost.RegisterPrefabObject("EquimentCompound/EquipmentCompoundWindow_UI Root", "m_currEquipmentSlot", typeof(KKEquipmentCompoundSlot));
        // The slot for the equipment to be compounded gets the display-only forging slot script.
        EngineHost.RegisterPrefabObject("EquimentCompound/EquipmentCompoundWindow_UI Root", "m_needCompoundEquipmentSlot", typeof(KKStartForgingSlot));

        //铁匠铺窗口: 强化页与锻造页各由同组的一个开关显示, 打开时在强化页 (有可锻造的装备时锻造开关上出红点); 锻造页上选中的装备格只是展示
        const string CST_SMITH = "Buildings/Blacksmith/BlacksmithlWindow";
        // Both toggles get UIToggle and UIToggledObjects here, before the Load below reads them.
        EngineHost.RegisterPrefabObject(CST_SMITH, "m_forgingToggle", typeof(UIToggle), typeof(UIToggledObjects));
        EngineHost.RegisterPrefabObject(CST_SMITH, "m_improveToggle", typeof(UIToggle), typeof(UIToggledObjects));
        EngineHost.RegisterPrefabObject(CST_SMITH, "ForgingPanel/m_currEquipmentSlot", typeof(KKStartForgingSlot));
        EngineHost.RegisterPrefabObject(CST_SMITH, "ForgingPanel", typeof(KKSmithPannel));
        KKSmithWindowMgr smith = ((GameObject)Resources.Load(CST_SMITH)).GetComponent<KKSmithWindowMgr>();
        // Each toggle's first activate entry becomes its page: forging shows the ForgingPanel
        // child, improve shows m_equipmentImprovePanel.
        smith.m_forgingToggle.GetComponent<UIToggledObjects>().activate[0] = smith.transform.Find("ForgingPanel").gameObject;
        smith.m_improveToggle.GetComponent<UIToggledObjects>().activate[0] = smith.m_equipmentImprovePanel.gameObject;
        // All three toggles share group 1, so one page is on at a time; the extract toggle gets no
        // page here.
        foreach (UIToggle toggle in new UIToggle[] { smith.m_forgingToggle, smith.m_improveToggle, smith.m_extractToggle })
        {
            toggle.group = 1;
        }
        // The improve page is the one selected when the window opens.
        smith.m_improveToggle.startsActive = true;
        //锻造进度条从空开始 (打开时不为空表示锻造中, 接着走完)
        smith.transform.Find("ForgingPanel").GetComponent<KKSmithPannel>().m_Progress.fillAmount = 0;
    }

    //社交 (邮件, 好友, 聊天, 公会) 预制体里的子对象: 作数据用的隐藏标签的初始文字, 初始不激活的页面
    private static void RegisterSocial()
    {
        //好友: 添加好友页 (GameObject.Find("AddFriendPanel") 找它) 开始时隐藏, 它的等待接收/等待请求两页各放自己的列表, 等待请求页开始时隐藏
        KKFriendListWindow friends = ((GameObject)Resources.Load("CityPrefab/Friends/FriendPanel")).GetComponent<KKFriendListWindow>();
        // Renamed so GameObject.Find("AddFriendPanel") finds it.
        friends.m_addFriendPanel.name = "AddFriendPanel";
        KKAddFriends addFriends = friends.m_addFriendPanel.AddComponent<KKAddFriends>();
        // The search input and buttons and both friend grids are moved under the add page, so they
        // hide and show with it.
        foreach (GameObject go in new GameObject[] { friends.m_searchInput.gameObject, friends.m_searchBtn, friends.m_refreshBtn, friends.m_searchFriendGrid, friends.m_recommendFriendGrid })
        {
            go.transform.parent = friends.m_addFriendPanel.transform;
        }
        // Each pending grid moves into its own page of the KKAddFriends script added just above.
        friends.m_waiReceiveFriendGrid.transform.parent = addFriends.m_waitReceivePanel.transform;
        friends.m_waitRequestFriendGrid.transform.parent = addFriends.m_waitRequestPanel.transform;
        addFriends.m_waitRequestPanel.SetActive(false);
        // The request page is hidden first, then the whole add page.
        friends.m_addFriendPanel.SetActive(false);

        //聊天: 开始时在世界频道, 私聊与公会两页隐藏
        KKChatPanel chat = ((GameObject)Resources.Load("Windows/ChatPanel")).GetComponent<KKChatPanel>();
        // The private and guild chat panels and their inputs start hidden, leaving the world
        // channel visible.
        foreach (GameObject go in new GameObject[] { chat.m_privateChat, chat.m_privateInputUI, chat.m_guildChatPanel, chat.m_guildInputUI })
        {
            go.SetActive(false);
        }

        //公会: 列表里 "已申请" 标记, 排行里跨服时才显示的公会名与区服, 开始时隐藏
        ((GameObject)Resources.Load("Windows/KKGuildIcon")).transform.Find("IsAdd").gameObject.SetActive(false);
        Transform rank = ((GameObject)Resources.Load("Windows/KKGuildIcon4")).transform;
        // Rank name and server labels start hidden.
        rank.Find("Name3").gameObject.SetActive(false);
        rank.Find("Where").gameObject.SetActive(false);

        //邮件: 领取按钮下记着附件里的精灵 id, 没有时为 "0"
        SetLabels("Windows/KKMailboxSubkey", "0", "GetButton/ItemId", "GetButton/ItemId/ItemId1", "GetButton/ItemId/ItemId2", "GetButton/ItemId/ItemId3", "GetButton/ItemId/ItemId4");
    }

    //背包与商店预制体里的子对象: 属性栏的道具格与出售面板, 分页开关, 货架商品的道具格, 首充的档位面板与开关
    private static void RegisterShops()
    {
        // These scripts are registered before the loads below, which fetch them with GetComponent.
        EngineHost.RegisterPrefab("Backpack/UIBackpackSlot", typeof(KKUIBackpackSlot));
        EngineHost.RegisterPrefab("RiskerShop/MysticalItem", typeof(KKMysticalItem));
        EngineHost.RegisterPrefab("RiskerShop/VipShopItem", typeof(KKVipShopItem));
        EngineHost.RegisterPrefab("ArenaShop/HonorItem", typeof(KKHonorShopItem));
        EngineHost.RegisterPrefab("FirstRecharge/FirstRechargeWindow_UI Root", typeof(KKFirstRechargeWindow));

        //背包格子点选后在属性栏显示; 分页开关是一组, 打开时在消耗品页 (Start 先显示它)
        Load<KKUIBackpackSlot>("Backpack/UIBackpackSlot").m_eSlotType = KKUIItemBaseSlot.SlotType.E_TYPE_BACKPACK;
        KKBackpackWindow bag = Load<KKBackpackWindow>("Windows/BackpackWindow");
        // The attribute panel's current slot becomes a review slot added to its m_currShowSlot
        // child.
        bag.m_showAttrPanel.m_currShowSlot = Slot<KKUIItemReviewSlot>(bag.m_showAttrPanel, "m_currShowSlot");
        // The sell panel object gets its script directly rather than through a registration.
        bag.m_showAttrPanel.m_sellPanel.AddComponent<KKItemSellPanel>();
        foreach (UIToggle toggle in new[] { bag.m_allItemToggle, bag.m_equipmentToggle, bag.m_planToggle, bag.m_materialToggle, bag.m_otherToggle })
        {
            // The five tab toggles share group 2, so only one is on at a time.
            toggle.group = 2;
        }
        // The plan toggle starts active.
        bag.m_planToggle.startsActive = true;

        //货架上的商品: 道具格
        KKMysticalItem mystical = Load<KKMysticalItem>("RiskerShop/MysticalItem");
        mystical.m_twelveStartItemSlot = Slot<KKRiskerItemSlot>(mystical, "m_twelveStartItemSlot");
        KKVipShopItem vip = Load<KKVipShopItem>("RiskerShop/VipShopItem");
        vip.m_riskerItemSlot = Slot<KKRiskerItemSlot>(vip, "m_riskerItemSlot");
        KKHonorShopItem honor = Load<KKHonorShopItem>("ArenaShop/HonorItem");
        // The chained assignment stores the same new slot in both m_itemSlot and m_honorItemSlot.
        honor.m_itemSlot = honor.m_honorItemSlot = Slot<KKRiskerItemSlot>(honor, "m_honorItemSlot");

        //首充: 三档面板各自指回窗口; 三个档位按钮是一组开关, 各管一个面板, 第一档开着
        KKFirstRechargeWindow recharge = Load<KKFirstRechargeWindow>("FirstRecharge/FirstRechargeWindow_UI Root");
        foreach (GameObject panel in new[] { recharge.m_firstPanel, recharge.m_secondPanel, recharge.m_thirdPanel })
        {
            // Each tier panel's script gets the window object, so the panel can reach back to it.
            panel.AddComponent<KKFirstRechargePanel>().m_rechargeWindow = recharge.gameObject;
        }
        foreach (GameObject btn in new[] { recharge.m_firstBtn, recharge.m_secondBtn, recharge.m_thirdBtn })
        {
            // The three tier buttons become a toggle group 1 set, each with its own
            // toggled-objects script.
            btn.AddComponent<UIToggle>().group = 1;
            btn.AddComponent<UIToggledObjects>();
        }
        // The first tier starts selected.
        recharge.m_firstBtn.GetComponent<UIToggle>().startsActive = true;
    }

    //推广与收集窗口: 每日礼包的 7 个充值天数 (只显示到最后一档的天数) 与三档各 4 个奖励格; 收集窗口的坐骑页 (4 个碎片格), 页签是一组开关
    private static void RegisterPromo()
    {
        EngineHost.RegisterPrefabObject("KKFunCollect/KKFunCollect", "m_mountPanel", false, typeof(MountPanel));
        KKFunCollectWin collect = Load<KKFunCollectWin>("KKFunCollect/KKFunCollect");
        // The tab template joins toggle group 3 and is hidden, so every copy is in the same group.
        collect.FunTypeBtnModel.AddComponent<UIToggle>().group = 3;
        collect.FunTypeBtnModel.SetActive(false);
        MountPanel mount = collect.m_mountPanel.GetComponent<MountPanel>();
        // Chip1 to Chip4 under CombinePanel fill indices 0 to 3.
        mount.ChipItems = new MountDebrisItem[4];
        for (int i = 0; i < mount.ChipItems.Length; i++)
        {
            mount.ChipItems[i] = Slot<MountDebrisItem>(mount, "CombinePanel/Chip" + (i + 1));
        }

        string[] days = { "OneDay", "ThreeDay", "FiveDay" };
        for (int i = 1; i <= 4; i++)
        {
            foreach (string day in days)
            {
                // Registers twelve container objects, OneDay/Pos1 through FiveDay/Pos4, as
                // children of the daily gift window.
                EngineHost.RegisterContainerObject("EveryPackage/EveryPackageWindow", day + "/Pos" + i);
            }
        }
        KKEveryPackageWindow every = Load<KKEveryPackageWindow>("EveryPackage/EveryPackageWindow");
        for (int i = 0; i < every.m_highLightDaySprite.Length; i++)
        {
            // Day sprites come from children Days/1 upward and all start hidden.
            every.m_highLightDaySprite[i] = Slot<UISprite>(every, "Days/" + (i + 1));
            every.m_highLightDaySprite[i].gameObject.SetActive(false);
        }
        // All three slot arrays are filled in step using the one-day array's length.
        for (int i = 0; i < every.m_oneDaySlotsParent.Length; i++)
        {
            every.m_oneDaySlotsParent[i] = every.transform.Find("OneDay/Pos" + (i + 1)).gameObject;
            every.m_threeDaySlotsParent[i] = every.transform.Find("ThreeDay/Pos" + (i + 1)).gameObject;
            every.m_fiveDaySlotsParent[i] = every.transform.Find("FiveDay/Pos" + (i + 1)).gameObject;
        }
    }

    //精灵交换窗口: 交换, 培育, 重置三页 (开关一组, 交换页开着), 重置页与重置后的交换页在重置开关管的一组里; 各页的精灵格是模板
    private static void RegisterPetExchange()
    {
        const string CST_WIN = "PetExchange/CharacterExchangeWindow";
        string[] pages = { "m_exchangePanel", "m_cultivatePanel" };
        // chosen[i] is the chosen-pet slot of page pages[i], paired by index.
        string[] chosen = { "m_exchangePanel/m_leftExchangedSlot", "m_cultivatePanel/m_leftExchangeSlot" };
        for (int i = 0; i < pages.Length; i++)
        {
            //格子先于页面建好 (页面的字段连到格子的子类脚本); 两页的格子都指着两页 (按当前页交给其中一页)
            foreach (string slot in new[] { pages[i] + "/m_exchangeSlot", chosen[i] })
            {
                // For i = 0, m_exchangePanel/m_exchangeSlot gets KKUICharacterExchangeSlot and
                // m_exchangePanel/m_leftExchangedSlot gets KKUIExchangedSlot; both start hidden.
                EngineHost.RegisterPrefabObject(CST_WIN, slot, false, slot == chosen[i] ? typeof(KKUIExchangedSlot) : typeof(KKUICharacterExchangeSlot));
                foreach (string page in pages)
                {
                    // Every slot gets fields named after both pages, pointing to those pages.
                    EngineHost.RegisterPrefabReference(CST_WIN, slot, page, page);
                }
            }
            // On each page, the check background and the empty hint start hidden.
            EngineHost.RegisterPrefabObject(CST_WIN, pages[i] + "/m_exchangeSlot/m_checkBg", false);
            EngineHost.RegisterPrefabObject(CST_WIN, pages[i] + "/m_emptySlot", false);
        }
        // The exchange page stays visible; the cultivate page and the whole reset group start
        // hidden.
        EngineHost.RegisterPrefabObject(CST_WIN, "m_exchangePanel", typeof(KKCharacterExchangePanel));
        EngineHost.RegisterPrefabObject(CST_WIN, "m_cultivatePanel", false, typeof(KKCharacterCultivatePanel));
        EngineHost.RegisterPrefabObject(CST_WIN, "m_resetCheckState", false);
        //重置页: 祈愿时可选的精灵格, 重置交换页里选精灵的格子 (模板)
        EngineHost.RegisterPrefabObject(CST_WIN, "m_resetCheckState/m_resetPanel/m_suppCardSlot", false, typeof(KKUISuppCardSlot));
        // The suppCardSlot template points to the reset panel that contains it.
        EngineHost.RegisterPrefabReference(CST_WIN, "m_resetCheckState/m_resetPanel/m_suppCardSlot", "m_resetPanel", "m_resetCheckState/m_resetPanel");
        EngineHost.RegisterPrefabObject(CST_WIN, "m_resetCheckState/m_resetExchangePanel/m_chooseCardSlot", false, typeof(KKUIChooseCardSlot));
        // The chooseCardSlot template points to the reset exchange panel that contains it.
        EngineHost.RegisterPrefabReference(CST_WIN, "m_resetCheckState/m_resetExchangePanel/m_chooseCardSlot", "m_resetExchangePanel", "m_resetCheckState/m_resetExchangePanel");
        EngineHost.RegisterPrefabObject(CST_WIN, "m_resetCheckState/m_resetPanel", typeof(KKCharacterResetSpritePanel));
        EngineHost.RegisterPrefabObject(CST_WIN, "m_resetCheckState/m_resetExchangePanel", false, typeof(KKResetExchangePanel));
        // The supplication and choose-card sub-panels start hidden inside their pages.
        EngineHost.RegisterPrefabObject(CST_WIN, "m_resetCheckState/m_resetPanel/m_supplicationPanel", false);
        EngineHost.RegisterPrefabObject(CST_WIN, "m_resetCheckState/m_resetExchangePanel/m_chooseCardPanel", false);
        EngineHost.RegisterPrefabObject(CST_WIN, "m_questPanel", false);
        // The window's root script and the reset panel both get references into the reset group.
        EngineHost.RegisterPrefabReference(CST_WIN, "", "m_resetPanel", "m_resetCheckState/m_resetPanel");
        EngineHost.RegisterPrefabReference(CST_WIN, "", "m_resetExchangePanel", "m_resetCheckState/m_resetExchangePanel");
        EngineHost.RegisterPrefabReference(CST_WIN, "m_resetCheckState/m_resetPanel", "m_resetExchangePanel", "m_resetCheckState/m_resetExchangePanel");
        KKCharacterExchangeWindow window = Load<KKCharacterExchangeWindow>(CST_WIN);
        foreach (GameObject btn in new[] { window.m_exchangeBtn, window.m_cultivateBtn, window.m_resetBtn })
        {
            // The three page buttons form toggle group 4.
            btn.AddComponent<UIToggle>().group = 4;
            btn.AddComponent<UIToggledObjects>();
        }
        window.m_exchangeBtn.GetComponent<UIToggle>().startsActive = true;
        // The exchange toggle starts on, and its first activate entry is the exchange page.
        window.m_exchangeBtn.GetComponent<UIToggledObjects>().activate[0] = window.m_exchangePanel.gameObject;
    }

    /// <summary>
    /// Returns the T component of the loaded prefab; a missing prefab throws here, and a missing
    /// component gives null to the caller.
    /// </summary>
    private static T Load<T>(string prefab) where T : Component
    {
        return ((GameObject)Resources.Load(prefab)).GetComponent<T>();
    }

    /// <summary>
    /// The child path must exist under owner. A new T is always added, and callers store the
    /// returned component in a field.
    /// </summary>
    private static T Slot<T>(Component owner, string child) where T : Component
    {
        return owner.transform.Find(child).gameObject.AddComponent<T>();
    }

    /// <summary>
    /// Writes the same text into the UILabel at each path of the loaded prefab.
    /// </summary>
    private static void SetLabels(string prefab, string text, params string[] paths)
    {
        GameObject go = (GameObject)Resources.Load(prefab);
        foreach (string path in paths)
        {
            go.transform.Find(path).GetComponent<UILabel>().text = text;
        }
    }

    private static void RegisterLottery()
    {
        //抽取结果等处的道具格: 品质框是 BgSprite (结果窗口按它的图名放品质特效)
        EngineHost.RegisterPrefab("Windows/KKItemIcon", typeof(KKRegnRun));
        // The root's bg field points to the BgSprite child.
        EngineHost.RegisterPrefabReference("Windows/KKItemIcon", "", "bg", "BgSprite");
        //抽到的精灵格: 品质底图是 BgSprite1, 品质框是 BgSprite (结果窗口按底图的图名放品质特效)
        EngineHost.RegisterPrefab("Characters/UICharacterReviewSlot", typeof(KKUICharacterReviewSlot));
        EngineHost.RegisterPrefabReference("Characters/UICharacterReviewSlot", "", "depthBg", "BgSprite1");
        // depthBg is the BgSprite1 child and bg the BgSprite child, matching the comment's base
        // and frame.
        EngineHost.RegisterPrefabReference("Characters/UICharacterReviewSlot", "", "bg", "BgSprite");
        //抽取结果的再来一次按钮: 钻石/金币图标默认不显示, 按抽取方式打开一个
        EngineHost.RegisterPrefabObject("Windows/KKLotteryResult", "Body/AgainrButton/Icon1", false);
        EngineHost.RegisterPrefabObject("Windows/KKLotteryResult", "Body/AgainrButton/Icon2", false);
        //活动展示里单个奖励 (样式 2) 的领取按钮: 按钮下的活动类型标签默认 "0"
        EngineHost.RegisterPrefabInit("Windows/KKActivityIngShow", go =>
            go.transform.Find("ActivityStyle/Activity2/GetButton/ActivityStyle").GetComponent<UILabel>().text = "0");
    }
}
