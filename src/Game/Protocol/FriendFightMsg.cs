/*
 * Holds one record as fields 1 to 11. It has seven ints (attackeId, defendId, fightingCapacity,
 * indexId, level, status, vipLevel), two strings (iconUrl, name), a long lastTime and a nested
 * PvpInfo, which stays null when absent.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class FriendFightMsg
    {
        [ProtoMember(1)]
        public int attackeId;
        [ProtoMember(2)]
        public int defendId;
        [ProtoMember(3)]
        public int fightingCapacity;
        [ProtoMember(4)]
        public string iconUrl;
        [ProtoMember(5)]
        public int indexId;
        [ProtoMember(6)]
        public long lastTime;
        [ProtoMember(7)]
        public int level;
        [ProtoMember(8)]
        public string name;
        [ProtoMember(9)]
        public PvpInfo pvpInfo;
        [ProtoMember(10)]
        public int status;
        [ProtoMember(11)]
        public int vipLevel;
    }
}
