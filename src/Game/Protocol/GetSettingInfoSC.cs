/*
 * ProtoBuf contract with two int fields, actPush and nolPush, at tags 1 and 2.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class GetSettingInfoSC
    {
        [ProtoMember(1)]
        public int actPush;
        [ProtoMember(2)]
        public int nolPush;
    }
}
