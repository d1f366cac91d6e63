// 四天王挑战的关卡（按钮序号 1~4）
public enum FourKingsLvStyle
{
    /// <summary>
    /// Numbered from 1 to match the button numbers, not from 0.
    /// </summary>
    FOURKINGS_ONE = 1,
    FOURKINGS_TWO = 2,
    FOURKINGS_THREE = 3,
    FOURKINGS_FOUR = 4,
}
