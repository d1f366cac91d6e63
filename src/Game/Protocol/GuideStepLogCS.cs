/*
 * ProtoBuf contract carrying one int actionId under tag 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class GuideStepLogCS
    {
        [ProtoMember(1)]
        public int actionId;
    }
}
