/*
 * ProtoBuf contract carrying one int sceneId under tag 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class ReceiveAreaRewardCS
    {
        [ProtoMember(1)]
        public int sceneId;
    }
}
