/*
 * Protobuf contract for one player's scene state: position and facing, model name, building
 * category, the ids of the following and mounted pets, and the isCreate and isShieldFight flags.
 * The field numbers fix the wire layout.
 */
using ProtoBuf;

namespace protocol
{
    // 场景里玩家的详细信息（位置、外观、跟随精灵、坐骑）
    [ProtoContract]
    public class PlayerSceneInfo
    {
        [ProtoMember(1)]
        public int buildingCategory;
        [ProtoMember(2)]
        public float dir;
        [ProtoMember(3)]
        public int followingPetId;
        [ProtoMember(4)]
        public int id;
        [ProtoMember(5)]
        public bool isCreate;
        [ProtoMember(6)]
        public bool isShieldFight;
        [ProtoMember(7)]
        public string modelName;
        [ProtoMember(8)]
        public int mountingPetId;
        [ProtoMember(9)]
        public string name;
        [ProtoMember(10)]
        public float x;
        [ProtoMember(11)]
        public float y;
        [ProtoMember(12)]
        public float z;
    }
}
