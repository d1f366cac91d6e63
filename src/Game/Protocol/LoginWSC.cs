/*
 * ProtoBuf contract with an account id and name, several strings, a previous server id and three
 * lists.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    // 账号服务器登录回包: 账号与服务器列表
    [ProtoContract]
    public class LoginWSC
    {
        [ProtoMember(1)]
        public long accountId;
        [ProtoMember(2)]
        public string accountName;
        [ProtoMember(3)]
        public string code;
        [ProtoMember(4)]
        public string csIndo;
        [ProtoMember(5)]
        public string ext;
        [ProtoMember(6)]
        public string notice;
        /// <summary>
        /// This is a plain int, so a receiver reads 0 when tag 7 is absent.
        /// </summary>
        [ProtoMember(7)]
        public int prevSrvId;
        /// <summary>
        /// sectionList and srvList use the same element types that ServerListWSC carries, but here
        /// they sit at tags 8 and 10 instead of 1 and 2.
        /// </summary>
        [ProtoMember(8)]
        public List<ServerSection> sectionList = new List<ServerSection>();
        /// <summary>
        /// Every list starts empty, so a list that gets no entries comes back empty, not null.
        /// </summary>
        [ProtoMember(9)]
        public List<int> shieldSys = new List<int>();
        [ProtoMember(10)]
        public List<ServerItem> srvList = new List<ServerItem>();
    }
}
