namespace LocalDataProto
{
    // 道具类型(与道具表 m_type 一致)
    public static class KKLocalItemType
    {
        public const int E_CHEST = 7;    // 宝箱
        public const int E_CARD = 10;    // 卡牌
    }
}
