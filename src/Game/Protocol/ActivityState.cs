/*
 * Protobuf-net message with one activity's id, open flag, progress, ext value and per-award
 * states.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    // 活动进度与领奖状态
    [ProtoContract]
    public class ActivityState
    {
        [ProtoMember(1)]
        public int activityId;
        /// <summary>
        /// awardState starts empty, not null, when no entries are sent.
        /// </summary>
        [ProtoMember(2)]
        public List<int> awardState = new List<int>();
        [ProtoMember(3)]
        public int ext;
        [ProtoMember(4)]
        public bool isOpen;
        [ProtoMember(5)]
        public int progress;
    }
}
