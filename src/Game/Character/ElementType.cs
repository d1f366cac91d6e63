// 精灵属性（与表中 m_elementType 的取值一致，同 KKPMElementType：0 无，1 一般，2 格斗，3 飞行）
public enum ElementType
{
    ELEMENT_TYPE_FLY = 3,
}
