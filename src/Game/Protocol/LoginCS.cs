/*
 * ProtoBuf contract pairing an account string with an int srvId.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class LoginCS
    {
        [ProtoMember(1)]
        public string account;
        [ProtoMember(2)]
        public int srvId;
    }
}
