// 游戏服务器替身 (非原服务器): 账号服务器与游戏服务器的请求处理; 改变状态的协议各有一个处理函数, 其余按回包表 (KKReplyTable) 回答
using System;
using System.Collections.Generic;
using System.Reflection;
using KKNetworkProtocol;
using protocol;

public partial class KKGameService
{
    private delegate void Handler(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp);

    // 发往账号服务器的协议, 不需要会话
    private static readonly ProtocolId[] CST_ACCOUNT_IDS =
    {
        ProtocolId.E_GET_GAME_SERVER_LIST_10001, ProtocolId.E_LOGIN_LOGIN_SERVER_10002, ProtocolId.E_REGISTER_ACCOUNT_10007,
        ProtocolId.E_CHECK_GAME_VERSION_16001, ProtocolId.E_DEVICE_ACTIVE_21000,
    };

    // 还没有角色时也能处理的协议
    private const int CST_TRADE_STATION = 10000007;
    private const int CST_LIGHT_TOWER = 10000006;

    private static readonly ProtocolId[] CST_NO_PLAYER_IDS =
    {
        ProtocolId.E_LOGIN_GAME_SERVER_1001, ProtocolId.E_CREATE_PLAYER_1002, ProtocolId.E_CREATE_PLAYER_1006, ProtocolId.E_HEART_BEAT_1000,
    };

    // 服务器列表里游戏服务器的地址 (srvUrl 为空的区服用它)
    public string m_gameUrl;
    public int m_pvpPort;

    private KKServerState m_state;
    private Dictionary<ProtocolId, Handler> m_handlers = new Dictionary<ProtocolId, Handler>();
    // 会话 -> 账号 (账号登录时发放)
    private Dictionary<string, KKServerAccount> m_sessions = new Dictionary<string, KKServerAccount>();
    // 实时 PVP 匹配令牌 -> 玩家 id
    private Dictionary<string, int> m_pvpTokens = new Dictionary<string, int>();

    public KKGameService(KKServerState state)
    {
        m_state = state;
        m_handlers[ProtocolId.E_LOGIN_LOGIN_SERVER_10002] = LoginAccount;
        m_handlers[ProtocolId.E_REGISTER_ACCOUNT_10007] = RegisterAccount;
        m_handlers[ProtocolId.E_GET_GAME_SERVER_LIST_10001] = (a, p, cmd, rsp) => rsp.Add(ProtocolId.E_GET_GAME_SERVER_LIST_10001, ServerList());
        m_handlers[ProtocolId.E_LOGIN_GAME_SERVER_1001] = LoginGame;
        m_handlers[ProtocolId.E_CREATE_PLAYER_1002] = CreatePlayer;
        m_handlers[ProtocolId.E_CREATE_PLAYER_1006] = SelectPet;
        m_handlers[ProtocolId.E_READ_PLAYER_ALL_DATA_1005] = ReadAll;
        m_handlers[ProtocolId.E_GetScenePlayerInfoCS_2002] = ScenePlayers;
        m_handlers[ProtocolId.E_EnterSceneCS_2005] = EnterScene;
        m_handlers[ProtocolId.E_PET_FOLLOW_2008] = FollowPet;
        m_handlers[ProtocolId.E_CONFIRM_RENAME_MSG_6002] = Rename;
        m_handlers[ProtocolId.E_MODIFY_PORTRAIT_MSG_6003] = ChangePortrait;
        m_handlers[ProtocolId.E_UPDATE_FORMATION_1502] = UpdateFormation;
        m_handlers[ProtocolId.E_UPDATE_BUILDING_1102] = UpgradeBuilding;
        m_handlers[ProtocolId.E_START_TRADING_MSG_1172] = StartTrading;
        m_handlers[ProtocolId.E_RECHARGE_LIGHTTOWER_MSG_1182] = SelectLight;
        m_handlers[ProtocolId.E_RECHARGE_ACTIVITYING_MSG_6505] = ClaimActivityAward;
        m_handlers[ProtocolId.E_RECHARGE_LUCKWHEEL_MSG_7123] = SpinWheel;
        m_handlers[ProtocolId.E_SELL_ITEM_7003] = SellItem;
        m_handlers[ProtocolId.E_OPEN_DYNAMIC_CHEST_7004] = OpenChest;
        m_handlers[ProtocolId.E_RECHARGE_GOLD_MSG_7102] = BuyGold;
        m_handlers[ProtocolId.E_SHOP_VIP_BUYPACKAGE_7402] = BuyVipGift;
        m_handlers[ProtocolId.E_RECHARGE_MAILBOX_MSG_5103] = DeleteMail;
        m_handlers[ProtocolId.E_RECHARGE_MAILBOX_MSG_5104] = ClaimMail;
        m_handlers[ProtocolId.E_RECHARGE_MAILBOX_MSG_5105] = ClaimAllMails;
        m_handlers[ProtocolId.E_SUBMIT_TASK_8002] = SubmitTask;
        m_handlers[ProtocolId.E_RECHARGE_REGN_MSG_6302] = SignIn;
        // 场景开始时取称号列表
        m_handlers[ProtocolId.E_RANKING_TITLE_LIST_2203] = (a, p, cmd, rsp) =>
        {
            KKReplyTable.Answer(ProtocolId.E_RANKING_TITLE_LIST_2203, p, rsp);
            // 跑马灯公告也在场景里推送 (登录时推送的窗口会随切换场景销毁)
            KKReplyTable.Answer(ProtocolId.E_MARQUEE_CONTENT_MSG_5006, p, rsp);
        };
        m_handlers[ProtocolId.E_CONFIRM_FRIEND_MSG_5207] = ConfirmFriend;
        m_handlers[ProtocolId.E_REFUSE_FRIEND_MSG_5206] = RejectFriend;
        m_handlers[ProtocolId.E_DELETE_FRIEND_MSG_5208] = RemoveFriend;
        RegisterSocial();
        RegisterVisit();
        RegisterPromo();
        RegisterTasks();
        RegisterPvp();
        RegisterArena();
        RegisterLottery();
        m_handlers[ProtocolId.E_CHARGING_GET_ORDER_ID_1801] = CreateOrder;
        m_handlers[ProtocolId.E_CHARGING_AUTH_REQ_1803] = (a, p, cmd, rsp) => rsp.Error(ProtocolId.E_CHARGING_AUTH_REQ_1803, "订单未支付");
        m_handlers[ProtocolId.E_RECHARGE_MONTHCARD_MSG_7105] = (a, p, cmd, rsp) => rsp.Error(ProtocolId.E_RECHARGE_MONTHCARD_MSG_7105, "订单未支付");

        // 商店购买: 货架是状态里该商店回包的 itmes
        m_handlers[ProtocolId.E_BUY_RISKER_ITEM_MSG_1122] = (a, p, cmd, rsp) =>
        {
            BuyItemCS cs = Req<BuyItemCS>(cmd);
            BuyFromShop(p, typeof(AdventurerShopSC), cs.id, 0, cs.num, ProtocolId.E_BUY_RISKER_ITEM_MSG_1122, rsp);
        };
        // VIP 商店的一行要玩家的 VIP 等级够
        m_handlers[ProtocolId.E_BUY_VIP_ITEM_1232] = (a, p, cmd, rsp) =>
        {
            int id = Req<VipShopBuyCS>(cmd).id;
            ShopItem row = p.Get<VipShopSC>().itmes.Find(r => r.id == id);
            if (row != null && row.vipLevelRequire > p.Get<GetVipInfoSC>().vipLv)
            {
                rsp.Error(ProtocolId.E_BUY_VIP_ITEM_1232, "VIP等级不足");
                return;
            }
            BuyFromShop(p, typeof(VipShopSC), id, 0, 0, ProtocolId.E_BUY_VIP_ITEM_1232, rsp);
        };
        // 刷新货架 (荣誉商店, VIP 商店): 客户端清空货架, 等服务器推送新的货架
        m_handlers[ProtocolId.E_REFRESH_SHOP_MSG_1609] = (a, p, cmd, rsp) =>
        {
            if (RefreshShop(p, typeof(ArenaShopSC), ProtocolId.E_REFRESH_SHOP_MSG_1609, rsp))
            {
                rsp.Add(ProtocolId.E_GET_HONOR_SHOP_MSG_1608, p.Get<ArenaShopSC>());
            }
        };
        m_handlers[ProtocolId.E_UPDATE_VIP_SHOP_1233] = (a, p, cmd, rsp) =>
        {
            if (RefreshShop(p, typeof(VipShopSC), ProtocolId.E_UPDATE_VIP_SHOP_1233, rsp))
            {
                rsp.Add(ProtocolId.E_VIP_SHOP_MSG_1231, p.Get<VipShopSC>());
            }
        };
        // 黑市买下后客户端清空货架, 等服务器推送新的货架
        m_handlers[ProtocolId.E_MYSTICAL_SHOP_BUY_MSG_1223] = (a, p, cmd, rsp) =>
        {
            if (BuyFromShop(p, typeof(BlackShopSC), Req<BlackShopBuyItemCS>(cmd).id, 0, 0, ProtocolId.E_MYSTICAL_SHOP_BUY_MSG_1223, rsp))
            {
                rsp.Add(ProtocolId.E_MYSTICAL_SHOP_ITEMS_MSG_1222, p.Get<BlackShopSC>());
            }
        };
        m_handlers[ProtocolId.E_CHAMPION_BLACK_BUY_ITEM_1226] = (a, p, cmd, rsp) =>
        {
            if (BuyFromShop(p, typeof(ChampionShopSC), Req<ChampionShopBuyItemCS>(cmd).id, 0, 0, ProtocolId.E_CHAMPION_BLACK_BUY_ITEM_1226, rsp))
            {
                rsp.Add(ProtocolId.E_CHAMPION_BLACK_GET_INFO_1225, p.Get<ChampionShopSC>());
            }
        };
        m_handlers[ProtocolId.E_BUY_ITEM_MSG_1610] = (a, p, cmd, rsp) =>
            BuyFromShop(p, typeof(ArenaShopSC), 0, Req<ArenaShopBuyItemCS>(cmd).itemId, 0, ProtocolId.E_BUY_ITEM_MSG_1610, rsp);
        m_handlers[ProtocolId.E_BUY_ITEM_MSG_1614] = (a, p, cmd, rsp) =>
            BuyFromShop(p, typeof(PvpShopSC), 0, Req<PvpShopBuyItemCS>(cmd).itemId, 0, ProtocolId.E_BUY_ITEM_MSG_1614, rsp);
        m_handlers[ProtocolId.E_BUY_STARTITEM_MSG_1273] = (a, p, cmd, rsp) =>
            BuyFromShop(p, typeof(ZodiacShopSC), 0, Req<ZodiacShopBuyItemCS>(cmd).itemId, 0, ProtocolId.E_BUY_STARTITEM_MSG_1273, rsp);
        RegisterPetHandlers();
        RegisterBattle();
        RegisterGuideHandlers();
        RegisterEquipmentHandlers();
        RegisterRaid();
        RegisterHuntHandlers();
        RegisterChapter();
        RegisterItems();
        RegisterElfCenter();
        RegisterCity();
        RegisterBuilding();
    }

    // 一个 HTTP 请求体 (ReqMsgCntx) -> 响应体 (RspMsgCntx 列表)
    public byte[] HandleHttp(byte[] body)
    {
        KKProtocol.ReqMsgCntx req = new KKProtocol.ReqMsgCntx();
        KKReplyList rsp = new KKReplyList();
        lock (m_state)
        {
            try
            {
                KKProtocol.PBDeserialize(req, body);
                Handle(req, rsp);
            }
            catch (Exception e)
            {
                Console.WriteLine("GameServer: " + req.msgType + " failed: " + e);
                rsp = new KKReplyList();
                rsp.Error(req.msgType, "服务器错误: " + e.Message);
            }
        }
        return rsp.ToBytes();
    }

    // 实时 PVP 登录: 令牌只能用一次, 无效时返回 null
    public KKServerPlayer TakePvpToken(string token)
    {
        int playerId;
        if (token == null || !m_pvpTokens.TryGetValue(token, out playerId))
        {
            return null;
        }
        m_pvpTokens.Remove(token);
        return m_state.GetPlayer(playerId);
    }

    private void Handle(KKProtocol.ReqMsgCntx req, KKReplyList rsp)
    {
        KKServerAccount account = null;
        if (!string.IsNullOrEmpty(req.session))
        {
            m_sessions.TryGetValue(req.session, out account);
        }
        bool isAccountServer = Array.IndexOf(CST_ACCOUNT_IDS, req.msgType) >= 0;
        if (account == null && !isAccountServer)
        {
            rsp.Add(ProtocolId.E_SESSION_EXPIRED_101, null);
            return;
        }

        KKServerPlayer player = account == null ? null : m_state.GetPlayer(account.m_playerId);
        if (player == null && !isAccountServer && Array.IndexOf(CST_NO_PLAYER_IDS, req.msgType) < 0)
        {
            rsp.Error(req.msgType, "角色不存在");
            return;
        }

        Handler handler;
        if (m_handlers.TryGetValue(req.msgType, out handler))
        {
            handler(account, player, req.cmd, rsp);
        }
        else
        {
            KKReplyTable.Answer(req.msgType, player ?? m_state.Guest(), rsp);
        }
        if (player != null)
        {
            PlayerLevelUp(player, rsp);
            PushPvpMatch(player, rsp);
        }

        if (player != null && player.m_pending.Count > 0)
        {
            rsp.m_list.AddRange(player.m_pending);
            player.m_pending.Clear();
        }
    }

    private static T Req<T>(byte[] cmd) where T : new()
    {
        T msg = new T();
        KKProtocol.PBDeserialize(msg, cmd);
        return msg;
    }

    private static string Trim(string text)
    {
        return text == null ? string.Empty : text.Trim();
    }

    #region 账号服务器

    // 账号登录: 空账号名与错误密码回 ErrSC, 没有的账号首次登录即建立
    private void LoginAccount(KKServerAccount session, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        LoginWCS cs = Req<LoginWCS>(cmd);
        string name = Trim(cs.account);
        if (name.Length == 0)
        {
            rsp.Error(ProtocolId.E_LOGIN_LOGIN_SERVER_10002, "账号不能为空");
            return;
        }
        KKServerAccount account = m_state.FindAccount(name);
        if (account == null)
        {
            account = NewAccount(name, cs.password);
        }
        else if (account.m_password != (cs.password ?? string.Empty))
        {
            rsp.Error(ProtocolId.E_LOGIN_LOGIN_SERVER_10002, "密码错误");
            return;
        }
        AccountLoginReply(account, rsp);
    }

    // 注册: 回 10007, 再推送与登录相同的 10002
    private void RegisterAccount(KKServerAccount session, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        RegisterCS cs = Req<RegisterCS>(cmd);
        string name = Trim(cs.account);
        if (name.Length == 0)
        {
            rsp.Error(ProtocolId.E_REGISTER_ACCOUNT_10007, "账号不能为空");
            return;
        }
        if (m_state.FindAccount(name) != null)
        {
            rsp.Error(ProtocolId.E_REGISTER_ACCOUNT_10007, "账号已存在");
            return;
        }
        rsp.Add(ProtocolId.E_REGISTER_ACCOUNT_10007, null);
        AccountLoginReply(NewAccount(name, cs.password), rsp);
    }

    private KKServerAccount NewAccount(string name, string password)
    {
        KKServerAccount account = new KKServerAccount();
        account.m_account = name;
        account.m_password = password ?? string.Empty;
        account.m_accountId = m_state.NextId();
        m_state.m_accounts.Add(account);
        return account;
    }

    // 登录回包带服务器列表, 登录公告与客服信息 (共用节 LoginWSC), 并发放会话
    private void AccountLoginReply(KKServerAccount account, KKReplyList rsp)
    {
        ServerListWSC servers = ServerList();
        LoginWSC sc = m_state.Guest().Get<LoginWSC>();
        sc.accountId = account.m_accountId;
        sc.accountName = account.m_account;
        sc.code = account.m_account;
        sc.prevSrvId = account.m_lastSrvId;
        sc.srvList = servers.srvList;
        sc.sectionList = servers.sectionList;
        rsp.Add(ProtocolId.E_LOGIN_LOGIN_SERVER_10002, sc);

        // 一个账号只有一个会话: 别处再登录, 旧会话失效 (其后的请求回 101)
        foreach (string old in new List<string>(m_sessions.Keys))
        {
            if (m_sessions[old] == account)
            {
                m_sessions.Remove(old);
            }
        }
        string session = Guid.NewGuid().ToString("N");
        m_sessions[session] = account;
        rsp.SetSession(session);
    }

    private ServerListWSC ServerList()
    {
        ServerListWSC list = m_state.Guest().Get<ServerListWSC>();
        foreach (ServerItem server in list.srvList)
        {
            if (string.IsNullOrEmpty(server.srvUrl))
            {
                server.srvUrl = m_gameUrl;
            }
        }
        return list;
    }

    #endregion

    #region 登录与创建角色

    // userState: 0 有角色 (随后推送 1002 角色数据), 1 需要创建角色, 2 需要选初始精灵
    private void LoginGame(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        LoginCS cs = Req<LoginCS>(cmd);
        if (cs.account != account.m_account)
        {
            rsp.Error(ProtocolId.E_LOGIN_GAME_SERVER_1001, "账号与会话不符");
            return;
        }
        account.m_lastSrvId = cs.srvId;

        LoginSC sc = new LoginSC();
        sc.userState = player == null ? 1 : (player.Get<GetCardsSC>().cards.Count == 0 ? 2 : 0);
        rsp.Add(ProtocolId.E_LOGIN_GAME_SERVER_1001, sc);
        if (sc.userState == 0)
        {
            rsp.Add(ProtocolId.E_CREATE_PLAYER_1002, player.Get<PlayerSC>());
        }
    }

    // 创建角色后回 1001 userState 2, 客户端接着选初始精灵 (1006)
    private void CreatePlayer(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        CreatePlayerCS cs = Req<CreatePlayerCS>(cmd);
        string name = Trim(cs.name);
        if (player != null)
        {
            rsp.Error(ProtocolId.E_CREATE_PLAYER_1002, "角色已存在");
            return;
        }
        if (name.Length == 0 || IsNameUsed(name))
        {
            rsp.Error(ProtocolId.E_CREATE_PLAYER_1002, name.Length == 0 ? "名字不能为空" : "名字已被使用");
            return;
        }

        player = m_state.CreatePlayer();
        account.m_playerId = player.m_id;
        PlayerSC info = player.Get<PlayerSC>();
        info.id = player.m_id;
        info.name = name;
        info.createTime = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        player.Put(info);

        SceneSC scene = player.Get<SceneSC>();
        foreach (PlayerSceneInfo self in scene.playerSceneInfo)
        {
            self.id = player.m_id;
            self.name = name;
            if (!string.IsNullOrEmpty(cs.modelName))
            {
                self.modelName = cs.modelName;
            }
        }
        player.Put(scene);

        LoginSC sc = new LoginSC();
        sc.userState = 2;
        rsp.Add(ProtocolId.E_LOGIN_GAME_SERVER_1001, sc);
    }

    private bool IsNameUsed(string name)
    {
        foreach (string id in m_state.m_players.Keys)
        {
            if (m_state.GetPlayer(int.Parse(id)).Get<PlayerSC>().name == name)
            {
                return true;
            }
        }
        return false;
    }

    // 初始精灵: 规则 starterCards 里的一只, 放进三个阵容, 然后推送 1002 角色数据
    private void SelectPet(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        SelectRoleCS cs = Req<SelectRoleCS>(cmd);
        if (player == null)
        {
            rsp.Error(ProtocolId.E_CREATE_PLAYER_1006, "请先创建角色");
            return;
        }
        GetCardsSC cards = player.Get<GetCardsSC>();
        Dictionary<string, Card> starters = m_state.Rule<Dictionary<string, Card>>("starterCards");
        Card card = null;
        if (cards.cards.Count > 0 || cs.selectedFormationIds.Count == 0 || !starters.TryGetValue(cs.selectedFormationIds[0].ToString(), out card))
        {
            rsp.Error(ProtocolId.E_CREATE_PLAYER_1006, "不能选择这只精灵");
            return;
        }
        card.id = m_state.NextId();
        card.following = true;
        cards.cards.Add(card);
        player.Put(cards);

        GetFormationsSC formations = new GetFormationsSC();
        formations.usePVEFormation = true;
        for (int type = 1; type <= 3; type++)
        {
            Formation formation = new Formation();
            formation.type = type;
            formation.info = card.id + ",0,0,0,0,0";
            formations.formations.Add(formation);
        }
        player.Put(formations);

        SceneSC scene = player.Get<SceneSC>();
        scene.playerSceneInfo.ForEach(p => p.followingPetId = card.cardId);
        player.Put(scene);

        rsp.Add(ProtocolId.E_CREATE_PLAYER_1006, null);
        rsp.Add(ProtocolId.E_CREATE_PLAYER_1002, player.Get<PlayerSC>());
    }

    private void ReadAll(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        rsp.Add(ProtocolId.E_READ_PLAYER_ALL_DATA_1005, null);
        KKReplyTable.PushLoginData(player, rsp);
    }

    #endregion

    #region 场景与角色

    // 回包是 PlayerSceneInfo 的列表本身
    private void ScenePlayers(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        List<PlayerSceneInfo> list = new List<PlayerSceneInfo>();
        foreach (int id in Req<GetScenePlayerInfoCS>(cmd).playerId)
        {
            KKServerPlayer other = m_state.GetPlayer(id);
            if (other != null)
            {
                list.AddRange(other.Get<SceneSC>().playerSceneInfo.FindAll(p => p.id == id));
            }
        }
        rsp.Add(ProtocolId.E_GetScenePlayerInfoCS_2002, list);
    }

    // 传送: 记下场景与位置, 推送新场景 (2001)
    private void EnterScene(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        EnterSceneCS cs = LeaveScene(player, Req<EnterSceneCS>(cmd));
        SceneSC scene = player.Get<SceneSC>();
        scene.sceneId = cs.sceneId;
        foreach (PlayerSceneInfo self in scene.playerSceneInfo)
        {
            self.x = cs.x;
            self.y = cs.y;
            self.z = cs.z;
            self.dir = cs.dir;
            self.buildingCategory = cs.buildingCategory;
            self.isCreate = false;
        }
        // 去过的区域以 '_' 分隔 (客户端 GetRecordSceneIdList 这样拆)
        if (("_" + scene.recordSceneIds + "_").IndexOf("_" + cs.sceneId + "_") < 0)
        {
            scene.recordSceneIds = string.IsNullOrEmpty(scene.recordSceneIds) ? cs.sceneId.ToString() : scene.recordSceneIds + "_" + cs.sceneId;
        }
        scene.pickupItem = Pickups(player, cs.sceneId);
        player.Put(scene);
        rsp.Add(ProtocolId.E_EnterSceneCS_2005, null);
        rsp.Add(ProtocolId.E_GetSceneCS_2001, scene);
    }

    private void FollowPet(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        long serialId = Req<ChangeFollowingPetCS>(cmd).cardId;
        GetCardsSC cards = player.Get<GetCardsSC>();
        Card card = cards.cards.Find(c => c.id == serialId);
        if (card == null)
        {
            rsp.Error(ProtocolId.E_PET_FOLLOW_2008, "没有这只精灵");
            return;
        }
        cards.cards.ForEach(c => c.following = c == card);
        player.Put(cards);
        SceneSC scene = player.Get<SceneSC>();
        scene.playerSceneInfo.ForEach(p => p.followingPetId = card.cardId);
        player.Put(scene);

        ChangeFollowingPetSC sc = new ChangeFollowingPetSC();
        sc.playerId = player.m_id;
        sc.followingPetId = card.cardId;
        rsp.Add(ProtocolId.E_PET_FOLLOW_2008, sc);
    }

    private void Rename(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        string name = Trim(Req<ResetNameCS>(cmd).resetName);
        if (name.Length == 0 || IsNameUsed(name))
        {
            rsp.Error(ProtocolId.E_CONFIRM_RENAME_MSG_6002, name.Length == 0 ? "名字不能为空" : "名字已被使用");
            return;
        }
        PlayerSC info = player.Get<PlayerSC>();
        info.name = name;
        player.Put(info);
        SceneSC scene = player.Get<SceneSC>();
        scene.playerSceneInfo.ForEach(p => p.name = name);
        player.Put(scene);

        ResetNameSC sc = new ResetNameSC();
        sc.playerId = player.m_id;
        sc.resetName = name;
        rsp.Add(ProtocolId.E_CONFIRM_RENAME_MSG_6002, sc);
    }

    private void ChangePortrait(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        PlayerSC info = player.Get<PlayerSC>();
        info.iconId = Req<ResetIconCS>(cmd).iconUrl;
        player.Put(info);
        rsp.Add(ProtocolId.E_MODIFY_PORTRAIT_MSG_6003, new ResetIconSC());
    }

    // 阵容: 按类型替换, 再推送全部阵容 (精灵中心靠它刷新阵容)
    private void UpdateFormation(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        UpdateFormationCS cs = Req<UpdateFormationCS>(cmd);
        GetFormationsSC formations = player.Get<GetFormationsSC>();
        foreach (Formation formation in cs.formations)
        {
            formations.formations.RemoveAll(f => f.type == formation.type);
            formations.formations.Add(formation);
        }
        formations.usePVEFormation = cs.usePVEFormation;
        player.Put(formations);
        rsp.Add(ProtocolId.E_UPDATE_FORMATION_1502, new UpdateFormationSC());
        rsp.Add(ProtocolId.E_GET_FORMATIONS_1501, formations);
    }

    #endregion

    #region 建筑, 背包, 商店

    // 升级建筑: 扣金币与矿石 (规则 buildingUpgradeGold, buildingUpgradeOre), 等级加一
    private void UpgradeBuilding(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        int buildingId = Req<BuildingUpgradeCS>(cmd).buildingId;
        GetBuildingsSC buildings = player.Get<GetBuildingsSC>();
        Building building = buildings.buildings.Find(b => b.id == buildingId);
        List<int> costs = m_state.Rule<List<int>>("buildingUpgradeGold");
        if (building == null || building.level > costs.Count)
        {
            rsp.Error(ProtocolId.E_UPDATE_BUILDING_1102, building == null ? "没有这个建筑" : "建筑已到最高等级");
            return;
        }
        int cost = costs[building.level - 1];
        int ore = m_state.Rule<List<int>>("buildingUpgradeOre")[building.level - 1];
        if (player.CountItem(KKServerPlayer.CST_GOLD) < cost || player.CountItem(KKServerPlayer.CST_ORE) < ore)
        {
            rsp.Error(ProtocolId.E_UPDATE_BUILDING_1102, player.CountItem(KKServerPlayer.CST_GOLD) < cost ? "金币不足" : "矿石不足");
            return;
        }
        building.level++;
        player.Put(buildings);

        BuildingUpgradeSC sc = new BuildingUpgradeSC();
        sc.building = building;
        rsp.Add(ProtocolId.E_UPDATE_BUILDING_1102, sc);
        rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, player.AddItems(new List<ItemMsg> { KKServerPlayer.Item(KKServerPlayer.CST_GOLD, -cost), KKServerPlayer.Item(KKServerPlayer.CST_ORE, -ore) }));
    }

    // 交易所开始交易: 交易品离开背包, 占一个交易位 (规则 tradePosts, 按交易所等级), 今天的交易次数加一
    private void StartTrading(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        int itemId = Req<StartTradingCS>(cmd).itemId;
        TradingPostInfoSC post = player.Get<TradingPostInfoSC>();
        Building building = player.Get<GetBuildingsSC>().buildings.Find(b => b.id == CST_TRADE_STATION);
        int[] level = m_state.Rule<List<int[]>>("tradePosts")[(building == null ? 1 : building.level) - 1];
        if (player.CountItem(itemId) <= 0 || post.trades.Count >= level[0])
        {
            rsp.Error(ProtocolId.E_START_TRADING_MSG_1172, player.CountItem(itemId) <= 0 ? "道具数量不足" : "没有空的交易位");
            return;
        }
        TradingItem trade = new TradingItem();
        trade.id = m_state.NextId();
        trade.itemId = itemId;
        trade.remainTime = level[1];
        trade.tradingPostLevel = building == null ? 1 : building.level;
        post.trades.Add(trade);
        m_tradeEnds[trade.id] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + trade.remainTime * 1000L;
        post.tradeNum++;
        player.Put(post);

        StartTradingSC sc = new StartTradingSC();
        sc.tradingItem = trade;
        rsp.Add(ProtocolId.E_START_TRADING_MSG_1172, sc);
        rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, player.AddItems(new List<ItemMsg> { KKServerPlayer.Item(itemId, -1) }));
    }

    // 光之塔点亮一种光: 要光之塔到了该光的等级 (规则 lightLevels), 点亮后冷却 (规则 lightCooldown 秒) 才能换
    private void SelectLight(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        int lightId = Req<SelectLightCS>(cmd).lightId;
        GetTowerInfoSC tower = player.Get<GetTowerInfoSC>();
        Building building = player.Get<GetBuildingsSC>().buildings.Find(b => b.id == CST_LIGHT_TOWER);
        int needLevel;
        if (!m_state.Rule<Dictionary<string, int>>("lightLevels").TryGetValue(lightId.ToString(), out needLevel)
            || building == null || building.level < needLevel || tower.remainTime > 0)
        {
            rsp.Error(ProtocolId.E_RECHARGE_LIGHTTOWER_MSG_1182, tower.remainTime > 0 ? "光之塔还在冷却" : "光之塔等级不够");
            return;
        }
        tower.lightId = lightId;
        tower.remainTime = m_state.Rule<int>("lightCooldown");
        player.Put(tower);
        rsp.Add(ProtocolId.E_RECHARGE_LIGHTTOWER_MSG_1182, tower);
    }

    // 出售: 道具换金币 (规则 sellPrice)
    private void SellItem(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        SellItemCS cs = Req<SellItemCS>(cmd);
        if (cs.itemCount <= 0 || player.CountItem(cs.itemId) < cs.itemCount)
        {
            rsp.Error(ProtocolId.E_SELL_ITEM_7003, "道具数量不足");
            return;
        }
        int price;
        m_state.Rule<Dictionary<string, int>>("sellPrice").TryGetValue(cs.itemId.ToString(), out price);
        rsp.Add(ProtocolId.E_SELL_ITEM_7003, null);
        rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, player.AddItems(new List<ItemMsg>
        {
            KKServerPlayer.Item(cs.itemId, -cs.itemCount),
            KKServerPlayer.Item(KKServerPlayer.CST_GOLD, price * cs.itemCount),
        }));
    }

    // 按行 id (rowId 不为 0) 或道具 id 买货架上的一行; num 为 0 时整行按折后价买下, 否则按单价买 num 个
    // payType 1 付金币, 3 付竞技场荣誉, 其余付钻石 (与客户端货架的图标一致); 买成返回 true
    private bool BuyFromShop(KKServerPlayer player, Type shopType, int rowId, int itemId, int num, ProtocolId msgType, KKReplyList rsp)
    {
        object shop = player.Get(shopType);
        List<ShopItem> rows = (List<ShopItem>)shopType.GetField("itmes").GetValue(shop);
        ShopItem row = rows.Find(r => rowId != 0 ? r.id == rowId : r.itemId == itemId);
        if (row == null || row.num <= 0)
        {
            rsp.Error(msgType, "商品已售完");
            return false;
        }
        bool wholeRow = num <= 0;
        int count = wholeRow ? row.num : Math.Min(num, row.num);
        int cost = wholeRow ? (row.discountPrice > 0 ? row.discountPrice : row.price) : row.price * count;
        int payItem = row.payType == 1 ? KKServerPlayer.CST_GOLD : row.payType == 3 ? KKServerPlayer.CST_PVP_BOOK : KKServerPlayer.CST_CRYSTAL;
        if (player.CountItem(payItem) < cost)
        {
            rsp.Error(msgType, row.payType == 1 ? "金币不足" : row.payType == 3 ? "荣誉不足" : "钻石不足");
            return false;
        }
        row.num -= count;
        player.Put(shop);
        rsp.Add(msgType, null);
        rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, player.AddItems(new List<ItemMsg>
        {
            KKServerPlayer.Item(row.itemId, count),
            KKServerPlayer.Item(payItem, -cost),
        }));
        return true;
    }

    // 刷新货架: 今天的刷新次数 (规则 shopRefresh, 按 VIP 等级) 没用完且付得起这一次的价格时, 货架换成共用节里的一份 (卖完的补满), 刷新次数加一;
    // 刷新了返回 true
    private bool RefreshShop(KKServerPlayer player, Type shopType, ProtocolId msgType, KKReplyList rsp)
    {
        KKServerShopRefresh rule = m_state.Rule<Dictionary<string, KKServerShopRefresh>>("shopRefresh")[shopType.Name];
        FieldInfo refreshTimes = shopType.GetField("refreshTimes");
        int used = (int)refreshTimes.GetValue(player.Get(shopType));
        int price = rule.prices[Math.Min(used, rule.prices.Count - 1)];
        if (used >= rule.times[Math.Min(player.Get<GetVipInfoSC>().vipLv, rule.times.Count - 1)])
        {
            rsp.Error(msgType, "今日刷新次数已用完");
            return false;
        }
        if (player.CountItem(rule.payItem) < price)
        {
            rsp.Error(msgType, rule.payItem == KKServerPlayer.CST_PVP_BOOK ? "荣誉不足" : "钻石不足");
            return false;
        }
        object shop = m_state.Guest().Get(shopType);
        refreshTimes.SetValue(shop, used + 1);
        player.Put(shop);
        rsp.Add(msgType, null);
        rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, player.AddItems(new List<ItemMsg> { KKServerPlayer.Item(rule.payItem, -price) }));
        return true;
    }

    // 开宝箱 (ChestListSC 里的宝箱): 可选宝箱给选中的几样, 其余给前 itemNum 样, 各乘开启个数
    private void OpenChest(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        OpenChest2CS cs = Req<OpenChest2CS>(cmd);
        Chest2 chest = player.Get<ChestListSC>().chest.Find(c => c.id == cs.chestId);
        if (chest == null || cs.num <= 0 || player.CountItem(cs.chestId) < cs.num)
        {
            rsp.Error(ProtocolId.E_OPEN_DYNAMIC_CHEST_7004, "宝箱数量不足");
            return;
        }
        List<ItemMsg> changes = new List<ItemMsg> { KKServerPlayer.Item(cs.chestId, -cs.num) };
        List<ItemMsg> drops = chest.chestType == 2 ? cs.selectIndex.ConvertAll(i => chest.dropItem[i]) : chest.dropItem.GetRange(0, Math.Min(chest.itemNum, chest.dropItem.Count));
        drops.ForEach(d => changes.Add(KKServerPlayer.Item(d.itemId, d.itemCount * cs.num)));
        rsp.Add(ProtocolId.E_OPEN_DYNAMIC_CHEST_7004, null);
        rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, player.AddItems(changes));
    }

    // 商城用钻石买金币 (MallInfoSC 第 3 页的商品): 花 costCount 钻石, 得规则 mallGold 里的金币
    private void BuyGold(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        int goodsId = Req<BuyMoneyCS>(cmd).goodsId;
        MallPage page = player.Get<MallInfoSC>().pageList.Find(g => g.mallGoodsId == goodsId && g.displayPage == 3);
        int gold;
        if (page == null || !m_state.Rule<Dictionary<string, int>>("mallGold").TryGetValue(goodsId.ToString(), out gold))
        {
            rsp.Error(ProtocolId.E_RECHARGE_GOLD_MSG_7102, "商品不存在");
            return;
        }
        if (player.CountItem(KKServerPlayer.CST_CRYSTAL) < page.costCount)
        {
            rsp.Error(ProtocolId.E_RECHARGE_GOLD_MSG_7102, "钻石不足");
            return;
        }
        rsp.Add(ProtocolId.E_RECHARGE_GOLD_MSG_7102, new BuyMoneySC());
        rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, player.AddItems(new List<ItemMsg>
        {
            KKServerPlayer.Item(KKServerPlayer.CST_CRYSTAL, -page.costCount),
            KKServerPlayer.Item(KKServerPlayer.CST_GOLD, gold),
        }));
    }

    // 商城的 VIP 礼包 (MallInfoSC 的 vipGift, giftId 为 vipGiftOrder): VIP 等级够, 还能买且钻石够 giftAfterPrice 时买下, 礼包里的东西进背包
    private void BuyVipGift(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        int giftId = Req<BuyVipGiftCS>(cmd).giftId;
        MallInfoSC mall = player.Get<MallInfoSC>();
        MallVipGiftModel gift = mall.vipGift.Find(g => g.vipGiftOrder == giftId);
        string error = gift == null || gift.lastBuyTimes <= 0 ? "礼包已售完"
            : gift.vipLvRequire > player.Get<GetVipInfoSC>().vipLv ? "VIP等级不足"
            : player.CountItem(KKServerPlayer.CST_CRYSTAL) < gift.giftAfterPrice ? "钻石不足" : null;
        if (error != null)
        {
            rsp.Error(ProtocolId.E_SHOP_VIP_BUYPACKAGE_7402, error);
            return;
        }
        gift.lastBuyTimes--;
        player.Put(mall);
        List<ItemMsg> changes = new List<ItemMsg>(gift.dropItems.rewardItems);
        changes.Add(KKServerPlayer.Item(KKServerPlayer.CST_CRYSTAL, -gift.giftAfterPrice));
        rsp.Add(ProtocolId.E_SHOP_VIP_BUYPACKAGE_7402, new BuyVipGiftSC());
        rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, player.AddItems(changes));
    }

    #endregion

    #region 邮件, 任务, 好友

    private void DeleteMail(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        int msgId = Req<CloseMsgCS>(cmd).msgId;
        GetMailSC mails = player.Get<GetMailSC>();
        mails.mailList.RemoveAll(m => m.msgId == msgId);
        player.Put(mails);
        rsp.Add(ProtocolId.E_RECHARGE_MAILBOX_MSG_5103, null);
    }

    // 领取附件: 邮件删除, 附件进背包; 邮件已不在或已过期 (liveTime 为剩余秒数) 时 code 1, 过期的邮件留着等删除
    private void ClaimMail(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        int msgId = Req<GetMailExtCS>(cmd).msgId;
        GetMailSC mails = player.Get<GetMailSC>();
        MailMsg mail = mails.mailList.Find(m => m.msgId == msgId);
        GetMailExtSC sc = new GetMailExtSC();
        if (mail == null || mail.liveTime <= 0)
        {
            sc.code = 1;
            sc.error = 1;
            rsp.Add(ProtocolId.E_RECHARGE_MAILBOX_MSG_5104, sc);
            return;
        }
        mails.mailList.Remove(mail);
        player.Put(mails);
        rsp.Add(ProtocolId.E_RECHARGE_MAILBOX_MSG_5104, sc);
        if (mail.award_list.Count > 0)
        {
            rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, player.AddItems(mail.award_list));
        }
    }

    private void ClaimAllMails(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        GetMailSC mails = player.Get<GetMailSC>();
        List<ItemMsg> awards = new List<ItemMsg>();
        foreach (MailMsg mail in mails.mailList.FindAll(m => m.award_list.Count > 0 && m.liveTime > 0))
        {
            awards.AddRange(mail.award_list);
            mails.mailList.Remove(mail);
        }
        player.Put(mails);
        rsp.Add(ProtocolId.E_RECHARGE_MAILBOX_MSG_5105, new GetAllMainExtSC());
        if (awards.Count > 0)
        {
            rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, player.AddItems(awards));
        }
    }

    // 提交任务: 任务记为已提交, 奖励进背包 (规则 taskRewards), 得到成就点 (规则 achievementPoints), 接上下一个主线任务 (规则 nextTasks), 推送更新的任务列表 (8003: 主城任务栏换成新的主线任务)
    private void SubmitTask(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        int id = Req<CompleteTaskCS>(cmd).id;
        GetTaskListSC tasks = player.Get<GetTaskListSC>();
        TaskData task = tasks.taskList.Find(t => t.id == id);
        if (task == null || task.state != 0 || task.progress < task.target)
        {
            rsp.Error(ProtocolId.E_SUBMIT_TASK_8002, task == null ? "任务不存在" : (task.state != 0 ? "任务已提交" : "任务未完成"));
            return;
        }
        // 提交过的任务留在列表里 (state 1), 每日任务计入当天完成数
        task.state = 1;
        if (task.type == 2)
        {
            tasks.taskCount++;
        }
        int points;
        if (m_state.Rule<Dictionary<string, int>>("achievementPoints").TryGetValue(task.taskId.ToString(), out points))
        {
            tasks.achCount += points;
        }
        TaskData next;
        if (m_state.Rule<Dictionary<string, TaskData>>("nextTasks").TryGetValue(task.taskId.ToString(), out next))
        {
            next.id = m_state.NextId();
            tasks.taskList.Add(next);
        }
        player.Put(tasks);

        rsp.Add(ProtocolId.E_SUBMIT_TASK_8002, new CompleteTaskSC());
        List<ItemMsg> rewards;
        if (m_state.Rule<Dictionary<string, List<ItemMsg>>>("taskRewards").TryGetValue(task.taskId.ToString(), out rewards))
        {
            rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, player.AddItems(rewards, 1));
        }
        rsp.Add(ProtocolId.E_UPDATE_TASKLIST_8003, tasks);
    }

    // 签到: 领今天 (loginCount) 的奖励 (规则 signInAwards: 道具, 数量, 要求的 VIP 等级, 同 signInSys.rc2);
    // getState 0 未领, 1 已领 (VIP 日 VIP 不够时还可补领), 2 VIP 日已领双份; VIP 够的 VIP 日一次领双份
    private void SignIn(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        GetLoginCountSC count = player.Get<GetLoginCountSC>();
        List<int[]> awards = m_state.Rule<List<int[]>>("signInAwards");
        if (count.loginCount < 1 || count.loginCount > awards.Count)
        {
            rsp.Error(ProtocolId.E_RECHARGE_REGN_MSG_6302, "没有今天的签到奖励");
            return;
        }
        int[] award = awards[count.loginCount - 1];
        bool vipDay = award[2] > 0 && player.Get<GetVipInfoSC>().vipLv >= award[2];
        int times = count.getState == 0 ? (vipDay ? 2 : 1) : (count.getState == 1 && vipDay ? 1 : 0);
        if (times == 0)
        {
            rsp.Error(ProtocolId.E_RECHARGE_REGN_MSG_6302, "今天已经签到");
            return;
        }
        count.getState = vipDay ? 2 : 1;
        player.Put(count);

        GetLoginAwardSC sc = new GetLoginAwardSC();
        sc.getState = count.getState;
        sc.itemList.Add(KKServerPlayer.Item(award[0], award[1] * times));
        rsp.Add(ProtocolId.E_RECHARGE_REGN_MSG_6302, sc);
        rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, player.AddItems(sc.itemList));
    }

    // 领活动奖励: 第 awardIndex 档 (从 1 数) 可领 (1) 时记为已领 (2), 该档奖励 (活动列表的 rewardDrops) 进背包
    private void ClaimActivityAward(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        GetActivityAwardCS cs = Req<GetActivityAwardCS>(cmd);
        GetActivityStateSC states = ActivityStates(player);
        ActivityState state = states.activityState.Find(a => a.activityId == cs.activityId);
        ActivityInfo info = player.Get<GetActivityListSC>().activityList.Find(a => a.activityId == cs.activityId);
        int index = cs.awardIndex - 1;
        if (state == null || info == null || index < 0 || index >= state.awardState.Count || index >= info.rewardDrops.Count || state.awardState[index] != 1)
        {
            rsp.Error(ProtocolId.E_RECHARGE_ACTIVITYING_MSG_6505, state != null && index >= 0 && index < state.awardState.Count && state.awardState[index] == 2 ? "奖励已领取" : "还不能领取");
            return;
        }
        state.awardState[index] = 2;
        player.Put(states);
        rsp.Add(ProtocolId.E_RECHARGE_ACTIVITYING_MSG_6505, null);
        rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, player.AddItems(info.rewardDrops[index].rewardItems));
    }

    // 幸运转盘转一次: 还有次数且钻石够 crystalNeed 时扣钻石, 奖品按已转次数 (totalNum) 轮流取转盘上的格子
    private void SpinWheel(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        TurntableInfoSC wheel = player.Get<TurntableInfoSC>();
        if (wheel.countSurplus <= 0 || wheel.itemAwardList.Count == 0 || player.CountItem(KKServerPlayer.CST_CRYSTAL) < wheel.crystalNeed)
        {
            rsp.Error(ProtocolId.E_RECHARGE_LUCKWHEEL_MSG_7123, wheel.countSurplus <= 0 ? "今天的次数已用完" : "钻石不足");
            return;
        }
        ItemMsg prize = wheel.itemAwardList[wheel.totalNum % wheel.itemAwardList.Count];
        wheel.totalNum++;
        wheel.countSurplus--;
        player.Put(wheel);

        TurntableSC sc = new TurntableSC();
        sc.countSurplus = wheel.countSurplus;
        sc.crystalSurplus = player.CountItem(KKServerPlayer.CST_CRYSTAL) - wheel.crystalNeed;
        sc.itemMsg = prize;
        rsp.Add(ProtocolId.E_RECHARGE_LUCKWHEEL_MSG_7123, sc);
        rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, player.AddItems(new List<ItemMsg> { KKServerPlayer.Item(prize.itemId, prize.itemCount), KKServerPlayer.Item(KKServerPlayer.CST_CRYSTAL, -wheel.crystalNeed) }));
    }

    // 同意好友申请: 申请删除, 对方进好友列表; 对方是玩家时他那边也成为好友, 他发出的申请删除
    private void ConfirmFriend(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        ConfirmFriendMsgCS cs = Req<ConfirmFriendMsgCS>(cmd);
        GetFriendMsgSC msgs = player.Get<GetFriendMsgSC>();
        FriendMsg msg = msgs.msgList.Find(m => m.msgId == cs.msgId);
        if (msg == null)
        {
            rsp.Error(ProtocolId.E_CONFIRM_FRIEND_MSG_5207, "申请已失效");
            return;
        }
        msgs.msgList.Remove(msg);
        player.Put(msgs);
        KKServerPlayer other = m_state.GetPlayer(msg.friendId);
        if (other != null)
        {
            GetSendFriendMsgSC sent = other.Get<GetSendFriendMsgSC>();
            sent.msgList.RemoveAll(m => m.friendId == player.m_id);
            other.Put(sent);
            GetFriendListSC theirs = other.Get<GetFriendListSC>();
            FriendData me = new FriendData();
            me.friendId = player.m_id;
            me.friendInfo = Card(player);
            theirs.friendList.Add(me);
            other.Put(theirs);
        }

        FriendData friend = new FriendData();
        friend.friendId = msg.friendId;
        friend.friendInfo = msg.friendInfo;
        GetFriendListSC friends = player.Get<GetFriendListSC>();
        friends.friendList.Add(friend);
        player.Put(friends);

        ConfirmFriendMsgSC sc = new ConfirmFriendMsgSC();
        sc.friendData = friend;
        rsp.Add(ProtocolId.E_CONFIRM_FRIEND_MSG_5207, sc);
    }

    private void RejectFriend(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        int msgId = Req<RejectFriendMsgCS>(cmd).msgId;
        GetFriendMsgSC msgs = player.Get<GetFriendMsgSC>();
        msgs.msgList.RemoveAll(m => m.msgId == msgId);
        player.Put(msgs);
        rsp.Add(ProtocolId.E_REFUSE_FRIEND_MSG_5206, new RejectFriendMsgSC());
    }

    private void RemoveFriend(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        int friendId = Req<RemoveFriendCS>(cmd).friendId;
        GetFriendListSC friends = player.Get<GetFriendListSC>();
        friends.friendList.RemoveAll(f => f.friendId == friendId);
        player.Put(friends);
        rsp.Add(ProtocolId.E_DELETE_FRIEND_MSG_5208, new RemoveFriendSC());
    }

    #endregion

    #region 实时 PVP 匹配, 充值

    // 匹配到对手: 推送 1902, 客户端用其中的地址与令牌连 TCP (KKPvpService), 对手是机器人
    private void MatchPvp(KKServerPlayer player, KKReplyList rsp)
    {
        string token = Guid.NewGuid().ToString("N");
        m_pvpTokens[token] = player.m_id;
        PVPMatchResultSC sc = new PVPMatchResultSC();
        sc.host = GameServerHost.CST_HOST;
        sc.port = m_pvpPort;
        sc.token = token;
        rsp.Add(ProtocolId.E_REAL_PVP_MATCH_RESULT_1902, sc);
    }

    // 充值下单只给订单号; 订单从不确认为已支付 (1803, 月卡 7105 都回未支付), 不发放钻石
    private void CreateOrder(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        CreateOrderSC sc = new CreateOrderSC();
        sc.orderId = m_state.NextId();
        sc.ext = string.Empty;
        rsp.Add(ProtocolId.E_CHARGING_GET_ORDER_ID_1801, sc);
    }

    #endregion
}
