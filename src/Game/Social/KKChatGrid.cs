// 世界聊天的消息列表
public class KKChatGrid : UIGrid
{
}
