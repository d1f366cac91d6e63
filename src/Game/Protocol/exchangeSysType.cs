namespace protocol
{
    public enum exchangeSysType
    {
        EXCHANGE_TYPE_BAOLUD = 0
    }
}
