/*
 * Protobuf contract for one NPC row in KKLocalSceneInfo.m_NpcList, also marked for .NET
 * serialization so the same object can go through either serializer.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace LocalDataProto
{
    // NPC (可序列化: 窗口上的 public 字段不为空)
    [System.Serializable, ProtoContract]
    public class KKLocalNpc
    {
        /// <summary>
        /// Ids, counts and chat references are plain ints that read as 0 when a row leaves them
        /// out.
        /// </summary>
        [ProtoMember(1)]
        public int m_id;
        /// <summary>
        /// m_name and m_NpcResName read as null when absent.
        /// </summary>
        [ProtoMember(2)]
        public string m_name;
        [ProtoMember(3)]
        public string m_NpcResName;
        [ProtoMember(4)]
        public int m_type;
        [ProtoMember(5)]
        public int m_funcType;
        [ProtoMember(6)]
        public int m_areaId;
        [ProtoMember(7)]
        public int m_npcCruiseMode;
        [ProtoMember(8)]
        public int m_apCost;
        [ProtoMember(9)]
        public int m_ChallengeTimesPerDay;
        [ProtoMember(10)]
        public int m_dropListId;
        [ProtoMember(11)]
        public int m_petListId;
        /// <summary>
        /// Starts as an empty list, so an NPC without pets can be iterated without a null check.
        /// </summary>
        [ProtoMember(12)]
        public List<int> m_petList = new List<int>();
        [ProtoMember(13)]
        public int m_normalChatId;
        [ProtoMember(14)]
        public int m_speChat;
        [ProtoMember(15)]
        public int m_battleChatId;
        [ProtoMember(16)]
        public int m_battleChatBefore;
        [ProtoMember(17)]
        public int m_battleChatAfter;
        [ProtoMember(18)]
        public int m_npcBarrierChatId;
        [ProtoMember(19)]
        public int m_npcBarrierCondition;
    }
}
