/*
 * ProtoBuf contract carrying one int count_down under tag 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class ServerStopSC
    {
        [ProtoMember(1)]
        public int count_down;
    }
}
