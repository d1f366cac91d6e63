/*
 * Protobuf record of an ItemMsg award list, starting empty, and an int collectState.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    // 每日充值礼包的一档（1/3/5 天）：奖励和领取状态
    [ProtoContract]
    public class DdPackInfo
    {
        [ProtoMember(1)]
        public List<ItemMsg> award = new List<ItemMsg>();
        [ProtoMember(2)]
        public int collectState;
    }
}
