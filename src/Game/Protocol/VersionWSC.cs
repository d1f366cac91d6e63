/*
 * Protobuf message with a list of ResVersion, starting empty, and one VersionInfo under tag 2.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class VersionWSC
    {
        [ProtoMember(1)]
        public List<ResVersion> res = new List<ResVersion>();
        [ProtoMember(2)]
        public VersionInfo ver;
    }
}
