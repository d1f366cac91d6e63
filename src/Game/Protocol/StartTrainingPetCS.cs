/*
 * Protobuf message with an int itemId, a long petId and an int type.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class StartTrainingPetCS
    {
        [ProtoMember(1)]
        public int itemId;
        [ProtoMember(2)]
        public long petId;
        [ProtoMember(3)]
        public int type;
    }
}
