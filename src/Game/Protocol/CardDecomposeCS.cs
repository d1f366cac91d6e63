/*
 * Carries a long list, usingCardIds, as field 1; it starts empty.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class CardDecomposeCS
    {
        [ProtoMember(1)]
        public List<long> usingCardIds = new List<long>();
    }
}
