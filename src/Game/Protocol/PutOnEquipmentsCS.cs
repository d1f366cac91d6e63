/*
 * ProtoBuf contract pairing a 64-bit cardId with one info string.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class PutOnEquipmentsCS
    {
        [ProtoMember(1)]
        public long cardId;
        [ProtoMember(2)]
        public string info;
    }
}
