/*
 * Carries a long cardId and two int skill ids, replaceSkillId and studySkillId, as protobuf fields
 * 1 to 3.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class CardStudySkillCS
    {
        [ProtoMember(1)]
        public long cardId;
        [ProtoMember(2)]
        public int replaceSkillId;
        [ProtoMember(3)]
        public int studySkillId;
    }
}
