/*
 * Request message carrying an operType code and the targetId it acts on.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class AllianceOperationCS
    {
        [ProtoMember(1)]
        public int operType;
        [ProtoMember(2)]
        public int targetId;
    }
}
