/*
 * Carries a long cardId, a uint itemId and an int pos as fields 1 to 3.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class EquipmentStrengthenCS
    {
        [ProtoMember(1)]
        public long cardId;
        [ProtoMember(2)]
        public uint itemId;
        [ProtoMember(3)]
        public int pos;
    }
}
