/*
 * ProtoBuf contract with md5, platform and sys strings and a 64-bit regTime.
 */
using ProtoBuf;

namespace protocol
{
    // 向账号服务器登记设备
    [ProtoContract]
    public class RegisterDeviceWCS
    {
        [ProtoMember(1)]
        public string md5;
        [ProtoMember(2)]
        public string platform;
        [ProtoMember(3)]
        public long regTime;
        [ProtoMember(4)]
        public string sys;
    }
}
