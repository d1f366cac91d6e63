/*
 * Drives the game's field screens end to end. Each test boots a GameSession and reaches town
 * through EnterTown. It then sends UI commands such as "drag <path> x y n" or "click <path>"
 * through game.Run, and checks scenes, player state, data-manager singletons and label text.
 * ToRoute carries on from where EnterTown leaves the player, so it only works after EnterTown.
 * Anything that depends on a server reply sits behind game.WaitFor, and the using block gives
 * every test a fresh engine and server.
 */
using KKNetworkProtocol;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// 野外: 摇杆走动与小地图, 传送点与地图窗口传送 (2005 -> 区域场景), 和 NPC 对话, 草丛遇敌, 野外的精灵恢复
/// </summary>
public class FieldTests
{
    /// <summary>
    /// Every walk in these tests is a drag on this node, so renaming it breaks all movement tests
    /// at once.
    /// </summary>
    private const string CST_JOYSTICK = "CityUIRoot/ChildRoot/CityMainUIController/Anchor-BottomLeft/JoystickPanel/NguiJoystick";
    private const string CST_MAP_WINDOW = "UIWindowRoot/Camera/ChildRoot/KKUISystem/MapWindow(Clone)/";
    /// <summary>
    /// Names a world-map button under m_WorldMap; clicking it from town only brings up the
    /// cannot-transmit popup.
    /// </summary>
    private const string CST_TOWN = "110000002";
    /// <summary>
    /// Used both as a world-map button name and as the scene name compared with
    /// GetActiveScene().name, so the button and the scene must share this string.
    /// </summary>
    private const string CST_ROUTE = "110000003";

    //摇杆推向右上: 主角朝那边走, 小地图上自己的标记跟着移动
    [Fact]
    public void JoystickWalksPlayerAndMiniMapFollows()
    {
        using (GameSession game = new GameSession())
        {
            EnterTown(game);
            Vector3 start = Player().position;
            Vector3 mark = SelfMark().localPosition;

            // The x and y offsets are equal, and the check below expects world x and z each to
            // grow by more than 3 and to stay within 0.1 of each other, so the drag's y axis maps
            // to world z.
            game.Run("drag " + CST_JOYSTICK + " 60 60 1");

            Vector3 moved = Player().position - start;
            Assert.True(moved.x > 3f && moved.z > 3f && Mathf.Abs(moved.x - moved.z) < 0.1f, "moved " + moved);
            // The minimap uses local x and y, with y standing for world z, so both must grow for a
            // north-east walk.
            Assert.True(SelfMark().localPosition.x > mark.x && SelfMark().localPosition.y > mark.y);
        }
    }

    //走进镇北的传送点: 服务器记下区域, 一号道路载入, 主角站在来路传送点旁
    [Fact]
    public void WalkingIntoPortalLoadsNextArea()
    {
        using (GameSession game = new GameSession())
        {
            EnterTown(game);
            ToRoute(game);

            // The player lands on this fixed spot in the new area, not where the walk would have
            // left them.
            Assert.Equal(new Vector3(0f, 0.1f, -18f), Player().position);
            // Same id as CST_ROUTE; the scene data manager must have recorded the area just
            // entered.
            Assert.True(KKSceneDataMgr.SharedInstance().CheckRecordScene(110000003));
        }
    }

    //地图窗口: 世界地图上点去过的区域 -> 传送; 点所在的区域只提示不传送
    [Fact]
    public void MapWindowTransmitsToVisitedAreaButNotToCurrentOne()
    {
        using (GameSession game = new GameSession())
        {
            EnterTown(game);
            game.Run("click CityUIRoot/ChildRoot/CityMainUIController/m_MapBtn");
            Assert.Equal("青叶镇", GameSession.Text(CST_MAP_WINDOW + "AreaTitle/AreaNameLabel"));
            // The world-map tab must be open, because the area buttons clicked below live under
            // m_WorldMap.
            game.Run("click " + CST_MAP_WINDOW + "m_WorldMapToggle");

            game.Run("click " + CST_MAP_WINDOW + "m_WorldMap/" + CST_TOWN);
            game.Run("click CityUIRoot/ChildRoot/TransmitTips/transmitBtn");
            Assert.Equal(Localization.Get("UNABLE_TRANSMIT_TIPS"), GameSession.Text("PopupWindow_UI Root(Clone)/m_contentLabel"));

            game.Run("click " + CST_MAP_WINDOW + "m_WorldMap/" + CST_ROUTE);
            // Picking another area fills the transmit tips with its name before transmitting.
            Assert.Equal("一号道路", GameSession.Text("CityUIRoot/ChildRoot/TransmitTips/areaName"));
            game.Run("click CityUIRoot/ChildRoot/TransmitTips/transmitBtn");
            // The scene name changes before KKSceneMgr.Instance can be read, so both are awaited
            // before areaId is checked.
            game.WaitFor(() => SceneManager.GetActiveScene().name == CST_ROUTE && KKSceneMgr.Instance != null, "the route");
            Assert.Equal(110000003, KKSceneMgr.Instance.areaId);
            Assert.Null(GameObject.Find("MapWindow(Clone)"));
        }
    }

    //走到召唤师跟前 (博士是主线任务的目标): 出现对话按钮 -> 对话框逐句显示剧情对话 -> 说完回到平常状态
    [Fact]
    public void TalkingToNpcShowsStoryDialogLineByLine()
    {
        using (GameSession game = new GameSession())
        {
            EnterTown(game);
            // This drag is sized to end beside the NPC; it is checked through currentInteraction,
            // so moving the NPC means retuning these numbers.
            game.Run("drag " + CST_JOYSTICK + " -80 24 3.5");
            Assert.Equal(119900004, KKSceneDataMgr.currentInteraction.NpcId);
            // The second button's sprite shows what the target offers: dialog_bg to talk,
            // make_point at a statue, pickup_bg over an item.
            Assert.Equal("dialog_bg", GameHost.Find("CityUIRoot/ChildRoot/Interaction/IntercationBtn2").GetComponent<UISprite>().spriteName);

            //一句打完 (打字效果) 再点屏幕翻下一句
            game.Run("click CityUIRoot/ChildRoot/Interaction/IntercationBtn2");
            // Engine time is advanced directly so the typing effect finishes before the label is
            // read.
            EngineHost.Run(2f);
            Assert.Equal("集齐碎片就能在我这里召唤精灵哦。", DialogLine());
            Assert.Equal(KKSceneDataMgr.PlayerState.Dialog, KKSceneDataMgr.playerState);

            game.Run("click Main/DilogTouchScreenUIRoot/m_bgCollider");
            EngineHost.Run(3f);
            Assert.Equal("碎片在野外的战斗里就能得到。", DialogLine());
            game.Run("click Main/DilogTouchScreenUIRoot/m_bgCollider");
            EngineHost.Run(1f);
            // A click after the last line ends the dialog and returns the state to Normal.
            Assert.Equal(KKSceneDataMgr.PlayerState.Normal, KKSceneDataMgr.playerState);
        }
    }

    //一号道路的草丛: 来回走, 遇到野生精灵 (2007) 就进入战斗
    [Fact]
    public void WalkingInGrassMeetsWildPet()
    {
        using (GameSession game = new GameSession())
        {
            EnterTown(game);
            ToRoute(game);
            game.Run("drag " + CST_JOYSTICK + " 0 80 2");

            // Each poll walks north and then south by the same amount, which keeps the player in
            // the grass. The loop stops at EnterBattle, or fails after CST_WAIT seconds.
            game.WaitFor(() =>
            {
                game.Run("drag " + CST_JOYSTICK + " 0 80 0.5");
                game.Run("drag " + CST_JOYSTICK + " 0 -80 0.5");
                return KKSceneDataMgr.playerState == KKSceneDataMgr.PlayerState.EnterBattle;
            }, "an encounter");
            // Battle data is filled in after the state changes, so it needs its own wait.
            game.WaitFor(() => KKBattleDataMgr.SharedInstance().m_currInstanceInfo != null, "the battle");
            Assert.Equal(180100001, KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_localLevelInfo.m_waveList[0].m_enemyList[0].m_id);
        }
    }

    //雕像广场: 从世界地图传送过去, 广场上立起排行榜第一的训练家的雕像 (2014); 走到小霞的雕像跟前: 出现点赞与查看按钮; 点赞 (1626) 送出鲜花, 走开再回来点查看, 信息窗口显示她的状态 (2014 的 target)
    [Fact]
    public void StatueIsLikedAndShowsItsPlayersInfo()
    {
        using (GameSession game = new GameSession())
        {
            EnterTown(game);
            game.Run("click CityUIRoot/ChildRoot/CityMainUIController/m_MapBtn");
            game.Run("click " + CST_MAP_WINDOW + "m_WorldMapToggle");
            game.Run("click " + CST_MAP_WINDOW + "m_WorldMap/110000005");
            Assert.Equal("雕像广场", GameSession.Text("CityUIRoot/ChildRoot/TransmitTips/areaName"));
            game.Run("click CityUIRoot/ChildRoot/TransmitTips/transmitBtn");
            // The statues are awaited along with the scene, because they appear after it loads.
            game.WaitFor(() => SceneManager.GetActiveScene().name == "110000005" && KKSceneDataMgr.SharedInstance().Temps.Count == 2, "the statues");
            Assert.Equal("小霞", KKSceneDataMgr.SharedInstance().Temps[0].playerInfo.name);
            Assert.Equal("阿桔", KKSceneDataMgr.SharedInstance().Temps[1].playerInfo.name);
            Assert.Equal(new Vector3(-4f, 0f, 10f), KKSceneDataMgr.SharedInstance().Temps[0].transform.parent.parent.position);

            game.Run("drag " + CST_JOYSTICK + " -11 80 4.6");
            Assert.Equal("make_point", GameHost.Find("CityUIRoot/ChildRoot/Interaction/IntercationBtn2").GetComponent<UISprite>().spriteName);
            game.Run("click CityUIRoot/ChildRoot/Interaction/IntercationBtn2");
            // The like goes through the server, so the popup is awaited.
            game.WaitFor(() => GameSession.Existing("PopupWindow_UI Root(Clone)/m_contentLabel") != null, "the flower");
            Assert.Equal(Localization.Get("ACTIVITY_TITLE_170"), GameSession.Text("PopupWindow_UI Root(Clone)/m_contentLabel"));

            // Stepping out and back re-enters the statue's range, so the buttons are offered again
            // before the view button is clicked.
            game.Run("drag " + CST_JOYSTICK + " 0 -80 0.5");
            game.Run("drag " + CST_JOYSTICK + " 0 80 0.5");
            game.Run("click CityUIRoot/ChildRoot/Interaction/IntercationBtn1");
            string info = "UIWindowRoot/Camera/ChildRoot/KKUISystem/ShowPlayerInfoWindow(Clone)/";
            Assert.Equal("小霞", GameSession.Text(info + "nameLabel"));
            Assert.Equal("820", GameSession.Text(info + "fightingLabel"));
            Assert.Equal("PM_007", GameHost.Find(info + "petIcon/Pos1/UICharacterReviewSlot(Clone)/UICharacterIconSet(Clone)/m_iconSprite").GetComponent<UISprite>().spriteName);
        }
    }

    //地图窗口的 NPC 导航列出雕像广场的功能 NPC; 点 "前往" 走出镇南的传送点, 到广场上的孵蛋屋奶奶跟前
    [Fact]
    public void NpcNavigationLeadsToThePlazaNpc()
    {
        using (GameSession game = new GameSession())
        {
            EnterTown(game);
            game.Run("click CityUIRoot/ChildRoot/CityMainUIController/m_MapBtn");
            game.Run("click " + CST_MAP_WINDOW + "m_NpcNavigationToggle");
            Assert.Equal("孵蛋屋奶奶", GameSession.Text(CST_MAP_WINDOW + "m_NpcGrid/NpcNavigationItem(Clone)/npcName"));
            Assert.Equal("800300013_icon", GameHost.Find(CST_MAP_WINDOW + "m_NpcGrid/NpcNavigationItem(Clone)/funcIcon").GetComponent<UISprite>().spriteName);

            // No joystick input follows, so the go button alone must take the player through the
            // portal to the NPC.
            game.Run("click " + CST_MAP_WINDOW + "m_NpcGrid/NpcNavigationItem(Clone)/m_GoBtn");
            game.WaitFor(() => SceneManager.GetActiveScene().name == "110000005" && KKSceneDataMgr.currentInteraction != null && KKSceneDataMgr.currentInteraction.NpcId == 119900011, "the egg-house granny");
        }
    }

    //一号道路的区域图鉴: 五种精灵里有的三种亮着 (1660); 没集齐时奖励面板列出奖励, 领取按钮按不了
    [Fact]
    public void AreaHandbookShowsOwnedPetsAndHoldsTheRewardUntilComplete()
    {
        using (GameSession game = new GameSession())
        {
            EnterTown(game);
            ToRoute(game);
            game.Run("click CityUIRoot/ChildRoot/CityMainUIController/m_MapBtn");
            // The owned-pet list fills in after the window opens, so its count is awaited before
            // the handbook is opened.
            game.WaitFor(() => KKMapWindow.Instance.AreaPetIdList.Count == 3, "the handbook's pets");
            game.Run("click " + CST_MAP_WINDOW + "m_AreaHandbookBtn");
            Assert.Equal("3/5", GameSession.Text(CST_MAP_WINDOW + "m_HandBookPanel/m_CollectionNum"));

            game.Run("click " + CST_MAP_WINDOW + "m_HandBookPanel/m_RewardBtn");
            string reward = CST_MAP_WINDOW + "m_HandBookPanel/m_RewardPanel/";
            Assert.Equal("100000001", GameHost.Find(reward + "itemGrid/slot000/UIItemIconSet(Clone)/m_iconSprite").GetComponent<UISprite>().spriteName);
            // A disabled collider means the claim button ignores clicks until the collection is
            // complete.
            Assert.False(GameHost.Find(reward + "m_ReceiveRewardBtn").GetComponent<Collider>().enabled);
        }
    }

    //一号道路地上的拾取物 (进区域时 2001 带来): 走上去点拾取 (2009), 伤药进背包, 拾取物不见了
    [Fact]
    public void PickUpOnTheRouteGoesToTheBag()
    {
        using (GameSession game = new GameSession())
        {
            EnterTown(game);
            ToRoute(game);
            Assert.Equal(1, GameHost.Find("PickUpItem").transform.childCount);
            // The count is kept so the check below is relative to whatever the bag already holds.
            int potions = KKItemDataMgr.SharedInstance().GetBackpackItemAmount(100300001);

            // Walking east onto the item switches the interaction button to pickup_bg.
            game.Run("drag " + CST_JOYSTICK + " 80 0 1");
            Assert.Equal("pickup_bg", GameHost.Find("CityUIRoot/ChildRoot/Interaction/IntercationBtn2").GetComponent<UISprite>().spriteName);
            game.Run("click CityUIRoot/ChildRoot/Interaction/IntercationBtn2");
            game.WaitFor(() => KKItemDataMgr.SharedInstance().GetBackpackItemAmount(100300001) == potions + 1, "the potion");
            Assert.Equal(0, GameHost.Find("PickUpItem").transform.childCount);
        }
    }

    //一号道路上点恢复按钮: 出战的火尾蜥回满血 (1422), 用掉一次免费恢复; 回到登录窗口再进游戏, 满血与次数都是服务器记下的
    [Fact]
    public void HealOnTheRouteIsKeptByTheServer()
    {
        using (GameSession game = new GameSession())
        {
            EnterTown(game);
            ToRoute(game);
            Assert.Equal(127, KKCharacterDataMgr.SharedInstance().GetPbCard(20001).hp);
            game.Run("click \"CityUIRoot/ChildRoot/CityMainUIController/m_fieldRightBtns/m_undragableItemsRoot/RecoverButton(Clone)\"");
            // The heal is confirmed by the server, so the counter is awaited before HP is checked.
            game.WaitFor(() => KKCharacterRecoverData.GetInstance().m_useRecoverTimes == 1, "the heal");
            Assert.Equal(225, KKCharacterDataMgr.SharedInstance().GetPbCard(20001).hp);

            // A second login in the same process; the HP and counter read after it must come back
            // from the server.
            game.BackToLogin();
            game.EnterCity();
            game.WaitFor(() => KKCharacterDataMgr.SharedInstance().GetPbCard(20001) != null, "the pets");
            Assert.Equal(225, KKCharacterDataMgr.SharedInstance().GetPbCard(20001).hp);
            Assert.Equal(1, KKCharacterRecoverData.GetInstance().m_useRecoverTimes);
        }
    }

    //进主城, 等主角与 NPC 进场 (KKSceneMgr 开场后稍晚建出)
    private static void EnterTown(GameSession game)
    {
        game.EnterCity();
        // The player controller and the NPCs appear after the city label that EnterCity waits on.
        game.WaitFor(() => KKPlayerControllerEntity.SharedInstance() != null && KKSceneMgr.Instance.NpcDict.Count > 0, "the player in town");
        game.Step(0.5f);
    }

    //从镇上 (12, 0, 4) 往西再往北, 走进传送点 Portal_Route01
    private static void ToRoute(GameSession game)
    {
        // West and then north into Portal_Route01; both drags are sized from the town spawn point.
        game.Run("drag " + CST_JOYSTICK + " -80 0 2");
        game.Run("drag " + CST_JOYSTICK + " 0 80 4");
        game.WaitFor(() => SceneManager.GetActiveScene().name == CST_ROUTE && KKSceneMgr.Instance != null && KKSceneMgr.Instance.NpcDict.Count > 0, "the route");
        game.Step(0.5f);
    }

    private static Transform Player()
    {
        return KKPlayerControllerEntity.SharedInstance().transform;
    }

    private static Transform SelfMark()
    {
        return GameHost.Find("CityUIRoot/ChildRoot/MiniMap/Scroll View/AreaMapOverallView/SelfPlayer(Clone)").transform;
    }

    private static string DialogLine()
    {
        return GameSession.Text("CityUIRoot/ChildRoot/TopDialog/TopDialog/DialogLabel");
    }
}
