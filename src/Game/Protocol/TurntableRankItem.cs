using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class TurntableRankItem
    {
        [ProtoMember(1)]
        public string iconUrl;
        [ProtoMember(2)]
        public string name;
        [ProtoMember(3)]
        public int playCount;
    }
}
