/*
 * Holds seven fields, numbered 1 to 7: a string actTime, two int lists (dayTerms and
 * rechargeDays), a DdPackInfo list, and three ints. All three lists start empty, so decoded items
 * fill fresh lists.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class DdGiftPackSC
    {
        [ProtoMember(1)]
        public string actTime;
        [ProtoMember(2)]
        public List<int> dayTerms = new List<int>();
        [ProtoMember(3)]
        public int minAmount;
        [ProtoMember(4)]
        public List<DdPackInfo> packInfo = new List<DdPackInfo>();
        [ProtoMember(5)]
        public int rechargeCount;
        [ProtoMember(6)]
        public List<int> rechargeDays = new List<int>();
        [ProtoMember(7)]
        public int tdRechargeNum;
    }
}
