/*
 * Root contract for the guide table; one deserialized stream fills a guide list and a step list.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace LocalDataProto
{
    // 引导表(guide.pb)
    [ProtoContract]
    public class KKTutoriaContext
    {
        [ProtoMember(1)]
        public List<KKTutorialInfo> m_infoList = new List<KKTutorialInfo>();
        [ProtoMember(2)]
        public List<KKTutorialStep> m_stepList = new List<KKTutorialStep>();
    }
}
