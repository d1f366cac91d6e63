/*
 * ProtoBuf contract carrying one int iconFrame under tag 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class ResetIconFrameCS
    {
        [ProtoMember(1)]
        public int iconFrame;
    }
}
