/*
 * Protobuf message of four ints, replaceCardId, singleTypeId, type and typeId, under tags 1 to 4.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class staticExchangeRefreshCS
    {
        [ProtoMember(1)]
        public int replaceCardId;
        [ProtoMember(2)]
        public int singleTypeId;
        [ProtoMember(3)]
        public int type;
        [ProtoMember(4)]
        public int typeId;
    }
}
