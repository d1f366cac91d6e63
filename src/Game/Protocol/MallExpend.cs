/*
 * ProtoBuf contract of nine fields: counts, a cooldown, an operation id and description, and a
 * previous time.
 */
using ProtoBuf;

namespace protocol
{
    // 商城抽取的消耗与免费次数 (MallInfoSC.expendList)
    [ProtoContract]
    public class MallExpend
    {
        [ProtoMember(1)]
        public int cooldownTime;
        [ProtoMember(2)]
        public int expendCount;
        [ProtoMember(3)]
        public int expendType;
        /// <summary>
        /// freeCount, lastCount and totalFreeTimes are separate wire fields, and nothing here ties
        /// them together.
        /// </summary>
        [ProtoMember(4)]
        public int freeCount;
        [ProtoMember(5)]
        public int lastCount;
        [ProtoMember(6)]
        public string operationDescription;
        [ProtoMember(7)]
        public int operationId;
        /// <summary>
        /// prevTime is a long while cooldownTime is an int, and this type sets the unit of neither.
        /// </summary>
        [ProtoMember(8)]
        public long prevTime;
        [ProtoMember(9)]
        public int totalFreeTimes;
    }
}
