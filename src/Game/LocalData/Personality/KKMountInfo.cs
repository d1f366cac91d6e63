/*
 * Protobuf contract for one mount row, listed in KKPersonalityInfo.m_MountList.
 */
using ProtoBuf;

namespace LocalDataProto
{
    // 坐骑
    [ProtoContract]
    public class KKMountInfo
    {
        [ProtoMember(1)]
        public int m_mountId;
        [ProtoMember(2)]
        public string m_mountName;
        [ProtoMember(3)]
        public string m_mountIcon;
        [ProtoMember(4)]
        public int m_petId;
        [ProtoMember(5)]
        public int m_mountCondition;
        // 移动速度与遇怪概率的倍数 (1 为正常)
        [ProtoMember(6)]
        public float m_moveArgs;
        /// <summary>
        /// When absent from the data, both multipliers read as 0, not 1, so a missing value does
        /// not give the normal case.
        /// </summary>
        [ProtoMember(7)]
        public float m_meetArgs;
    }
}
