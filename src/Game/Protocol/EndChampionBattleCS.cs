/*
 * Carries two Card lists, enemyPetState and myPetState, a nested Formation, and a bool isWin as
 * fields 1 to 4. Both lists start empty.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class EndChampionBattleCS
    {
        [ProtoMember(1)]
        public List<Card> enemyPetState = new List<Card>();
        [ProtoMember(2)]
        public Formation formation;
        [ProtoMember(3)]
        public bool isWin;
        [ProtoMember(4)]
        public List<Card> myPetState = new List<Card>();
    }
}
