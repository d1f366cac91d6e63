/*
 * Root message of the chapter table. It holds only a list of chapters, which is empty when the
 * data has none.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace LocalDataProto
{
    // 章节表(chapter.pb)
    [ProtoContract]
    public class KKLocalChapterList
    {
        [ProtoMember(1)]
        public List<KKLocalChapterInfo> m_dataList = new List<KKLocalChapterInfo>();
    }
}
