/*
 * Carries one bool shield as field 1; it decodes as false when absent.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class FriendFightShieldCS
    {
        [ProtoMember(1)]
        public bool shield;
    }
}
