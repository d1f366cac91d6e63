/*
 * Holds a datalist of CardUpgradeData entries as field 1; it starts empty.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class CardUpgradeCS
    {
        [ProtoMember(1)]
        public List<CardUpgradeData> datalist = new List<CardUpgradeData>();
    }
}
