/*
 * A level number paired with the experience it needs.
 */
using ProtoBuf;

namespace LocalDataProto
{
    // 精灵升级经验
    [ProtoContract]
    public class KKLocalCharacterLvExp
    {
        [ProtoMember(1)]
        public int m_lv;
        [ProtoMember(2)]
        public int m_needExp;
    }
}
