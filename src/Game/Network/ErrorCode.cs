namespace KKNetworkProtocol
{
    // 回包结果码 (直接与 RspMsgCntx.code 比较)
    public static class ErrorCode
    {
        public const int SUCCESS = 0;
        public const int E_SUCCESS = 0;
    }
}
