/*
 * ProtoBuf contract carrying one int num under tag 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class ReceiveMineralCS
    {
        [ProtoMember(1)]
        public int num;
    }
}
