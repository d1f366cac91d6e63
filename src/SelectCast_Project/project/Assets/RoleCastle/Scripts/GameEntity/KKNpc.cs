/*
 * Drives a scene NPC through a small state machine of Idle, Run, Cruise and Dialog states. Each
 * state is a nested State class that forwards Enter, Execute and Exit to matching methods on the
 * NPC, and Update ticks the machine every frame. Awake reads the NPC's id from its GameObject name
 * and looks up its data; for a cruising mode it then builds a graph of CruisePoint waypoints
 * around the starting position. In Idle, a coroutine either loops idle chatter or picks a random
 * linked waypoint and switches to Cruise, which walks there and drops back to Idle. TargetEnter
 * starts an encounter: a one-second pause in Dialog, a Run toward the target's captured position,
 * then the scene's condition check and possibly the player's task. BackBasePos later sends the NPC
 * back to cruising or to its start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LocalDataProto;
using MyStateMachine;

public class KKNpc : BaseGameEntity
{
    /// <summary>
    /// Created in Awake before anything assigns CurrentCruiseMode, because that setter calls
    /// ChangeState on it.
    /// </summary>
    private StateMachine<KKNpc> m_stateMachine;
    private int m_NpcId;        //NPC的id
    /// <summary>
    /// NPC的id，KK自己的
    /// </summary>
    public int NpcId { get { return m_NpcId; } }
    private KKLocalNpc m_LocalNpcData;
    public KKLocalNpc LocalNpcData { get{ return m_LocalNpcData; } }

    private Vector3 m_BasePos;          //NPC的原始位置
    private Vector3 m_TargetPos;        //NpcB当前的目标位置
    private float m_BaseDir;            //NPC的朝向（y轴上的角度）
    private bool m_IsReturn;            //NPC是否需要返回初始位置

    private bool isBlock;               //是否触发了阻挡机制
    private float m_Distance;           //用于计算距离内的值
    /// <summary>
    /// Raised to 1.5 by DelayMoveToTarget so the NPC halts short of its target, and reset to 0.1 by
    /// BackBasePos.
    /// </summary>
    private float m_StopDistance = 0.1f;//中断距离（离目标小于这个值就停步），默认为0.1；
    private float m_MoveSpeed = 4f;     //移动的速度

    /// <summary>
    /// Spacing of waypoints from the base position; with 1.5, an Up NPC cruises between z+1.5 and
    /// z+3.0.
    /// </summary>
    private float m_CruiseDistance = 1.5f;   //巡游距离
    /// <summary>
    /// Assigning any value, even the current one, replaces the current state with a new Idle state,
    /// which starts the idle coroutine for the new mode.
    /// </summary>
    public CruiseMode CurrentCruiseMode {
        get { return m_CurrentCruiseMode; }
        set {
            m_CurrentCruiseMode = value;
            m_stateMachine.ChangeState(new KKNpc_IdleState());
        }
    }

    private Animation m_Animation;
    public Animation NpcAnimation { get { return m_Animation; } }
    
    private Transform m_ShowPoint;      //功能icon的显示点
    private BoxCollider m_BlockTrigger; //阻挡的Trigger
    /// <summary>
    /// Created on first access as a child named ShowPoint and cached, so later calls return the
    /// same Transform.
    /// </summary>
    public Transform ShowPoint
    {
        get
        {
            //如果还没建立则自动建立一个节点叫ShowPoint
            if (m_ShowPoint == null)
            {
                GameObject showPoint = new GameObject("ShowPoint");
                showPoint.transform.parent = transform;
                m_ShowPoint = showPoint.transform;
            }
            return m_ShowPoint;
        }
    }

    public enum NpcState
    {
        Idle,   //待机
        Run,    //移动状态
        Dialog, //对话状态
        Cruise, //巡游
    }

    public enum CruiseMode
    {
        Normal,
        Field,
        Up,
        Down,
        Left,
        Right,
    }
    public NpcState m_NpcState;
    private CruiseMode m_CurrentCruiseMode;
    /// <summary>
    /// Replaced by CreateFieldCruise or CreateBetweenTwoPoint with every waypoint built for this
    /// NPC.
    /// </summary>
    public List<CruisePoint> m_CruisePointList;     //用于保存该NPC巡逻的路点
    private CruisePoint m_CurrentCruisePoint;       //该NPC当前的路点
    /// <summary>
    /// Null means no waypoint is chosen: SelectCruisePoint loops while it is null, and
    /// CruiseStateExecute sets it back to null on arrival.
    /// </summary>
    private CruisePoint m_TargetCruisePoint;        //NPC当前去往的路点

    /// <summary>
    /// Resizes the colliders, records the base position and facing, then maps the configured cruise
    /// code to a mode: 1 Field, 2 Up, 3 Down, 4 Left, 5 Right. Any other code leaves the default
    /// Normal, and no waypoints are built. Example: code 4 sets Left, whose setter enters Idle;
    /// InitCruisePoint then builds points at x-1.5 and x-3.0.
    /// </summary>
    private void Awake()
    {
        this.SetId();//初始化自身id
        EntityManager.Instance().RegisterEntity(this);//自身注册
        // Must come before the CurrentCruiseMode assignments below, since the setter calls
        // ChangeState.
        m_stateMachine = new StateMachine<KKNpc>(this);
        m_stateMachine.SetCurrState(new KKNpc_IdleState());

        // Expects a child named NPC carrying the Animation component; every state plays its clips
        // on it.
        m_Animation = transform.Find("NPC").GetComponent<Animation>();
        KKGameEntityUtils.PlayAnimation(m_Animation, "idle", 0.3f, true);

        Transform subObj = transform.Find("npcsub");
        if (subObj != null)
        {
            m_BlockTrigger = subObj.GetComponent<BoxCollider>();
            // Widens the trigger to 1.1 on x and raises it by 1 unit, keeping its depth.
            m_BlockTrigger.size = new Vector3(1.1f, m_BlockTrigger.size.y + 1f, m_BlockTrigger.size.z);
        }

        BoxCollider box = GetComponent<BoxCollider>();
        box.size = new Vector3(2, 5, 2);
        m_BasePos = this.transform.position;         //保存初始位置
        m_BaseDir = this.transform.localEulerAngles.y;      //保存初始朝向
        // The GameObject name is expected to be the numeric NPC id.
        m_NpcId = KKUtils.ParseInt(this.transform.name);            //设置NPC的id

        //查找该NPC的数据
        m_LocalNpcData = KKSceneDataMgr.SharedInstance().GetNpcInfo(m_NpcId);
        // Without data the NPC stays in Normal mode with no waypoints.
        if (m_LocalNpcData == null) return;

        switch (m_LocalNpcData.m_npcCruiseMode)
        {
            case 1:
                CurrentCruiseMode = CruiseMode.Field;
                break;
            case 5:
                CurrentCruiseMode = CruiseMode.Right;
                break;
            case 4:
                CurrentCruiseMode = CruiseMode.Left;
                break;
            case 2:
                CurrentCruiseMode = CruiseMode.Up;
                break;
            case 3:
                CurrentCruiseMode = CruiseMode.Down;
                break;
        }

        if (CurrentCruiseMode != CruiseMode.Normal)
        {
            InitCruisePoint();
        }

    }

    /// <summary>
    /// Runs the current state's Execute once per frame.
    /// </summary>
    private void Update()
    {
        m_stateMachine.SMUpdate();
    }

    
    /// <summary>
    /// 根据配置文件的数据来设定Npc的巡逻点
    /// </summary>
    public void InitCruisePoint()
    {
        // Normal mode matches no case, so only the idle clip is replayed.
        switch (CurrentCruiseMode)
        {
            case CruiseMode.Field:
                CreateFieldCruise();
                break;
            case CruiseMode.Up:
            case CruiseMode.Down:
            case CruiseMode.Left:
            case CruiseMode.Right:
                CreateBetweenTwoPoint();
                break;
        }

        KKGameEntityUtils.PlayAnimation(m_Animation, "idle", 0.3f, true);
    }

#region 设置巡逻点

    /// <summary>
    /// 设置的Npc巡逻点，上下左右
    /// </summary>
    private void CreateFieldCruise()
    {
        // Builds a nine-point grid around the base: four points one cruise distance away along x
        // and z, and four diagonal corners.
        Vector3 upPost = new Vector3(m_BasePos.x, m_BasePos.y, m_BasePos.z + m_CruiseDistance);
        Vector3 downPost = new Vector3(m_BasePos.x, m_BasePos.y, m_BasePos.z  - m_CruiseDistance);
        Vector3 leftPost = new Vector3(m_BasePos.x + m_CruiseDistance, m_BasePos.y, m_BasePos.z);
        Vector3 rightPost = new Vector3(m_BasePos.x - m_CruiseDistance, m_BasePos.y, m_BasePos.z);

        Vector3 leftUpPost = new Vector3(m_BasePos.x - m_CruiseDistance, m_BasePos.y, m_BasePos.z + m_CruiseDistance);
        Vector3 rightUpPost = new Vector3(m_BasePos.x + m_CruiseDistance, m_BasePos.y, m_BasePos.z + m_CruiseDistance);
        Vector3 leftDownPost = new Vector3(m_BasePos.x - m_CruiseDistance, m_BasePos.y, m_BasePos.z - m_CruiseDistance);
        Vector3 rightDownPost = new Vector3(m_BasePos.x + m_CruiseDistance, m_BasePos.y, m_BasePos.z - m_CruiseDistance);

        CruisePoint originPoint = new CruisePoint(m_BasePos);
        CruisePoint upCruise = new CruisePoint(upPost);
        CruisePoint DownCruise = new CruisePoint(downPost);
        CruisePoint leftCruise = new CruisePoint(leftPost);
        CruisePoint rightCruise = new CruisePoint(rightPost);

        CruisePoint leftUpCruise = new CruisePoint(leftUpPost);
        CruisePoint rightUpCruise = new CruisePoint(rightUpPost);
        CruisePoint leftDownCruise = new CruisePoint(leftDownPost);
        CruisePoint rightDownCruise = new CruisePoint(rightDownPost);

        // Links are one-way. The origin leads to the four axis points, each axis point leads to
        // two corners, and each corner leads to two axis points, so once the NPC leaves the origin
        // no link leads back to it.
        originPoint.SaveCruisePoint(upCruise, DownCruise, leftCruise, rightCruise);

        upCruise.SaveCruisePoint(leftUpCruise, rightUpCruise);
        DownCruise.SaveCruisePoint(leftDownCruise, rightDownCruise);
        rightCruise.SaveCruisePoint (leftUpCruise, leftDownCruise);
        leftCruise.SaveCruisePoint(rightUpCruise, rightDownCruise);

        leftUpCruise.SaveCruisePoint(upCruise, rightCruise);
        rightUpCruise.SaveCruisePoint(upCruise, leftCruise);
        leftDownCruise.SaveCruisePoint(rightCruise, DownCruise);
        rightDownCruise.SaveCruisePoint(DownCruise, leftCruise);


        // Holds every point of the grid; movement follows each point's own link list.
        m_CruisePointList = new List<CruisePoint>()
        {
            upCruise,
            DownCruise,
            leftCruise,
            rightCruise,
            leftUpCruise,
            rightUpCruise,
            leftDownCruise,
            rightDownCruise,
            originPoint
        };

        // Both current and target start at the base point, where the NPC already stands.
        m_CurrentCruisePoint = originPoint;
        m_TargetCruisePoint = originPoint;
    }

    /// <summary>
    /// 设定上发，下方，左方，右方的Npc的巡逻点
    /// </summary>
    private void CreateBetweenTwoPoint()
    {
        // The two points lie on one side of the base in the mode's direction, at one and at two
        // cruise distances; Up with 1.5 gives z+1.5 and z+3.0.
        Vector3 upPost = Vector3.zero;
        Vector3 downPost = Vector3.zero;

        switch (CurrentCruiseMode)
        {
            case CruiseMode.Up:
                upPost = new Vector3(m_BasePos.x, m_BasePos.y, m_BasePos.z + m_CruiseDistance);
                downPost = new Vector3(m_BasePos.x, m_BasePos.y, m_BasePos.z + m_CruiseDistance * 2);
                break;
            case CruiseMode.Down:
                upPost = new Vector3(m_BasePos.x, m_BasePos.y, m_BasePos.z - m_CruiseDistance);
                downPost = new Vector3(m_BasePos.x, m_BasePos.y, m_BasePos.z - m_CruiseDistance * 2);
                break;
            case CruiseMode.Left:
                upPost = new Vector3(m_BasePos.x - m_CruiseDistance, m_BasePos.y, m_BasePos.z);
                downPost = new Vector3(m_BasePos.x - m_CruiseDistance * 2, m_BasePos.y, m_BasePos.z);
                break;
            case CruiseMode.Right:
                upPost = new Vector3(m_BasePos.x + m_CruiseDistance, m_BasePos.y, m_BasePos.z);
                downPost = new Vector3(m_BasePos.x + m_CruiseDistance * 2, m_BasePos.y, m_BasePos.z);
                break;
        }
        CruisePoint originPoint = new CruisePoint(m_BasePos);
        CruisePoint upCruise = new CruisePoint(upPost);
        CruisePoint DownCruise = new CruisePoint(downPost);
        m_CruisePointList = new List<CruisePoint>() { originPoint, upCruise, DownCruise };
        // Forms a chain base, near, far in which each point links to its neighbours, so the NPC
        // can pace along the whole line.
        originPoint.SaveCruisePoint(upCruise);
        DownCruise.SaveCruisePoint(upCruise);
        upCruise.SaveCruisePoint(originPoint, DownCruise);
        m_CurrentCruisePoint = originPoint;
        m_TargetCruisePoint = originPoint;
    }
    
#endregion

    /// <summary>
    /// 开始碰撞所触发的事件
    /// </summary>
    private void StartBlockEvent()
    {
        // Enters Dialog before the condition check, so the NPC stops running even when the check
        // fails and no task starts.
        m_stateMachine.ChangeState(new KKNpc_DialogState());
        bool isPass = KKSceneMgr.Instance.CheckCondition(this);
        if (!isPass) return;

        KKSceneDataMgr.SharedInstance().Player.StartTask();
    }
    
    /// <summary>
    /// Shows the interaction button, holds the NPC in Dialog, swaps the background music and, one
    /// second later, runs toward the target. The target's position is read once here, so later
    /// movement of the target is not followed.
    /// </summary>
    public void TargetEnter(Transform target)
    {
        if (target == null) return;
        m_TargetPos = target.transform.position;
        KKInteractionController.Instance.ShowInteractionBtn(ShowPoint, KKInteractionBase.InteractionType.TriggerEvent);
        // DialogStateExecute returns at once while this is set; RunStateEnter clears it.
        isBlock = true;//锁定npc，暂时不受玩家影响的条件之一
        m_stateMachine.ChangeState(new KKNpc_DialogState());
        KKSoundMgr.StopBgMusic();
        KKSoundMgr.PlayBgMsc("enemyAppear_bg", true);
        StartCoroutine("DelayMoveToTarget");
    }
    
    private IEnumerator DelayMoveToTarget()
    {
        yield return new WaitForSeconds(1f);
        KKInteractionController.Instance.HideInteractionBtn();
        // Stops 1.5 units from the target instead of 0.1; since m_IsReturn is false, arriving
        // calls StartBlockEvent.
        m_StopDistance = 1.5f;
        m_stateMachine.ChangeState(new KKNpc_RunState());
    }

    /// <summary>
    /// 返回原本位置，调用obj
    /// </summary>
    public void BackBasePos()
    {
        // Restores the default stop distance raised by DelayMoveToTarget.
        m_StopDistance = 0.1f;
        if(CurrentCruiseMode != CruiseMode.Normal)
        {
            // Cruising NPCs do not walk back to the base. They resume Cruise toward any pending
            // waypoint, or drop to Idle if none, and a backing player is notified at once.
            m_stateMachine.ChangeState(new KKNpc_CruiseState());
            if (KKSceneDataMgr.playerState == KKSceneDataMgr.PlayerState.Backing)
            {
                KKSceneDataMgr.SharedInstance().Player.BackPointForNpcId(NpcId);
            }
        }
        else
        {
            // Normal NPCs run back; RunStateExecute notifies a backing player on arrival.
            m_TargetPos = m_BasePos;
            m_IsReturn = true;//标记npc需要回到原点
            m_stateMachine.ChangeState(new KKNpc_RunState());
        }
    }

    /// <summary>
    /// 更改NPC的状态
    /// </summary>
    /// <param name="state">0：站立 1：移动 2：对话</param>
    public void ChangeNpcState(NpcState state)
    {
        // Each call enters a new state instance, even when the NPC is already in that state.
        switch (state)
        {
            case NpcState.Idle:
                m_stateMachine.ChangeState(new KKNpc_IdleState());
                break;
            case NpcState.Cruise:
                m_stateMachine.ChangeState(new KKNpc_CruiseState());
                break;
            case NpcState.Run:
                m_stateMachine.ChangeState(new KKNpc_RunState());
                break;
            case NpcState.Dialog:
                m_stateMachine.ChangeState(new KKNpc_DialogState());
                break;
        }
    }


    /// <summary>
    /// 显示npc名字
    /// </summary>
    /// <param name="_name"></param>
    public void ShowName(string _name, KKSceneDataMgr.TargetType targetType, bool isPass = true)
    {
        // Reuses a child named NameShowPoint or creates one 2.1 units above the NPC.
        Transform nameShowPoint = transform.Find("NameShowPoint");
        if (nameShowPoint == null)
        {
            nameShowPoint = new GameObject("NameShowPoint").transform;
            nameShowPoint.transform.parent = transform;
            nameShowPoint.localPosition = new Vector3(0, 2.1f , 0);
        }

        if (KKShowPlayerInfo.Instance == null) return;
        KKShowPlayerInfo.Instance.CreateShowNamePanel(nameShowPoint, _name, targetType, NpcId, isPass);
        // Reads LocalNpcData, so it expects the NPC's data to have been found in Awake.
        KKShowPlayerInfo.Instance.ShowNpcFuncTips(NpcId, LocalNpcData.m_funcType);
    }


#region Idle 待机状态
    /// <summary>
    /// Each nested state forwards to the matching NPC method and reports every message as
    /// unhandled.
    /// </summary>
    public class KKNpc_IdleState : State<KKNpc>
    {
        public override void Enter(KKNpc entity)
        {
            entity.IdleStateEnter();
        }

        public override void Execute(KKNpc entity)
        {
            entity.IdleStateExecute();
        }

        public override void Exit(KKNpc entity)
        {
            entity.IdleStateExit();
        }

        public override bool OnMessage(KKNpc entity, Telegram telegram)
        {
            return false;
        }
    }

    public void IdleStateEnter()
    {
        // Normal NPCs loop idle chatter and cruising NPCs pick waypoints; the coroutine is started
        // by name so IdleStateExit can stop it by name.
        StartCoroutine(CurrentCruiseMode == CruiseMode.Normal ? "playerSpeact" : "SelectCruisePoint" );

    }

    public void IdleStateExecute()
    {

    }

    public void IdleStateExit()
    {
        StopCoroutine(CurrentCruiseMode == CruiseMode.Normal ? "playerSpeact" : "SelectCruisePoint");
    }

    public bool IdleStateOnMessage(KKNpc entity, Telegram telegram)
    {
        return false;
    }

    
    /// <summary>
    /// Loops until stopped: idle for 8 to 14 whole seconds, then one speact clip, checking each
    /// frame until the clip has finished.
    /// </summary>
    private IEnumerator playerSpeact()
    {
        while (true)
        {
            KKGameEntityUtils.PlayAnimation(m_Animation, "idle", 0.3f, true);
            int speactTime = Random.Range(8, 15);
            yield return new WaitForSeconds(speactTime);
            KKGameEntityUtils.PlayAnimation(m_Animation, "speact", 0.3f, false);

            //强制等到动画结束
            do {
                yield return 0;
            } while (m_Animation.IsPlaying("speact"));
        }
    }

    /// <summary>
    /// Waits 3 to 6 seconds, then draws rota from 0 up to the current point's link count. A draw
    /// equal to the count means stay: half the time it plays speact for 2.333 seconds, otherwise it
    /// turns 0 to 179 degrees, then goes back to idle and draws again. Any other draw makes that
    /// link the target and switches to Cruise. Example: at the base in Up mode there is one link,
    /// so rota is 0 (walk to z+1.5) or 1 (stay).
    /// </summary>
    private IEnumerator SelectCruisePoint()
    {
        // Keeps the chatter loop from running alongside waypoint selection.
        StopCoroutine("playerSpeact");
        KKGameEntityUtils.PlayAnimation(m_Animation, "idle", 0.3f, true);
        while (m_TargetCruisePoint == null) 
        {
            int timer = Random.Range(3, 7);
            yield return new WaitForSeconds(timer);
            int rota = Random.Range(0, m_CurrentCruisePoint.CruisePointList.Count + 1);
            if (rota == m_CurrentCruisePoint.CruisePointList.Count)
            {
                m_TargetCruisePoint = null;
                rota = Random.Range(0, 2);
                if (rota > 0)
                {
                    KKGameEntityUtils.PlayAnimation(m_Animation, "speact", 0.3f, false);
                    yield return new WaitForSeconds(2.333f);
                }
                else
                {
                    transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y + Random.Range(0, 180), 0);
                }
                KKGameEntityUtils.PlayAnimation(m_Animation, "idle", 0.3f, true);
            }
            else
            {
                m_TargetCruisePoint = m_CurrentCruisePoint.CruisePointList[rota];
                // With the target now set, the while test ends the loop.
                m_stateMachine.ChangeState(new KKNpc_CruiseState());
            }
        }
    }
    
#endregion

#region Run 跑动状态
    public class KKNpc_RunState : State<KKNpc>
    {
        public override void Enter(KKNpc entity)
        {
            entity.RunStateEnter();
        }

        public override void Execute(KKNpc entity)
        {
            entity.RunStateExecute();
        }

        public override void Exit(KKNpc entity)
        {
            entity.RunStateExit();
        }

        public override bool OnMessage(KKNpc entity, Telegram telegram)
        {
            return false;
        }
    }

    /// <summary>
    /// 进入跑动状态，播放跑动动画
    /// </summary>
    public void RunStateEnter()
    {
        // Clearing isBlock lets DialogStateExecute act again once the NPC returns to Dialog.
        isBlock = false; //暂时不受玩家影响的条件之一
        KKGameEntityUtils.PlayAnimation(m_Animation, "run", 0.3f, true);
    }

    public void RunStateExecute()
    {
        // Measures distance on the x–z plane only. While farther than m_StopDistance, the NPC
        // moves 4 units per second toward m_TargetPos. On arrival, a returning Normal NPC snaps to
        // its base, restores its facing and goes Idle; any other arrival fires StartBlockEvent,
        // which leaves Run for Dialog so the event fires once.
        m_Distance = Vector2.Distance(new Vector2(transform.position.x, transform.position.z), 
                                      new Vector2(m_TargetPos.x, m_TargetPos.z));

        if (m_Distance > m_StopDistance)
        {
            if (!m_Animation.IsPlaying("run"))
            {
                KKGameEntityUtils.PlayAnimation(m_Animation, "run", 0.3f, true);
            }
            // Looks at the target at the NPC's own height so it turns only around y.
            transform.LookAt(new Vector3(m_TargetPos.x, transform.position.y, m_TargetPos.z));
            transform.Translate(Vector3.forward * Time.deltaTime * m_MoveSpeed);
        }
        else if (m_IsReturn && CurrentCruiseMode == CruiseMode.Normal)
        {
            //如果是巡逻兵不回归初始位置
            transform.position = m_TargetPos;
            transform.localEulerAngles = new Vector3(0, m_BaseDir, 0);
            m_IsReturn = false;
            if (KKSceneDataMgr.playerState == KKSceneDataMgr.PlayerState.Backing)
            {
                KKSceneDataMgr.SharedInstance().Player.BackPointForNpcId(NpcId);
            }
            m_stateMachine.ChangeState(new KKNpc_IdleState());   //到达目标点后改变状态为待机状态
            
        }
        else
        {
            //到达目标后开始触发相应事件
            StartBlockEvent();
        }
    }

    public void RunStateExit()
    {

    }

    public bool RunStateOnMessage(KKNpc entity, Telegram telegram)
    {
        return false;
    }

#endregion

#region Cruise 巡逻状态

    public class KKNpc_CruiseState : State<KKNpc>
    {
        public override void Enter(KKNpc entity)
        {
            entity.CruiseStateEnter();
        }

        public override void Execute(KKNpc entity)
        {
            entity.CruiseStateExecute();
        }

        public override void Exit(KKNpc entity)
        {
            entity.CruiseStateExit();
        }

        public override bool OnMessage(KKNpc entity, Telegram telegram)
        {
            return false;
        }
    }

    public void CruiseStateEnter()
    {
    }

    public void CruiseStateExecute()
    {
        if (m_TargetCruisePoint == null)
        {
            m_stateMachine.ChangeState(new KKNpc_IdleState());
            return;
        }
        // Walks at 1 unit per second toward the target waypoint on the x–z plane. Within 0.05 it
        // snaps onto the point, makes it current, clears the target and returns to Idle, where
        // SelectCruisePoint chooses the next link.
        m_Distance = Vector2.Distance(new Vector2(transform.position.x, transform.position.z),
                                      new Vector2(m_TargetCruisePoint.m_CruisePoint.x, m_TargetCruisePoint.m_CruisePoint.z));

        if (m_Distance > 0.05f)
        {
            if (!m_Animation.IsPlaying("walk"))
            {
                KKGameEntityUtils.PlayAnimation(m_Animation, "walk", 0.3f, true);
            }

            transform.LookAt(new Vector3(m_TargetCruisePoint.m_CruisePoint.x, transform.position.y, m_TargetCruisePoint.m_CruisePoint.z));
            transform.Translate(Vector3.forward * Time.deltaTime * 1f);
        }
        else
        {
            // Snapping also sets y to the waypoint's height, which is the base y.
            transform.position = m_TargetCruisePoint.m_CruisePoint;
            m_CurrentCruisePoint = m_TargetCruisePoint;
            m_TargetCruisePoint = null;

            m_stateMachine.ChangeState(new KKNpc_IdleState());   //到达目标点后改变状态为待机状态
        }
    }

    public void CruiseStateExit()
    {
    }

    public bool CruiseStateOnMessage(KKNpc entity, Telegram telegram)
    {
        return false;
    }
#endregion

#region Dialog 对话状态

    public class KKNpc_DialogState : State<KKNpc>
    {
        public override void Enter(KKNpc entity)
        {
            entity.DialogStateEnter();
        }

        public override void Execute(KKNpc entity)
        {
            entity.DialogStateExecute();
        }

        public override void Exit(KKNpc entity)
        {
            entity.DialogStateExit();
        }

        public override bool OnMessage(KKNpc entity, Telegram telegram)
        {
            return false;
        }
    }

    public void DialogStateEnter()
    {
        // Only Run and Cruise move the NPC, so in Dialog it stands in the idle clip.
        KKGameEntityUtils.PlayAnimation(m_Animation, "idle", 0.3f, true);

    }

    public void DialogStateExecute()
    {
        // While isBlock is set the NPC stays in Dialog. Otherwise it waits until the player is
        // more than 3 units away on x–z. It then resumes an unfinished waypoint walk, or clears
        // the target and the scene's current interaction and goes Idle.
        if (isBlock) return;

        m_Distance = Vector2.Distance(new Vector2(transform.position.x, transform.position.z), 
                                      new Vector2(KKSceneDataMgr.SharedInstance().Player.transform.position.x, KKSceneDataMgr.SharedInstance().Player.transform.position.z));

        if (m_Distance > 3f)
        {
            if (m_TargetCruisePoint != null)
            {
                m_Distance = Vector2.Distance(new Vector2(transform.position.x, transform.position.z), 
                                              new Vector2(m_TargetCruisePoint.m_CruisePoint.x, m_TargetCruisePoint.m_CruisePoint.z));
                if (m_Distance > 0.05f)
                {
                    m_stateMachine.ChangeState(new KKNpc_CruiseState());
                    return;
                }
            }
            m_TargetCruisePoint = null;
            KKSceneDataMgr.currentInteraction = null;
            m_stateMachine.ChangeState(new KKNpc_IdleState());

        }
    }

    public void DialogStateExit()
    {

    }

    public bool DialogStateOnMessage(KKNpc entity, Telegram telegram)
    {
        return false;
    }
    #endregion
}

#region 路点

/// <summary>
/// A waypoint: a fixed position plus an ordered, one-way list of the waypoints reachable from it.
/// </summary>
public class CruisePoint
{
    /// <summary>
    /// 获取当前点的位置
    /// </summary>
    public readonly Vector3 m_CruisePoint;

    /// <summary>
    /// 获取当前点连接到其他点的列表，可以用来选择走动的方式
    /// </summary>
    public List<CruisePoint> CruisePointList { get { return m_CruisePointList; } }

    private readonly List<CruisePoint> m_CruisePointList = new List<CruisePoint>();

    public CruisePoint(Vector3 cruisePoint)
    {
        m_CruisePoint = cruisePoint;
    }

    /// <summary>
    /// Appends each non-null argument in order; repeated calls keep adding, so the same point can
    /// appear twice.
    /// </summary>
    public void SaveCruisePoint(CruisePoint point1 = null, CruisePoint point2 = null, CruisePoint point3 = null, CruisePoint point4 = null)
    {
        if (point1 != null) m_CruisePointList.Add(point1);
        if (point2 != null) m_CruisePointList.Add(point2);
        if (point3 != null) m_CruisePointList.Add(point3);
        if (point4 != null) m_CruisePointList.Add(point4);
    }
}
#endregion
