/*
 * Holds a types list of HuntType entries as field 1; it starts empty.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class GetHuntSC
    {
        [ProtoMember(1)]
        public List<HuntType> types = new List<HuntType>();
    }
}
