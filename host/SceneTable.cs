/*
 * Builds the scene layout through EngineHost. Each scene name gets its root component types, then
 * objects at slash-separated paths with an active flag and optional components, plus field values
 * and object references set on those components. Register lays out the first scene with the app
 * managers and the battle template, the login scene, "City" and one area scene per map file, the
 * hunt area, the champion UI root and two single-root scenes. RegisterCity is the common body for
 * every area scene, and RegisterHunt and the champion name add to it. RegisterBuildingItems lists
 * the building buttons once so they can be both created and given values.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// 场景表: 场景文件不存在, 这里记下每个场景名持有的根组件和按路径查找的对象 (代替Unity的场景)
/// </summary>
public static class SceneTable
{
    //主城与各地图区域 (场景名为区域id) 的根组件
    private static readonly Type[] m_staCityRoots = { typeof(KKSceneMgr), typeof(KKCityManager) };
    //冠军之路的区域 (KKChampionLoadMgr.EnterScene)
    private const string CST_CHAMPION = "110001098";

    /// <summary>
    /// Every scene is registered by name here, starting with the first scene, whose roots include
    /// KKBattleManager.
    /// </summary>
    public static void Register()
    {
        //第一个场景: 整个游戏app的管理类, UI窗口管理, 音效, 多语言
        EngineHost.RegisterScene(GameHost.CST_FIRST_SCENE, typeof(KKAppManager), typeof(KKSoundMgr), typeof(KKLocalization), typeof(KKUICursor), typeof(KKBattleManager));
        //窗口都挂在 UI 管理器的 Camera/ChildRoot 下
        EngineHost.RegisterSceneObject(GameHost.CST_FIRST_SCENE, "UIWindowRoot", true, typeof(KKUIWindowMgr));
        // Only the path is registered, with no component types; the window manager itself sits on
        // UIWindowRoot above it.
        EngineHost.RegisterSceneObject(GameHost.CST_FIRST_SCENE, "UIWindowRoot/Camera/ChildRoot", true);
        //SDK 回调对象 (充值下单的回包由它处理; 桌面平台不拉起支付)
        EngineHost.RegisterSceneObject(GameHost.CST_FIRST_SCENE, "KKAndroidSdkMgr", true, typeof(KKAndroidSdkMgr));
        // The battle objects go into the first scene, because their paths all start under
        // KKBattleManager, one of that scene's roots.
        RegisterBattle(GameHost.CST_FIRST_SCENE);

        EngineHost.RegisterScene("LoginWindow", typeof(KKLoginWindow));
        //点屏幕 (移动, 翻对话) 的两层: Main 常驻 (KKPlayerTouchScreen 设 DontDestroyOnLoad), 主城里也用
        EngineHost.RegisterSceneObject("LoginWindow", "Main", true, typeof(KKPlayerTouchScreen));
        EngineHost.RegisterSceneObject("LoginWindow", "Main/DilogTouchScreenUIRoot", true, typeof(KKTopDialogTouchScreen));
        EngineHost.RegisterSceneObject("LoginWindow", "Main/DilogTouchScreenUIRoot/Camera", true);
        //解压内置资源只在手机上打开
        EngineHost.RegisterSceneObject("LoginWindow", "KKLoginWindow/m_unzipInnerResCS", false);
        //选初始精灵的三个精灵球: 点击时按对象名 (Pet1..Pet3) 区分
        for (int i = 1; i <= 3; i++)
        {
            // Links field "m_MakePlayerPet" + i of KKLoginWindow to the matching ball; for i = 2
            // that is m_MakePlayerPet2 to KKLoginWindow/m_MakePlayer/SelectPet/Pet2.
            EngineHost.RegisterSceneReference("LoginWindow", "KKLoginWindow", "m_MakePlayerPet" + i, "KKLoginWindow/m_MakePlayer/SelectPet/Pet" + i);
        }

        // The main city uses the same layout as every map area.
        RegisterCity("City");
        //每个有地图数据的区域一个场景
        string mapDir = Path.Combine(EngineHost.DataPath, "Xml", "RC2", "PmMap");
        // When the folder is absent, no area scenes are registered and nothing fails; only City
        // and the fixed scenes below get the city layout.
        if (Directory.Exists(mapDir))
        {
            foreach (string file in Directory.GetFiles(mapDir, "*.pb"))
            {
                RegisterCity(Path.GetFileNameWithoutExtension(file));
            }
        }

        // The hunt area gets the full city layout plus its panel, whether or not a map file for it
        // exists.
        RegisterHunt("110001099");
        //冠军之路: 它的界面 (挑战者, 宝箱, 出战的精灵) 由场景里的管理器建出
        EngineHost.RegisterSceneObject(CST_CHAMPION, "ChampionUIRoot", true, typeof(KKChampionLoadMgr));

        // These two scenes hold a single root component and no path objects.
        EngineHost.RegisterScene("OtherCity", typeof(KKOtherPlayerCity));
        EngineHost.RegisterScene("BattleActionView", typeof(KKSkillActionReviewMgr));
    }

    //战斗: KKBattleManager 下不激活的 m_root 模板, OpenScene 实例化它: 战斗实体管理, 主相机, 战斗界面 (回合, 行动条头像, 技能栏, 背包, 对话, 血条, 结果面板)
    private static void RegisterBattle(string scene)
    {
        const string CST_ROOT = "KKBattleManager/m_root";
        // CST_PANEL ends with a slash so names append directly, e.g. CST_PANEL + "TurnPanel" gives
        // KKBattleManager/m_root/BattleUIRoot/Camera/BattlePanel/TurnPanel.
        const string CST_PANEL = CST_ROOT + "/BattleUIRoot/Camera/BattlePanel/";
        //m_entityManager 在 OpenScene 里取实例中的那个
        EngineHost.RegisterSceneObject(scene, "KKBattleManager/m_entityManager", false);
        EngineHost.RegisterSceneObject(scene, CST_ROOT, false);
        EngineHost.RegisterSceneObject(scene, CST_ROOT + "/BattleEntityManager", true, typeof(KKBattleEntityManager), typeof(KKBattleItemMgr));
        EngineHost.RegisterSceneObject(scene, CST_ROOT + "/BattleEntityManager/m_npcIlluCS", false);
        // The battle camera carries a Unity Camera component alongside its controller.
        EngineHost.RegisterSceneObject(scene, CST_ROOT + "/MainCamera", true, typeof(Camera), typeof(KKMainCameraController));
        EngineHost.RegisterSceneObject(scene, CST_ROOT + "/BattleUIRoot", true, typeof(KKBattleUICtrl));
        // Within BattleUIRoot, the result panel is the one object registered with false.
        EngineHost.RegisterSceneObject(scene, CST_ROOT + "/BattleUIRoot/m_battleResultPanel", false, typeof(KKBattleResultPanel));
        EngineHost.RegisterSceneObject(scene, CST_PANEL + "TurnPanel", true, typeof(KKBattleTurnMgr));
        EngineHost.RegisterSceneObject(scene, CST_PANEL + "AtbPortraitPanel", true, typeof(KKBattleAtbPortraitMgr));
        EngineHost.RegisterSceneObject(scene, CST_PANEL + "BottomRightBar", true, typeof(KKBattleBottomRightBarPanel));
        EngineHost.RegisterSceneObject(scene, CST_PANEL + "BottomRightBar/m_root/BackpackPanel", true, typeof(KKBattleBackpackPanel));
        EngineHost.RegisterSceneObject(scene, CST_PANEL + "DialogPanel", true, typeof(UIPanel), typeof(KKBattleDialogPanel));
        // Player and enemy bars share one routine and differ only in their path and the camp
        // written into the bar.
        RegisterHpBar(scene, CST_PANEL + "PlayerHpBar", KKCharacterEntity.CampType.E_PLAYER);
        RegisterHpBar(scene, CST_PANEL + "EnemyHpBar", KKCharacterEntity.CampType.E_ENEMY);
        EngineHost.RegisterSceneObject(scene, CST_PANEL + "CombineGroup", true, typeof(KKBattleCombineGroupMgr));
        EngineHost.RegisterSceneObject(scene, CST_PANEL + "RealPvpPanel", true, typeof(KKBattleRealPvpPanel));
    }

    //血条: 一方的角色, 两个属性各在一组 (没有第二属性时整组隐藏)
    private static void RegisterHpBar(string scene, string path, KKCharacterEntity.CampType camp)
    {
        // Both element sprites are registered before the bar itself, each as a UISprite under its
        // own ElementN group.
        EngineHost.RegisterSceneObject(scene, path + "/Element1/m_elementType1Sprite", true, typeof(UISprite));
        EngineHost.RegisterSceneObject(scene, path + "/Element2/m_elementType2Sprite", true, typeof(UISprite));
        EngineHost.RegisterSceneObject(scene, path, true, typeof(KKBattleHpBar));
        // Writes camp into m_campType of the KKBattleHpBar component at this path, so one bar type
        // serves either side.
        EngineHost.RegisterSceneValue(scene, path, typeof(KKBattleHpBar), "m_campType", camp);
    }

    //狩猎场: 像别的区域一样的主界面与地图, 加上狩猎面板 (三种探测器按钮各记着探测器道具, 精灵站在 ModelHang, 主角走到 Point 开战)
    private static void RegisterHunt(string name)
    {
        // Panel objects live under HuntUIRoot, beside the city layout that RegisterCity adds
        // first.
        const string CST_PANEL = "HuntUIRoot/HuntPanel";
        RegisterCity(name);
        string[] buttons = { "PrimaryBtn", "MiddleBtn", "AdvanceBtn" };
        for (int i = 0; i < buttons.Length; i++)
        {
            // Buttons map by index: i = 0 gives PrimaryBtn id 100900001 and DetectType 1, i = 1
            // gives MiddleBtn 100900002 and 2, and i = 2 gives AdvanceBtn 100900003 and 3.
            // Reordering the array changes both values.
            EngineHost.RegisterSceneValue(name, CST_PANEL + "/ChildRoot/" + buttons[i], typeof(DetectItem), "id", 100900001 + i);
            EngineHost.RegisterSceneValue(name, CST_PANEL + "/ChildRoot/" + buttons[i], typeof(DetectItem), "CurDetectType", (DetectType)(i + 1));
        }
        // Only the panel is registered as an object here; the buttons only get field values on
        // their DetectItem components.
        EngineHost.RegisterSceneObject(name, CST_PANEL, true, typeof(HuntPanel));
    }

    //主城建筑图上的各建筑按钮 (BuildingSet 下)
    public static void RegisterBuildingItems(Action<string, Type> register)
    {
        // Paths are relative, because CST_SET ends with a slash and each caller adds its own
        // prefix. That lets one callback create the nine entries and another give them values.
        const string CST_SET = "BuidingPanel/Scroll View(Layer1)/Root/BuildingSet/";
        register(CST_SET + "MineItem", typeof(KKBuildingMineItem));
        register(CST_SET + "BlackSmithItem", typeof(KKBuildingBlackSmithItem));
        register(CST_SET + "TrainingSchoolItem", typeof(KKBuildingTrainingSchoolItem));
        register(CST_SET + "ArenaItem", typeof(KKBuildingArenaItem));
        register(CST_SET + "BastionItem", typeof(KKBuildingBastionItem));
        register(CST_SET + "LightTowerItem", typeof(KKBuildingLightTowerItem));
        register(CST_SET + "LightTempleItem", typeof(KKBuildingLightTempleItem));
        // Path name and type differ here: RiskShopItem carries KKBuildingRiskerShopItem.
        register(CST_SET + "RiskShopItem", typeof(KKBuildingRiskerShopItem));
        register(CST_SET + "TradePostItem", typeof(KKBuildingTradePostItem));
    }

    //主城: 场景管理, 主界面 (CityUIRoot), 货币栏 (CurrencyUIRoot), 跟随相机, 地图, 精灵中心, 以及场景里常驻的界面与交互
    private static void RegisterCity(string name)
    {
        // Every area scene shares the same roots array of two manager types.
        EngineHost.RegisterScene(name, m_staCityRoots);
        EngineHost.RegisterSceneObject(name, "CityUIRoot/Camera", true);
        //冠军之路 (区域类型 5) 把小地图, 活动按钮与野外右侧按钮所在的组整组隐藏: 那个场景里它们各在自己的一组里 (先于主界面建出, 它的字段连到这里)
        bool champion = name == CST_CHAMPION;
        if (champion)
        {
            EngineHost.RegisterSceneObject(name, "CityUIRoot/ChildRoot/CityMainUIController/ActivityBtns/m_luckyBtn", true);
            EngineHost.RegisterSceneObject(name, "CityUIRoot/ChildRoot/CityMainUIController/FieldBtns/m_fieldRightBtns", true);
        }
        EngineHost.RegisterSceneObject(name, "CityUIRoot/ChildRoot/CityMainUIController", true, typeof(KKCityMainUICtrl));
        EngineHost.RegisterSceneObject(name, "CityUIRoot/ChildRoot/CityMapPanel", true, typeof(KKCityBuildingMgr));
        //矿场的"收矿"提示 (矿场 Init 里按名字找到并显示)
        EngineHost.RegisterSceneObject(name, "CityUIRoot/ChildRoot/CityMapPanel/CollectOre", true);
        // The first pass creates each building button, e.g.
        // CityUIRoot/ChildRoot/CityMapPanel/BuidingPanel/Scroll
        // View(Layer1)/Root/BuildingSet/MineItem with KKBuildingMineItem.
        RegisterBuildingItems((child, type) => EngineHost.RegisterSceneObject(name, "CityUIRoot/ChildRoot/CityMapPanel/" + child, true, type));
        //建筑头上的升级标志由代码建出 (KKBuildUpgradePrompt), 场景里空着
        RegisterBuildingItems((child, type) => EngineHost.RegisterSceneValue(name, "CityUIRoot/ChildRoot/CityMapPanel/" + child, type, "m_buildUpgradeSign", null));
        EngineHost.RegisterSceneObject(name, "CityUIRoot/ChildRoot/CityMainUIController/RewardBtn", true, typeof(KKCityRewardBtn));
        //主界面上的好友切磋提示 (m_friendFight): 收到邀请时摇动, 点它打开切磋邀请列表
        EngineHost.RegisterSceneObject(name, "CityUIRoot/ChildRoot/CityMainUIController/m_friendFight", true, typeof(KKFriendFightTips));
        EngineHost.RegisterSceneObject(name, "CityUIRoot/ChildRoot/CityMainUIController/Anchor-BottomLeft/JoystickPanel/NguiJoystick", true, typeof(Joystick));
        EngineHost.RegisterSceneObject(name, "CityUIRoot/ChildRoot/CityMainUIController/FlickerBtn", true, typeof(KKFlickerBtn));
        //疲劳条旁的 + (买疲劳)
        EngineHost.RegisterSceneObject(name, "CityUIRoot/ChildRoot/CityMainUIController/AddTiredBtn", true, typeof(KKAddTiredBtn));
        EngineHost.RegisterSceneObject(name, "CityUIRoot/ChildRoot/CityMainUIController/FoldBtn", true, typeof(KKUIButtonFold));
        //左侧折叠按钮展开的一组 (m_dynamicBtnList): 礼包按钮
        EngineHost.RegisterSceneReference(name, "CityUIRoot/ChildRoot/CityMainUIController", "m_dynamicBtnList", "CityUIRoot/ChildRoot/CityMainUIController/m_giftBagBtn");
        //主城右侧的掠夺战按钮: 预制体里把点击发给主界面的 GoPlunderWindow
        const string CST_PLUNDER_BTN = "CityUIRoot/ChildRoot/CityMainUIController/m_cityRightBtns/PlunderBtn";
        // These three registrations work together: a UIButtonMessage whose functionName is
        // GoPlunderWindow and whose target field points at the main UI controller object.
        EngineHost.RegisterSceneObject(name, CST_PLUNDER_BTN, true, typeof(UIButtonMessage));
        EngineHost.RegisterSceneValue(name, CST_PLUNDER_BTN, typeof(UIButtonMessage), "functionName", "GoPlunderWindow");
        EngineHost.RegisterSceneReference(name, CST_PLUNDER_BTN, "target", "CityUIRoot/ChildRoot/CityMainUIController");
        EngineHost.RegisterSceneObject(name, "CityUIRoot/ChildRoot/CityMapPanel/BuildRed", true, typeof(kkDetectBuildRed));
        EngineHost.RegisterSceneObject(name, "CityUIRoot/ChildRoot/CityMapPanel/BgDrag", true, typeof(KKCityBgDragController));
        EngineHost.RegisterSceneObject(name, "CityUIRoot/ChildRoot/FieldState", true, typeof(KKFieldStatePanel));
        EngineHost.RegisterSceneObject(name, "CityUIRoot/ChildRoot/TransmitTips", true, typeof(KKTransmitTips));
        EngineHost.RegisterSceneObject(name, "CityUIRoot/ChildRoot/EntranceOrExit", true, typeof(KKEntranceOrExitMgr));
        EngineHost.RegisterSceneObject(name, "CityUIRoot/ChildRoot/TopDialog", true, typeof(KKTopDialog));
        EngineHost.RegisterSceneObject(name, "CityUIRoot/ChildRoot/TopDialog/TopDialog/DialogLabel", true, typeof(TopDialogEvents));
        // The minimap path depends on the champion flag, and the scroll-view line below builds the
        // same path again, so both must change together.
        EngineHost.RegisterSceneObject(name, champion ? "CityUIRoot/ChildRoot/MiniMapAnchor/MiniMap" : "CityUIRoot/ChildRoot/MiniMap", true, typeof(KKMiniMapMgr));
        //小地图的滚动区挂着面板 (自己的图标 KKOnMapCenter 按它居中)
        EngineHost.RegisterSceneObject(name, (champion ? "CityUIRoot/ChildRoot/MiniMapAnchor/MiniMap" : "CityUIRoot/ChildRoot/MiniMap") + "/Scroll View", true, typeof(UIPanel));
        EngineHost.RegisterSceneObject(name, "CityUIRoot/ChildRoot/NavMeshTip", true, typeof(KKNavMeshTipPanel));
        //寻路提示的三个点 (依次亮起)
        for (int i = 0; i < 3; i++)
        {
            // Called once per point, Point0 then Point1 then Point2, each time into the same
            // pointList field of the NavMeshTip object.
            EngineHost.RegisterSceneReference(name, "CityUIRoot/ChildRoot/NavMeshTip", "pointList", "CityUIRoot/ChildRoot/NavMeshTip/NavPanel/Point" + i);
        }
        EngineHost.RegisterSceneObject(name, "CityUIRoot/ChildRoot/PlayerInfo", true, typeof(KKShowPlayerInfo));
        EngineHost.RegisterSceneObject(name, "CityUIRoot/ChildRoot/TitleBar", true, typeof(KKShowTitleBarController));
        EngineHost.RegisterSceneObject(name, "CityUIRoot/ChildRoot/Interaction", true, typeof(KKInteractionController));
        EngineHost.RegisterSceneObject(name, "CityUIRoot/ChildRoot/SelfInteraction", true, typeof(KKSelfInteractionContrtller));
        // The currency bar sits under its own CurrencyUIRoot rather than CityUIRoot.
        EngineHost.RegisterSceneObject(name, "CurrencyUIRoot/Camera/Anchor-Top/RichesPanel", true, typeof(KKCurrencyController));
        // The follow camera and the two PmCenter objects below are registered without components.
        EngineHost.RegisterSceneObject(name, "Camera/FollowCamera", true);
        EngineHost.RegisterSceneObject(name, "Map", true, typeof(AreaMap));
        EngineHost.RegisterSceneObject(name, "PmCenter/PokeBall", true);
        EngineHost.RegisterSceneObject(name, "PmCenter/PM_Hero_Nurse", true);
    }
}
