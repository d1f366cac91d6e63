/*
 * A protobuf-net pair of a model name and its offset text, tags 1 and 2.
 */
using ProtoBuf;

namespace LocalDataProto
{
    // 按角色模型区分的特效/子弹发射点偏移
    [ProtoContract]
    public class KKCharacterEffectPositionInfo
    {
        [ProtoMember(1)]
        public string m_characterName;
        [ProtoMember(2)]
        public string m_position;   // "x,y,z"
    }
}
