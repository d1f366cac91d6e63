/*
 * ProtoBuf contract with CurrCard and UsedItem lists and four int counters: damage, remaining
 * cards, rounds and useTime.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class PassLevelCS
    {
        [ProtoMember(1)]
        public List<CurrCard> currCard = new List<CurrCard>();
        [ProtoMember(2)]
        public int damageCount;
        [ProtoMember(3)]
        public int remainCardNum;
        [ProtoMember(4)]
        public int roundCount;
        /// <summary>
        /// A list that has nothing added goes out with no entries, and the receiver gets an empty
        /// list.
        /// </summary>
        [ProtoMember(5)]
        public List<UsedItem> usedItem = new List<UsedItem>();
        [ProtoMember(6)]
        public int useTime;
    }
}
