/*
 * Reply message with one alliance's details: id, name, annoucement, level and exp, icon id and
 * count, and current population against applyLimit.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class AllianceInfoSC
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public string annoucement;
        [ProtoMember(3)]
        public int applyLimit;
        [ProtoMember(4)]
        public int currentPop;
        [ProtoMember(5)]
        public int exp;
        [ProtoMember(6)]
        public int iconId;
        [ProtoMember(7)]
        public int iconNum;
        [ProtoMember(8)]
        public int level;
        /// <summary>
        /// Holds AllianceMember entries and is empty, not null, when none are sent.
        /// </summary>
        [ProtoMember(9)]
        public List<AllianceMember> memberList = new List<AllianceMember>();
        [ProtoMember(10)]
        public string name;
    }
}
