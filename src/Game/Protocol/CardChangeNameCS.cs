/*
 * Pairs a long cardId with a string newName as fields 1 and 2.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class CardChangeNameCS
    {
        [ProtoMember(1)]
        public long cardId;
        [ProtoMember(2)]
        public string newName;
    }
}
