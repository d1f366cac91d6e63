/*
 * Reply message carrying the list of AllianceLog entries, empty by default.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class AllianceLogListSC
    {
        [ProtoMember(1)]
        public List<AllianceLog> logMsgs = new List<AllianceLog>();
    }
}
