/*
 * Root contract for the player table; one deserialized stream fills five row lists and two single
 * nested objects.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace LocalDataProto
{
    // 玩家表(userData.pb)
    [ProtoContract]
    public class KKLocalUserData
    {
        [ProtoMember(1)]
        public List<KKLocalUserLvExpInfo> m_expInfoList = new List<KKLocalUserLvExpInfo>();
        [ProtoMember(2)]
        public List<KKLocalApInfo> m_apInfoList = new List<KKLocalApInfo>();
        [ProtoMember(3)]
        public List<KKLocalTiredInfo> m_tiredInfoList = new List<KKLocalTiredInfo>();
        /// <summary>
        /// The two single members at tags 4 and 5 have no initializer and read as null when the
        /// file omits them.
        /// </summary>
        [ProtoMember(4)]
        public KKLocalSpInfo m_localSpInfo;
        [ProtoMember(5)]
        public KKFriendInfo m_localfriendInfo;
        [ProtoMember(6)]
        public List<KKLocalRealPvpDataInfo> m_realPvpDataList = new List<KKLocalRealPvpDataInfo>();
        [ProtoMember(7)]
        public List<KKLocalRealPvpConfigInfo> m_realPvpConfigList = new List<KKLocalRealPvpConfigInfo>();
    }
}
