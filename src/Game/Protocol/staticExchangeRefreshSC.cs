/*
 * Protobuf message wrapping one staticExchangeItem, null when tag 1 is absent.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class staticExchangeRefreshSC
    {
        [ProtoMember(1)]
        public staticExchangeItem cardTypeItems;
    }
}
