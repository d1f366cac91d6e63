/*
 * ProtoBuf contract carrying one int guideId under tag 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class GuideCompleteCS
    {
        [ProtoMember(1)]
        public int guideId;
    }
}
