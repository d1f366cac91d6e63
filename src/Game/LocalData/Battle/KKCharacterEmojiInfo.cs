/*
 * Eye and mouth UV strings that make up one character expression.
 */
using ProtoBuf;

namespace LocalDataProto
{
    // 表情
    [ProtoContract]
    public class KKCharacterEmojiInfo
    {
        [ProtoMember(1)]
        public string m_eyeUV;
        [ProtoMember(2)]
        public string m_mouthUV;
    }
}
