/*
 * Carries one int type as protobuf field 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class GetBattleRecordsCS
    {
        [ProtoMember(1)]
        public int type;
    }
}
