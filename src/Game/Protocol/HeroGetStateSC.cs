/*
 * ProtoBuf contract with an int id and an int playerGetTime.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class HeroGetStateSC
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public int playerGetTime;
    }
}
