using ProtoBuf;

namespace LocalDataProto
{
    // 技能点
    [ProtoContract]
    public class KKLocalSpInfo
    {
    }
}
