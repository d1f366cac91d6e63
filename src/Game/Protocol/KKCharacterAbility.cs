using ProtoBuf;

namespace Protocal
{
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
