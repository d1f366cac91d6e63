/*
 * Protobuf record with a list of int cardIds under tag 1, starting empty, and five ints under tags
 * 2 to 6: a refresh cost item and amount, staticChangeEnergy, targetId and type.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class staticExchangeItem
    {
        [ProtoMember(1)]
        public List<int> cardIds = new List<int>();
        [ProtoMember(2)]
        public int refreshSingleCostItemId;
        [ProtoMember(3)]
        public int refreshSingleCostNum;
        [ProtoMember(4)]
        public int staticChangeEnergy;
        [ProtoMember(5)]
        public int targetId;
        [ProtoMember(6)]
        public int type;
    }
}
