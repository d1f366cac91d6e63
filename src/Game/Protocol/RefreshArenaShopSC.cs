/*
 * ProtoBuf contract with no fields, so its encoding is empty, the same as RefreshArenaShopCS.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class RefreshArenaShopSC
    {
    }
}
