/*
 * Protobuf entry for one friend in the friend list: the id, the player profile, and per-day gift
 * and stamina counters, using field numbers 1 to 6.
 */
using ProtoBuf;

namespace protocol
{
    // 好友列表中的一项（GetFriendListSC.friendList）
    [ProtoContract]
    public class FriendData
    {
        [ProtoMember(1)]
        public int friendId;
        [ProtoMember(2)]
        public PlayerInfo friendInfo;
        [ProtoMember(3)]
        public int giveState;           // 1：今天已赠送
        [ProtoMember(4)]
        public int offtime;             // 离线秒数，0 为在线
        [ProtoMember(5)]
        public int vitGainSurplus;      // 可领取体力，0 已领取，-1 无可领
        [ProtoMember(6)]
        public int vitGiveSurplus;      // 可赠送体力，0 已赠送
    }
}
