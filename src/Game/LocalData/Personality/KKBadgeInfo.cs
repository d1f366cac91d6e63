/*
 * Protobuf contract for one badge row, held in KKPersonalityInfo.m_badgeInfoList.
 */
using ProtoBuf;

namespace LocalDataProto
{
    // 徽章
    [ProtoContract]
    public class KKBadgeInfo
    {
        [ProtoMember(1)]
        public int m_badgeId;
        /// <summary>
        /// String members stay null, not empty, when a row omits them.
        /// </summary>
        [ProtoMember(2)]
        public string m_badgeName;
        [ProtoMember(3)]
        public string m_badgeDes;
        [ProtoMember(4)]
        public string m_badgeRes;
        [ProtoMember(5)]
        public int m_badgeType;
        [ProtoMember(6)]
        public int m_badgeUnlockId;
    }
}
