// 游戏服务器替身 (非原服务器): 背包里对精灵使用道具 (7002 带精灵时): 药品恢复生命或一个技能的 PP, 规则取自 state.json 的 m_rules
// 成功时推送扣除的道具 (7002) 与改动后的精灵 (1401, 只有这一只)
using System.Collections.Generic;
using KKNetworkProtocol;
using protocol;

public partial class KKGameService
{
    private void RegisterItems()
    {
        m_handlers[ProtocolId.E_UPDATE_BACKPACK_7002] = UseItemOnCard;
    }

    // 药品 (规则 medicines: 恢复的生命, 恢复的 PP): 没有这个道具或不是药品回 ErrSC; 恢复 PP 的要选一个技能; 不带精灵时照通用回包
    private void UseItemOnCard(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        OpenItemMsgCS cs = Req<OpenItemMsgCS>(cmd);
        if (cs.cardPId == 0)
        {
            KKReplyTable.Answer(ProtocolId.E_UPDATE_BACKPACK_7002, player, rsp);
            return;
        }
        int[] effect;
        GetCardsSC cards = player.Get<GetCardsSC>();
        Card card = cards.cards.Find(c => c.id == cs.cardPId);
        if (card == null || player.CountItem(cs.itemId) <= 0 || !m_state.Rule<Dictionary<string, int[]>>("medicines").TryGetValue(cs.itemId.ToString(), out effect))
        {
            rsp.Error(ProtocolId.E_UPDATE_BACKPACK_7002, card == null ? "没有这只精灵" : "不能使用这个道具");
            return;
        }
        Skill skill = card.skills.Find(s => s.skillId == cs.skillId);
        if (effect[1] > 0 && skill == null)
        {
            rsp.Error(ProtocolId.E_UPDATE_BACKPACK_7002, "没有这个技能");
            return;
        }
        card.hp += effect[0];
        if (skill != null)
        {
            skill.pp += effect[1];
        }
        player.Put(cards);
        GetCardsSC changed = new GetCardsSC();
        changed.cards.Add(card);
        rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, player.AddItems(new List<ItemMsg> { KKServerPlayer.Item(cs.itemId, -1) }));
        rsp.Add(ProtocolId.E_GET_CHARACTER_LIST_1401, changed);
    }
}
