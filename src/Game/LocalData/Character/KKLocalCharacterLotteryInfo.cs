using ProtoBuf;

namespace LocalDataProto
{
    // 精灵抽取配置
    [ProtoContract]
    public class KKLocalCharacterLotteryInfo
    {
    }
}
