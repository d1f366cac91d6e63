using UnityEngine;

/// <summary>
/// 预制体表: 预制体文件不存在, 这里记下 Resources 路径的预制体挂着哪些脚本 (代替Unity的预制体)
/// </summary>
public static class PrefabTable
{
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
        EngineHost.RegisterPrefab("CommonWindows/Tutorial UI Root(Weak)", typeof(KKWeakTutorialMgr));
        EngineHost.RegisterPrefab("Story/ComeUpTipsWindow_UI Root", typeof(KKComeUpTipsWindow));
        EngineHost.RegisterPrefab("Story/ComeUpResourceWindow_UI Root", typeof(KKComeResourceWindow));
        EngineHost.RegisterPrefab("Story/StoryWindow_UI Root", typeof(KKStoryWindow));
        EngineHost.RegisterPrefab("Sweep/Sweep", typeof(KKSweep));

        //实例化后不取脚本的弹窗: 脚本自己在 Awake/Start 里显示
        EngineHost.RegisterPrefab("Windows/SystemSetting_Root", typeof(KKSystemSettingWindow));
        EngineHost.RegisterPrefab("Characters/CharacterPropetyWindow_UI Root", typeof(KKPropetyShowWindow));
        EngineHost.RegisterPrefab("Characters/CharacterSetShowWindow_UI Root", typeof(KKCharacterSetShowWindow));
        EngineHost.RegisterPrefab("RiskerShop/MysticalShopWindow_UI Root", typeof(KKMysticalEnterWindow));
        EngineHost.RegisterPrefab("Badge/BadagePanel", typeof(KKBadgePanel));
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
        EngineHost.RegisterPrefab("Buildings/Blacksmith/BlacksmithlWindow", typeof(KKSmithWindowMgr));
        EngineHost.RegisterPrefab("Buildings/Blacksmith/ExtractequipmentWindow", typeof(KKExtractequipmentPanel));
        EngineHost.RegisterPrefab("UIWindows/HeroesWindow", typeof(KKHeroesWindow));
        EngineHost.RegisterPrefab("UIWindows/CharacterWindow", typeof(KKCharacterWindow));
        EngineHost.RegisterPrefab("UIWindows/TeamsWindow", typeof(KKTeamsWindow));
        EngineHost.RegisterPrefab("UIWindows/InstanceDescWindow", typeof(KKInstanceDescWindow));
        EngineHost.RegisterPrefab("UIWindows/RealPvpWindow", typeof(KKRealPvpWindow));
        EngineHost.RegisterPrefab("UIWindows/QuickRecoveryWindow", typeof(KKQuickRecoveryWindow));
        EngineHost.RegisterPrefab("UIWindows/WorldMapWindow", typeof(KKWorldMapWindow));
        EngineHost.RegisterPrefab("UIWindows/ShowPlayerInfoWindow", typeof(KKShowPlayerInfoWindow));
        EngineHost.RegisterPrefab("EveryPackage/EveryPackageWindow", typeof(KKEveryPackageWindow));
        EngineHost.RegisterPrefab("PvePrepareWindow/PvePrepareWindow", typeof(KKPvePrePareWindow));
        EngineHost.RegisterPrefab("PlunderWar/PlunderWarWindow", typeof(KKPlunderWindow));
        EngineHost.RegisterPrefab("PetExchange/CharacterExchangeWindow", typeof(KKCharacterExchangeWindow));
        EngineHost.RegisterPrefab("Flicker/KKFlicker", typeof(KKFlickerWin));
        EngineHost.RegisterPrefab("KKFunCollect/KKFunCollect", typeof(KKFunCollectWin));
        EngineHost.RegisterPrefab("Windows/TaskWindow", typeof(KKTaskWindow));
        EngineHost.RegisterPrefab("Windows/BackpackWindow", typeof(KKBackpackWindow));
        EngineHost.RegisterPrefab("Windows/BugFeedBackPanel", typeof(KKBugSubmitPanel));
        EngineHost.RegisterPrefab("Windows/ChatPanel", typeof(KKChatPanel));
        EngineHost.RegisterPrefab("Windows/MapWindow", typeof(KKMapWindow));
        EngineHost.RegisterPrefab("CityPrefab/Friends/FriendPanel", typeof(KKFriendListWindow));
        EngineHost.RegisterPrefab("CityPrefab/FriendFight/FriendFightWindow", typeof(KKFriendFightWindow));

        //KKUISystem 界面 ("Windows/" + 界面名): 界面上自带的脚本
        EngineHost.RegisterPrefab("Windows/KKGuild", typeof(KKGuildRun));
        EngineHost.RegisterPrefab("Windows/KKGuildHeadPortrait", typeof(KKGuildHeadPortraitRun));
        EngineHost.RegisterPrefab("Windows/KKGuildLogs", typeof(KKGuildLogsRun));
        EngineHost.RegisterPrefab("Windows/KKFourkings", typeof(KKFourkingsRun));
        EngineHost.RegisterPrefab("Windows/KKLightTower", typeof(KKLightTowerEffect));
        EngineHost.RegisterPrefab("Windows/KKHunt", typeof(CanDetectWin));
        EngineHost.RegisterPrefab("Windows/KKBeastDetect", typeof(BeastFind));
        EngineHost.RegisterPrefab("Windows/KKBeastCompound", typeof(BeastCompound));
        EngineHost.RegisterPrefab("Windows/KKluckWheel", typeof(KKluckWheelRun));

        //主城: 建筑地图与按钮红点
        EngineHost.RegisterPrefab("CityPrefab/CityMapPanel", typeof(KKCityBuildingMgr));
        EngineHost.RegisterPrefab("CityPrefab/SocialButton", typeof(KKFriendRedPoint));
        EngineHost.RegisterPrefab("CityPrefab/SpriteButton", typeof(KKButtonRedMgr));
        SceneTable.RegisterBuildingItems((child, type) => EngineHost.RegisterPrefabObject("CityPrefab/CityMapPanel", child, type));

        //预制体里子对象上的脚本
        EngineHost.RegisterPrefabObject("RiskerShop/RiskerShopWindow", "m_riskerShopPanel", typeof(KKRiskerShopPanel));
        EngineHost.RegisterPrefabObject("Windows/ElfCenter", "Body/Home/Find", typeof(KKElfCenterHomeFindRun));
        //任务窗口各列表的格子, 主城的主线任务栏
        EngineHost.RegisterPrefabObject("Windows/TaskWindow", "m_mainTaskList/m_cellItem", typeof(KKMainTaskItem));
        EngineHost.RegisterPrefabObject("Windows/TaskWindow", "m_taskList/m_cellItem", typeof(KKDayTaskItem));
        EngineHost.RegisterPrefabObject("Windows/TaskWindow", "m_achList/m_cellItem", typeof(KKAchTaskItem));
        EngineHost.RegisterPrefabObject("Windows/TaskWindow", "m_rewardList/m_cellItem", typeof(KKRewardTaskPanelItem));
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
            string[] buttons = { "Left/OneBtn", "Left/TenBtn", "Between/OneBtn", "Between/TenBtn", "Right/OneBtn", "Right/TenBtn" };
            for (int i = 0; i < buttons.Length; i++)
            {
                go.transform.Find("Body/" + buttons[i] + "/data").GetComponent<UILabel>().text = (i + 1).ToString();
            }
        });
        //活动奖励档的领取按钮: 奖励里精灵的 id 标签默认 "0"
        EngineHost.RegisterPrefabInit("Windows/KKActivityIngGet", go =>
        {
            Transform ids = go.transform.Find("GetButton/ItemId");
            ids.GetComponent<UILabel>().text = "0";
            for (int i = 1; i <= 4; i++)
            {
                ids.Find("ItemId" + i).GetComponent<UILabel>().text = "0";
            }
        });
        //资源到账的飘字: 飘字模板 (不激活, 复制出的才激活) 与其上的道具格
        EngineHost.RegisterPrefabObject("Story/ComeUpResourceWindow_UI Root", "m_comeUpTips/m_equipmentSlot", typeof(KKStartForgingSlot));
        EngineHost.RegisterPrefabObject("Story/ComeUpResourceWindow_UI Root", "m_comeUpTips", false, typeof(KKComeReourceItem));
    }
}
