/*
 * ProtoBuf contract with a position given as three floats, a float dir and two int state fields.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class MoveCS
    {
        [ProtoMember(1)]
        public int buildingCategory;
        [ProtoMember(2)]
        public float dir;
        [ProtoMember(3)]
        public int fishingState;
        /// <summary>
        /// x, y and z are separate float fields at tags 4 to 6, not a single vector type.
        /// </summary>
        [ProtoMember(4)]
        public float x;
        [ProtoMember(5)]
        public float y;
        [ProtoMember(6)]
        public float z;
    }
}
