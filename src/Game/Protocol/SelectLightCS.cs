/*
 * ProtoBuf contract carrying one int lightId under tag 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class SelectLightCS
    {
        [ProtoMember(1)]
        public int lightId;
    }
}
