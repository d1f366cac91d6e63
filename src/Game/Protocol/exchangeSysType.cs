namespace protocol
{
    // 精灵交换的类型; 1 为普通交换 (KKCharacterExchangePanel 直接填 1)
    public enum exchangeSysType
    {
        EXCHANGE_TYPE_BAOLUD = 2
    }
}
