/*
 * ProtoBuf contract wrapping a list of PlayerPosInfo entries.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class ScenePosInfoSC
    {
        [ProtoMember(1)]
        public List<PlayerPosInfo> playerPosInfo = new List<PlayerPosInfo>();
    }
}
