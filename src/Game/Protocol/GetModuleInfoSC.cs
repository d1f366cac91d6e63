/*
 * Holds one int per name in 35 fields, numbered 1 to 35 in the alphabetical order of the field
 * names. Every field is a plain int, and protobuf-net skips zero values when writing and keeps the
 * default when reading. So a name left out of the data reads as 0, and after decoding, 0 and
 * absent cannot be told apart.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class GetModuleInfoSC
    {
        [ProtoMember(1)]
        public int achievement;
        [ProtoMember(2)]
        public int alliance;
        [ProtoMember(3)]
        public int allianceCompetitive;
        [ProtoMember(4)]
        public int arena;
        [ProtoMember(5)]
        public int auto;
        [ProtoMember(6)]
        public int bastion;
        [ProtoMember(7)]
        public int boss;
        [ProtoMember(8)]
        public int champion;
        [ProtoMember(9)]
        public int dayTask;
        [ProtoMember(10)]
        public int friend;
        [ProtoMember(11)]
        public int friendlyShop;
        [ProtoMember(12)]
        public int guild;
        [ProtoMember(13)]
        public int hunting;
        [ProtoMember(14)]
        public int ldz;
        [ProtoMember(15)]
        public int lhl;
        [ProtoMember(16)]
        public int mine;
        [ProtoMember(17)]
        public int miracleExchagne;
        [ProtoMember(18)]
        public int mshop;
        [ProtoMember(19)]
        public int optionalTask;
        [ProtoMember(20)]
        public int packsack;
        [ProtoMember(21)]
        public int player;
        [ProtoMember(22)]
        public int school;
        [ProtoMember(23)]
        public int shiningExchange;
        [ProtoMember(24)]
        public int shop;
        [ProtoMember(25)]
        public int smithy;
        [ProtoMember(26)]
        public int social;
        [ProtoMember(27)]
        public int speedup;
        [ProtoMember(28)]
        public int speedup2;
        [ProtoMember(29)]
        public int staticExchange;
        [ProtoMember(30)]
        public int summon;
        [ProtoMember(31)]
        public int temple;
        [ProtoMember(32)]
        public int tower;
        [ProtoMember(33)]
        public int trade;
        [ProtoMember(34)]
        public int training;
        /// <summary>
        /// xg12 holds the last number, 35. A new field needs number 36 even if its name sorts
        /// earlier, because renumbering makes older and newer peers read values into the wrong
        /// fields.
        /// </summary>
        [ProtoMember(35)]
        public int xg12;
    }
}
