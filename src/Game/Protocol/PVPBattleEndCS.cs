/*
 * ProtoBuf contract carrying one int result under tag 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class PVPBattleEndCS
    {
        [ProtoMember(1)]
        public int result;
    }
}
