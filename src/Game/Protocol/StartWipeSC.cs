/*
 * Protobuf message holding a list of WipeResult entries, starting empty rather than null.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class StartWipeSC
    {
        [ProtoMember(1)]
        public List<WipeResult> wipeResults = new List<WipeResult>();
    }
}
