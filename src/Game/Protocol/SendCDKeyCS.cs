/*
 * ProtoBuf contract carrying one cdkey string under tag 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class SendCDKeyCS
    {
        [ProtoMember(1)]
        public string cdkey;
    }
}
