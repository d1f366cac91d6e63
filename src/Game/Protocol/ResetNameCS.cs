/*
 * ProtoBuf contract carrying one resetName string under tag 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class ResetNameCS
    {
        [ProtoMember(1)]
        public string resetName;
    }
}
