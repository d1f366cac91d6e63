/*
 * ProtoBuf contract carrying one int cardId under tag 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class SendCDKeySC
    {
        [ProtoMember(1)]
        public int cardId;
    }
}
