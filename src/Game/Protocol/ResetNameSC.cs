/*
 * ProtoBuf contract pairing an int playerId with a resetName string.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class ResetNameSC
    {
        [ProtoMember(1)]
        public int playerId;
        [ProtoMember(2)]
        public string resetName;
    }
}
