/*
 * Describes one enemy with a long id, seven ints (enemyId, gender, level, personalityId, petId,
 * quality, star) and an Ability list, as fields 1 to 9. After id, the numbers follow the
 * alphabetical order of the names. The list starts empty.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class Enemy
    {
        [ProtoMember(1)]
        public long id;
        [ProtoMember(2)]
        public int enemyId;
        [ProtoMember(3)]
        public int gender;
        [ProtoMember(4)]
        public List<Ability> individualAbility = new List<Ability>();
        [ProtoMember(5)]
        public int level;
        [ProtoMember(6)]
        public int personalityId;
        [ProtoMember(7)]
        public int petId;
        [ProtoMember(8)]
        public int quality;
        [ProtoMember(9)]
        public int star;
    }
}
