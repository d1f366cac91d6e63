/*
 * Holds a list of Chest2 entries as field 1; it starts empty.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class ChestListSC
    {
        [ProtoMember(1)]
        public List<Chest2> chest = new List<Chest2>();
    }
}
