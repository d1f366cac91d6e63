/*
 * ProtoBuf contract wrapping a list of int module ids.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class OpenModuleSC
    {
        [ProtoMember(1)]
        public List<int> moduleId = new List<int>();
    }
}
