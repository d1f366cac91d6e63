/*
 * Protobuf message carrying one int targetId under tag 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class StartPlunderCS
    {
        [ProtoMember(1)]
        public int targetId;
    }
}
