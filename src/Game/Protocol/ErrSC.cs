/*
 * Carries one string msg as field 1; it stays null when absent.
 */
using ProtoBuf;

namespace protocol
{
    // 服务器返回错误时的回包, msg 为给玩家看的提示文字
    [ProtoContract]
    public class ErrSC
    {
        [ProtoMember(1)]
        public string msg;
    }
}
