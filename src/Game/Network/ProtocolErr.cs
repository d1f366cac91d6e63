/*
 * Protocol error codes; only E_NONE, with value zero, is defined.
 */
namespace KKNetworkProtocol
{
    // 协议错误码
    public enum ProtocolErr
    {
        E_NONE = 0,
    }
}
