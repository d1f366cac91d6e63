/*
 * Protobuf pair linking a player id to a title id.
 */
using ProtoBuf;

namespace protocol
{
    // 排行称号：玩家头顶显示的称号
    [ProtoContract]
    public class RankingTitle
    {
        [ProtoMember(1)]
        public int playerId;
        [ProtoMember(2)]
        public int titleId;
    }
}
