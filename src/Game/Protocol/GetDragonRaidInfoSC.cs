/*
 * Holds an int battleNum, a DragonRaidBattle list and an int list openingIds as fields 1 to 3.
 * Both lists start empty.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class GetDragonRaidInfoSC
    {
        [ProtoMember(1)]
        public int battleNum;
        [ProtoMember(2)]
        public List<DragonRaidBattle> battles = new List<DragonRaidBattle>();
        [ProtoMember(3)]
        public List<int> openingIds = new List<int>();
    }
}
