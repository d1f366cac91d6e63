/*
 * Defines the character entity's state-machine states and the enums it uses. There are eight
 * nested state classes, and each one forwards Enter, Execute and Exit to the matching entity
 * methods, so all state behaviour and data live on the entity itself. Every state's OnMessage
 * returns false, so none of these states handles a telegram. The move-ahead state is the only one
 * that carries data: a target position fixed at construction and passed to the entity when the
 * state is entered. The enums cover camp, class, combat range, facing direction and berry item
 * ids.
 */
using LocalDataProto;
using UnityEngine;

public partial class KKCharacterEntity : MyStateMachine.BaseGameEntity
{
    /// <summary>
    /// Keeps no fields of its own; sleep logic and any sleep timers belong to the entity through
    /// the SleepState methods.
    /// </summary>
    protected class KKCharacterEntity_SleepState : MyStateMachine.State<KKCharacterEntity>
    {
        public override void Enter(KKCharacterEntity entity)
        {
            entity.SleepStateEnter();
        }

        public override void Execute(KKCharacterEntity entity)
        {
            entity.SleepStateExecute();
        }

        public override void Exit(KKCharacterEntity entity)
        {
            entity.SleepStateExit();
        }

        /// <summary>
        /// Returns false for every telegram, so no message is handled while sleeping.
        /// </summary>
        public override bool OnMessage(KKCharacterEntity entity, Telegram telegram)
        {
            return false;
        }
    }

    /// <summary>
    /// Like the other states, it is a pure adapter onto the entity's FrozenState methods.
    /// </summary>
    protected class KKCharacterEntity_FrozenState : MyStateMachine.State<KKCharacterEntity>
    {
        public override void Enter(KKCharacterEntity entity)
        {
            entity.FrozenStateEnter();
        }

        public override void Execute(KKCharacterEntity entity)
        {
            entity.FrozenStateExecute();
        }

        public override void Exit(KKCharacterEntity entity)
        {
            entity.FrozenStateExit();
        }

        public override bool OnMessage(KKCharacterEntity entity, Telegram telegram)
        {
            return false;
        }
    }

    protected class KKCharacterEntity_SilenceState : MyStateMachine.State<KKCharacterEntity>
    {
        public override void Enter(KKCharacterEntity entity)
        {
            entity.SilenceStateEnter();
        }

        public override void Execute(KKCharacterEntity entity)
        {
            entity.SilenceStateExecute();
        }

        public override void Exit(KKCharacterEntity entity)
        {
            entity.SilenceStateExit();
        }

        public override bool OnMessage(KKCharacterEntity entity, Telegram telegram)
        {
            return false;
        }
    }

    //MoveAheadState
    protected class KKCharacterEntity_MoveAheadState : MyStateMachine.State<KKCharacterEntity>
    {
        /// <summary>
        /// Read only in Enter, so changing it after the state has been entered does not redirect
        /// the entity.
        /// </summary>
        public Vector3 m_targetPos;

        /// <summary>
        /// The position is stored by value, so later changes to the caller's vector do not affect
        /// this state.
        /// </summary>
        public KKCharacterEntity_MoveAheadState(Vector3 targetPos)
        {
            m_targetPos = targetPos;
        }

        public override void Enter(KKCharacterEntity entity)
        {
            // The target is handed over once, here; Execute and Exit receive no position.
            entity.MoveAheadStateEnter(m_targetPos);
        }

        public override void Execute(KKCharacterEntity entity)
        {
            entity.MoveAheadStateExecute();
        }

        public override void Exit(KKCharacterEntity entity)
        {
            entity.MoveAheadStateExit();
        }

        public override bool OnMessage(KKCharacterEntity entity, Telegram telegram)
        {
            return false;
        }
    }

    protected class KKCharacterEntity_VictoryState : MyStateMachine.State<KKCharacterEntity>
    {
        public override void Enter(KKCharacterEntity entity)
        {
            entity.VictoryStateEnter();
        }

        public override void Execute(KKCharacterEntity entity)
        {
            entity.VictoryStateExecute();
        }

        public override void Exit(KKCharacterEntity entity)
        {
            entity.VictoryStateExit();
        }

        public override bool OnMessage(KKCharacterEntity entity, Telegram telegram)
        {
            return false;
        }
    }

    //fight出场
    protected class KKCharacterEntity_AppearState : MyStateMachine.State<KKCharacterEntity>
    {
        public override void Enter(KKCharacterEntity entity)
        {
            entity.AppearStateEnter();
        }
        
        public override void Execute(KKCharacterEntity entity)
        {
            entity.AppearStateExecute();
        }
        
        public override void Exit(KKCharacterEntity entity)
        {
            entity.AppearStateExit();
        }
        
        public override bool OnMessage(KKCharacterEntity entity, Telegram telegram)
        {
            return false;
        }
    }

    //大世界出场状态
    protected class KKCharacterEntity_FieldAppearState : MyStateMachine.State<KKCharacterEntity>
    {
        public override void Enter(KKCharacterEntity entity)
        {
            entity.FieldAppearStateEnter();
        }
        
        public override void Execute(KKCharacterEntity entity)
        {
            entity.FieldAppearStateExecute();
        }
        
        public override void Exit(KKCharacterEntity entity)
        {
            entity.FieldAppearStateExit();
        }
        
        public override bool OnMessage(KKCharacterEntity entity, Telegram telegram)
        {
            return false;
        }
    }

    //被小火球最终捕捉状态
    protected class KKCharacterEntity_BeCatchedState : MyStateMachine.State<KKCharacterEntity>
    {
        public override void Enter(KKCharacterEntity entity)
        {
            entity.BeCatchedStateEnter();
        }
        
        public override void Execute(KKCharacterEntity entity)
        {
            entity.BeCatchedStateExecute();
        }
        
        public override void Exit(KKCharacterEntity entity)
        {
            entity.BeCatchedStateExit();
        }
        
        public override bool OnMessage(KKCharacterEntity entity, Telegram telegram)
        {
            return false;
        }
    }

    //阵营类型
    public enum CampType
    {
        /// <summary>
        /// E_START and E_MAX bracket the real camps, so the valid values are 1 and 2.
        /// </summary>
        E_START = 0,
        
        E_PLAYER = 1,               //玩家
        
        E_ENEMY = 2,                //敌人
        
        E_MAX = 3,
    }

    //职业类型
    public enum ClassType
    {
        /// <summary>
        /// The four real classes are 1 to 4, between the E_START and E_MAX markers.
        /// </summary>
        E_START = 0,

        E_WARRIOR = 1,

        E_WIZARD = 2,

        E_ASSASSIN = 3,

        E_KNIGHT = 4,

        E_MAX = 5,
    }

    public enum HeroCombatType     //战斗类型
    {
        /// <summary>
        /// Only 1 and 2 name real combat types; 0 and 3 are range markers.
        /// </summary>
        E_START = 0,

        E_NEAR_COMBAT = 1,         //近战
        E_FAR_COMBAT = 2,          //远程
        E_MAX = 3,
    }

    /// <summary>
    /// No explicit values are given, so E_LEFT is 0 and E_RIGHT is 1.
    /// </summary>
    public enum Direction
    {
        E_LEFT,
        E_RIGHT,
    }

    /// <summary>
    /// Values are explicit item ids from 4012 to 4018 rather than counting from zero, so casting
    /// any other int gives an unnamed member.
    /// </summary>
    public enum BerriesType
    {
        BERRIES_AddHp = 4012,//增加100的体力值  int
        BERRIES_CureParalysis = 4013,//能治愈麻痹
        BERRIES_CureBurn = 4014,//能治愈烧伤
        BERRIES_CureFreeze = 4015,//能治愈冰冻
        BERRIES_CurePoision = 4016,//能治愈中毒
        BERRIES_CureSleep = 4017,//能治愈睡眠
        BERRIES_CureEverything = 4018,//能治愈异常状态
    };
}
