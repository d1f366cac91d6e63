/*
 * ProtoBuf contract with one nested PlayerInfo, a ranking, and four score and count ints.
 */
using ProtoBuf;

namespace protocol
{
    // 排行榜上的一名玩家
    [ProtoContract]
    public class RankingItem
    {
        [ProtoMember(1)]
        public int allCardsTotal;
        [ProtoMember(2)]
        public int arenaScore;
        [ProtoMember(3)]
        public int petsGetCount;
        /// <summary>
        /// pinfo stays null unless tag 4 arrives.
        /// </summary>
        [ProtoMember(4)]
        public PlayerInfo pinfo;
        [ProtoMember(5)]
        public int pvpScore;
        [ProtoMember(6)]
        public int ranking;
    }
}
