using ProtoBuf;

namespace LocalDataProto
{
    // 活动表(activity.pb)
    [ProtoContract]
    public class KKLocalActiviyInfo
    {
    }
}
