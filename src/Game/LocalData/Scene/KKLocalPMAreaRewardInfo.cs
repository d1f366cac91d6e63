/*
 * Protobuf contract for one area star reward: an id with nested Reward rows, each pairing a star
 * count with a drop id.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace LocalDataProto
{
    // 区域星级奖励
    [ProtoContract]
    public class KKLocalPMAreaRewardInfo
    {
        [ProtoMember(1)]
        public int m_areaRewardId;
        [ProtoMember(2)]
        public List<Reward> m_resetItemList = new List<Reward>();

        [ProtoContract]
        public class Reward
        {
            [ProtoMember(1)]
            public int m_needStars;
            [ProtoMember(2)]
            public int m_rewardDropId;
        }
    }
}
