/*
 * ProtoBuf contract carrying one int userState under tag 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class LoginSC
    {
        [ProtoMember(1)]
        public int userState;
    }
}
