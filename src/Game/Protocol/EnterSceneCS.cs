/*
 * Carries two ints, buildingCategory and sceneId, and four floats, dir, x, y and z, as fields 1 to
 * 6. The floats travel as fixed 32-bit values.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class EnterSceneCS
    {
        [ProtoMember(1)]
        public int buildingCategory;
        [ProtoMember(2)]
        public float dir;
        [ProtoMember(3)]
        public int sceneId;
        [ProtoMember(4)]
        public float x;
        [ProtoMember(5)]
        public float y;
        [ProtoMember(6)]
        public float z;
    }
}
