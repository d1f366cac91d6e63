/*
 * A protobuf-net message wrapping a list of Ability entries, empty when none are sent.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    // 精灵个体值的一次备份 (Card.individualAbilitiesHistory)
    [ProtoContract]
    public class AbilitiesHistory
    {
        [ProtoMember(1)]
        public List<Ability> ability = new List<Ability>();
    }
}
