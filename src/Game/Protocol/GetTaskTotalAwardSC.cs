/*
 * ProtoBuf contract carrying a single int taskCount under tag 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class GetTaskTotalAwardSC
    {
        [ProtoMember(1)]
        public int taskCount;
    }
}
