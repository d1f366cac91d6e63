/*
 * ProtoBuf contract carrying one int stepId under tag 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class GuideStepCompleteCS
    {
        [ProtoMember(1)]
        public int stepId;
    }
}
