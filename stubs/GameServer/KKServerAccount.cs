// 游戏服务器替身 (非原服务器): 账号服务器上的一个账号
public class KKServerAccount
{
    public string m_account;
    public string m_password;
    public int m_accountId;
    // 0: 还没有角色
    public int m_playerId;
    // 上次登录的区服, 0: 没有
    public int m_lastSrvId;
}
