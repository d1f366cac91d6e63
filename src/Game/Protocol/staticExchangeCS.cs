/*
 * Protobuf message with an int itemId and a list of long petIds, starting empty.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class staticExchangeCS
    {
        [ProtoMember(1)]
        public int itemId;
        [ProtoMember(2)]
        public List<long> petIds = new List<long>();
    }
}
