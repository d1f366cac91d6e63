/*
 * ProtoBuf contract of eleven int counters and timers for plunder, defence, wins and territory.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class PlunderInfoSC
    {
        [ProtoMember(1)]
        public int defTimes;
        [ProtoMember(2)]
        public int defWinTimes;
        [ProtoMember(3)]
        public int plunderTimes;
        /// <summary>
        /// remainingPlunderTime and remainingPlunderTimes are different fields at tags 4 and 5, so
        /// keep them apart when reading.
        /// </summary>
        [ProtoMember(4)]
        public int remainingPlunderTime;
        [ProtoMember(5)]
        public int remainingPlunderTimes;
        [ProtoMember(6)]
        public int remainingRecoverTime;
        [ProtoMember(7)]
        public int territoryNum;
        /// <summary>
        /// totalPlunderTimes, plunderTimes and vipPlunderTimes are sent separately, and nothing
        /// here computes one from the others.
        /// </summary>
        [ProtoMember(8)]
        public int totalPlunderTimes;
        [ProtoMember(9)]
        public int vipPlunderTimes;
        [ProtoMember(10)]
        public int winStreak;
        [ProtoMember(11)]
        public int winTimes;
    }
}
