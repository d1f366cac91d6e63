/*
 * Carries one int id as protobuf field 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class ChampionShopBuyItemCS
    {
        [ProtoMember(1)]
        public int id;
    }
}
