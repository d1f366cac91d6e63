/*
 * Reply message listing accpay entries and their accpayNeedMoney amounts, plus accpayMoney, drop
 * rewards, an icon and lastTime.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class AccPaGetEventSC
    {
        /// <summary>
        /// The lists start empty, so a reply without these fields leaves them empty, not null.
        /// </summary>
        [ProtoMember(1)]
        public List<int> accpay = new List<int>();
        [ProtoMember(2)]
        public int accpayMoney;
        [ProtoMember(3)]
        public List<int> accpayNeedMoney = new List<int>();
        [ProtoMember(4)]
        public List<DropItems> dropList = new List<DropItems>();
        [ProtoMember(5)]
        public bool hasData;
        [ProtoMember(6)]
        public string icon;
        [ProtoMember(7)]
        public long lastTime;
    }
}
