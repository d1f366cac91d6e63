/*
 * ProtoBuf contract carrying one int itemId under tag 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class HuntUsingItemCS
    {
        [ProtoMember(1)]
        public int itemId;
    }
}
