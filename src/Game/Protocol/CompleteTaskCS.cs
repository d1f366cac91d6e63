/*
 * Pairs an int id with a long list usingIds, which starts empty, as fields 1 and 2.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class CompleteTaskCS
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public List<long> usingIds = new List<long>();
    }
}
