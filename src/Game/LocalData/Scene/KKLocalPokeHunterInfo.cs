/*
 * Protobuf contract for one capture tip row; m_IsShowTips reads false when absent.
 */
using ProtoBuf;

namespace LocalDataProto
{
    // 捕捉提示
    [ProtoContract]
    public class KKLocalPokeHunterInfo
    {
        [ProtoMember(1)]
        public int m_pokeId;
        [ProtoMember(2)]
        public bool m_IsShowTips;
    }
}
