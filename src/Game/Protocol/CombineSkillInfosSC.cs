/*
 * Holds a csinfos list of CombineSkillInfo entries as field 1; it starts empty.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class CombineSkillInfosSC
    {
        [ProtoMember(1)]
        public List<CombineSkillInfo> csinfos = new List<CombineSkillInfo>();
    }
}
