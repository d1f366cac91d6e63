/*
 * ProtoBuf contract with an id, an alliance name, a 64-bit createTime, a string iconId, a level
 * and a name.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class PlayerSC
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public string allianceName;
        /// <summary>
        /// createTime is an Int64, and this type does not fix its unit.
        /// </summary>
        [ProtoMember(3)]
        public long createTime;
        [ProtoMember(4)]
        public string iconId;
        [ProtoMember(5)]
        public int level;
        [ProtoMember(6)]
        public string name;
    }
}
