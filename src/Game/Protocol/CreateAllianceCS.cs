/*
 * Carries one string name as field 1; a null name is not written.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class CreateAllianceCS
    {
        [ProtoMember(1)]
        public string name;
    }
}
