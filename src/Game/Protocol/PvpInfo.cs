/*
 * ProtoBuf contract with model and name strings and five ints: level, win streak, ranking, score
 * and server id.
 */
using ProtoBuf;

namespace protocol
{
    // 好友切磋里对方的实时 PVP 信息
    [ProtoContract]
    public class PvpInfo
    {
        [ProtoMember(1)]
        public string modelName;
        [ProtoMember(2)]
        public string name;
        [ProtoMember(3)]
        public int pvpLevel;
        [ProtoMember(4)]
        public int pvpWinStreak;
        [ProtoMember(5)]
        public int ranking;
        [ProtoMember(6)]
        public int score;
        /// <summary>
        /// serverId is a plain int, so it reads as 0 if it is not sent.
        /// </summary>
        [ProtoMember(7)]
        public int serverId;
    }
}
