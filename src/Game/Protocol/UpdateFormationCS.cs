/*
 * Protobuf message with a list of Formation records, starting empty, and a bool usePVEFormation.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class UpdateFormationCS
    {
        [ProtoMember(1)]
        public List<Formation> formations = new List<Formation>();
        [ProtoMember(2)]
        public bool usePVEFormation;
    }
}
