/*
 * Pairs a long cardId with an int list skillIds, which starts empty, as fields 1 and 2.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class CardUpSkillsCS
    {
        [ProtoMember(1)]
        public long cardId;
        [ProtoMember(2)]
        public List<int> skillIds = new List<int>();
    }
}
