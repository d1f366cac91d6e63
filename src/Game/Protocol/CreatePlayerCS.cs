/*
 * Carries an int gender and two strings, modelName and name, as protobuf fields 1 to 3.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class CreatePlayerCS
    {
        [ProtoMember(1)]
        public int gender;
        [ProtoMember(2)]
        public string modelName;
        [ProtoMember(3)]
        public string name;
    }
}
