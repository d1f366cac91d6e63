/*
 * Protobuf contract for one NPC pet group: a group id and its list of pet ids.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace LocalDataProto
{
    // NPC的精灵组
    [ProtoContract]
    public class KKLocalNpcPet
    {
        [ProtoMember(1)]
        public int m_petListId;
        [ProtoMember(2)]
        public List<int> m_pet = new List<int>();
    }
}
