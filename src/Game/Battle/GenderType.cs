// 精灵性别（Card.gender）
public enum GenderType
{
    /// <summary>
    /// Zero is the enum's default, so an unset gender reads as none.
    /// </summary>
    GENDER_TYPE_NONE = 0,
}
