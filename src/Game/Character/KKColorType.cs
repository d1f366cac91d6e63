// 卡牌品质颜色（与 Card.quality 一致）
public enum KKColorType
{
    KKWHITE = 1,
}
