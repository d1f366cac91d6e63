/*
 * Carries a long cardId and two bools, catchRs and isToMail, as fields 1 to 3.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class CatchPetSC
    {
        [ProtoMember(1)]
        public long cardId;
        [ProtoMember(2)]
        public bool catchRs;
        [ProtoMember(3)]
        public bool isToMail;
    }
}
