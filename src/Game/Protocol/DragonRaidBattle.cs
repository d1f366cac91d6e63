using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class DragonRaidBattle
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public int difficultyLevel;
    }
}
