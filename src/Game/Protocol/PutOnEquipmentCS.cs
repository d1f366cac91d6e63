/*
 * ProtoBuf contract with a 64-bit cardId, an int itemId and an int pos.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class PutOnEquipmentCS
    {
        [ProtoMember(1)]
        public long cardId;
        [ProtoMember(2)]
        public int itemId;
        [ProtoMember(3)]
        public int pos;
    }
}
