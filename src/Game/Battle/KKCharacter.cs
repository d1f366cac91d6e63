/// <summary>
/// A static holder for the BuffRelesaeType enum; it has no other members.
/// </summary>
public static class KKCharacter
{
    // 装备buff的释放方式（KKLocalBuffInfo.m_buffEffectType）
    public enum BuffRelesaeType
    {
        TYPE_2 = 2, // 攻击命中造成伤害时
    }
}
