/*
 * ProtoBuf contract pairing a url string with a version string.
 */
using ProtoBuf;

namespace protocol
{
    // 资源包版本 (VersionWSC.res)
    [ProtoContract]
    public class ResVersion
    {
        [ProtoMember(1)]
        public string url;
        [ProtoMember(2)]
        public string version;
    }
}
