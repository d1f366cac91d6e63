/*
 * Protobuf message with no fields, so it serializes to zero bytes.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class VipShopRefreshCS
    {
    }
}
