/*
 * Carries one bool, blackmanShow, as field 1; it decodes as false when absent.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class ChampionBroadCastSC
    {
        [ProtoMember(1)]
        public bool blackmanShow;
    }
}
