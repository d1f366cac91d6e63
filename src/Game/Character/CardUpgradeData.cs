/*
 * Protobuf message pairing one card id with the experience potions used on it.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    // 一只精灵吃经验药水的记录（CardUpgradeCS.datalist）
    [ProtoContract]
    public class CardUpgradeData
    {
        [ProtoMember(1)]
        public long cardId;
        [ProtoMember(2)]
        public List<CardUpgradeUsingItem> usingItems = new List<CardUpgradeUsingItem>();
    }
}
