namespace LocalDataProto
{
    // 道具类型(与道具表 m_type 一致)
    public static class LocalEnumItemType
    {
        public const int CardPiece = 1100;    // 精灵碎片
    }
}
