/*
 * Carries cardPId, confirm and type as fields 1 to 3; absent fields decode as 0 or false.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class CardResetCS
    {
        [ProtoMember(1)]
        public long cardPId;
        [ProtoMember(2)]
        public bool confirm;
        [ProtoMember(3)]
        public int type;
    }
}
