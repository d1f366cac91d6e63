/*
 * Declares a protobuf contract with no fields, so it encodes to zero bytes.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class GetAchTotalAwardCS
    {
    }
}
