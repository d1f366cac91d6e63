/*
 * Protobuf message with a long cardId and a list of int skillId values, tags 1 and 2.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class SwapSkillOrderCS
    {
        [ProtoMember(1)]
        public long cardId;
        [ProtoMember(2)]
        public List<int> skillId = new List<int>();
    }
}
