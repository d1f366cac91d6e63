/*
 * ProtoBuf contract of six strings: account, activation code, password, platform, sub-platform and
 * version.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class RegisterCS
    {
        [ProtoMember(1)]
        public string account;
        /// <summary>
        /// A null activationCode is left off the wire and reads back as null.
        /// </summary>
        [ProtoMember(2)]
        public string activationCode;
        [ProtoMember(3)]
        public string password;
        [ProtoMember(4)]
        public string platform;
        [ProtoMember(5)]
        public string subPlatform;
        [ProtoMember(6)]
        public string version;
    }
}
