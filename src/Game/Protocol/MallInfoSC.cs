/*
 * ProtoBuf contract that bundles five lists, month-card and VIP month-card ints, a VIP open level
 * and a server time.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class MallInfoSC
    {
        /// <summary>
        /// Each list starts empty, so entries that never arrive give an empty list instead of null.
        /// </summary>
        [ProtoMember(1)]
        public List<MallExpend> expendList = new List<MallExpend>();
        [ProtoMember(2)]
        public List<LotteryShowModel> lotteryShow = new List<LotteryShowModel>();
        /// <summary>
        /// monthcard/monthcardnum and vipmonthcard/vipmonthcardnum are independent pairs of ints,
        /// and nothing checks one against the other.
        /// </summary>
        [ProtoMember(3)]
        public int monthcard;
        [ProtoMember(4)]
        public int monthcardnum;
        [ProtoMember(5)]
        public List<MallPage> pageList = new List<MallPage>();
        /// <summary>
        /// serverTime has the same Int64 shape as in GetTaskListSC, but here it sits at tag 6.
        /// </summary>
        [ProtoMember(6)]
        public long serverTime;
        [ProtoMember(7)]
        public List<ShowItemListModel> showItemList = new List<ShowItemListModel>();
        [ProtoMember(8)]
        public List<MallVipGiftModel> vipGift = new List<MallVipGiftModel>();
        [ProtoMember(9)]
        public int vipmonthcard;
        [ProtoMember(10)]
        public int vipmonthcardnum;
        [ProtoMember(11)]
        public int vipOpenLv;
    }
}
