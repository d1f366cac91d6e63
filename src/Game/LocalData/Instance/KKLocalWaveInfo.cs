/*
 * One enemy wave: start and end dialog ids plus the enemies placed in it. Each EnemyInfo gives an
 * enemy id, a position, sex and personality ids. It can also embed a full KKLocalEnemyInfo and a
 * personal ability block, and both are null when absent.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace LocalDataProto
{
    // 关卡的一波敌人
    [ProtoContract]
    public class KKLocalWaveInfo
    {
        [ProtoMember(1)]
        public int m_id;
        [ProtoMember(2)]
        public int m_startDialog;
        [ProtoMember(3)]
        public int m_endDialog;
        [ProtoMember(4)]
        public List<EnemyInfo> m_enemyList = new List<EnemyInfo>();

        [ProtoContract]
        public class EnemyInfo
        {
            [ProtoMember(1)]
            public int m_id;
            [ProtoMember(2)]
            public int m_pos;
            [ProtoMember(3)]
            public int m_sex;
            [ProtoMember(4)]
            public int m_personalityId;
            [ProtoMember(5)]
            public KKLocalEnemyInfo m_localEnemyInfo;
            /// <summary>
            /// A second ability block beside the one inside m_localEnemyInfo.
            /// </summary>
            [ProtoMember(6)]
            public KKLocalAbilityInfo m_personalAbility;
        }
    }
}
