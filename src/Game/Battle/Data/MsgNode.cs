// 实时PVP长连接收到的一条消息（TcpLcMgr 以 KKMacro.TCPLC_NETWORK_CMD 广播）
public class MsgNode
{
    public int msgType;     // ProtocolId
    public int retCode;
    public byte[] msg;      // 消息体(protobuf)
}
