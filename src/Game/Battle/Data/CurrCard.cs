/*
 * A protobuf-net contract for one card: id, hp, level and exp, plus skill-use and buff lists. The
 * ProtoMember numbers are the wire tags and must stay fixed; both lists start out empty.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    // 战斗结束时上报的精灵当前状态
    [ProtoContract]
    public class CurrCard
    {
        [ProtoMember(1)]
        public long cardId;
        [ProtoMember(2)]
        public int hp;
        [ProtoMember(3)]
        public int level;
        [ProtoMember(4)]
        public int exp;
        [ProtoMember(5)]
        public List<UsedSkill> usedSkill = new List<UsedSkill>();
        [ProtoMember(6)]
        public List<Buff> buff = new List<Buff>();
    }
}
