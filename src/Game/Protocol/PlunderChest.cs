/*
 * ProtoBuf contract with an id, a separate chestId and a reward list of ItemMsg entries.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    // 掠夺宝箱 (PlunderTargetsSC.chests)
    [ProtoContract]
    public class PlunderChest
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public int chestId;
        [ProtoMember(3)]
        public List<ItemMsg> reward = new List<ItemMsg>();
    }
}
