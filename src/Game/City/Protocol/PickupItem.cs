/*
 * Protobuf contract for a scene pickup: its id and its x, y, z position.
 */
using ProtoBuf;

namespace protocol
{
    // 场景里可拾取的物品
    [ProtoContract]
    public class PickupItem
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public float x;
        [ProtoMember(3)]
        public float y;
        [ProtoMember(4)]
        public float z;
    }
}
