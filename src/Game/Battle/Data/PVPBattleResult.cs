using ProtoBuf;

namespace protocol
{
    // 实时PVP战斗结果(1904)
    [ProtoContract]
    public class PVPBattleResult
    {
        [ProtoMember(1)]
        public int result;      // 1赢 2输 3平
        [ProtoMember(2)]
        public int loseCause;   // 1 掉线/超时判负
    }
}
