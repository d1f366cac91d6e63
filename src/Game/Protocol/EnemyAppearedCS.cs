/*
 * Carries one string appearType as protobuf field 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class EnemyAppearedCS
    {
        [ProtoMember(1)]
        public string appearType;
    }
}
