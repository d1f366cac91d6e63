/*
 * ProtoBuf contract wrapping a reward list of ItemMsg entries.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class ReceiveChapterRewardSC
    {
        [ProtoMember(1)]
        public List<ItemMsg> reward = new List<ItemMsg>();
    }
}
