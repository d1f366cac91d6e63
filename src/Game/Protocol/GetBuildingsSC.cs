/*
 * Holds a list of Building entries as field 1; it starts empty.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class GetBuildingsSC
    {
        [ProtoMember(1)]
        public List<Building> buildings = new List<Building>();
    }
}
