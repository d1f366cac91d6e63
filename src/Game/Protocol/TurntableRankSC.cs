/*
 * Protobuf message holding a list of TurntableRankItem entries, starting empty rather than null.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class TurntableRankSC
    {
        [ProtoMember(1)]
        public List<TurntableRankItem> turntableRankList = new List<TurntableRankItem>();
    }
}
