/*
 * ProtoBuf contract carrying a list of int player ids under tag 1.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class GetScenePlayerInfoCS
    {
        [ProtoMember(1)]
        public List<int> playerId = new List<int>();
    }
}
