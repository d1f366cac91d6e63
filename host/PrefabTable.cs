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

        //主城: 建筑地图与按钮红点
        EngineHost.RegisterPrefab("CityPrefab/CityMapPanel", typeof(KKCityBuildingMgr));
        EngineHost.RegisterPrefab("CityPrefab/SocialButton", typeof(KKFriendRedPoint));
        EngineHost.RegisterPrefab("CityPrefab/SpriteButton", typeof(KKButtonRedMgr));
        SceneTable.RegisterBuildingItems((child, type) => EngineHost.RegisterPrefabObject("CityPrefab/CityMapPanel", child, type));

        //进度条 (血条, 经验条) 的前景是精灵
        EngineHost.RegisterPlaceholderType(typeof(UIWidget), typeof(UISprite));

        //战斗里的角色与双方的玩家实体在运行时建出
        EngineHost.RegisterRuntimeScript(typeof(KKCharacterEntity));
        EngineHost.RegisterRuntimeScript(typeof(KKBattlePlayerEntity));

        //预制体里子对象上的脚本
        EngineHost.RegisterPrefabObject("RiskerShop/RiskerShopWindow", "m_riskerShopPanel", typeof(KKRiskerShopPanel));
        EngineHost.RegisterPrefabObject("Windows/ElfCenter", "Body/Home/Find", typeof(KKElfCenterHomeFindRun));
    }
}
