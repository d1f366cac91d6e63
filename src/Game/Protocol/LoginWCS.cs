/*
 * ProtoBuf contract with eight fields at tags 1 to 8: seven strings and the bool rapid.
 */
using ProtoBuf;

namespace protocol
{
    // 账号服务器登录请求
    [ProtoContract]
    public class LoginWCS
    {
        /// <summary>
        /// A string field left null is not written to the wire, and the receiver then reads it back
        /// as null.
        /// </summary>
        [ProtoMember(1)]
        public string account;
        [ProtoMember(2)]
        public string ext;
        [ProtoMember(3)]
        public string password;
        [ProtoMember(4)]
        public string platform;
        [ProtoMember(5)]
        public bool rapid;
        [ProtoMember(6)]
        public string subPlatform;
        [ProtoMember(7)]
        public string systemInfo;
        [ProtoMember(8)]
        public string version;
    }
}
