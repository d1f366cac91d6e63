/*
 * Protobuf-net message giving an open flag for one activity type.
 */
using ProtoBuf;

namespace protocol
{
    // 活动开关 (ActSwitchSC 里的一项)
    [ProtoContract]
    public class ActSwitchInfo
    {
        [ProtoMember(1)]
        public bool isOpen;
        [ProtoMember(2)]
        public int type;
    }
}
