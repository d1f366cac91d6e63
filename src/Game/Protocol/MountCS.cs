/*
 * ProtoBuf contract carrying one int mountId under tag 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class MountCS
    {
        [ProtoMember(1)]
        public int mountId;
    }
}
