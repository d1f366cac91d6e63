/*
 * ProtoBuf contract wrapping a list of int selected formation ids.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class SelectRoleCS
    {
        [ProtoMember(1)]
        public List<int> selectedFormationIds = new List<int>();
    }
}
