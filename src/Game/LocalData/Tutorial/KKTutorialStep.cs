/*
 * Protobuf contract for one guide step: step ids, UI target strings, mask and arrow layout
 * numbers, timing, sound and subtitle ids.
 */
using ProtoBuf;

namespace LocalDataProto
{
    // 引导步骤
    [ProtoContract]
    public class KKTutorialStep
    {
        [ProtoMember(1)]
        public int m_id;
        [ProtoMember(2)]
        public int m_nextStepId;
        [ProtoMember(3)]
        public int m_recordStepId;
        [ProtoMember(4)]
        public bool m_needRecord;
        [ProtoMember(5)]
        public int m_actionScene;
        [ProtoMember(6)]
        public int m_operationMode;
        [ProtoMember(7)]
        public string m_desc;
        /// <summary>
        /// Path and collider names are strings that read as null, not empty, when a step omits
        /// them.
        /// </summary>
        [ProtoMember(8)]
        public string m_compenontPath;
        [ProtoMember(9)]
        public string m_colliderName;
        /// <summary>
        /// Collider offsets and arrow rotation are ints, while mask size and arrow position are
        /// floats; nothing here converts between them.
        /// </summary>
        [ProtoMember(10)]
        public int m_offsetCollideX;
        [ProtoMember(11)]
        public int m_offsetCollideY;
        [ProtoMember(12)]
        public bool m_needMask;
        [ProtoMember(13)]
        public float m_maskWidth;
        [ProtoMember(14)]
        public float m_maskHeight;
        [ProtoMember(15)]
        public float m_arrowPosX;
        [ProtoMember(16)]
        public float m_arrowPosY;
        [ProtoMember(17)]
        public int m_arrowRotation;
        [ProtoMember(18)]
        public bool m_isEffActive;
        [ProtoMember(19)]
        public bool m_isPathFinding;
        /// <summary>
        /// The duration is a float; when absent, it reads 0.
        /// </summary>
        [ProtoMember(20)]
        public float m_stepDuration;
        [ProtoMember(21)]
        public string m_dialogSoundFile;
        [ProtoMember(22)]
        public int m_beginSubtitleId;
        [ProtoMember(23)]
        public int m_endSubtitleId;
    }
}
