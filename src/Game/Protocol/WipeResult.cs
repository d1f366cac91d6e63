/*
 * Protobuf record holding one list of ItemMsg as reward, starting empty rather than null.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    // 扫荡一次的奖励 (StartWipeSC.wipeResults)
    [ProtoContract]
    public class WipeResult
    {
        [ProtoMember(1)]
        public List<ItemMsg> reward = new List<ItemMsg>();
    }
}
