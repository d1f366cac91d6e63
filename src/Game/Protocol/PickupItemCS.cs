/*
 * ProtoBuf contract carrying one int id under tag 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class PickupItemCS
    {
        [ProtoMember(1)]
        public int id;
    }
}
