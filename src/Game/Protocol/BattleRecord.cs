/*
 * Protobuf-net message for one battle record. It gives the attacker and the defender each by id,
 * name, level, icon URL and icon frame. It also holds the attacker-win flag, a score, and the
 * added gold, key, mine and score amounts.
 */
using ProtoBuf;

namespace protocol
{
    // 掠夺/竞技战报 (BattleRecordsSC 里的一项)
    [ProtoContract]
    public class BattleRecord
    {
        [ProtoMember(1)]
        public int addGold;
        [ProtoMember(2)]
        public int addKey;
        [ProtoMember(3)]
        public int addMine;
        [ProtoMember(4)]
        public int addScore;
        [ProtoMember(5)]
        public int attackerIconFrame;
        [ProtoMember(6)]
        public string attackerIconUrl;
        [ProtoMember(7)]
        public int attackerId;
        [ProtoMember(8)]
        public int attackerLevel;
        [ProtoMember(9)]
        public string attackerName;
        [ProtoMember(10)]
        public int defenderIconFrame;
        [ProtoMember(11)]
        public string defenderIconUrl;
        [ProtoMember(12)]
        public int defenderId;
        [ProtoMember(13)]
        public int defenderLevel;
        [ProtoMember(14)]
        public string defenderName;
        /// <summary>
        /// Only the defender carries a vip level; the attacker has no matching field.
        /// </summary>
        [ProtoMember(15)]
        public int defenderVipLevel;
        [ProtoMember(16)]
        public bool isAttackerWin;
        [ProtoMember(17)]
        public int score;
    }
}
