/*
 * ProtoBuf contract of ten fields: ids, level, VIP level, fighting capacity, icon URL and frame,
 * model name and name.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class PlayerInfo
    {
        /// <summary>
        /// MailMsg, MainCitySC and RankingItem all nest this type, so changing a tag here changes
        /// all three.
        /// </summary>
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public int fightingCapacity;
        [ProtoMember(3)]
        public int followedId;
        [ProtoMember(4)]
        public int iconFrame;
        [ProtoMember(5)]
        public string iconUrl;
        [ProtoMember(6)]
        public int loveNum;
        [ProtoMember(7)]
        public int lv;
        [ProtoMember(8)]
        public string modelName;
        [ProtoMember(9)]
        public string name;
        [ProtoMember(10)]
        public int vipLv;
    }
}
