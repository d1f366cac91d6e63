/*
 * Request message carrying the keyWord string used to search alliances.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class AllianceSearchCS
    {
        [ProtoMember(1)]
        public string keyWord;
    }
}
