namespace protocol
{
    // 精灵性别（与 Card.gender 一致）
    public static class Sex
    {
        public const int MALE = 1;
    }
}
