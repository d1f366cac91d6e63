/*
 * ProtoBuf contract of ten fields: background and title strings, a cost type and count, ids and
 * two flags.
 */
using ProtoBuf;

namespace protocol
{
    // 商城页签 (MallInfoSC.pageList)
    [ProtoContract]
    public class MallPage
    {
        [ProtoMember(1)]
        public string bgPic;
        [ProtoMember(2)]
        public int costCount;
        [ProtoMember(3)]
        public int costType;
        [ProtoMember(4)]
        public int displayPage;
        [ProtoMember(5)]
        public int dropId;
        /// <summary>
        /// The two bools sit at tags 6 and 7, and a false value reads the same as one that was
        /// never sent.
        /// </summary>
        [ProtoMember(6)]
        public bool isdouble;
        [ProtoMember(7)]
        public bool isSecoundPanel;
        [ProtoMember(8)]
        public int mallGoodsId;
        /// <summary>
        /// orderId is only an int here, and this type applies no ordering.
        /// </summary>
        [ProtoMember(9)]
        public int orderId;
        [ProtoMember(10)]
        public string titleContent;
    }
}
