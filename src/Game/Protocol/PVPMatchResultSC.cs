/*
 * ProtoBuf contract with an int code, a host and port pair, and a token string.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class PVPMatchResultSC
    {
        [ProtoMember(1)]
        public int code;
        [ProtoMember(2)]
        public string host;
        [ProtoMember(3)]
        public int port;
        [ProtoMember(4)]
        public string token;
    }
}
