/*
 * Describes one entry of a ChampionTargets list: a Card list defCards, an int level, and two
 * strings, modelUrl and name, as fields 1 to 4.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class ChampionTarget
    {
        [ProtoMember(1)]
        public List<Card> defCards = new List<Card>();
        [ProtoMember(2)]
        public int level;
        [ProtoMember(3)]
        public string modelUrl;
        [ProtoMember(4)]
        public string name;
    }
}
