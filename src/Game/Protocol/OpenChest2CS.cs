/*
 * ProtoBuf contract with a chestId, a num and a list of selected int indexes.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class OpenChest2CS
    {
        [ProtoMember(1)]
        public int chestId;
        [ProtoMember(2)]
        public int num;
        [ProtoMember(3)]
        public List<int> selectIndex = new List<int>();
    }
}
