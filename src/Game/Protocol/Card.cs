/*
 * Describes one card as a protobuf-net contract with 23 fields, numbered 1 to 23 and matched on
 * the wire by number rather than name. Its six lists start empty, so decoded repeated items are
 * appended into fresh lists instead of null ones. Scalars and strings missing from the data keep
 * 0, false or null.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class Card
    {
        /// <summary>
        /// After id, the numbers follow the alphabetical order of the field names. A new field
        /// still needs number 24, because renumbering shifts existing fields between peers.
        /// </summary>
        [ProtoMember(1)]
        public long id;
        [ProtoMember(2)]
        public List<Buff> buff = new List<Buff>();
        [ProtoMember(3)]
        public int cardId;
        [ProtoMember(4)]
        public List<Equipment> equipments = new List<Equipment>();
        [ProtoMember(5)]
        public int exp;
        [ProtoMember(6)]
        public bool following;
        [ProtoMember(7)]
        public int gender;
        [ProtoMember(8)]
        public List<Ability> hardAbility = new List<Ability>();
        [ProtoMember(9)]
        public long hp;
        [ProtoMember(10)]
        public int hpPercent;
        [ProtoMember(11)]
        public List<AbilitiesHistory> individualAbilitiesHistory = new List<AbilitiesHistory>();
        [ProtoMember(12)]
        public List<Ability> individualAbility = new List<Ability>();
        [ProtoMember(13)]
        public int individualAbilityResetTimes;
        [ProtoMember(14)]
        public int level;
        [ProtoMember(15)]
        public bool locked;
        [ProtoMember(16)]
        public string name;
        [ProtoMember(17)]
        public int personalityId;
        [ProtoMember(18)]
        public int quality;
        /// <summary>
        /// robotRatio is a float, so it travels as a fixed four-byte value rather than a varint.
        /// </summary>
        [ProtoMember(19)]
        public float robotRatio;
        [ProtoMember(20)]
        public List<Skill> skills = new List<Skill>();
        [ProtoMember(21)]
        public int star;
        [ProtoMember(22)]
        public int strengthenExp;
        [ProtoMember(23)]
        public int strengthenLevel;
    }
}
