/*
 * Carries a Buff list and three ints, hp, itemId and petId, as fields 1 to 4. The list starts
 * empty, and absent ints decode as 0.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class CatchPetCS
    {
        [ProtoMember(1)]
        public List<Buff> buff = new List<Buff>();
        [ProtoMember(2)]
        public int hp;
        [ProtoMember(3)]
        public int itemId;
        [ProtoMember(4)]
        public int petId;
    }
}
