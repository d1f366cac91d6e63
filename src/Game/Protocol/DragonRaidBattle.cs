/*
 * Pairs two ints, id and difficultyLevel, as protobuf fields 1 and 2.
 */
using ProtoBuf;

namespace protocol
{
    // 龙之回廊的一场战斗 (GetDragonRaidInfoSC 里的一项)
    [ProtoContract]
    public class DragonRaidBattle
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public int difficultyLevel;
    }
}
