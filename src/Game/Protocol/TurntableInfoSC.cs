/*
 * Protobuf message with twelve fields: ints for counts, crystals, ranks, totals and start and over
 * times, a string turntableRule, and two lists, item awards as ItemMsg and rank awards as
 * TurntableRankAward. Both lists start empty, so a message without them gives empty lists, while
 * turntableRule stays null when tag 11 is absent.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class TurntableInfoSC
    {
        [ProtoMember(1)]
        public int countSurplus;
        [ProtoMember(2)]
        public int crystalNeed;
        [ProtoMember(3)]
        public int crystalSurplus;
        [ProtoMember(4)]
        public List<ItemMsg> itemAwardList = new List<ItemMsg>();
        [ProtoMember(5)]
        public int overTime;
        [ProtoMember(6)]
        public int playerRank;
        [ProtoMember(7)]
        public int showRank;
        [ProtoMember(8)]
        public int startTime;
        [ProtoMember(9)]
        public int totalNum;
        [ProtoMember(10)]
        public List<TurntableRankAward> turntableRankAwardList = new List<TurntableRankAward>();
        [ProtoMember(11)]
        public string turntableRule;
        [ProtoMember(12)]
        public int turntableType;
    }
}
