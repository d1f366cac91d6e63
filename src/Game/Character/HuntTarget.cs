/*
 * Protobuf entry for one creature that a detector can find.
 */
using ProtoBuf;

namespace protocol
{
    // 可探测到的精灵
    [ProtoContract]
    public class HuntTarget
    {
        [ProtoMember(1)]
        public int petId;
        [ProtoMember(2)]
        public bool isHot;              // 热门（展示模型）
    }
}
