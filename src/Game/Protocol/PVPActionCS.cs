/*
 * ProtoBuf contract with a card, a skill, a target index, a type and two nested PVPRoundState
 * messages.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class PVPActionCS
    {
        [ProtoMember(1)]
        public long cardId;
        /// <summary>
        /// selfState and targetState share the PVPRoundState layout and stay null unless tags 2 and
        /// 5 arrive.
        /// </summary>
        [ProtoMember(2)]
        public PVPRoundState selfState;
        [ProtoMember(3)]
        public int skillId;
        [ProtoMember(4)]
        public int targetBattleIndex;
        [ProtoMember(5)]
        public PVPRoundState targetState;
        [ProtoMember(6)]
        public int type;
    }
}
