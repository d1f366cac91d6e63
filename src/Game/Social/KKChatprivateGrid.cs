// 私聊/公会聊天的消息列表
public class KKChatprivateGrid : UIGrid
{
}
