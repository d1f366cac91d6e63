/*
 * ProtoBuf contract for one level's id, attack and bought counts, a passed flag and a star value.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class Level
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public int attackTimes;
        [ProtoMember(3)]
        public int boughtTimes;
        [ProtoMember(4)]
        public bool passed;
        [ProtoMember(5)]
        public int star;
    }
}
