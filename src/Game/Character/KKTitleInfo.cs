/*
 * Protobuf row of the title table, with fields 1 to 5 in declaration order; the type and the
 * duration are plain int codes.
 */
using ProtoBuf;

namespace LocalDataProto
{
    // 称号表（Personality.pb）
    [ProtoContract]
    public class KKTitleInfo
    {
        [ProtoMember(1)]
        public int m_titleID;
        [ProtoMember(2)]
        public int m_titleType;             // 5：只需收集图鉴
        [ProtoMember(3)]
        public string m_tieltDescribe;      // 描述
        [ProtoMember(4)]
        public int m_titlePrescription;     // 时效（天），0 为永久
        [ProtoMember(5)]
        public string m_titleResource;      // 称号资源名
    }
}
