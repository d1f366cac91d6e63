/*
 * Protobuf message carrying one int npcId under tag 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class VisitNPCCS
    {
        [ProtoMember(1)]
        public int npcId;
    }
}
