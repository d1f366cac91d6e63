/*
 * Protobuf message of four strings, platform, resplatform, resversion and version, under tags 1 to
 * 4; any that are absent deserialize as null.
 */
using ProtoBuf;

namespace protocol
{
    // 向账号服务器查询客户端与资源版本
    [ProtoContract]
    public class VersionWCS
    {
        [ProtoMember(1)]
        public string platform;
        [ProtoMember(2)]
        public string resplatform;
        [ProtoMember(3)]
        public string resversion;
        [ProtoMember(4)]
        public string version;
    }
}
