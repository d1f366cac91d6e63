/*
 * Holds a list of Enemy entries as field 1; it starts empty.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class EnemyAppearedSC
    {
        [ProtoMember(1)]
        public List<Enemy> enemy = new List<Enemy>();
    }
}
