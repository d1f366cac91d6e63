using ProtoBuf;

namespace protocol
{
    // 重置冠军之路(2506)，无参数
    [ProtoContract]
    public class ResetChampion
    {
    }
}
