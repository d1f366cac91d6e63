/*
 * Reply message carrying the AllianceMember list, empty when none are sent.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class AllianceMemberSC
    {
        [ProtoMember(1)]
        public List<AllianceMember> memberList = new List<AllianceMember>();
    }
}
