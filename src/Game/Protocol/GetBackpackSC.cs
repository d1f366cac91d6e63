/*
 * Holds an itemList of ItemMsg entries as field 1; it starts empty.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class GetBackpackSC
    {
        [ProtoMember(1)]
        public List<ItemMsg> itemList = new List<ItemMsg>();
    }
}
