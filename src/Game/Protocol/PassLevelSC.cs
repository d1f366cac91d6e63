/*
 * ProtoBuf contract carrying one int score under tag 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class PassLevelSC
    {
        [ProtoMember(1)]
        public int score;
    }
}
