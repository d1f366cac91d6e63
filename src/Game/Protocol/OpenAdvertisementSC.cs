/*
 * ProtoBuf contract wrapping a list of Advertisement entries as adtList.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class OpenAdvertisementSC
    {
        [ProtoMember(1)]
        public List<Advertisement> adtList = new List<Advertisement>();
    }
}
