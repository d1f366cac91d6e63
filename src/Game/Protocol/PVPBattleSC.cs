/*
 * ProtoBuf contract with a settlement flag and five ints: level, ranking, remaining challenges,
 * score and wins.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class PVPBattleSC
    {
        /// <summary>
        /// When tag 1 is absent this field reads as false.
        /// </summary>
        [ProtoMember(1)]
        public bool isSettlementTime;
        [ProtoMember(2)]
        public int level;
        [ProtoMember(3)]
        public int ranking;
        [ProtoMember(4)]
        public int remainingChallengeTimes;
        [ProtoMember(5)]
        public int score;
        [ProtoMember(6)]
        public int winTimes;
    }
}
