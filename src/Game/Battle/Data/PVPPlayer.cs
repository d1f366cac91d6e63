/*
 * A protobuf-net record for one player in a match: ids, battle index, defending cards, name and
 * model, server, score, rank, win streak and level, with tags 1 to 10.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    // 实时PVP玩家
    [ProtoContract]
    public class PVPPlayer
    {
        [ProtoMember(1)]
        public long playerId;
        [ProtoMember(2)]
        public int battleIndex;
        [ProtoMember(3)]
        public List<Card> defCards = new List<Card>();
        [ProtoMember(4)]
        public string name;
        [ProtoMember(5)]
        public string modelName;
        [ProtoMember(6)]
        public int serverId;
        [ProtoMember(7)]
        public int score;
        [ProtoMember(8)]
        public int ranking;
        [ProtoMember(9)]
        public int pvpWinStreak;
        [ProtoMember(10)]
        public int pvpLevel;
    }
}
