/*
 * Protobuf message with an int titleId and a list of TitleInfo records, starting empty.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class TitleInfoSyncS
    {
        [ProtoMember(1)]
        public int titleId;
        [ProtoMember(2)]
        public List<TitleInfo> titleInfo = new List<TitleInfo>();
    }
}
