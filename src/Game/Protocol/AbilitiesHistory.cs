using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class AbilitiesHistory
    {
        [ProtoMember(1)]
        public List<Ability> ability = new List<Ability>();
    }
}
