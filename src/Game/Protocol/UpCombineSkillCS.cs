/*
 * Protobuf message carrying one int groupId under tag 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class UpCombineSkillCS
    {
        [ProtoMember(1)]
        public int groupId;
    }
}
