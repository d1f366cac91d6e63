/*
 * Protobuf contract of two int achievement settings, each 0 when absent.
 */
using ProtoBuf;

namespace LocalDataProto
{
    // 成就
    [ProtoContract]
    public class KKLocalAchievementInfo
    {
        [ProtoMember(1)]
        public int achievementPoint;
        [ProtoMember(2)]
        public int achivementSpeDrop;
    }
}
