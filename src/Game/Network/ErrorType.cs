/*
 * Result codes for replies, compared against RspMsgCntx.code.
 */
namespace KKNetworkProtocol
{
    // 回包结果码
    public enum ErrorType
    {
        /// <summary>
        /// Zero, the same value as ErrorCode.SUCCESS, so either one can test a reply.
        /// </summary>
        SUCCESS = 0,
    }
}
