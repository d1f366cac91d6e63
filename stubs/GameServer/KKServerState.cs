// 游戏服务器替身 (非原服务器): 状态文件 state.json 的内容 (账号, 玩家, 共用数据, 新玩家模板, 规则), 只在内存里改动
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

public class KKServerState
{
    public static readonly JsonSerializerOptions m_staJsonOptions = new JsonSerializerOptions
    {
        IncludeFields = true,
        ReadCommentHandling = JsonCommentHandling.Skip,
        AllowTrailingCommas = true,
    };

    // 新建角色, 卡牌, 邮件, 任务, 订单共用的流水号
    public int m_nextId;
    public List<KKServerAccount> m_accounts = new List<KKServerAccount>();
    // 各玩家都读得到的节 (服务器列表, 商店货架, 对手...), 玩家自己有同名节时以玩家的为准
    public JsonObject m_common = new JsonObject();
    // 新角色的初始各节
    public JsonObject m_newPlayer = new JsonObject();
    // 服务器规则: 初始精灵, 建筑升级花费, 出售价格, 任务奖励
    public JsonObject m_rules = new JsonObject();
    // 玩家 id -> 各节 (节名为回包消息的类型名)
    public Dictionary<string, JsonObject> m_players = new Dictionary<string, JsonObject>();

    // 公会 id -> 各节 (AllianceInfoSC 公会与成员, ApplyForAllianceListSC 入会申请, GetChatSC 公会聊天)
    public Dictionary<string, JsonObject> m_guilds = new Dictionary<string, JsonObject>();

    private Dictionary<int, KKServerPlayer> m_playerCache = new Dictionary<int, KKServerPlayer>();

    public static KKServerState Load(string path)
    {
        return JsonSerializer.Deserialize<KKServerState>(File.ReadAllText(path), m_staJsonOptions);
    }

    public int NextId()
    {
        return m_nextId++;
    }

    public KKServerAccount FindAccount(string name)
    {
        return m_accounts.Find(a => a.m_account == name);
    }

    // 没有该玩家时返回 null
    public KKServerPlayer GetPlayer(int id)
    {
        KKServerPlayer player;
        if (!m_playerCache.TryGetValue(id, out player))
        {
            JsonObject sections;
            if (id == 0 || !m_players.TryGetValue(id.ToString(), out sections))
            {
                return null;
            }
            player = new KKServerPlayer(id, sections, m_common);
            m_playerCache[id] = player;
        }
        return player;
    }

    // 按新玩家模板建一个角色
    public KKServerPlayer CreatePlayer()
    {
        int id = NextId();
        m_players[id.ToString()] = (JsonObject)m_newPlayer.DeepClone();
        return GetPlayer(id);
    }

    // 只读共用节的玩家 (账号服务器上还没有角色时)
    public KKServerPlayer Guest()
    {
        return new KKServerPlayer(0, new JsonObject(), m_common);
    }

    // 公会的各节, 像玩家的节一样按消息类型读写; 没有该公会时返回 null
    public KKServerPlayer GetGuild(int id)
    {
        JsonObject sections;
        return m_guilds.TryGetValue(id.ToString(), out sections) ? new KKServerPlayer(id, sections, new JsonObject()) : null;
    }

    public T Rule<T>(string name)
    {
        JsonNode node = m_rules[name];
        return node == null ? default(T) : node.Deserialize<T>(m_staJsonOptions);
    }
}
