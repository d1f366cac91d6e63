/*
 * Reply message carrying the list of BattleRecord entries, empty by default.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class BattleRecordsSC
    {
        [ProtoMember(1)]
        public List<BattleRecord> records = new List<BattleRecord>();
    }
}
