/*
 * Protobuf record of five fields under tags 1 to 5: long exp and petId, and int itemId, level and
 * remainTime.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class TrainingItem
    {
        [ProtoMember(1)]
        public long exp;
        [ProtoMember(2)]
        public int itemId;
        [ProtoMember(3)]
        public int level;
        [ProtoMember(4)]
        public long petId;
        [ProtoMember(5)]
        public int remainTime;
    }
}
