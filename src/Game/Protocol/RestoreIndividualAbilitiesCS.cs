/*
 * ProtoBuf contract carrying one 64-bit cardId under tag 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class RestoreIndividualAbilitiesCS
    {
        [ProtoMember(1)]
        public long cardId;
    }
}
