/*
 * ProtoBuf contract wrapping a list of int ids under tag 1.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class MallReadPointSC
    {
        [ProtoMember(1)]
        public List<int> ids = new List<int>();
    }
}
