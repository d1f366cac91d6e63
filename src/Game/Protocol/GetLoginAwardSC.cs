/*
 * Carries an int getState and an itemList of ItemMsg entries as fields 1 and 2. The list starts
 * empty.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class GetLoginAwardSC
    {
        [ProtoMember(1)]
        public int getState;
        [ProtoMember(2)]
        public List<ItemMsg> itemList = new List<ItemMsg>();
    }
}
