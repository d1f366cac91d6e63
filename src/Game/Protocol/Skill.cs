/*
 * Protobuf record of a skill: a bool named using, written @using because using is a C# keyword,
 * plus four ints.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class Skill
    {
        [ProtoMember(1)]
        public bool @using;
        [ProtoMember(2)]
        public int level;
        [ProtoMember(3)]
        public int order;
        [ProtoMember(4)]
        public int pp;
        [ProtoMember(5)]
        public int skillId;
    }
}
