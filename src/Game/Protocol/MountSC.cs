/*
 * ProtoBuf contract pairing a mountingPetId with a playerId.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class MountSC
    {
        [ProtoMember(1)]
        public int mountingPetId;
        [ProtoMember(2)]
        public int playerId;
    }
}
