/*
 * Protobuf contract for one guide row: int ids, event and requirement settings, and two flags.
 */
using ProtoBuf;

namespace LocalDataProto
{
    // 引导
    [ProtoContract]
    public class KKTutorialInfo
    {
        [ProtoMember(1)]
        public int m_id;
        [ProtoMember(2)]
        public int m_type;
        [ProtoMember(3)]
        public int m_eventType;
        [ProtoMember(4)]
        public int m_prevGuideId;
        [ProtoMember(5)]
        public int m_startStepId;
        [ProtoMember(6)]
        public int m_endStepId;
        [ProtoMember(7)]
        public int m_activeSystemId;
        [ProtoMember(8)]
        public int m_characterLvNeed;
        [ProtoMember(9)]
        public int m_passQuestNeed;
        [ProtoMember(10)]
        public int m_battleQuestNeed;
        [ProtoMember(11)]
        public int m_enterBattleLevel;
        [ProtoMember(12)]
        public bool m_isCompleteNeedBattleFinish;
        /// <summary>
        /// m_isFinished is a plain serialized field, so a value set at run time is written out if
        /// this object is serialized again through LocalDataProtoSerializer.Serialize.
        /// </summary>
        [ProtoMember(13)]
        public bool m_isFinished;
    }
}
