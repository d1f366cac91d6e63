/*
 * ProtoBuf contract in namespace Protocal, distinct from the global type that has the same name.
 */
using ProtoBuf;

namespace Protocal
{
    // 只带生命值的角色数值, 由 KKCharacterDataMgr.GetCharacterAbility 的结果转来
    [ProtoContract]
    public class KKCharacterAbility
    {
        [ProtoMember(1)]
        public int m_hp;

        // 由角色数值 KKCharacterAbility 转来（只取用到的生命值）
        public static implicit operator KKCharacterAbility(global::KKCharacterAbility ability)
        {
            return new KKCharacterAbility { m_hp = ability.m_hp };
        }
    }
}
