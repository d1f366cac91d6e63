/*
 * ProtoBuf contract wrapping a list of PVPTeam entries as teams.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class PVPGetBattleSC
    {
        [ProtoMember(1)]
        public List<PVPTeam> teams = new List<PVPTeam>();
    }
}
