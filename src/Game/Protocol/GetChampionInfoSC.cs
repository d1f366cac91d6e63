/*
 * Gathers fields 1 to 8: a Card list alivePet, a bool, a Formation, two int counters, an int list
 * rewardStatus, and opponent data. Both lists start empty.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class GetChampionInfoSC
    {
        [ProtoMember(1)]
        public List<Card> alivePet = new List<Card>();
        [ProtoMember(2)]
        public bool blackmanShow;
        [ProtoMember(3)]
        public Formation formation;
        [ProtoMember(4)]
        public int lastPassId;
        [ProtoMember(5)]
        public int leftRestTimes;
        [ProtoMember(6)]
        public List<int> rewardStatus = new List<int>();
        /// <summary>
        /// tartget nests a single ChampionTarget, while tartgets nests the list wrapper; each stays
        /// null when absent.
        /// </summary>
        [ProtoMember(7)]
        public ChampionTarget tartget;
        [ProtoMember(8)]
        public ChampionTargets tartgets;
    }
}
