/*
 * Protobuf record of three strings, notice, url and version; each is null when its tag is absent.
 */
using ProtoBuf;

namespace protocol
{
    // 客户端版本与更新公告 (VersionWSC.ver)
    [ProtoContract]
    public class VersionInfo
    {
        [ProtoMember(1)]
        public string notice;
        [ProtoMember(2)]
        public string url;
        [ProtoMember(3)]
        public string version;
    }
}
