/*
 * Holds a list of Card records as field 1; it starts empty.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class GetCardsSC
    {
        [ProtoMember(1)]
        public List<Card> cards = new List<Card>();
    }
}
