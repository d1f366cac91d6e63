/*
 * ProtoBuf contract with ServerSection and ServerItem lists at tags 1 and 2, the same element
 * types LoginWSC sends at tags 8 and 10.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class ServerListWSC
    {
        [ProtoMember(1)]
        public List<ServerSection> sectionList = new List<ServerSection>();
        [ProtoMember(2)]
        public List<ServerItem> srvList = new List<ServerItem>();
    }
}
