/*
 * Protobuf message with two ints and one ItemMsg, which stays null when tag 3 is absent.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class TurntableSC
    {
        [ProtoMember(1)]
        public int countSurplus;
        [ProtoMember(2)]
        public int crystalSurplus;
        [ProtoMember(3)]
        public ItemMsg itemMsg;
    }
}
