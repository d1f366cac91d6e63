// 游戏服务器替身 (非原服务器): 精灵养成的一条规则 (进阶, 升星, 进化, 召唤), 取自精灵表的条件; 铁匠铺的锻造也用它
using System.Collections.Generic;
using protocol;

public class KKServerPetRule
{
    // 需要的精灵等级 (锻造: 铁匠铺等级)
    public int needLv;
    // 进化后的精灵 id
    public int superiorId;
    // 花费 (金币也是一个道具)
    public List<ItemMsg> cost = new List<ItemMsg>();
    // 召唤出的精灵
    public Card card;
}
