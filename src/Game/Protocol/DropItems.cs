/*
 * Holds a rewardItems list of ItemMsg entries as field 1; it starts empty.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class DropItems
    {
        [ProtoMember(1)]
        public List<ItemMsg> rewardItems = new List<ItemMsg>();
    }
}
