/*
 * Protobuf message carrying one int cardModelId under tag 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class SummonCardCS
    {
        [ProtoMember(1)]
        public int cardModelId;
    }
}
