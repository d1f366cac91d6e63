/*
 * Protobuf message with a list of long petIds, starting empty, and an int type.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class ordinaryExchangeCS
    {
        [ProtoMember(1)]
        public List<long> petIds = new List<long>();
        [ProtoMember(2)]
        public int type;
    }
}
