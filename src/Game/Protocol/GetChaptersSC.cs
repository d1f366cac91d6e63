/*
 * Holds two lists, chapters of Chapter and levels of Level, as fields 1 and 2. Both start empty.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class GetChaptersSC
    {
        [ProtoMember(1)]
        public List<Chapter> chapters = new List<Chapter>();
        [ProtoMember(2)]
        public List<Level> levels = new List<Level>();
    }
}
