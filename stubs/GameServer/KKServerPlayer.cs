// 游戏服务器替身 (非原服务器): 一个玩家的数据, 按回包消息的类型名分节 (节的内容即该消息的 JSON)
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;
using KKNetworkProtocol;
using protocol;

public class KKServerPlayer
{
    public const int CST_GOLD = 100000001;
    public const int CST_CRYSTAL = 100000002;
    public const int CST_PVP_BOOK = 100000008;
    public const int CST_PLAYER_EXP = 100000004;
    public const int CST_ORE = 110000005;

    public int m_id;
    // 下一次 HTTP 回包附带的推送 (如实时 PVP 结算)
    public List<KKProtocol.RspMsgCntx> m_pending = new List<KKProtocol.RspMsgCntx>();
    // 好友切磋时实时 PVP 的对手 (为 null 时是共用节 PVPPlayer 里的机器人), 结算后清除
    public PVPPlayer m_pvpOpponent;

    // 玩家自己的节, 改动只写这里
    private JsonObject m_sections;
    // 共用节, 玩家没有该节时读这里
    private JsonObject m_common;

    public KKServerPlayer(int id, JsonObject sections, JsonObject common)
    {
        m_id = id;
        m_sections = sections;
        m_common = common;
    }

    public bool Has(Type type)
    {
        return m_sections.ContainsKey(type.Name) || m_common.ContainsKey(type.Name);
    }

    // 该节的一份拷贝, 没有时为空消息
    public object Get(Type type)
    {
        JsonNode node = m_sections[type.Name] ?? m_common[type.Name];
        return node == null ? Activator.CreateInstance(type) : node.Deserialize(type, KKServerState.m_staJsonOptions);
    }

    public T Get<T>() where T : new()
    {
        return (T)Get(typeof(T));
    }

    // 写回该消息类型的节
    public void Put(object msg)
    {
        m_sections[msg.GetType().Name] = JsonSerializer.SerializeToNode(msg, msg.GetType(), KKServerState.m_staJsonOptions);
    }

    public int CountItem(int itemId)
    {
        ItemMsg item = Get<GetBackpackSC>().itemList.Find(i => i.itemId == itemId);
        return item == null ? 0 : item.itemCount;
    }

    // 背包增减 (数量为负即扣除), 返回推送 E_UPDATE_BACKPACK_7002 的变化量
    public UpdataItemMsgSC AddItems(List<ItemMsg> changes, int showType = 0)
    {
        GetBackpackSC backpack = Get<GetBackpackSC>();
        UpdataItemMsgSC update = new UpdataItemMsgSC();
        update.showType = showType;
        foreach (ItemMsg change in changes)
        {
            ItemMsg item = backpack.itemList.Find(i => i.itemId == change.itemId);
            if (item == null)
            {
                item = new ItemMsg();
                item.itemId = change.itemId;
                backpack.itemList.Add(item);
            }
            item.itemCount += change.itemCount;
            if (item.itemCount <= 0)
            {
                backpack.itemList.Remove(item);
            }
            update.itemList.Add(Item(change.itemId, change.itemCount));
        }
        Put(backpack);
        return update;
    }

    public static ItemMsg Item(int itemId, int count)
    {
        ItemMsg item = new ItemMsg();
        item.itemId = itemId;
        item.itemCount = count;
        return item;
    }
}
