using ProtoBuf;

namespace protocol
{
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
