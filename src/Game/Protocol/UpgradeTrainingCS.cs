/*
 * Protobuf message carrying one int itemId under tag 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class UpgradeTrainingCS
    {
        [ProtoMember(1)]
        public int itemId;
    }
}
