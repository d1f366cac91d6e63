/*
 * Holds a list of PlayerInfo entries as field 1; it starts empty.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class GetBlacklistListSC
    {
        [ProtoMember(1)]
        public List<PlayerInfo> list = new List<PlayerInfo>();
    }
}
