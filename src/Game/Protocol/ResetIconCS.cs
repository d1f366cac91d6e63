/*
 * ProtoBuf contract carrying one iconUrl string under tag 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class ResetIconCS
    {
        [ProtoMember(1)]
        public string iconUrl;
    }
}
