/*
 * ProtoBuf contract wrapping a list of StatueInfo entries under tag 1.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class GetStatuesSC
    {
        [ProtoMember(1)]
        public List<StatueInfo> infos = new List<StatueInfo>();
    }
}
