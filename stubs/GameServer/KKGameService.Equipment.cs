// 游戏服务器替身 (非原服务器): 铁匠铺的锻造与装备强化, 精灵穿上装备与携带道具; 规则取自 state.json 的 m_rules
using System.Collections.Generic;
using KKNetworkProtocol;
using protocol;

public partial class KKGameService
{
    private const int CST_SMITHY_ID = 10000008;

    private void RegisterEquipmentHandlers()
    {
        m_handlers[ProtocolId.E_FORGING_EQUIPMENT_1141] = Forge;
        m_handlers[ProtocolId.E_EQUIP_1411] = PutOnEquipment;
        m_handlers[ProtocolId.E_EQUIPMENT_IMPROVE_1413] = StrengthenEquipment;
    }

    // 锻造: 铁匠铺等级够 (规则 forging 的 needLv), 付得起金币, 矿石与材料, 锻出的一件进背包
    private void Forge(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        int itemId = Req<StartForgingCS>(cmd).itemId;
        KKServerPetRule rule;
        if (!m_state.Rule<Dictionary<string, KKServerPetRule>>("forging").TryGetValue(itemId.ToString(), out rule))
        {
            rsp.Error(ProtocolId.E_FORGING_EQUIPMENT_1141, "不能锻造这件装备");
            return;
        }
        Building smithy = player.Get<GetBuildingsSC>().buildings.Find(b => b.id == CST_SMITHY_ID);
        if (smithy == null || smithy.level < rule.needLv)
        {
            rsp.Error(ProtocolId.E_FORGING_EQUIPMENT_1141, "铁匠铺等级不足");
            return;
        }
        if (!CanPay(player, rule.cost, ProtocolId.E_FORGING_EQUIPMENT_1141, rsp))
        {
            return;
        }
        List<ItemMsg> changes = rule.cost.ConvertAll(i => KKServerPlayer.Item(i.itemId, -i.itemCount));
        changes.Add(KKServerPlayer.Item(itemId, 1));
        rsp.Add(ProtocolId.E_FORGING_EQUIPMENT_1141, new StartForgingSC());
        rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, player.AddItems(changes));
    }

    // 穿上: 背包里的一件放到精灵的这个位置, 原来在这个位置的回到背包 (换下)
    private void PutOnEquipment(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        PutOnEquipmentCS cs = Req<PutOnEquipmentCS>(cmd);
        GetCardsSC cards = player.Get<GetCardsSC>();
        Card card = cards.cards.Find(c => c.id == cs.cardId);
        if (card == null || player.CountItem(cs.itemId) < 1)
        {
            rsp.Error(ProtocolId.E_EQUIP_1411, card == null ? "没有这只精灵" : "背包里没有这件装备");
            return;
        }
        List<ItemMsg> cost = new List<ItemMsg> { KKServerPlayer.Item(cs.itemId, 1) };
        Equipment old = card.equipments.Find(e => e.pos == cs.pos);
        if (old != null)
        {
            cost.Add(KKServerPlayer.Item(old.itemId, -1));
            card.equipments.Remove(old);
        }
        Equipment equipment = new Equipment();
        equipment.itemId = cs.itemId;
        equipment.pos = cs.pos;
        card.equipments.Add(equipment);
        player.Put(cards);
        rsp.Add(ProtocolId.E_EQUIP_1411, new PutOnEquipmentSC());
        PushCardChange(player, card, cost, rsp);
    }

    // 强化: 精灵身上这个位置的装备升一级, 花费按目标等级取规则 equipmentImproveCost 的一行, 行数即最高等级; 不暴击
    private void StrengthenEquipment(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        EquipmentStrengthenCS cs = Req<EquipmentStrengthenCS>(cmd);
        List<List<ItemMsg>> costs = m_state.Rule<List<List<ItemMsg>>>("equipmentImproveCost");
        GetCardsSC cards = player.Get<GetCardsSC>();
        Card card = cards.cards.Find(c => c.id == cs.cardId);
        Equipment equipment = card == null ? null : card.equipments.Find(e => e.pos == cs.pos && e.itemId == cs.itemId);
        if (equipment == null || equipment.strengthenLevel >= costs.Count)
        {
            rsp.Error(ProtocolId.E_EQUIPMENT_IMPROVE_1413, equipment == null ? "精灵没有这件装备" : "装备已强化到最高等级");
            return;
        }
        List<ItemMsg> cost = costs[equipment.strengthenLevel];
        if (!CanPay(player, cost, ProtocolId.E_EQUIPMENT_IMPROVE_1413, rsp))
        {
            return;
        }
        equipment.strengthenLevel++;
        player.Put(cards);
        rsp.Add(ProtocolId.E_EQUIPMENT_IMPROVE_1413, new EquipmentStrengthenSC());
        rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, player.AddItems(cost.ConvertAll(i => KKServerPlayer.Item(i.itemId, -i.itemCount))));
    }
}
