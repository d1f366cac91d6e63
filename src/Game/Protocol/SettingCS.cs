/*
 * Protobuf message with two int fields, actPush and nolPush, under tags 1 and 2.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class SettingCS
    {
        [ProtoMember(1)]
        public int actPush;
        [ProtoMember(2)]
        public int nolPush;
    }
}
