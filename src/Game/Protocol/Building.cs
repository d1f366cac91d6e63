/*
 * Protobuf-net message for one building: its id, level, state code and remainingRecoverTime.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class Building
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public int level;
        [ProtoMember(3)]
        public int remainingRecoverTime;
        [ProtoMember(4)]
        public int state;
    }
}
