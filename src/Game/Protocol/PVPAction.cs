using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class PVPAction
    {
        [ProtoMember(1)]
        public int actionBattleIndex;
        [ProtoMember(2)]
        public long cardId;
        [ProtoMember(3)]
        public int skillId;
        [ProtoMember(4)]
        public int type;
    }
}
