/*
 * Protobuf record with a list of skin ids, starting empty rather than null, and an int titleId.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class SkinInfo
    {
        [ProtoMember(1)]
        public List<int> skinIds = new List<int>();
        [ProtoMember(2)]
        public int titleId;
    }
}
