/*
 * Protobuf-net message for one alliance member: id, name, iconUrl, level, vipLv, postion,
 * contribution, fightingCapacity, and arena and pvp scores.
 */
using ProtoBuf;

namespace protocol
{
    // 公会成员 (AllianceInfoSC / AllianceMemberSC 里的一项)
    [ProtoContract]
    public class AllianceMember
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public int arenaScore;
        [ProtoMember(3)]
        public int contribution;
        [ProtoMember(4)]
        public int fightingCapacity;
        [ProtoMember(5)]
        public string iconUrl;
        /// <summary>
        /// A long, like AllianceLog.logTime, while every other numeric field here is an int.
        /// </summary>
        [ProtoMember(6)]
        public long lastOnlineTime;
        [ProtoMember(7)]
        public int level;
        [ProtoMember(8)]
        public string name;
        [ProtoMember(9)]
        public int postion;
        [ProtoMember(10)]
        public int pvpScore;
        [ProtoMember(11)]
        public int vipLv;
    }
}
