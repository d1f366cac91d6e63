/*
 * ProtoBuf contract carrying one int playerId under tag 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class SeeOtherPlayerInfoCS
    {
        [ProtoMember(1)]
        public int playerId;
    }
}
