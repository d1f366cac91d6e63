/*
 * Carries one bool isCrit as field 1; it decodes as false when absent.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class EquipmentStrengthenSC
    {
        [ProtoMember(1)]
        public bool isCrit;
    }
}
