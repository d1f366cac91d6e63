/*
 * Drives the login flow through the login window: typing into its inputs, clicking its buttons and
 * waiting for popups or the next panel. The static KKLoginWindow.m_currSelectedServerInfo serves
 * as the sign that a server list arrived, so refused logins and registrations are checked by its
 * staying null. New accounts page through the opening dialog in ToPlayerCreation before creating a
 * player and choosing a starter pet. LoginElsewhere sends a raw protobuf account login over
 * HttpClient to the client's own login URL, which makes the game session's next heartbeat fail
 * with 101.
 */
using System;
using System.IO;
using System.Net.Http;
using KKNetworkProtocol;
using protocol;
using UnityEngine;
using Xunit;

/// <summary>
/// 启动: KKAppManager -> 登录窗口 -> 账号服务器 -> 选服 -> 游戏服务器 -> 主城
/// </summary>
public class LoginTests
{
    private const string CST_CITY = "CityUIRoot/ChildRoot/CityMainUIController/";
    private const string CST_POPUP = "PopupWindow_UI Root(Clone)/m_contentLabel";
    private const string CST_CREATOR_TITLE = "KKLoginWindow/m_playerCreatorPanel/Root/Title/Label";

    [Fact]
    public void ExistingAccountReachesCityFilledFromServer()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();

            // Account tester arrives with the name 小智, level 8, 12000 gold and 300 crystal, all
            // filled in from the server.
            Assert.Equal("小智", GameSession.Text(CST_CITY + "m_nameLabel"));
            Assert.Equal("8", GameSession.Text(CST_CITY + "m_lvLabel"));
            Assert.Equal("12000", GameSession.Text("CurrencyUIRoot/Camera/Anchor-Top/RichesPanel/m_goldLabel"));
            Assert.Equal("300", GameSession.Text("CurrencyUIRoot/Camera/Anchor-Top/RichesPanel/m_crystalLabel"));
        }
    }

    //新账号: 首次登录即建立 -> 开场对话 -> 创建角色 (性别, 随机名字) -> 选初始精灵 -> 角色数据 -> 主城
    [Fact]
    public void NewAccountCreatesPlayerAndStarterPetThenReachesCity()
    {
        using (GameSession game = new GameSession())
        {
            game.Login("newbie", "pw1");
            ToPlayerCreation(game);

            game.Run("click KKLoginWindow/m_MakePlayerGirlBtn");
            game.Run("type KKLoginWindow/m_playerCInput 小茂");
            // The random-name button replaces the typed name, so the value read back must differ
            // from 小茂.
            game.Run("click KKLoginWindow/m_playerCRandNameBtn");
            string name = Input("KKLoginWindow/m_playerCInput");
            Assert.NotEqual("小茂", name);
            game.Run("click KKLoginWindow/m_MakePlayerOKBtn");
            // The creator title switching to ACTIVITY_TITLE_176 marks the starter choice step.
            game.WaitFor(() => GameSession.Text(CST_CREATOR_TITLE) == Localization.Get("ACTIVITY_TITLE_176"), "the starter choice");

            //第一个精灵球是表里 orederId 3 的精灵
            game.Run("click KKLoginWindow/m_MakePlayer/SelectPet/Pet1");
            game.WaitFor(() => GameSession.Text("KKLoginWindow/m_playerCreatorPanel/Root/SelectPet/Des2/Title") == "水泡龟", "the chosen pet's card");
            game.Run("click KKLoginWindow/m_playerCConfirmBtn");
            game.WaitFor(() => GameSession.Text(CST_CITY + "m_nameLabel") == name, "the city");

            Assert.Equal("1", GameSession.Text(CST_CITY + "m_lvLabel"));
            // Assert.Single requires exactly one pet, the chosen starter with card 170100007.
            Assert.Equal(170100007, Assert.Single(KKCharacterDataMgr.SharedInstance().GetPbCharacterList()).cardId);
        }
    }

    //名字: 空名与过长在本地提示, 已被使用的名字由服务器回错误
    [Fact]
    public void PlayerNameIsCheckedLocallyAndByServer()
    {
        using (GameSession game = new GameSession())
        {
            game.Login("newbie", "pw1");
            ToPlayerCreation(game);

            // Typing with no text leaves the name empty, which is refused at once with
            // REGISTER_ERROR_5.
            game.Run("type KKLoginWindow/m_playerCInput");
            game.Run("click KKLoginWindow/m_MakePlayerOKBtn");
            Assert.Equal(Localization.Get("REGISTER_ERROR_5"), GameSession.Text(CST_POPUP));

            // The nine-character name is refused locally with ACTIVITY_TITLE_177, without waiting
            // for a reply.
            game.Run("type KKLoginWindow/m_playerCInput 一二三四五六七八九");
            game.Run("click KKLoginWindow/m_MakePlayerOKBtn");
            Assert.Equal(Localization.Get("ACTIVITY_TITLE_177"), GameSession.Text(CST_POPUP));

            game.Run("type KKLoginWindow/m_playerCInput 小智");
            game.Run("click KKLoginWindow/m_MakePlayerOKBtn");
            // The taken name is refused by the server, so the popup is awaited; the title stays
            // ACTIVITY_TITLE_174, so the panel remains on the name step.
            game.WaitFor(() => GameSession.Text(CST_POPUP) == "名字已被使用", "the server's answer");
            Assert.Equal(Localization.Get("ACTIVITY_TITLE_174"), GameSession.Text(CST_CREATOR_TITLE));
        }
    }

    //错误密码与空账号名: 弹出提示, 不给服务器列表
    [Fact]
    public void WrongPasswordOrEmptyAccountShowsPopupAndNoServerList()
    {
        using (GameSession game = new GameSession())
        {
            game.Run("type KKLoginWindow/m_loginUserNameInput tester");
            game.Run("type KKLoginWindow/m_loginPasswordInput 654321");
            game.Run("click KKLoginWindow/m_loginConfirmBtn");
            game.WaitFor(() => GameSession.Text(CST_POPUP) == "密码错误", "the popup");
            Assert.Null(KKLoginWindow.m_currSelectedServerInfo);

            game.Run("type KKLoginWindow/m_loginUserNameInput");
            game.Run("click KKLoginWindow/m_loginConfirmBtn");
            // The empty account is refused locally at once; the half-second step then checks that
            // no server list arrives later.
            Assert.Equal(Localization.Get("REGISTER_ERROR_1"), GameSession.Text(CST_POPUP));
            game.Step(0.5f);
            Assert.Null(KKLoginWindow.m_currSelectedServerInfo);
        }
    }

    //注册 (10007): 登录面板的注册按钮; 新账号登录并记下, 已有的账号名回错误
    [Fact]
    public void RegisterPanelCreatesAccountAndRefusesTakenName()
    {
        using (GameSession game = new GameSession())
        {
            game.Run("click KKLoginWindow/m_loginRegBtn");
            game.Run("type KKLoginWindow/m_registerUserNameInput tester");
            game.Run("type KKLoginWindow/m_registerPasswordInput abc");
            game.Run("type KKLoginWindow/m_registerConfirmPwInput abc");
            game.Run("click KKLoginWindow/m_registerConfirmBtn");
            // tester already exists, so registering it is refused.
            game.WaitFor(() => GameSession.Text(CST_POPUP) == "账号已存在", "the popup");

            game.Run("type KKLoginWindow/m_registerUserNameInput ash");
            game.Run("click KKLoginWindow/m_registerConfirmBtn");
            // Registering ash logs in and fetches the server list, stores ash as the account id
            // and hides the register panel.
            game.WaitFor(() => KKLoginWindow.m_currSelectedServerInfo != null, "the server list");
            Assert.Equal("ash", KKUserAccount.SharedInstance().GetAccountId());
            Assert.False(GameHost.Find("KKLoginWindow/m_registerPanel").activeSelf);
        }
    }

    //注册时两次输入的密码不一致: 弹出提示, 不注册, 注册面板还在
    [Fact]
    public void RegisterRefusesMismatchedPasswords()
    {
        using (GameSession game = new GameSession())
        {
            game.Run("click KKLoginWindow/m_loginRegBtn");
            game.Run("type KKLoginWindow/m_registerUserNameInput ash");
            game.Run("type KKLoginWindow/m_registerPasswordInput abc");
            game.Run("type KKLoginWindow/m_registerConfirmPwInput abd");
            game.Run("click KKLoginWindow/m_registerConfirmBtn");
            // The popup is present immediately; one second later there is still no server list and
            // the panel is still open.
            Assert.NotNull(GameSession.Existing(CST_POPUP));
            game.Step(1.0f);
            Assert.Null(KKLoginWindow.m_currSelectedServerInfo);
            Assert.True(GameHost.Find("KKLoginWindow/m_registerPanel").activeSelf);
        }
    }

    //会话失效 (101): 同一账号在别处登录, 下一次心跳回 101 -> 提示 -> 确认后回到登录窗口, 可再登录
    [Fact]
    public void SessionExpiredReturnsToLoginWindowAndLogsInAgain()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            LoginElsewhere("tester", "123456");

            //心跳每 10 秒一次
            EngineHost.Run(10.5f);
            game.WaitFor(() => GameSession.Text("QueryWindow_UI Root(Clone)/m_content") == Localization.Get("SESSION_EXPIRED"), "the query window");
            // The click is sent again on every check until the login window exists.
            game.WaitFor(() => game.Run("click \"QueryWindow_UI Root(Clone)/m_oneBtnGo\"") != null && GameHost.Find("KKLoginWindow") != null, "the login window");
            Assert.Null(GameHost.Find("CityUIRoot"));

            //再登录一次 (新会话) 又回到主城
            KKLoginWindow.m_currSelectedServerInfo = null;
            game.EnterCity();
            Assert.Equal("小智", GameSession.Text(CST_CITY + "m_nameLabel"));
        }
    }

    //开场对话: 点对话框翻页, 直到创建角色面板出现
    private static void ToPlayerCreation(GameSession game)
    {
        game.WaitFor(() =>
        {
            // Each poll clicks the opening dialog to turn a page, until the creator panel is
            // active with the name-step title.
            game.Run("click KKLoginWindow/m_OpenAnimationTake");
            return GameSession.Text(CST_CREATOR_TITLE) == Localization.Get("ACTIVITY_TITLE_174") && GameHost.Find("KKLoginWindow/m_playerCreatorPanel").activeInHierarchy;
        }, "the player creation panel");
    }

    private static string Input(string path)
    {
        // Reads UIInput.value, the text held by the input.
        return GameHost.Find(path).GetComponent<UIInput>().value;
    }

    //账号登录回包里的公告: 登录公告窗口弹出服务器的公告, 点关闭按钮关掉
    [Fact]
    public void AccountLoginShowsTheServersNotice()
    {
        using (GameSession game = new GameSession())
        {
            const string CST_LOGIN_NOTICE = "LoginNoticeWindow_UI Root(Clone)";
            game.Run("type KKLoginWindow/m_loginUserNameInput tester");
            game.Run("type KKLoginWindow/m_loginPasswordInput 123456");
            game.Run("click KKLoginWindow/m_loginConfirmBtn");
            game.WaitFor(() => GameSession.Existing(CST_LOGIN_NOTICE + "/m_noticeLabel") != null, "the login notice");
            game.Step(0.1f);
            // The notice text must match the server's notice exactly.
            Assert.Equal("青叶镇服务器今日 10:00 例行维护完毕，祝各位训练家游戏愉快！", GameSession.Text(CST_LOGIN_NOTICE + "/m_noticeLabel"));

            game.Run("click \"" + CST_LOGIN_NOTICE + "/m_closeBtn\"");
            game.Step(0.1f);
            Assert.Null(GameSession.Existing(CST_LOGIN_NOTICE));
        }
    }

    //另一台设备用同一账号登录账号服务器 (10002)
    private static void LoginElsewhere(string account, string password)
    {
        // The LoginWCS body is serialized into the cmd of a ReqMsgCntx envelope tagged 10002, and
        // the envelope itself is serialized as the POST body.
        LoginWCS cs = new LoginWCS();
        cs.account = account;
        cs.password = password;
        KKProtocol.ReqMsgCntx req = new KKProtocol.ReqMsgCntx();
        req.msgType = ProtocolId.E_LOGIN_LOGIN_SERVER_10002;
        req.cmd = KKProtocol.PBSerialize(cs);
        using (HttpClient http = new HttpClient())
        {
            // Blocks on .Result, so the request completes before the test goes on.
            byte[] body = http.PostAsync(KKPlatformDataMgr.SharedInstance().GetLoginUrl(), new ByteArrayContent(KKProtocol.PBSerialize(req))).Result.Content.ReadAsByteArrayAsync().Result;
            // The first parsed response must carry code 0, so the second login was accepted.
            Assert.Equal(0, KKProtocol.ParseRspList(body)[0].code);
        }
    }
}
