/*
 * Protobuf message pairing a playerId with a nested SkinInfo, null when absent.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class SkinInfoSyncS
    {
        [ProtoMember(1)]
        public int playerId;
        [ProtoMember(2)]
        public SkinInfo skinInfo;
    }
}
