/*
 * ProtoBuf contract carrying one int zodiacId under tag 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class ResetSignCS
    {
        [ProtoMember(1)]
        public int zodiacId;
    }
}
