/*
 * Carries one string findStr as protobuf field 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class FindFriendCS
    {
        [ProtoMember(1)]
        public string findStr;
    }
}
