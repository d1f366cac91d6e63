/*
 * Protobuf contract for a periodic position update: the player id, a facing value and the x, y, z
 * position.
 */
using ProtoBuf;

namespace protocol
{
    // 场景里其他玩家的位置（定时同步）
    [ProtoContract]
    public class PlayerPosInfo
    {
        [ProtoMember(1)]
        public float dir;
        [ProtoMember(2)]
        public int id;
        [ProtoMember(3)]
        public float x;
        [ProtoMember(4)]
        public float y;
        [ProtoMember(5)]
        public float z;
    }
}
