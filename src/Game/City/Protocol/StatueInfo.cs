/*
 * Protobuf contract for one statue: its placement (position, integer facing, type) together with
 * the scene appearance and challenge data of its player.
 */
using ProtoBuf;

namespace protocol
{
    // 雕像场景里的排行榜雕像
    [ProtoContract]
    public class StatueInfo
    {
        [ProtoMember(1)]
        public int dir;
        [ProtoMember(2)]
        public PlayerSceneInfo playerSceneInfo;
        [ProtoMember(3)]
        public ChallengeTarget target;
        [ProtoMember(4)]
        public int type;
        [ProtoMember(5)]
        public float x;
        [ProtoMember(6)]
        public float y;
        [ProtoMember(7)]
        public float z;
    }
}
