// 探测器类型（服务器 HuntType.type 的取值）
public enum DetectType
{
    PrimaryType = 1,    // 初级
    MiddleType = 2,     // 中级
}
