/*
 * Carries an int damageCount, a bool isWin and a UsedItem list as fields 1 to 3. The list starts
 * empty.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class EndChallengeCS
    {
        [ProtoMember(1)]
        public int damageCount;
        [ProtoMember(2)]
        public bool isWin;
        [ProtoMember(3)]
        public List<UsedItem> usedItem = new List<UsedItem>();
    }
}
