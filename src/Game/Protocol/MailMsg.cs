/*
 * ProtoBuf contract with eleven fields: an award list and state, a nested Card and PlayerInfo, and
 * mail metadata.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class MailMsg
    {
        [ProtoMember(1)]
        public List<ItemMsg> award_list = new List<ItemMsg>();
        [ProtoMember(2)]
        public int award_state;
        /// <summary>
        /// A nested message stays null when its tag is absent, unlike award_list, which starts
        /// empty.
        /// </summary>
        [ProtoMember(3)]
        public Card card;
        [ProtoMember(4)]
        public int liveTime;
        [ProtoMember(5)]
        public int mailType;
        [ProtoMember(6)]
        public int msgId;
        [ProtoMember(7)]
        public string msgStr;
        /// <summary>
        /// msgTime is an Int64, and this type does not fix its unit.
        /// </summary>
        [ProtoMember(8)]
        public long msgTime;
        [ProtoMember(9)]
        public PlayerInfo playerInfo;
        [ProtoMember(10)]
        public int recvID;
        [ProtoMember(11)]
        public int sendID;
    }
}
