/*
 * ProtoBuf contract that combines PlunderChest and PlunderTarget lists with two int refresh
 * timers.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class PlunderTargetsSC
    {
        [ProtoMember(1)]
        public List<PlunderChest> chests = new List<PlunderChest>();
        /// <summary>
        /// The total and remaining refresh times are independent ints, and no check keeps the
        /// remaining time within the total.
        /// </summary>
        [ProtoMember(2)]
        public int refreshTargetsTotalTime;
        [ProtoMember(3)]
        public int remainingRefreshTargetsTime;
        [ProtoMember(4)]
        public List<PlunderTarget> targets = new List<PlunderTarget>();
    }
}
