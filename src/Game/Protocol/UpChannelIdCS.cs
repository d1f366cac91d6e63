/*
 * Protobuf message carrying one string channelId under tag 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class UpChannelIdCS
    {
        [ProtoMember(1)]
        public string channelId;
    }
}
