/*
 * Improve condition: an id plus a list of needed exp values, which is empty rather than null when
 * absent.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace LocalDataProto
{
    // 精灵强化条件
    [ProtoContract]
    public class KKLocalCharacterImproveCond
    {
        [ProtoMember(1)]
        public int m_conditionId;
        [ProtoMember(2)]
        public List<int> m_needExpList = new List<int>();
    }
}
