/*
 * Protobuf contract for one story chat line: two ids, a type and the chat text, which is null when
 * absent.
 */
using ProtoBuf;

namespace LocalDataProto
{
    // 剧情对话(storyChat.pb)
    [ProtoContract]
    public class KKLocalStoryChatInfo
    {
        [ProtoMember(1)]
        public int m_StoryChatId;
        [ProtoMember(2)]
        public int m_StoryChatType;
        [ProtoMember(3)]
        public string m_ChatContent;
        [ProtoMember(4)]
        public int m_NextStoryChatId;
    }
}
