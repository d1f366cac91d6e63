/*
 * Carries an int enterId and a long list petIs, which starts empty, as fields 1 and 2.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class EnterChampionBattleCS
    {
        [ProtoMember(1)]
        public int enterId;
        [ProtoMember(2)]
        public List<long> petIs = new List<long>();
    }
}
