/*
 * Protobuf message carrying one 64-bit long, enemyPId, under tag 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class StartHuntingCS
    {
        [ProtoMember(1)]
        public long enemyPId;
    }
}
