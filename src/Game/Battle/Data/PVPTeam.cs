/*
 * A protobuf-net list of players under tag 1, starting empty.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    // 实时PVP队伍
    [ProtoContract]
    public class PVPTeam
    {
        [ProtoMember(1)]
        public List<PVPPlayer> players = new List<PVPPlayer>();
    }
}
