/*
 * Holds a reward list of ItemMsg entries as field 1; it starts empty.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class CardResetSC
    {
        [ProtoMember(1)]
        public List<ItemMsg> reward = new List<ItemMsg>();
    }
}
