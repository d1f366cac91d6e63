/*
 * Carries two ints, boughtMineralTimes and mineralNum, as fields 1 and 2.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class GetMineInfoSC
    {
        [ProtoMember(1)]
        public int boughtMineralTimes;
        [ProtoMember(2)]
        public int mineralNum;
    }
}
