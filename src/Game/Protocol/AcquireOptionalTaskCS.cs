/*
 * Request message carrying the index of the optional task to acquire.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class AcquireOptionalTaskCS
    {
        [ProtoMember(1)]
        public int index;
    }
}
