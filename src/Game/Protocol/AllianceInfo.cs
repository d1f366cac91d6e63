/*
 * Protobuf-net message naming an alliance by id and name, plus postion.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class AllianceInfo
    {
        [ProtoMember(1)]
        public int allianceId;
        [ProtoMember(2)]
        public string allianceName;
        [ProtoMember(3)]
        public int postion;
    }
}
