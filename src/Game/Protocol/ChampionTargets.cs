/*
 * Puts the list inside its own message so another message can nest it as a single field. The list
 * starts empty.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    // 冠军之路的对手列表 (GetChampionInfoSC.tartgets)
    [ProtoContract]
    public class ChampionTargets
    {
        [ProtoMember(1)]
        public List<ChampionTarget> targets = new List<ChampionTarget>();
    }
}
