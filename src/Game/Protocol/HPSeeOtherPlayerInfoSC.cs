/*
 * ProtoBuf contract nesting one ChallengeTarget message as playerInfo under tag 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class HPSeeOtherPlayerInfoSC
    {
        [ProtoMember(1)]
        public ChallengeTarget playerInfo;
    }
}
