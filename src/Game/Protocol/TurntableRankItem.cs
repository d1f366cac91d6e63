/*
 * Protobuf record with two strings, iconUrl and name, and an int playCount, under tags 1 to 3.
 */
using ProtoBuf;

namespace protocol
{
    // 转盘排行里的一名玩家 (TurntableRankSC)
    [ProtoContract]
    public class TurntableRankItem
    {
        [ProtoMember(1)]
        public string iconUrl;
        [ProtoMember(2)]
        public string name;
        [ProtoMember(3)]
        public int playCount;
    }
}
