/*
 * ProtoBuf contract for one target: identity and icon, level and ranking, defending cards with a
 * Formation, and rewards.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    // 掠夺对手 (PlunderTargetsSC.targets)
    [ProtoContract]
    public class PlunderTarget
    {
        /// <summary>
        /// id (tag 1) and playerId (tag 12) are separate ints, and nothing here keeps them equal.
        /// </summary>
        [ProtoMember(1)]
        public int id;
        /// <summary>
        /// defCards starts empty, while formation stays null unless tag 4 arrives.
        /// </summary>
        [ProtoMember(2)]
        public List<Card> defCards = new List<Card>();
        [ProtoMember(3)]
        public int fightingCapacity;
        [ProtoMember(4)]
        public Formation formation;
        [ProtoMember(5)]
        public int iconFrame;
        [ProtoMember(6)]
        public string iconUrl;
        /// <summary>
        /// This field reads false when tag 7 is absent.
        /// </summary>
        [ProtoMember(7)]
        public bool isPlundered;
        [ProtoMember(8)]
        public int level;
        [ProtoMember(9)]
        public int light;
        [ProtoMember(10)]
        public int mainBuildingLevel;
        [ProtoMember(11)]
        public string name;
        [ProtoMember(12)]
        public int playerId;
        [ProtoMember(13)]
        public int ranking;
        [ProtoMember(14)]
        public List<ItemMsg> reward = new List<ItemMsg>();
    }
}
