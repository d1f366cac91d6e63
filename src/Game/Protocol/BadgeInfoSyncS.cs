/*
 * Message carrying a list of BadgeInfo entries, empty by default, plus an int badgeInfoSync.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class BadgeInfoSyncS
    {
        [ProtoMember(1)]
        public List<BadgeInfo> badgeInfo = new List<BadgeInfo>();
        [ProtoMember(2)]
        public int badgeInfoSync;
    }
}
