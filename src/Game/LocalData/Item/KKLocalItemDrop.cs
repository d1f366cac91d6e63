/*
 * Protobuf contract pairing a drop id with nested DropInfo item and amount rows.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace LocalDataProto
{
    // 掉落表
    [ProtoContract]
    public class KKLocalItemDrop
    {
        [ProtoMember(1)]
        public int m_dropId;
        /// <summary>
        /// Starts empty, so a drop without rows reads back as an empty list, not null.
        /// </summary>
        [ProtoMember(2)]
        public List<DropInfo> m_dropInfoList = new List<DropInfo>();

        [ProtoContract]
        public class DropInfo
        {
            [ProtoMember(1)]
            public int m_itemId;
            [ProtoMember(2)]
            public int m_amount;
        }
    }
}
