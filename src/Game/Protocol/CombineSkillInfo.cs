/*
 * Holds three ints, groupId, level and value, as protobuf fields 1 to 3.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class CombineSkillInfo
    {
        [ProtoMember(1)]
        public int groupId;
        [ProtoMember(2)]
        public int level;
        [ProtoMember(3)]
        public int value;
    }
}
