/*
 * Protobuf-net message pairing a buffId with its number of rounds.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class Buff
    {
        [ProtoMember(1)]
        public int buffId;
        [ProtoMember(2)]
        public int rounds;
    }
}
