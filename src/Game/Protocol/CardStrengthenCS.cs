/*
 * Pairs the long cardId with a long list usingCardIds, which starts empty, as fields 1 and 2.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class CardStrengthenCS
    {
        [ProtoMember(1)]
        public long cardId;
        [ProtoMember(2)]
        public List<long> usingCardIds = new List<long>();
    }
}
