/*
 * Holds three ints, itemId, pos and strengthenLevel, as protobuf fields 1 to 3.
 */
using ProtoBuf;

namespace protocol
{
    // 预制体里的装备格带着一份空的装备数据 (Unity 序列化)
    [System.Serializable]
    [ProtoContract]
    public class Equipment
    {
        [ProtoMember(1)]
        public int itemId;
        [ProtoMember(2)]
        public int pos;
        [ProtoMember(3)]
        public int strengthenLevel;
    }
}
