/*
 * A sound path plus a delay, used for skill action and bullet hit sounds.
 */
using ProtoBuf;

namespace LocalDataProto
{
    // 音效
    [ProtoContract]
    public class KKCharacterProfSoundInfo
    {
        [ProtoMember(1)]
        public string m_path;
        [ProtoMember(2)]
        public float m_delay;
    }
}
