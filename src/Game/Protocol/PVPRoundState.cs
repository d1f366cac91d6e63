/*
 * ProtoBuf contract with a 64-bit cardId, hp, itemId_pos1 and level, nested twice in PVPActionCS.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class PVPRoundState
    {
        [ProtoMember(1)]
        public long cardId;
        [ProtoMember(2)]
        public int hp;
        [ProtoMember(3)]
        public int itemId_pos1;
        [ProtoMember(4)]
        public int level;
    }
}
