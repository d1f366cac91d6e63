/*
 * ProtoBuf contract with an Enemy list and a list of 64-bit removed enemy ids.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class SceneEnemyUpdateSC
    {
        [ProtoMember(1)]
        public List<Enemy> enemies = new List<Enemy>();
        [ProtoMember(2)]
        public List<long> removedEnemyIds = new List<long>();
    }
}
