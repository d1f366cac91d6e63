/*
 * Protobuf message with a list of ItemMsg, starting empty, and an int showType.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class UpdataItemMsgSC
    {
        [ProtoMember(1)]
        public List<ItemMsg> itemList = new List<ItemMsg>();
        [ProtoMember(2)]
        public int showType;
    }
}
