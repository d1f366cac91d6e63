// 屏幕宽高比类型
public enum ScreenAspect
{
    /// <summary>
    /// Members have implicit values 0 to 3 in declaration order.
    /// </summary>
    SCN_ASPECT_16_9,
    SCN_ASPECT_16_10,
    SCN_ASPECT_3_2,
    SCN_ASPECT_4_3,
}
