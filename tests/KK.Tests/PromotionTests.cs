using KKNetworkProtocol;
using protocol;
using UnityEngine;
using Xunit;

/// <summary>
/// 主城的推广与收集窗口: 累计充值, 每日充值礼包, 限时领精灵, 收集窗口 (角色形象, 坐骑), 精灵交换 (交换, 培育, 重置), 设置里的兑换码, 得到徽章的弹窗; 付款从不确认, 只能领状态里已达到的档
/// </summary>
public class PromotionTests
{
    private const string CST_HUD = "CityUIRoot/ChildRoot/CityMainUIController/";
    private const string CST_UI = "UIWindowRoot/Camera/ChildRoot/KKUISystem/";
    private const string CST_FLICKER = CST_UI + "KKFlicker(Clone)/";
    private const string CST_EVERY = CST_UI + "EveryPackageWindow(Clone)/";
    private const string CST_COLLECT = CST_UI + "KKFunCollect(Clone)/";
    private const string CST_SKINS = CST_COLLECT + "FuntionRoot/KKPlayerSelect(Clone)/Body/";
    private const string CST_MOUNTS = CST_COLLECT + "m_mountPanel/";
    private const string CST_QUERY = "QueryWindow_UI Root(Clone)/";
    private const string CST_EXCHANGE = CST_UI + "CharacterExchangeWindow(Clone)/";
    private const string CST_RESET = CST_EXCHANGE + "m_resetCheckState/m_resetPanel/";
    private const string CST_RESET_EXCHANGE = CST_EXCHANGE + "m_resetCheckState/m_resetExchangePanel/";
    private const string CST_SETTING = "SystemSetting_Root(Clone)/";
    private const string CST_BADGE = "BadgeRewardWindow_UI Root(Clone)/";
    private const string CST_POPUP = "PopupWindow_UI Root(Clone)/m_contentLabel";

    private const int CST_POTION = 100300001;
    /// <summary>
    /// Id of the default test account whose stored payment state SetPaid edits.
    /// </summary>
    private const int CST_TESTER = 10001;

    // 累计 30 元 (测试自己设的付费状态, 替身从不确认付款): 10 元档领一次, 领过的按钮不再发请求; 50 元档还差 20 元, 点了去商城
    [Fact]
    public void AccumulatedPayTierIsClaimedOnceAndAnUnreachedTierLeadsToTheMall()
    {
        using (GameSession game = new GameSession())
        {
            // The state is set before the city is entered, so the window is built from it. Payment
            // never confirms, so this is the only way to reach a tier.
            game.SetPaid<AccPaGetEventSC>(CST_TESTER, acc =>
            {
                acc.accpayMoney = 30;
                // Resets tier 0's entry so the claim below starts from the same state on every
                // run.
                acc.accpay[0] = 0;
            });
            OpenFlicker(game);
            // The tier shown on opening is the 100 one: 100 − 30 = 70 still to pay.
            Assert.Equal("再充值70元即可领取", GameSession.Text(CST_FLICKER + "LbBtn"));
            Assert.StartsWith("1天23:59:", GameSession.Text(CST_FLICKER + "LbTimeOver"));

            game.Run("click " + CST_FLICKER + "TypeBtnGrid/typeBtn0");
            Assert.Equal("5000", GameSession.Text(CST_FLICKER + "RewardGrid/item0/LbNum"));
            game.Run("click " + CST_FLICKER + "OptionBtn");
            // Starting gold is 12000: 12000 + 5000 from the tier = 17000.
            game.WaitFor(() => KKPlayer.sharedInstance().GetGold() == 17000, "the tier's gold");
            Assert.Equal("已领取", GameSession.Text(CST_FLICKER + "LbBtn"));
            Assert.Equal(10, KKItemDataMgr.SharedInstance().GetBackpackItemAmount(CST_POTION));
            // A claimed tier's button must send nothing. After a one-second step the gold is still
            // 17000, not 22000.
            game.Run("click " + CST_FLICKER + "OptionBtn");
            game.Step(1.0f);
            Assert.Equal(17000, KKPlayer.sharedInstance().GetGold());

            game.Run("click " + CST_FLICKER + "TypeBtnGrid/typeBtn1");
            // The 50 tier: 50 − 30 = 20 still to pay.
            Assert.Equal("再充值20元即可领取", GameSession.Text(CST_FLICKER + "LbBtn"));
            game.Run("click " + CST_FLICKER + "OptionBtn");
            game.Step(0.2f);
            // Find takes the path without the trailing slash. Going to the mall destroys this
            // window.
            Assert.Null(GameHost.Find(CST_FLICKER.TrimEnd('/')));
            Assert.True(GameHost.Find(CST_UI + "KKShop").activeInHierarchy);
            // Opening the mall spends nothing: crystals stay at the starting 300.
            Assert.Equal(300, KKPlayer.sharedInstance().GetCrystal());
        }
    }

    // 服务器只认状态里的累计金额: 没有充值过, 直接要 10 元档被拒, 窗口弹出错误, 按钮不变
    [Fact]
    public void ServerRefusesAnAccumulatedPayTierNotReached()
    {
        using (GameSession game = new GameSession())
        {
            OpenFlicker(game);
            game.Run("click " + CST_FLICKER + "TypeBtnGrid/typeBtn0");
            // The request is sent directly, bypassing the button, so the server's own check on the
            // accumulated amount is what refuses it.
            AccPayGetAwardCS cs = new AccPayGetAwardCS();
            cs.index = 0;
            HttpMgr.HttpCmdRequest<AccPayGetAwardCS>(ProtocolId.E_FLICKER_ACTIVITY_CHOOSE_7111, cs, true);
            game.WaitFor(() => GameSession.Text(CST_POPUP) == "累计充值还没有达到", "the refusal");
            // With nothing paid, the 10 tier still needs the full 10, and gold stays at 12000.
            Assert.Equal("再充值10元即可领取", GameSession.Text(CST_FLICKER + "LbBtn"));
            Assert.Equal(12000, KKPlayer.sharedInstance().GetGold());
        }
    }

    // 每日充值礼包: 充值 1 天 (测试自己设的付费状态, 替身从不确认付款), 第一档领一次后按钮变灰; 3 天档未达到, 按钮不可点
    [Fact]
    public void DailyPackOfTheReachedDayIsCollectedOnce()
    {
        using (GameSession game = new GameSession())
        {
            game.SetPaid<DdGiftPackSC>(CST_TESTER, packs =>
            {
                // Day 1 is marked as paid; the state set here reaches only that day.
                packs.rechargeCount = 1;
                packs.rechargeDays.Add(1);
                packs.packInfo[0].collectState = 1;
            });
            game.EnterCity();
            game.Run("click " + CST_HUD + "m_everyGiftBtn");
            game.WaitFor(() => GameSession.Existing(CST_EVERY + "OneDay/Pos4/UIReviewSlot(Clone)") != null, "the packs");
            Assert.Equal("已累计充值1天", GameSession.Text(CST_EVERY + "m_daysDes"));
            // Only day 1 is in the paid days, and its ball sprite differs from day 5's. Day 6 is
            // hidden.
            Assert.Equal("pm_ball_01", Sprite(CST_EVERY + "Days/1"));
            Assert.Equal("pm_ball_02", Sprite(CST_EVERY + "Days/5"));
            Assert.False(GameHost.Find(CST_EVERY + "Days/6").activeSelf);
            Assert.Equal("3000", GameSession.Text(CST_EVERY + "OneDay/Pos1/UIReviewSlot(Clone)/UIItemIconSet(Clone)/m_amountLabel"));

            game.Run("click " + CST_EVERY + "m_oneDayGetGiftBtn");
            // 12000 + 3000 from the one-day pack = 15000.
            game.WaitFor(() => KKPlayer.sharedInstance().GetGold() == 15000, "the pack's gold");
            Assert.Equal("EveryPk_HadGetGray", Sprite(CST_EVERY + "m_oneDayGetGiftBtn"));
            Assert.False(GameHost.Find(CST_EVERY + "m_oneDayGetGiftBtn").GetComponent<UIButton>().isEnabled);
            // The three-day button stays disabled because only one day is paid.
            Assert.False(GameHost.Find(CST_EVERY + "m_threeDayGetGiftBtn").GetComponent<UIButton>().isEnabled);
            Assert.Equal(7, KKItemDataMgr.SharedInstance().GetBackpackItemAmount(CST_POTION));
        }
    }

    // 主城的领奖按钮: 计时已结束 (登录推送 6508), 点开活动窗口领电光鼠; 领过后按钮藏起, 这一档不能再领
    [Fact]
    public void TimedFreePetIsClaimedFromTheRewardButtonOnce()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            Assert.Equal("可领取", GameSession.Text(CST_HUD + "RewardBtn/m_tips"));
            Assert.Equal("reward_getPk", Sprite(CST_HUD + "RewardBtn/m_backgound"));
            string tier = OpenFreePet(game);
            Assert.Equal("170100002", GameSession.Text(tier + "/ItemId"));

            game.Run("click " + tier);
            game.WaitFor(() => GameSession.Text("GetPetWindow_UI Root(Clone)/m_nameLabel") == "电光鼠", "the pet");
            // The account already owns one of these pets, so the claim makes the count 2.
            Assert.Equal(2, KKCharacterDataMgr.SharedInstance().GetPbCardList(170100002).Count);
            Assert.False(GameHost.Find(CST_HUD + "RewardBtn").activeSelf);
            // The tier's state label reads "2" once claimed and "0" while still timing (see the
            // next test).
            Assert.Equal("2", GameSession.Text(tier + "/Stare"));
            game.Run("click " + tier);
            Assert.Equal("奖励已领取", GameSession.Text(CST_POPUP));
        }
    }

    // 还在计时 (一个半小时): 领奖按钮倒数, 活动里这一档未达成, 点了只提示
    [Fact]
    public void TimedFreePetWaitsForItsTimer()
    {
        using (GameSession game = new GameSession())
        {
            EnterCityAsXiaogang(game);
            string start = GameSession.Text(CST_HUD + "RewardBtn/m_time");
            // The timer starts near an hour and a half. After a 2-second step it must read 01:29
            // and have gone down.
            Assert.StartsWith("01:", start);
            game.Step(2.0f);
            Assert.StartsWith("01:29:", GameSession.Text(CST_HUD + "RewardBtn/m_time"));
            // An ordinal string comparison orders the times correctly only because HH:MM:SS is
            // fixed-width and zero-padded.
            Assert.True(string.CompareOrdinal(GameSession.Text(CST_HUD + "RewardBtn/m_time"), start) < 0);
            Assert.Equal("reward_getKb", Sprite(CST_HUD + "RewardBtn/m_backgound"));

            string tier = OpenFreePet(game);
            Assert.Equal("0", GameSession.Text(tier + "/Stare"));
            game.Run("click " + tier);
            Assert.Equal("还没有达成领取条件", GameSession.Text(CST_POPUP));
            game.Step(1.0f);
            // The refused click must not add a pet: still exactly one card of this id.
            Assert.Single(KKCharacterDataMgr.SharedInstance().GetPbCardList(170100002));
        }
    }

    // 收集窗口的角色页: 樱花形象 (要 VIP 1: 测试自己设的付费状态, 替身从不确认付款) 花 100 钻石买下 (不换上), 再点换上, 场景里的角色也换形象
    [Fact]
    public void SkinIsBoughtForDiamondsThenWorn()
    {
        using (GameSession game = new GameSession())
        {
            // VIP 1 is set through the payment state, since the skin needs it and no real payment
            // can raise it.
            game.SetPaid<GetVipInfoSC>(CST_TESTER, vip => vip.vipLv = 1);
            game.EnterCity();
            OpenCollection(game);
            Assert.Equal("使用中", GameSession.Text(CST_SKINS + "Player/Players/Players/1/Tip1/Label"));
            Assert.Equal("100", GameSession.Text(CST_SKINS + "Player/Players/Players/2/Tip2/Label"));

            game.Run("click " + CST_SKINS + "KKScrollViewX/Grid/2");
            Assert.Equal("是否花费100钻石购买这个形象？", GameSession.Text(CST_QUERY + "m_content"));
            // Lets the query window finish opening before its confirm button is clicked.
            game.Step(0.5f);
            game.Run("click \"" + CST_QUERY + "m_twoBtnRightGo\"");
            // Crystals go from 300 to 200 for the 100-diamond skin. Buying does not wear it.
            game.WaitFor(() => KKPlayer.sharedInstance().GetCrystal() == 200, "the skin bought");
            Assert.Equal("未使用", GameSession.Text(CST_SKINS + "Player/Players/Players/2/Tip1/Label"));
            Assert.False(GameHost.Find(CST_SKINS + "Player/Players/Players/2/Tip2").activeSelf);

            // A second click on an owned skin wears it without charging again, so crystals stay at
            // 200.
            game.Run("click " + CST_SKINS + "KKScrollViewX/Grid/2");
            game.WaitFor(() => GameSession.Text(CST_SKINS + "Player/Players/Players/2/Tip1/Label") == "使用中", "the skin worn");
            Assert.Equal("未使用", GameSession.Text(CST_SKINS + "Player/Players/Players/1/Tip1/Label"));
            Assert.Equal("skin_center_02", KKPlayer.sharedInstance().m_avatarName);
            Assert.Equal(200, KKPlayer.sharedInstance().GetCrystal());
        }
    }

    // VIP 0 的玩家点要 VIP1 的形象: 询问去充值, 不买
    [Fact]
    public void SkinAboveThePlayersVipLevelOffersRechargeInstead()
    {
        using (GameSession game = new GameSession())
        {
            EnterCityAsXiaogang(game);
            OpenCollection(game);
            game.Run("click " + CST_SKINS + "KKScrollViewX/Grid/2");
            Assert.Equal("VIP等级不足，是否前往充值？", GameSession.Text(CST_QUERY + "m_content"));
            game.Step(1.0f);
            Assert.Equal("0", GameSession.Text(CST_SKINS + "KKScrollViewX/Grid/2/GetBtn/open"));
            // This account has 600 crystals, and nothing is spent when the VIP level is too low.
            Assert.Equal(600, KKPlayer.sharedInstance().GetCrystal());
        }
    }

    // 坐骑页: 有缰绳的电光鼠坐骑排在前面并选中, 骑上再下来; 火尾蜥坐骑缺碎片, 合成被拒
    [Fact]
    public void MountWithItsBridleIsRiddenAndOneWithoutPiecesCannotBeCombined()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            OpenCollection(game);
            game.Run("click " + CST_COLLECT + "FunTypeBtnGrid/FUNCOLLECT_TYPE_MOUNT");
            // Speed 130% belongs to the mount with its bridle, selected on opening and sorted
            // first.
            game.WaitFor(() => GameSession.Text(CST_MOUNTS + "LbSpeed") == "130%", "the chosen mount");
            Assert.Equal("电光鼠坐骑", GameSession.Text(CST_MOUNTS + "MountGrid/0/LbName"));
            Assert.Equal("(1/4)", GameSession.Text(CST_MOUNTS + "MountGrid/1/LbCurNum"));

            game.Run("click " + CST_MOUNTS + "RideBtn");
            game.WaitFor(() => GameSession.Text(CST_POPUP) == "骑上了电光鼠坐骑！", "the ride");
            Assert.Equal(170100002, KKPlayer.sharedInstance().GetMountPetId());
            game.Step(0.2f);
            game.Run("click " + CST_MOUNTS + "CancelRideBtn");
            game.WaitFor(() => KKPlayer.sharedInstance().GetMountPetId() == 0, "getting off");

            game.Run("click " + CST_MOUNTS + "MountGrid/1");
            // Combining needs 10 pieces and none are held, so the server refuses and no mount item
            // appears.
            Assert.Equal("0/10", GameSession.Text(CST_MOUNTS + "CombinePanel/Chip1/LbNum"));
            game.Run("click " + CST_MOUNTS + "CombineBtn");
            game.WaitFor(() => GameSession.Text(CST_POPUP) == "材料不足", "the refusal");
            Assert.Equal(0, KKItemDataMgr.SharedInstance().GetBackpackItemAmount(160100004));
        }
    }

    // 精灵交换: 不够 4 只不发; 自选 4 只不在队伍里的精灵换得一只火尾蜥, 交出的精灵没有了
    [Fact]
    public void FourSparePetsAreExchangedForANewOne()
    {
        using (GameSession game = new GameSession())
        {
            OpenPetExchange(game);
            game.Run("click " + CST_EXCHANGE + "m_exchangePanel/m_confirmExchangeBtn");
            Assert.Equal("请放入4只精灵", GameSession.Text(CST_POPUP));

            game.Run("click " + CST_EXCHANGE + "m_exchangePanel/m_selfChooseBtn");
            // Self-choose fills all four slots. The fourth slot being filled proves the count
            // reached 4.
            Assert.NotNull(GameSession.Existing(CST_EXCHANGE + "m_exchangePanel/m_exchangeNode04/m_leftExchangedSlot(Clone)"));
            game.Run("click " + CST_EXCHANGE + "m_exchangePanel/m_confirmExchangeBtn");
            game.WaitFor(() => GameSession.Text("GetPetWindow_UI Root(Clone)/m_nameLabel") == "火尾蜥", "the new pet");
            // Four pets out and one in leaves 3. Card 20101 stays because only pets outside the
            // team are chosen.
            Assert.Equal(3, KKCharacterDataMgr.SharedInstance().GetPbCharacterList().Count);
            Assert.Null(KKCharacterDataMgr.SharedInstance().GetPbCard(20103));
            Assert.NotNull(KKCharacterDataMgr.SharedInstance().GetPbCard(20101));
        }
    }

    // 闪光培育: 自选一对异性的叶芽兽, 培育出一只叶芽兽, 用掉一次培育
    [Fact]
    public void APairOfOppositeGendersBreedsOneOfTheirKind()
    {
        using (GameSession game = new GameSession())
        {
            OpenPetExchange(game);
            game.Run("click " + CST_EXCHANGE + "m_cultivateBtn");
            game.Run("click " + CST_EXCHANGE + "m_cultivatePanel/m_selfChooseBtn");
            Assert.Equal("叶芽兽", GameSession.Text(CST_EXCHANGE + "m_cultivatePanel/m_womanAvatarRoot/m_leftExchangeSlot(Clone)/m_nameLabel"));
            game.Run("click " + CST_EXCHANGE + "m_cultivatePanel/m_confirmExchangeBtn");
            // Remaining breeds dropping to 2 marks the reply. Both parents, 20103 and 20104, are
            // consumed.
            game.WaitFor(() => GameSession.Text(CST_EXCHANGE + "m_cultivatePanel/m_remainCultivateTimesLabel") == "剩余培育次数：2", "the bred pet");
            Assert.Equal("叶芽兽", GameSession.Text("GetPetWindow_UI Root(Clone)/m_nameLabel"));
            Assert.Null(KKCharacterDataMgr.SharedInstance().GetPbCard(20103));
            Assert.Null(KKCharacterDataMgr.SharedInstance().GetPbCard(20104));
            Assert.Equal(2, KKCharacterDataMgr.SharedInstance().GetPbCardList(170100001).Count);
        }
    }

    // 精灵重置: 依次放入两只叶芽兽与一只水泡龟, 第一只变成火尾蜥, 另两只交出
    [Fact]
    public void ResetTurnsTheFirstPetIntoTheTargetAndTakesTheOtherTwo()
    {
        using (GameSession game = new GameSession())
        {
            OpenReset(game);
            game.Run("click " + CST_RESET + "m_enterFlickerBtn");
            // The target shown before choosing is the one the first slot's pet turns into.
            Assert.Equal("火尾蜥", GameSession.Text(CST_RESET_EXCHANGE + "m_nameLabel"));
            for (int i = 1; i <= 3; i++)
            {
                game.Run("click " + CST_RESET_EXCHANGE + "m_addShowBtn0" + i);
                Transform cards = GameHost.Find(CST_RESET_EXCHANGE + "m_cardNode").transform;
                // Slots 1 and 3 take the first card in the list and slot 2 takes the second. The
                // list is looked up again on each pass.
                NGUIHost.Click(cards.GetChild(i == 2 ? 1 : 0).gameObject);
            }
            game.Run("click " + CST_RESET_EXCHANGE + "m_exchangeBtn");
            game.WaitFor(() => GameSession.Text(CST_POPUP) == "交换成功", "the reset");
            // Order matters: the pet in slot 1 (20103) is kept and becomes 170100004, while the
            // other two are taken.
            Assert.Equal(170100004, KKCharacterDataMgr.SharedInstance().GetPbCard(20103).cardId);
            Assert.Null(KKCharacterDataMgr.SharedInstance().GetPbCard(20104));
            Assert.Null(KKCharacterDataMgr.SharedInstance().GetPbCard(20105));
        }
    }

    // 重置的刷新: 中级花 20 钻石换目标并攒能量; 高级能量已满, 祈愿指定的电光鼠变成火尾蜥, 能量清零, 不花钻石
    [Fact]
    public void RefreshSpendsDiamondsForEnergyAndAFullBarGrantsAWish()
    {
        using (GameSession game = new GameSession())
        {
            OpenReset(game);
            Assert.Equal("40/200", GameSession.Text(CST_RESET + "m_middleEnergyLabel"));
            game.Run("click " + CST_RESET + "m_middleRefreshBtn");
            // A middle refresh adds 40 energy (40 → 80 of 200) and costs 20 crystals: 600 − 20 =
            // 580.
            game.WaitFor(() => GameSession.Text(CST_RESET + "m_middleEnergyLabel") == "80/200", "the refresh");
            Assert.Equal(580, KKPlayer.sharedInstance().GetCrystal());
            Assert.Equal("电光鼠", GameSession.Text(CST_RESET + "m_middleResetLabel"));

            // With high energy already full, the high button is a wish instead of a paid refresh.
            Assert.Equal("祈愿", GameSession.Text(CST_RESET + "m_highRefreshLabel"));
            game.Run("click " + CST_RESET + "m_highRefreshBtn");
            Transform wishes = GameHost.Find(CST_RESET + "m_suppCardNode").transform;
            Assert.Equal(2, wishes.childCount);
            NGUIHost.Click(wishes.GetChild(1).gameObject);
            game.Run("click " + CST_RESET + "m_confirmSuppBtn");
            // The wish resets high energy to 0/300 and costs nothing: crystals stay at 580.
            game.WaitFor(() => GameSession.Text(CST_RESET + "m_highEnergyLabel") == "0/300", "the wish");
            Assert.Equal("火尾蜥", GameSession.Text(CST_RESET + "m_highResetLabel"));
            Assert.Equal(580, KKPlayer.sharedInstance().GetCrystal());
        }
    }

    // 设置里的兑换码: 空的不发; 道具码用一次 (不分大小写), 再用被拒
    [Fact]
    public void CdKeyGivesItsGiftOnce()
    {
        using (GameSession game = new GameSession())
        {
            OpenCdKey(game);
            game.Run("click \"" + CST_SETTING + "m_confirmExchangeBtn\"");
            Assert.Equal("请输入兑换码", GameSession.Text(CST_POPUP));

            ExchangeCdKey(game, "qingye2025");
            // 12000 + 2000 from the key = 14000. The input is cleared on success.
            game.WaitFor(() => KKPlayer.sharedInstance().GetGold() == 14000, "the key's gold");
            Assert.Equal(string.Empty, GameHost.Find(CST_SETTING + "m_CDkeyInput").GetComponent<UIInput>().value);
            // The same key in upper case counts as already used, so keys match regardless of case.
            ExchangeCdKey(game, "QINGYE2025");
            game.WaitFor(() => GameSession.Text(CST_POPUP) == "兑换码已使用", "the refusal");
            Assert.Equal(14000, KKPlayer.sharedInstance().GetGold());
        }
    }

    // 兑换码得到第 4 种精灵: 收集者徽章 (收集 4 种) 的进度推送过来, 弹出得到徽章的窗口; 查看进收集窗口的徽章页
    [Fact]
    public void NewKindOfPetEarnsTheCollectorBadgeAndItsPopupLeadsToTheBadgePage()
    {
        using (GameSession game = new GameSession())
        {
            OpenCdKey(game);
            ExchangeCdKey(game, "PIKAPIKA");
            game.WaitFor(() => GameSession.Text("GetPetWindow_UI Root(Clone)/m_nameLabel") == "叶芽兽", "the pet");
            Assert.Equal("收集者徽章", GameSession.Text(CST_BADGE + "m_nameLabel"));
            // The pet from the key is the fourth kind, which meets the collector badge's goal of
            // 4.
            Assert.Equal(4, KKCharacterDataMgr.SharedInstance().GetPbCharacterList().Count);

            game.Run("click \"" + CST_BADGE + "m_checkBtn\"");
            game.Step(0.2f);
            Assert.Null(GameHost.Find(CST_BADGE.TrimEnd('/')));
            string badges = CST_UI + "KKFunCollect(Clone)/FuntionRoot/BadagePanel(Clone)/";
            // With the collector badge earned, all 3 badges count, and it sorts to the first row.
            Assert.Equal("已收集：3/3", GameSession.Text(badges + "m_collectLabel"));
            Transform rows = GameHost.Find(badges + "m_badgeItemNode").transform;
            Assert.Equal("收集者徽章", rows.GetChild(0).Find("m_nameLabel").GetComponent<UILabel>().text);
            Assert.Equal("进度：4/4", rows.GetChild(0).Find("m_progressLabel").GetComponent<UILabel>().text);
        }
    }

    // 主城的领奖按钮打开活动窗口, 选限时领精灵的活动; 返回它那一档的领取按钮
    private static string OpenFreePet(GameSession game)
    {
        game.Run("click " + CST_HUD + "RewardBtn");
        // The list entry is named by the activity's id. It exists only after the list is loaded.
        string list = CST_UI + "KKActivityIng/ActivityList/KKScrollViewVertical/Grid/180000002";
        game.WaitFor(() => GameSession.Existing(list) != null, "the activity list");
        game.Run("click " + list);
        return CST_UI + "KKActivityIng/ActivityShow/KKScrollViewVertical/Grid/KKActivityIngShow(Clone)/0/GetButton";
    }

    // 小刚: VIP 0, 限时领精灵还在计时
    private static void EnterCityAsXiaogang(GameSession game)
    {
        game.Login("xiaogang", "123456");
        game.WaitFor(() => !string.IsNullOrEmpty(GameSession.Text(CST_HUD + "m_nameLabel")), "the city");
    }

    // 小刚 (有不在队伍里的精灵) 从主城左侧的交换按钮打开精灵交换窗口
    private static void OpenPetExchange(GameSession game)
    {
        EnterCityAsXiaogang(game);
        game.Run("click " + CST_HUD + "m_foldBtn");
        game.Run("click \"" + CST_HUD + "m_foldBtnNode/ExchangeButton(Clone)\"");
        game.WaitFor(() => GameSession.Existing(CST_EXCHANGE + "m_exchangePanel/m_petsNode/m_exchangeSlot(Clone)") != null, "the pet exchange");
        game.Step(0.1f);
    }

    private static void OpenReset(GameSession game)
    {
        OpenPetExchange(game);
        game.Run("click " + CST_EXCHANGE + "m_resetBtn");
        game.Step(0.1f);
    }

    // 主城左侧展开, 主角按钮打开收集窗口 (角色页)
    private static void OpenCollection(GameSession game)
    {
        game.Run("click " + CST_HUD + "m_foldBtn");
        game.Run("click \"" + CST_HUD + "m_foldBtnNode/MainHeroButton(Clone)\"");
        // The wait targets a node inside the second skin's button, so the grid is fully built
        // before any click.
        game.WaitFor(() => GameSession.Existing(CST_SKINS + "KKScrollViewX/Grid/2/GetBtn/data2") != null, "the collection");
        game.Step(0.2f);
    }

    private static void OpenCdKey(GameSession game)
    {
        game.EnterCity();
        game.Run("click " + CST_HUD + "m_portraitBtn");
        game.Step(0.2f);
        game.Run("click \"" + CST_SETTING + "m_exchangeCDkeyBtn\"");
    }

    private static void ExchangeCdKey(GameSession game, string key)
    {
        game.Run("type \"" + CST_SETTING + "m_CDkeyInput\" " + key);
        game.Run("click \"" + CST_SETTING + "m_confirmExchangeBtn\"");
    }

    private static void OpenFlicker(GameSession game)
    {
        game.EnterCity();
        game.Run("click " + CST_HUD + "FlickerBtn");
        game.WaitFor(() => GameSession.Existing(CST_FLICKER + "RewardGrid/item0") != null, "the accumulated pay window");
    }

    private static string Sprite(string path)
    {
        return GameHost.Find(path).GetComponent<UISprite>().spriteName;
    }
}
