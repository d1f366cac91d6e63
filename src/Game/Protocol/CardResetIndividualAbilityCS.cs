/*
 * Pairs a long cardId with an int list lockAttrs, which starts empty, as fields 1 and 2.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class CardResetIndividualAbilityCS
    {
        [ProtoMember(1)]
        public long cardId;
        [ProtoMember(2)]
        public List<int> lockAttrs = new List<int>();
    }
}
