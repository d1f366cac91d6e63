/*
 * ProtoBuf contract with an int enable at tag 1 and an int playerId at tag 2.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class SetBlacklistCS
    {
        [ProtoMember(1)]
        public int enable;
        [ProtoMember(2)]
        public int playerId;
    }
}
