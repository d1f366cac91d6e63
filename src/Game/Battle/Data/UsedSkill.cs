/*
 * A protobuf-net pair of skill id and times, tags 1 and 2.
 */
using ProtoBuf;

namespace protocol
{
    // 技能剩余使用次数(PP)
    [ProtoContract]
    public class UsedSkill
    {
        [ProtoMember(1)]
        public int skillId;
        [ProtoMember(2)]
        public int times;
    }
}
