/*
 * ProtoBuf contract with a 64-bit cardPId, an int itemId and an int skillId.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class OpenItemMsgCS
    {
        [ProtoMember(1)]
        public long cardPId;
        [ProtoMember(2)]
        public int itemId;
        [ProtoMember(3)]
        public int skillId;
    }
}
