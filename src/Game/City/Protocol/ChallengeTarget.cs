/*
 * Protobuf contract for another player as a challenge or inspection target: identity, arena
 * ranking and score, fighting capacity, and the defending cards with their formation. The field
 * numbers fix the wire layout.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    // 可挑战/查看的玩家信息（竞技场对手、雕像主人）
    [ProtoContract]
    public class ChallengeTarget
    {
        [ProtoMember(1)]
        public string allianceName;
        [ProtoMember(2)]
        public int arenaScore;
        /// <summary>
        /// Starts as an empty list, so a target with no cards still gives an empty list rather than
        /// null.
        /// </summary>
        [ProtoMember(3)]
        public List<Card> defCards = new List<Card>();
        [ProtoMember(4)]
        public int fightingCapacity;
        [ProtoMember(5)]
        public Formation formation;
        [ProtoMember(6)]
        public int iconFrame;
        [ProtoMember(7)]
        public string iconUrl;
        [ProtoMember(8)]
        public int id;
        [ProtoMember(9)]
        public int level;
        [ProtoMember(10)]
        public int light;
        [ProtoMember(11)]
        public int loveNum;
        [ProtoMember(12)]
        public string name;
        [ProtoMember(13)]
        public int playerId;
        [ProtoMember(14)]
        public int ranking;
        [ProtoMember(15)]
        public int vipLevel;
        [ProtoMember(16)]
        public int winAddScore;
    }
}
