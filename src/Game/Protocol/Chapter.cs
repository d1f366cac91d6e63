/*
 * Holds an int id and three bools, receivedReward1 to receivedReward3, as protobuf fields 1 to 4.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class Chapter
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public bool receivedReward1;
        [ProtoMember(3)]
        public bool receivedReward2;
        [ProtoMember(4)]
        public bool receivedReward3;
    }
}
