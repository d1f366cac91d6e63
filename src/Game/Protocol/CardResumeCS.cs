/*
 * Carries a list of long ids, named cardId, as field 1; it starts empty.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class CardResumeCS
    {
        [ProtoMember(1)]
        public List<long> cardId = new List<long>();
    }
}
