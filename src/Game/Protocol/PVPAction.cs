/*
 * ProtoBuf contract with a battle index, a 64-bit cardId, a skillId and an int type.
 */
using ProtoBuf;

namespace protocol
{
    // 实时 PVP 一回合里的一个行动 (PVPRoundActionsSC 里的一项)
    [ProtoContract]
    public class PVPAction
    {
        [ProtoMember(1)]
        public int actionBattleIndex;
        [ProtoMember(2)]
        public long cardId;
        [ProtoMember(3)]
        public int skillId;
        [ProtoMember(4)]
        public int type;
    }
}
