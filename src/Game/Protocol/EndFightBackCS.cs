/*
 * Carries one bool isWin as field 1; it decodes as false when absent.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class EndFightBackCS
    {
        [ProtoMember(1)]
        public bool isWin;
    }
}
