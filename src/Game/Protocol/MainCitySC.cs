/*
 * ProtoBuf contract with Building and Card lists, a nested PlayerInfo and a Formation.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class MainCitySC
    {
        [ProtoMember(1)]
        public List<Building> buildings = new List<Building>();
        [ProtoMember(2)]
        public PlayerInfo playerInfo;
        [ProtoMember(3)]
        public List<Card> PVECards = new List<Card>();
        /// <summary>
        /// Unlike the lists, PVEFormation and playerInfo stay null unless their tags arrive.
        /// </summary>
        [ProtoMember(4)]
        public Formation PVEFormation;
    }
}
