/*
 * Reply message with arena state: level, score, ranking, winRate, challenge and reset counts, and
 * remaining times.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class ArenaInfoSC
    {
        [ProtoMember(1)]
        public int arenaLevel;
        [ProtoMember(2)]
        public int arenaScore;
        [ProtoMember(3)]
        public int ranking;
        /// <summary>
        /// remainingChallengeTime and remainingChallengeTimes differ by one letter but are separate
        /// fields, tags 4 and 5.
        /// </summary>
        [ProtoMember(4)]
        public int remainingChallengeTime;
        [ProtoMember(5)]
        public int remainingChallengeTimes;
        [ProtoMember(6)]
        public int remainingRefreshRankingsTime;
        [ProtoMember(7)]
        public int resetTimes;
        [ProtoMember(8)]
        public int totalChallengeTimes;
        [ProtoMember(9)]
        public int winRate;
    }
}
