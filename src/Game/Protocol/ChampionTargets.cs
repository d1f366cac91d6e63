using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class ChampionTargets
    {
        [ProtoMember(1)]
        public List<ChampionTarget> targets = new List<ChampionTarget>();
    }
}
