// 游戏服务器替身 (非原服务器): 一个商店刷新货架的规则 (次数与价格同 vipPrivilege.pb)
using System.Collections.Generic;

public class KKServerShopRefresh
{
    // 付的道具 (荣誉, 钻石)
    public int payItem;
    // 每天能刷新的次数, 按 VIP 等级 (第 n 个为 VIP n, 更高的取最后一个)
    public List<int> times = new List<int>();
    // 第 n 次刷新的价格 (更多次取最后一个)
    public List<int> prices = new List<int>();
}
