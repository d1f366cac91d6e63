/*
 * ProtoBuf contract carrying one int friendId under tag 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class RemoveFriendCS
    {
        [ProtoMember(1)]
        public int friendId;
    }
}
