/*
 * A star group that holds only an upgrade id.
 */
using ProtoBuf;

namespace LocalDataProto
{
    // 升星属性组
    [ProtoContract]
    public class KKLocalCharacterStarUpgradeCntx
    {
        [ProtoMember(1)]
        public int m_upgradeId;
    }
}
