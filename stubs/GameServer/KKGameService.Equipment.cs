// 游戏服务器替身 (非原服务器): 铁匠铺的锻造与装备强化 (一件, 一键), 精灵穿上装备与携带道具 (一件, 一键); 规则取自 state.json 的 m_rules
using System;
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
        m_handlers[ProtocolId.E_EQUIP_ALL_1412] = PutOnEquipments;
        m_handlers[ProtocolId.E_EQUIPMENT_IMPROVE_1413] = StrengthenEquipment;
        m_handlers[ProtocolId.E_EQUIPMENT_IMPROVE_ALL_1414] = StrengthenAllEquipments;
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
        PutOn(player, cs.cardId, new int[] { cs.itemId }, cs.pos, ProtocolId.E_EQUIP_1411, new PutOnEquipmentSC(), rsp);
    }

    // 一键穿上: info 依次是第 1, 2... 个位置要穿的装备 (0 为不穿)
    private void PutOnEquipments(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        PutOnEquipmentsCS cs = Req<PutOnEquipmentsCS>(cmd);
        PutOn(player, cs.cardId, Array.ConvertAll((cs.info ?? string.Empty).Split(','), s => s.Length == 0 ? 0 : int.Parse(s)), 1, ProtocolId.E_EQUIP_ALL_1412, null, rsp);
    }

    // itemIds 从位置 firstPos 起依次放; 背包里每件都要有
    private void PutOn(KKServerPlayer player, long cardId, int[] itemIds, int firstPos, ProtocolId msgType, object reply, KKReplyList rsp)
    {
        GetCardsSC cards = player.Get<GetCardsSC>();
        Card card = cards.cards.Find(c => c.id == cardId);
        List<ItemMsg> cost = new List<ItemMsg>();
        foreach (int itemId in itemIds)
        {
            if (itemId != 0)
            {
                cost.Add(KKServerPlayer.Item(itemId, 1));
            }
        }
        if (card == null || cost.Count == 0)
        {
            rsp.Error(msgType, card == null ? "没有这只精灵" : "没有要穿的装备");
            return;
        }
        if (!CanPay(player, cost, msgType, rsp))
        {
            return;
        }
        for (int i = 0; i < itemIds.Length; i++)
        {
            if (itemIds[i] == 0)
            {
                continue;
            }
            Equipment old = card.equipments.Find(e => e.pos == firstPos + i);
            if (old != null)
            {
                cost.Add(KKServerPlayer.Item(old.itemId, -1));
                card.equipments.Remove(old);
            }
            Equipment equipment = new Equipment();
            equipment.itemId = itemIds[i];
            equipment.pos = firstPos + i;
            card.equipments.Add(equipment);
        }
        player.Put(cards);
        rsp.Add(msgType, reply);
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

    // 一键强化: 精灵身上每件可强化的装备 (规则 improvableEquipment, 不含携带道具) 未到最高等级的各升一级, 花费合计
    private void StrengthenAllEquipments(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        long cardId = Req<EquipmentOneKeyStrengthenCS>(cmd).cardId;
        List<List<ItemMsg>> costs = m_state.Rule<List<List<ItemMsg>>>("equipmentImproveCost");
        List<int> improvable = m_state.Rule<List<int>>("improvableEquipment");
        GetCardsSC cards = player.Get<GetCardsSC>();
        Card card = cards.cards.Find(c => c.id == cardId);
        List<Equipment> raising = card == null ? new List<Equipment>() : card.equipments.FindAll(e => improvable.Contains(e.itemId) && e.strengthenLevel < costs.Count);
        if (raising.Count == 0)
        {
            rsp.Error(ProtocolId.E_EQUIPMENT_IMPROVE_ALL_1414, card == null ? "没有这只精灵" : "没有可强化的装备");
            return;
        }
        List<ItemMsg> cost = new List<ItemMsg>();
        raising.ForEach(e => cost.AddRange(costs[e.strengthenLevel]));
        if (!CanPay(player, cost, ProtocolId.E_EQUIPMENT_IMPROVE_ALL_1414, rsp))
        {
            return;
        }
        raising.ForEach(e => e.strengthenLevel++);
        player.Put(cards);
        rsp.Add(ProtocolId.E_EQUIPMENT_IMPROVE_ALL_1414, null);
        rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, player.AddItems(cost.ConvertAll(i => KKServerPlayer.Item(i.itemId, -i.itemCount))));
    }
}
