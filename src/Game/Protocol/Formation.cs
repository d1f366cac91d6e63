/*
 * Carries a string info and an int type as fields 1 and 2.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class Formation
    {
        [ProtoMember(1)]
        public string info;
        [ProtoMember(2)]
        public int type;
    }
}
