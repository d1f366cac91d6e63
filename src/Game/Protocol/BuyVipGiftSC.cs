/*
 * Reply message with no fields, so its serialized form is empty.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class BuyVipGiftSC
    {
    }
}
