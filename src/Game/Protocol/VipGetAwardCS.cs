/*
 * Protobuf message carrying one int vipId under tag 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class VipGetAwardCS
    {
        [ProtoMember(1)]
        public int vipId;
    }
}
