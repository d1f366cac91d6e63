/*
 * Nests an EnemyAppearedSC message and two ints, itemId and itemN, as fields 1 to 3. The nested
 * message stays null when absent.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class FishingSC
    {
        [ProtoMember(1)]
        public EnemyAppearedSC enemyAppearedSC;
        [ProtoMember(2)]
        public int itemId;
        [ProtoMember(3)]
        public int itemN;
    }
}
