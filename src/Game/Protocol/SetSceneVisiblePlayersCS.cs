/*
 * Protobuf message whose single field, the int n, uses tag 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class SetSceneVisiblePlayersCS
    {
        [ProtoMember(1)]
        public int n;
    }
}
