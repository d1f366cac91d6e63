/*
 * Drives the local player character: it turns screen taps and joystick input into NavMeshAgent or
 * CharacterController movement, reacts to tagged trigger colliders (grass, portals, NPCs, doors,
 * pickups, healing, hunting, fishing, other players), and reports the player's position to the
 * server. A StateMachine with four nested states (idle, walk, run, fishing) is ticked from
 * OnUpdate, and each state forwards its Enter, Execute and Exit to the matching *State* methods on
 * this class. Most handlers read and write the shared KKSceneDataMgr.playerState, which gates
 * input and triggers, and set it back to Normal when their interaction ends. Requests go out
 * through HttpMgr, and fatigue replies arrive through NetworkProc, which is registered on demand
 * and removed on success.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using protocol;
using KKNetworkProtocol;
using MyStateMachine;

public class KKPlayerControllerEntity : KKControllerBase
{
	//------特例控制器Start------
	private StateMachine<KKPlayerControllerEntity> m_stateMachine;		//状态机
	/// <summary>
	/// Set in OnAwake and cleared in OnDestroy, so SharedInstance returns null before the player
	/// wakes or after it is destroyed; a second instance waking would replace the first.
	/// </summary>
	private static KKPlayerControllerEntity m_self;
	//------特例控制器End------

	private Vector3 m_WalkPos;
	/// <summary>
	/// Set to 2.5 by TriggerJump and to 0 by StopPlayJumpAnimation 0.8 seconds later.
	/// </summary>
	private float m_JumpSpeed = 2.5f;
	/// <summary>
	/// Last joystick axis, written while the stick is held and zeroed when it is released.
	/// </summary>
	private float m_MoveX;
	private float m_MoveY;
	/// <summary>
	/// Position recorded on every idle entry; UpLoadPosTimer compares it with m_oldPos so each new
	/// resting position is uploaded once.
	/// </summary>
	private Vector3 m_NowPos;
	private Vector3 m_oldPos;
	/// <summary>
	/// Door trigger last touched; _Entrance uses its name to find where to place the player.
	/// </summary>
	private GameObject m_BuildingGo;
	private GameObject m_TargetNpc;
	/// <summary>
	/// Reused path buffer filled by CalculatePath in MoveToTarget.
	/// </summary>
	private NavMeshPath m_MovePath = new NavMeshPath();
	/// <summary>
	/// One-shot flag: makes the next encounter roll in RateEncounterEnemy pass regardless of the
	/// rate, and is cleared once that roll is passed.
	/// </summary>
	private bool m_absolute;
	/// <summary>
	/// Keeps DelayExitBack from starting more than once per run; reset in RunStateExit.
	/// </summary>
	private bool m_isPopUp;
	/// <summary>
	/// True between RunStateEnter and RunStateExit; the tap and joystick handlers skip re-entering
	/// the run state while it is set.
	/// </summary>
	private bool m_isRun;
	/// <summary>
	/// Fishing platform whose first FishDirList entry sets the facing and the splash spot; cleared
	/// when leaving a Fish trigger.
	/// </summary>
	private KKFishPlatform m_fishDir;
	private GameObject m_WalkPoint;
	private Camera m_MainCamera;
    private Joystick m_MoveJoystick;
	/// <summary>
	/// Respawn target used by ResetPos and by portal transmits; written by SetPortalPoint, by the
	/// invalid-path case of MoveToTarget and by TriggerTransmit.
	/// </summary>
	private Vector3 m_PortalPoint;
	private float m_PortalDir;
	/// <summary>
	/// Tap-target marker, kept across scene loads and destroyed explicitly in OnDestroy.
	/// </summary>
	private GameObject m_MouseClickEff;
	/// <summary>
	/// Dialog lines chosen by TriggerNpc and shown later by OnHandleDialog when the interaction
	/// button is pressed.
	/// </summary>
	private List<string> m_CurrentDialog = new List<string>();
	/// <summary>
	/// Enemy set by MoveToEnemy; TriggerHunting does nothing until it is set.
	/// </summary>
	private protocol.Enemy m_Enemy;
	/// <summary>
	/// Item or chest currently offered for pickup, shared by the trigger, its button handler and
	/// the delayed coroutine, which clears it at the end.
	/// </summary>
	private GameObject currentPickUpItem;
	/// <summary>
	/// Loop flag of RateFishing; m_FishingRateCount counts its two-second rolls.
	/// </summary>
	private bool m_IsFishing;
	private int m_FishingRateCount;
	/// <summary>
	/// 1 while a line is cast and 0 otherwise; sent with every position upload.
	/// </summary>
	private int m_FishingState;
	/// <summary>
	/// Other player whose interaction UI is open; cleared in OnTriggerExit when leaving that
	/// player's collider.
	/// </summary>
	private KKOtherControllerEntity m_CurrentInteractionPlayer;
	/// <summary>
	/// Remaining fatigue purchases, with the crystal cost and fatigue gained per purchase below,
	/// filled from the tired-info reply in NetworkProc and shown by ShowBuyApWindow.
	/// </summary>
	private int m_leaveTime;
	private int m_needCrystal;
	private int m_sellingTiredNum;

	public Camera MainCamera
	{
		get
		{
			// Lazily finds the object named FollowCamera and returns null while it is absent, so
			// MouseOrTouchClickHandler needs that camera to exist.
			if(m_MainCamera == null && GameObject.Find("FollowCamera"))
			{
				m_MainCamera = GameObject.Find("FollowCamera").GetComponent<Camera>();
			}
			return m_MainCamera;
		}
	}

    public Joystick MoveJoystick
    {
        get
        {
            if (m_MoveJoystick == null)
            {
                // Looks the joystick up by its full UI path on first use and caches it; returns
                // null until that object exists.
                GameObject go = GameObject.Find("CityUIRoot/ChildRoot/CityMainUIController/Anchor-BottomLeft/JoystickPanel/NguiJoystick") as GameObject;
                if (go != null)
                {
                    m_MoveJoystick = go.GetComponent<Joystick>();
                }
                return m_MoveJoystick;
            }
            else
            {
                return m_MoveJoystick;
            }
        }
    }
	
	public Vector3 PortalPoint
	{
		get{return m_PortalPoint;}
	}
	
	public float ProtalDir
	{
		get{return m_PortalDir;}
	}
	
	/// <summary>
	/// Returns the instance registered in OnAwake, or null when none is alive.
	/// </summary>
	public static KKPlayerControllerEntity SharedInstance()
	{
		return m_self;
	}
	
	#region 生命周期
	protected override void OnAwake()
	{
		m_self = this;
        base.SetId();

		//实例化状态机
		m_stateMachine = new StateMachine<KKPlayerControllerEntity>(this);
		
		//设置为待机状态
		m_stateMachine.SetCurrState(new KKPlayerControllerEntity_IdleState());
		
		// The tap marker is instantiated once from the scene data prefab and hidden until a
		// tap-driven run shows it.
		m_MouseClickEff = GameObject.Instantiate(KKSceneDataMgr.SharedInstance().MouseClickPrefab) as GameObject;
		m_MouseClickEff.SetActive(false);
		// DontDestroyOnLoad keeps the marker across scene loads, which is why OnDestroy destroys
		// it by hand.
		Object.DontDestroyOnLoad(m_MouseClickEff);

		// Requires a child named WalkPoint; Find returns null otherwise and .gameObject would
		// throw.
		m_WalkPoint = transform.Find("WalkPoint").gameObject;
	}
	
	protected override void OnRide()
	{
		// Mounting or dismounting drops back to idle so IdleStateEnter picks the riding or on-foot
		// idle animations from isRide.
		m_stateMachine.ChangeState(new KKPlayerControllerEntity_IdleState());
	}

	private void OnEnable()
	{
		// Handlers added here are removed in OnDisable; NetworkProc is not added here but is
		// removed there too, because several paths add it on demand.
		Messenger.AddListener<Vector3, bool>(KKMacro.CST_PLAYER_ON_TOUCH_SCREEN, MouseOrTouchClickHandler);
		Messenger.AddListener(KKMacro.CST_UIWINDOW_CREATE, UiWindowCreate);
        Joystick.On_JoystickHolding += Joystick_On_JoystickHolding;
        Joystick.On_JoystickMoveEnd += Joystick_On_JoystickMoveEnd;
		// Checks for a position upload immediately and then once per second while enabled.
		InvokeRepeating("UpLoadPosTimer", 0f, 1f);
	}

	private void OnDisable()
	{
		Messenger.RemoveListener<Vector3, bool>(KKMacro.CST_PLAYER_ON_TOUCH_SCREEN, MouseOrTouchClickHandler);
		Messenger.RemoveListener(KKMacro.CST_UIWINDOW_CREATE, UiWindowCreate);
		Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
        Joystick.On_JoystickHolding -= Joystick_On_JoystickHolding;
        Joystick.On_JoystickMoveEnd -= Joystick_On_JoystickMoveEnd;
		CancelInvoke("UpLoadPosTimer");
	}

	private void OnDestroy()
	{
		// Clearing the static reference makes SharedInstance return null after destruction.
		m_self = null;
		Destroy(m_MouseClickEff);
	}
	#endregion 生命周期
	
	#region 创建U界面事件
	private void UiWindowCreate()
	{
		//进入战斗
		if (KKSceneDataMgr.playerState == KKSceneDataMgr.PlayerState.Backing ||
		    KKSceneDataMgr.playerState == KKSceneDataMgr.PlayerState.Hunting ||
		    KKSceneDataMgr.playerState == KKSceneDataMgr.PlayerState.IsFishing) return;

		// A newly created UI window cancels task pathfinding and stops movement, except in the
		// backing, hunting and fishing states, which keep their own flow.
		if (KKSceneDataMgr.playerState == KKSceneDataMgr.PlayerState.TaskPathfinding)
			KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.Normal;

		//停止移动
		StopMove();
	}
	#endregion
	
	#region 控制器模式事件
	private void MouseOrTouchClickHandler(Vector3 touchPos, bool isLongPress)
	{
		//进入传送
		//进入治疗
		//进入出动
		//进入出狩猎
		//钓鱼状态中,不能移动
		if (KKSceneDataMgr.playerState == KKSceneDataMgr.PlayerState.Transmit ||
		    KKSceneDataMgr.playerState == KKSceneDataMgr.PlayerState.Healing ||
		    KKSceneDataMgr.playerState == KKSceneDataMgr.PlayerState.Backing ||
		    KKSceneDataMgr.playerState == KKSceneDataMgr.PlayerState.Hunting ||
		    KKSceneDataMgr.playerState == KKSceneDataMgr.PlayerState.IsFishing) return;
		
		// State 0 is treated like TaskPathfinding: a tap cancels it, hides the nav tip and returns
		// to Normal, after which only Normal or FishingReady may move.
		if (KKSceneDataMgr.playerState == KKSceneDataMgr.PlayerState.TaskPathfinding ||
            (int)KKSceneDataMgr.playerState == 0)
        {
            KKNavMeshTipPanel.Instance.Hide();
            KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.Normal;
        }
        //再次点击结束钓鱼状态, 不能移动
        if (KKSceneDataMgr.playerState != KKSceneDataMgr.PlayerState.FishingReady && 
        	KKSceneDataMgr.playerState != KKSceneDataMgr.PlayerState.Normal) return;
        	
		// Taps are ignored while the follow camera is disabled.
		if(!MainCamera.enabled) return;

		Ray ray = MainCamera.ScreenPointToRay(touchPos);
		RaycastHit hit;
		// The ray is limited to 1000 units and layer mask 256; on a miss m_MovePos keeps its
		// previous value, so the player heads for the last hit point.
		if(Physics.Raycast(ray, out hit, 1000f, 256))
		{
			m_MovePos = hit.point;
		}

		if(KKSceneDataMgr.npcId > 0)
		{
			KKSceneDataMgr.npcId = 0;
		}

		// While already running only m_MovePos changes; RunStateExecute passes it to
		// SetDestination each frame, so the run is redirected without restarting the state.
		if(!m_isRun)
		{
			MoveToTarget(m_MovePos);
		}
	}

    private void Joystick_On_JoystickHolding(Joystick joystick)
    {
        //进入传送
        //进入治疗
        //进入出动
        //钓鱼状态中,不能移动
        if (KKSceneDataMgr.playerState == KKSceneDataMgr.PlayerState.Transmit ||
            KKSceneDataMgr.playerState == KKSceneDataMgr.PlayerState.Healing ||
            KKSceneDataMgr.playerState == KKSceneDataMgr.PlayerState.Backing ||
		    KKSceneDataMgr.playerState == KKSceneDataMgr.PlayerState.IsFishing) return;

		if (KKSceneDataMgr.playerState == KKSceneDataMgr.PlayerState.TaskPathfinding ||
            (int)KKSceneDataMgr.playerState == 0)
        {
            KKNavMeshTipPanel.Instance.Hide();
            KKSceneDataMgr.npcId = 0;
            KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.Normal;
        }

        //关闭Agent
        if (m_PlayerAgent.enabled)
        {
            // The agent is turned off so RunStateExecute takes its manual branch and moves along
            // transform.forward; this happens before the FishingReady/Normal check, so it also
            // applies when that check returns.
            m_PlayerAgent.enabled = false;
        }
        //再次点击结束钓鱼状态, 不能移动
        if (KKSceneDataMgr.playerState != KKSceneDataMgr.PlayerState.FishingReady && 
        	KKSceneDataMgr.playerState != KKSceneDataMgr.PlayerState.Normal) return;

        m_MoveX = joystick.JoystickAxis.x;
        m_MoveY = joystick.JoystickAxis.y;
        // Turns to face the stick direction on the ground plane: axis (1, 0) faces +X and (0, 1)
        // faces +Z.
        transform.LookAt(transform.position + new Vector3(m_MoveX, 0, m_MoveY));

        if (m_MouseClickEff != null)
        {
            m_MouseClickEff.SetActive(false);
        }

        if (KKSceneDataMgr.npcId > 0)
        {
            KKSceneDataMgr.npcId = 0;
        }

        // If already running, the new facing alone changes the heading, since the manual run moves
        // along transform.forward.
        if (!m_isRun)
        {
            //进入跑状态
            m_stateMachine.ChangeState(new KKPlayerControllerEntity_RunState());
        }
    }

    private void Joystick_On_JoystickMoveEnd(Joystick joystick)
    {
        //进入传送
        //进入治疗
        //进入出动
        //钓鱼状态中,不能移动
        if (KKSceneDataMgr.playerState == KKSceneDataMgr.PlayerState.Transmit ||
            KKSceneDataMgr.playerState == KKSceneDataMgr.PlayerState.Healing ||
            KKSceneDataMgr.playerState == KKSceneDataMgr.PlayerState.Backing ||
		    KKSceneDataMgr.playerState == KKSceneDataMgr.PlayerState.IsFishing) return;

        // A release during Jump keeps the current state; otherwise the player returns to idle.
        if (KKSceneDataMgr.playerState != KKSceneDataMgr.PlayerState.Jump)
        {
            //进入待机状态
            m_stateMachine.ChangeState(new KKPlayerControllerEntity_IdleState());
        }
        m_MoveX = 0;
        m_MoveY = 0;
    }

	protected override void OnUpdate()
	{
		// Ticks the state machine each frame; of the four state Execute methods only the walk and
		// run ones contain work.
		m_stateMachine.SMUpdate();
	}
	
	// 点击其他玩家
	private void PlayerInteraction(Transform tempGo)
	{
		// Expects the passed transform to carry a KKOtherControllerEntity; GetComponent returns
		// null otherwise and the next call throws.
		m_CurrentInteractionPlayer = tempGo.transform.GetComponent<KKOtherControllerEntity>();
		m_CurrentInteractionPlayer.OpenInteractionUI();
	}
	
	// 键盘和摇杆控制切换
	public void SwitchControllerMode()
	{
		//骑乘 和动画状态不能切换
		if (KKSceneDataMgr.playerState == KKSceneDataMgr.PlayerState.Backing) return;
		
		// Turning the joystick on stops any path movement first; turning it off leaves the current
		// movement running.
		if (KKSceneDataMgr.isJoystick)
		{
			MoveJoystick.gameObject.SetActive(false);
			KKSceneDataMgr.isJoystick = false;
		}
		else
		{
			StopMove();
			MoveJoystick.gameObject.SetActive(true);
			KKSceneDataMgr.isJoystick = true;
		}
	}
	
	// 找宠物绝对触发
	public void AbsoluteTriggerPet()
	{
		// Consumed by the next passed roll in RateEncounterEnemy.
		m_absolute = true;
	}
	
	// 设置传送点
	public void SetPortalPoint(Vector3 point, float dir)
	{
		m_PortalPoint = point;
		m_PortalDir = dir;
	}

	// 移动到指定坐标
	public void MoveToTarget(Vector3 target, bool isNpc = false)
	{
		if(isNpc)
		{
			// NPC targets stop farther away (1.3 while riding, 0.8 on foot); IdleStateEnter resets
			// the distance to 0.05 afterwards.
			m_StopDistance = isRide ? 1.3f : 0.8f;
		}

		// The agent is enabled before pathStatus and the path calls are used.
		m_PlayerAgent.enabled = true;
		m_MovePos = target;

		// An invalid path sends the player to the current area's born point through ResetPos
		// instead of moving.
		if(m_PlayerAgent.pathStatus == NavMeshPathStatus.PathInvalid)
		{
			m_PortalPoint = PmMapDataMgr.GetBornPoint(KKSceneMgr.Instance.areaId.ToString());
			ResetPos();
			return;
		}

		//计算寻路路径
		m_PlayerAgent.CalculatePath(m_MovePos, m_MovePath);
		//设置玩家的寻路路径
		m_PlayerAgent.SetPath(m_MovePath);
		//设置玩家寻路目标点
		m_PlayerAgent.SetDestination(target);
		if(KKSceneDataMgr.playerState == KKSceneDataMgr.PlayerState.TaskPathfinding)
		{
			// During task pathfinding the tap marker stays hidden; only the non-task run branch
			// shows it.
			m_MouseClickEff.SetActive(false);
		}
		//进入跑状态
		m_stateMachine.ChangeState(new KKPlayerControllerEntity_RunState());
	}
	
	// 寻路至敌人
	public void MoveToEnemy(Vector3 enemyPos, protocol.Enemy enemy)
	{
		// Setting TaskPathfinding first makes RunStateExecute use its task-pathfinding branch and
		// lets a tap or the joystick cancel the approach.
		KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.TaskPathfinding;
		m_Enemy = enemy;
		MoveToTarget(enemyPos);
	}
	
	// 停止移动
	public void StopMove()
	{
		// Used before most interactions; the idle entry also resets the stop distance and hides
		// the tap marker.
		m_PlayerAgent.enabled = false;
		m_stateMachine.ChangeState(new KKPlayerControllerEntity_IdleState());
	}

	// 移动重置到出生点
	public void ResetPos()
	{
		StopMove();
		
		// Portal points below -150 on x or z hide the follow pet.
		if (m_PortalPoint.x < -150 || m_PortalPoint.z < -150)
		{
			m_PetController.gameObject.SetActive(false);
		}
		
		// The parent is moved back to the origin before placing the player, so m_PortalPoint acts
		// as a world position; the player must have a parent.
		transform.parent.position = Vector3.zero;
		
		transform.position = m_PortalPoint;
		if (m_PetController.isActiveAndEnabled)
		{
			m_PetController.ResetPosition();
		}
		// Uploads at once instead of waiting for the one-second timer, which only reacts to idle
		// positions.
		UpLoadPosInfo();
	}

	// 入口和出口设置
	public void ResetOnEntranceOrExit(bool isEntrance)
	{
		// Only entrances hide the pet; exits leave it as is, and DelayClose restores it.
		if (isEntrance)
		{
			m_PetController.gameObject.SetActive(false);
		}
	}

	// 返回基点
	public void BackPointForDir(EditorNPCDir backDir)
	{
		// NONE means there is no return point, so the state goes straight back to Normal.
		if(backDir == EditorNPCDir.NONE)
		{
			KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.Normal;
			return;
		}
		// Offset 0 targets the return point itself.
		Vector3 point = GetBackDirPoint(backDir, 0f);
		MoveToTarget(point);
	}

	// 返回基点
	public void BackPointForNpcId(int npcId)
	{
		EditorNPCDir backDir = PmMapDataMgr.GetNpcStopDir(npcId);
		BackPointForDir(backDir);
	}

	// 发送坐标至服务器
	private void UpLoadPosInfo()
	{
		protocol.MoveCS instance = new protocol.MoveCS();
		instance.x = this.transform.position.x;
		instance.y = this.transform.position.y;
		instance.z = this.transform.position.z;
		// Besides position and yaw, the current fishing state and building category travel with
		// every upload.
		instance.dir = this.transform.eulerAngles.y;
		instance.fishingState = m_FishingState;
		instance.buildingCategory = (int)KKSceneDataMgr.m_BuildingCategory;
		HttpMgr.HttpCmdRequest<protocol.MoveCS>(ProtocolId.E_MoveCS_2003, instance);
	}

	// 到达NPC
	private void VisitNPC(LocalDataProto.KKLocalNpc npc)
	{
		protocol.VisitNPCCS instance = new protocol.VisitNPCCS();
		instance.npcId = npc.m_id;
		HttpMgr.HttpCmdWaitingRequest<protocol.VisitNPCCS>(ProtocolId.E_VisitNPCCS_2010, instance);
	}

	// 钓鱼的协议
	private void SendFishingMessage()
	{
		protocol.FishingCS instance = new protocol.FishingCS();
		HttpMgr.HttpCmdWaitingRequest<protocol.FishingCS>(ProtocolId.E_FISHINGCS_2041, instance);
	}
	#endregion 控制器模式事件
	
	#region 触发器事件
	private void OnTriggerEnter(Collider other)
	{
		//进入传送
		//进入治疗
		//进入出动
		//战斗中, 不给触发场景碰撞事件
		if ((int)KKSceneDataMgr.playerState == 0 || 
		    KKSceneDataMgr.playerState == KKSceneDataMgr.PlayerState.Transmit) 
		{
			// In state 0 or Transmit only Npc and NpcEvent pass this guard, and both of those
			// cases return during Transmit, so Transmit ignores every trigger while state 0 lets
			// only NPCs through.
			if (!other.tag.Equals("NpcEvent") && !other.tag.Equals("Npc"))
				return;
		}
		
		// The collider tag selects the handler; other tags do nothing.
		switch (other.tag)
		{
			case "Grass":
				TriggerGrass(other.gameObject);
				break;
			case "Portal":
				TriggerTransmit(other.name);
				break;
			case "Npc":
				if (KKSceneDataMgr.playerState == KKSceneDataMgr.PlayerState.Transmit) { return; }
				TriggerNpc(other.gameObject);
				break;
			case "NpcEvent":
				if (KKSceneDataMgr.playerState == KKSceneDataMgr.PlayerState.Transmit) { return; }
				TriggerBlockNpc(other.gameObject);
				break;
			case "PickUp":
				TriggerPickUpItem(other.gameObject);
				break;
			case "ChestPickUp":
				TriggerChamtionChest(other.gameObject);
				break;
			case "Door":
				TriggerDoor(other.gameObject);
				break;
			case "Healing":
				TriggerHealing(other.gameObject);
				break;
			case "Hunting":
				TriggerHunting(other.gameObject);
				break;
			case "Fish":
				TriggerFishing(other.gameObject);
				break;
			case "OtherPlayer":
				TriggerOtherPlayer(other.gameObject);
				break;
			default:
				break;
		}
	}
	
	// 触发其他玩家
	private void TriggerOtherPlayer(GameObject playerGo)
	{
		// Another player is ignored while an interaction with a non-statue player is open; a
		// statue or no current partner allows a new one.
		if (m_CurrentInteractionPlayer != null && !m_CurrentInteractionPlayer.IsStatue)
		{
			return;
		}
		
		// The trigger sits on a child, so its parent is passed to find the other player's
		// controller.
		PlayerInteraction(playerGo.transform.parent);
	}
	
	// 触发了草叶
	private void TriggerGrass(GameObject grass)
	{
		// The same roll runs every second from EncounterEnemy while running in area type 4;
		// entering grass adds one extra roll.
		if(RateEncounterEnemy())
		{
			KKBattleManager.OnTriggerPM("grass");
		}
	}

	// 遇敌
	private bool RateEncounterEnemy()
	{
		//城镇区域不遇敌
		if (KKSceneMgr.Instance.AreaInfo.m_areaType == 1) return false;
		//显示加载界面和进入战斗后要取消遇敌协程,暂时用这个条件达到这个目的,不完全准确
		if (KKSceneDataMgr.playerState == KKSceneDataMgr.PlayerState.EnterBattle ||
			KKSceneDataMgr.playerState == KKSceneDataMgr.PlayerState.TaskPathfinding)return false;
		
		//检查出战阵容是否可用
		if (!KKTeamsData.IsPveFormationUsable()) return false;
		
		// Example: with EncounterRate 0.1 a roll of 0.05 continues and 0.3 returns false unless
		// m_absolute is set.
		float rate = Random.Range(0f, 1f);
		if(rate >= KKSceneMgr.Instance.EncounterRate && !m_absolute) return false;

		// The absolute flag is spent here even when the fatigue check below fails.
		m_absolute = false;
		// Low fatigue blocks the fight: a popup explains it and, unless no-remind was ticked,
		// movement stops and tired info is requested so NetworkProc can open the purchase window.
		if (!KKPlayer.sharedInstance().IsEnoughTiredTrigPM())
		{
			KKPopupWindow.ShowPopupWindow(Localization.Get("Dilog_SpCondition"));
			if (!KKSceneDataMgr.currentNoRemind)
			{
				StopMove();
				Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
				HttpMgr.HttpCmdWaitingRequest<int>(ProtocolId.E_GET_TIRED_INFO_9103, 0);
			}
			return false;
		}
		
		//停止移动
		StopMove();
		// EnterBattle is set before the caller starts the battle, and the EnterBattle check above
		// stops further rolls meanwhile.
		KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.EnterBattle;
		return true;
	}

	// 触发了传送点
	private void TriggerTransmit(string portalName)
	{
		List<LocalDataProto.KKLocalAreaPortal.AreaPortal> areaPortal = KKSceneMgr.Instance.AreaInfo.m_AreaPortalList;
		int targetAreaId = 0;
		// Every portal entry is scanned and the last one whose name matches wins; if none match,
		// targetAreaId stays 0 and m_PortalPoint keeps its previous value, and the message is sent
		// with those values.
		for(int i=0; i<areaPortal.Count; i++)
		{
			if (areaPortal[i].m_portalName.Equals(portalName))
			{
				//停止移动
				StopMove();
				KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.Transmit;
				// The arrival point is the sub-point of the linked portal in the destination area.
				m_PortalPoint = PmMapDataMgr.GetPortalSubPoint(areaPortal[i].m_areaId, areaPortal[i].m_targetPortalName);
				targetAreaId = areaPortal[i].m_areaId;
			}
		}
		KKSceneDataMgr.SendTransmitMessage(targetAreaId, m_PortalPoint, 0);
	}

	// 触发了NPC
	public void TriggerNpc(GameObject npcGo)
	{
		// NPC trigger objects are named by their numeric id.
		int npcId = KKUtils.ParseInt(npcGo.name);
		KKNpc npc = KKSceneMgr.Instance.GetNpc(npcId);
		// An NPC already in Dialog is mid-conversation, so repeated trigger hits are ignored.
		if (npc == null || npc.m_NpcState == KKNpc.NpcState.Dialog) { return; }
		KKSceneDataMgr.currentInteraction = npc;
		npc.ChangeNpcState(KKNpc.NpcState.Dialog);
		LocalDataProto.KKLocalNpc npcData = npc.LocalNpcData;
		List<string> contentList = new List<string>();
		// True when the player walked in by hand; false while task pathfinding brought them here,
		// in which case the dialog opens directly instead of through the button.
		bool isCheckConditionTrigger = !(KKSceneDataMgr.playerState == KKSceneDataMgr.PlayerState.TaskPathfinding);
		
		KKTaskModel task = KKCityTaskWindow.getInstance() != null ? KKCityTaskWindow.getInstance().MainTask.model : null;
		protocol.TaskData data = KKCityTaskWindow.getInstance() != null ? KKCityTaskWindow.getInstance().MainTask.data : null;
		
		// 和任务相关的NPC
		if (task != null)
		{
			// Only the task's target NPC or its hand-in NPC take the task path; others fall
			// through to the plain dialog code.
			if (npcData.m_id == task.conditionArgs || npcData.m_id == task.completeNpc)
			{
                bool taskComponentIsComplete = KKTaskItem.CheckTaskComponent(data);
				// Condition types not listed here leave contentList empty and still reach the
				// shared show-or-button step below.
				switch (task.conditionType)
				{
					case "QuestType_01":
					case "QuestType_26":
						{
                            // A finished task component is handed in straight away with no dialog
                            // or battle.
                            if (taskComponentIsComplete)
                            {
                                TorvoNia.Singleton<KKTaskController>.GetInstance().CompleteTask(data, true, null);
                                return;
                            }
							//检查战斗条件并且和关卡解锁相关
                            bool checkCondition = KKSceneMgr.Instance.CheckCondition(npc);
                            // Failing the battle or unlock condition leaves with no dialog.
                            if (!checkCondition) { return; }
                            // BattleOver removes itself when the battle scene closes.
                            Messenger.AddListener(KKMacro.CST_BATTLE_CLOSE_SCENE, BattleOver);
                            KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.EnterBattle;
                            // questDialogMiddle 0 means no task-specific dialog, so the NPC's
                            // battle chat is used.
                            contentList = KKStoryChatDataMgr.SharedInstance().GetDialogContent(task.questDialogMiddle == 0 ? npcData.m_battleChatId : task.questDialogMiddle);
                            // With no dialog lines the battle starts immediately.
                            if (contentList == null || contentList.Count <= 0)
                            {
                                KKBattleManager.OnNpcBattle(npcData);
                                return;
                            }
                            break;
						}
					case "QuestType_02":
					case "QuestType_05":
					case "QuestType_06":
					case "QuestType_08":
					case "QuestType_09":
					case "QuestType_28":
					case "QuestType_34":
					case "QuestType_35":
					case "QuestType_36":
				    case "QuestType_43":
				    case "QuestType_44":					    
                        contentList = KKStoryChatDataMgr.SharedInstance().GetDialogContent(task.questDialogMiddle == 0 ? npcData.m_normalChatId : task.questDialogMiddle);
			        break;
			    }
					// Pathfinding arrival: visit tasks send the visit request now, pet-submission
					// tasks set SubmitPet, and the dialog opens at once.
					if(!isCheckConditionTrigger)
					{
						if(task.conditionType.Equals("QuestType_02"))
						{
							VisitNPC(npcData);
						}
						else if(task.conditionType.Equals("QuestType_05")) // 提交宠物
						{
							KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.SubmitPet;
						}
						KKTopDialog.Instance.ShowTopDialogPanel(contentList, npc.ShowPoint, npcData);
					}
					else
					{
						// Manual arrival: the state returns to Normal, even for battle tasks, and
						// the lines wait for OnHandleDialog, which sets the battle or submit state
						// when the button is pressed.
						KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.Normal;
						m_CurrentDialog = contentList;
						KKInteractionController.Instance.ShowInteractionBtn(npc.ShowPoint, KKInteractionBase.InteractionType.Dialog, OnHandleDialog);
					}
					return;
				}
			}
		
		// 没有任务相关的NPC
		if (npcData.m_funcType == 0)
		{
			m_CurrentDialog = KKStoryChatDataMgr.SharedInstance().GetDialogContent(npcData.m_normalChatId);
		}
		else
		{
			bool isOpenLv = KKSingleton<KKUIDataMgr>.Instance.GetActivityOpenLv(npcData.m_funcType);
			m_CurrentDialog = KKStoryChatDataMgr.SharedInstance().GetDialogContent(isOpenLv ? npcData.m_normalChatId : npcData.m_speChat);
		}
		// The dialog opens directly only when pathfinding targeted this exact NPC; npcId is
		// cleared so the next arrival is not treated as targeted.
		if(!isCheckConditionTrigger && KKSceneDataMgr.npcId == npcId && npcData.m_funcType != 0)
		{
			KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.OpenActive;
			KKSceneDataMgr.npcId = 0;
			KKTopDialog.Instance.ShowTopDialogPanel(m_CurrentDialog, npc.ShowPoint, npcData);
		}
		else
		{
			// Task pathfinding is kept here; any other state becomes Normal before the button is
			// offered.
			if (KKSceneDataMgr.playerState != KKSceneDataMgr.PlayerState.TaskPathfinding)
				KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.Normal;
			KKInteractionController.Instance.ShowInteractionBtn(npc.ShowPoint, KKInteractionBase.InteractionType.Dialog, OnHandleDialog);
		}
	}
	
	private void OnHandleDialog()
	{
        // Works on the NPC stored by TriggerNpc and the lines it put in m_CurrentDialog.
        KKNpc npc = KKSceneDataMgr.currentInteraction;
        if (npc == null) { return; }
        npc.ChangeNpcState(KKNpc.NpcState.Dialog);
		KKTaskModel task = null;
		if (KKCityTaskWindow.getInstance() != null) { task = KKCityTaskWindow.getInstance().MainTask.model; }
		if (task != null)
		{
			if (npc.LocalNpcData.m_id == task.conditionArgs || npc.LocalNpcData.m_id == task.completeNpc)
			{
				// Mirrors TriggerNpc's task cases: visit request, battle state or pet-submission
				// state.
				switch(task.conditionType)
				{
					case "QuestType_02":
					protocol.VisitNPCCS instance = new protocol.VisitNPCCS();
					instance.npcId = npc.LocalNpcData.m_id;
					HttpMgr.HttpCmdWaitingRequest<protocol.VisitNPCCS>(ProtocolId.E_VisitNPCCS_2010, instance);
						break;
				    case "QuestType_01":
				    case "QuestType_26":
				    KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.EnterBattle;
				        break;
					case "QuestType_05":
					KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.SubmitPet;
						break;
				}
			}
		}
		// Open function NPCs switch to OpenActive before the dialog is shown.
		if(KKSceneDataMgr.currentInteraction.LocalNpcData.m_funcType != 0 && KKSingleton<KKUIDataMgr>.Instance.GetActivityOpenLv(KKSceneDataMgr.currentInteraction.LocalNpcData.m_funcType))
		{
			KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.OpenActive;
		}
		KKTopDialog.Instance.ShowTopDialogPanel(m_CurrentDialog, npc.ShowPoint, npc.LocalNpcData);
	}

	// 触发了组合npc
	private void TriggerBlockNpc(GameObject npcGo)
	{ //进入战斗相关,不需要在这个方法里需要等背景加载的过度再执行后面的事件
		if (KKSceneDataMgr.playerState == KKSceneDataMgr.PlayerState.Backing)
			return;
		KKNpc npc = null;
		// The NPC is found by a child named with its id under the trigger's parent; if several
		// match, the last one in dictionary order wins.
		foreach(KeyValuePair<int, KKNpc> kv in KKSceneMgr.Instance.NpcDict)
		{
			if(npcGo.transform.parent.Find(kv.Key.ToString()))
			{
				npc = kv.Value;
			}
		}
		
		if (npc == null) { return; }
		
		//如果没有战斗，直接返回
		LocalDataProto.KKLocalNpc npcInfo = KKSceneDataMgr.SharedInstance().GetNpcInfo(npc.NpcId);
		//判断战斗开始状态
		if (npcInfo == null || KKInstanceDataMgr.SharedInstance().IsPassLevel(npcInfo.m_id)) return;
        // Type-4 NPCs are cast to KKPlayerNpc; once isCarnet is set, which BattleOver does after a
        // win, they no longer start fights.
        if (npcInfo.m_type == 4 && ((KKPlayerNpc)npc).isCarnet) return;
		// Type-1 NPCs stop blocking once their barrier condition is met.
		if (npcInfo.m_type == 1 && KKSceneDataMgr.SharedInstance().IsContentCondition(npcInfo.m_npcBarrierCondition))
            return;
		
		
		//关闭交互按钮
		KKInteractionController.Instance.HideInteractionBtn(true);
		StopMove();
		KKSceneDataMgr.currentInteraction = npc;
        KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.EnterBattle;
		// The NPC receives the player's transform and continues the encounter from there.
		npc.TargetEnter(transform);
	}
	
	// 触发了跳板
	private void TriggerJump(GameObject jumpGo)
	{
		// Jump skips the idle animation in IdleStateEnter, pauses manual run movement and keeps a
		// joystick release from switching to idle.
		KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.Jump;
		KKGameEntityUtils.PlayAnimation(PlayerAnimation, "jump", 0.3f);
		m_JumpSpeed = 2.5f;
		StartCoroutine("StopPlayJumpAnimation");
	}

	IEnumerator StopPlayJumpAnimation()
	{
		// The speed stays at 2.5 for 0.8 seconds, then drops to 0.
		yield return new WaitForSeconds(0.8f);
		m_JumpSpeed = 0f;
		StopCoroutine("StopPlayJumpAnimation");
	}
	
	/// <summary>
	/// 开始支线任务
	/// </summary>
	public void StartTask()
	{
		// Requires KKSceneDataMgr.currentInteraction to be set, as TriggerNpc and TriggerBlockNpc
		// do.
		int npcId = KKSceneDataMgr.currentInteraction.NpcId;
		List<string> contentList = new List<string>();
		KKTaskModel task = null;
		if (KKCityTaskWindow.getInstance() != null) { task = KKCityTaskWindow.getInstance().MainTask.model; }
		LocalDataProto.KKLocalNpc npcInfo = KKSceneDataMgr.currentInteraction.LocalNpcData;
		//关闭公告界面
		if (KKNoticesWindow.GetInstance() != null) { KKNoticesWindow.GetInstance().CloseNitoceWindow(); }
		// The main task's target NPC fights with the task's middle dialog when it has one,
		// otherwise with the NPC's battle chat.
		if (task != null && task.conditionArgs == npcId)
		{
			contentList = KKStoryChatDataMgr.SharedInstance().GetDialogContent(task.questDialogMiddle != 0 ? task.questDialogMiddle : npcInfo.m_battleChatId);
			Messenger.AddListener(KKMacro.CST_BATTLE_CLOSE_SCENE, BattleOver);
			KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.EnterBattle;
			// Empty dialog starts the battle immediately, as in TriggerNpc.
			if (contentList == null || contentList.Count <= 0)
			{
				KKBattleManager.OnNpcBattle(npcInfo);
				return;
			}
			else
			{
				KKTopDialog.Instance.ShowTopDialogPanel(contentList, KKSceneDataMgr.currentInteraction.ShowPoint, null);
			}
		}
		else
		{
			// Types 2 and 4 are battle NPCs; others only talk and set Backing, which blocks taps,
			// the joystick and UI-window stops until something resets it.
			if (npcInfo.m_type == 2 || npcInfo.m_type == 4)
			{
				contentList = KKStoryChatDataMgr.SharedInstance().GetDialogContent(npcInfo.m_battleChatId);
				Messenger.AddListener(KKMacro.CST_BATTLE_CLOSE_SCENE, BattleOver);
				KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.EnterBattle;
			}
			else
			{
				contentList = KKStoryChatDataMgr.SharedInstance().GetDialogContent(npcInfo.m_normalChatId);
				KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.Backing;
			}
			KKTopDialog.Instance.ShowTopDialogPanel(contentList, KKSceneDataMgr.currentInteraction.ShowPoint, null);
		}
	}

	// 触发锦标赛宝箱
	private void TriggerChamtionChest(GameObject itemGo)
	{
		// Nothing is offered when no interaction controller exists.
		if(KKInteractionController.Instance == null)
		{
			return;
		}
		// The button is anchored to the item's ShowPoint child.
		Transform showPoint = itemGo.transform.Find("ShowPoint");
		currentPickUpItem = itemGo;
		KKInteractionController.Instance.ShowInteractionBtn(showPoint, KKInteractionBase.InteractionType.PickUpItem, OnHandleChamChest);
	}

	private void OnHandleChamChest()
	{
		KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.PickUpItem;
		StopMove();
		// The target keeps the player's own height so LookAt turns only around the vertical axis.
		Vector3 lookDir = new Vector3(currentPickUpItem.transform.position.x, transform.position.y, currentPickUpItem.transform.position.z);
		transform.LookAt(lookDir);
		KKInteractionController.Instance.HideInteractionBtn(true);
		if (!isRide)
		{
			KKGameEntityUtils.PlayAnimation(PlayerAnimation, "pickup", 0.3f);
		}
		StartCoroutine(DestroyChamChest());
	}

	IEnumerator DestroyChamChest()
	{
		// On foot the request waits 0.8 s for the pickup animation; riding skips both, giving 3.3
		// s on foot and 2.5 s riding before the state returns to Normal.
		if (!isRide)
		{
			yield return new WaitForSeconds(0.8f);
		}
        KKChampionChest chest = currentPickUpItem.GetComponent<KKChampionChest>();
        protocol.GetChampionChestsCS instance = new protocol.GetChampionChestsCS();
        instance.chestId = chest.Index;
        HttpMgr.HttpCmdWaitingRequest<protocol.GetChampionChestsCS>(ProtocolId.E_CHAMPION_REWARD_GET_2504, instance);
		chest.PlayChestAnimation();
		// 1.5 s lets the chest animation play before the object is removed.
		yield return new WaitForSeconds(1.5f);
		KKSoundMgr.PlayUiSeByAb(UISoundEffectType.E_ITEM_PICK_UP);
		Destroy(currentPickUpItem);
		yield return new WaitForSeconds(1f);
		KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.Normal;
		if (!isRide)
		{
			KKGameEntityUtils.PlayAnimation(PlayerAnimation, "idle", 0.3f, true);
		}
		currentPickUpItem = null;
	}

	// 触发捡起物品
	private void TriggerPickUpItem(GameObject itemGo)
	{
		if(KKInteractionController.Instance == null)
		{
			return;
		}
		Transform showPoint = itemGo.transform.Find("ShowPoint");
		currentPickUpItem = itemGo;
		KKInteractionController.Instance.ShowInteractionBtn(showPoint, KKInteractionBase.InteractionType.PickUpItem, OnHandlePickUp);
	}
	
	private void OnHandlePickUp()
	{
		KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.PickUpItem;
		StopMove();
		Vector3 lookDir = new Vector3(currentPickUpItem.transform.position.x, transform.position.y, currentPickUpItem.transform.position.z);
		transform.LookAt(lookDir);
		// Id 0 means the scene manager has no item for this object: the state goes back to Normal
		// and the button stays shown.
		int itemId = KKSceneMgr.Instance.GetPickUpItemId(currentPickUpItem);
		if (itemId != 0)
		{
			KKInteractionController.Instance.HideInteractionBtn(true);
			if(!isRide)
			{
				KKGameEntityUtils.PlayAnimation(PlayerAnimation, "pickup", 0.3f);
			}
			StartCoroutine(DestroyPickUpItem(itemId));
		}
		else
		{
			KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.Normal;
		}
	}

	IEnumerator DestroyPickUpItem(int itemId)
	{
		// Total before Normal: 1.8 s on foot, 1 s riding.
		if(!isRide)
		{
			yield return new WaitForSeconds(0.8f);
		}
		protocol.PickupItemCS instance = new protocol.PickupItemCS();
		instance.id = itemId;
		HttpMgr.HttpCmdWaitingRequest<protocol.PickupItemCS>(ProtocolId.E_PickupItemCS_2009, instance);
		KKSoundMgr.PlayUiSeByAb(UISoundEffectType.E_ITEM_PICK_UP);
		// The scene manager's record is removed before the object is destroyed.
		KKSceneMgr.Instance.RemovePickUpItem(currentPickUpItem);
		Destroy(currentPickUpItem);
		yield return new WaitForSeconds(1f);
		KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.Normal;
		if(!isRide)
		{
			KKGameEntityUtils.PlayAnimation(PlayerAnimation, "idle", 0.3f, true);
		}
		currentPickUpItem = null;
	}
	
	// 触发钓鱼
	private void TriggerFishing(GameObject go)
	{
		// The fishing button sits on the player's own name point, not on the platform.
		KKSelfInteractionContrtller.Instance.ShowInteractionBtn(m_showNamePoint, KKInteractionBase.InteractionType.Fishing, OnHandleFishing);
		m_fishDir = go.GetComponent<KKFishPlatform>();
	}
	
	private void OnHandleFishing()
	{
		// Fishing needs at least 4 fatigue; below that the button is offered again so the player
		// can retry after buying more.
		if (KKPlayer.sharedInstance().GetTired() < 4)
		{
			KKPopupWindow.ShowPopupWindow(Localization.Get("DIALOG_SP_CONDITION_FISHING"));
			KKSelfInteractionContrtller.Instance.ShowInteractionBtn(m_showNamePoint, KKInteractionBase.InteractionType.Fishing, OnHandleFishing);
			if (!KKSceneDataMgr.currentNoRemind)
			{	//体力不足
				StopMove();
				Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
				HttpMgr.HttpCmdWaitingRequest<int>(ProtocolId.E_GET_TIRED_INFO_9103, 0);
			}
			return;
		}
		// The screen lock stays up until HandleRiseToFish or FishingDone hides it.
		KKLockScreenWindow.Create(60f);
		KKSelfInteractionContrtller.Instance.HideInteractionBtn(true);
		StopMove();
		if (m_fishDir == null) return;
		
		//钓鱼开始
		m_FishingState = 1;
		// Together with the upload below, this reports the cast at once; IsFishing blocks taps,
		// the joystick and UI-window stops.
		KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.IsFishing;
		
		//旋转朝向
		Vector3 lookDir = GetBackDirPoint(m_fishDir.FishDirList[0], 0f);
		// Facing uses the platform's first direction, flattened to the player's height.
		transform.LookAt(new Vector3(lookDir.x, transform.position.y, lookDir.z));
		
		UpLoadPosInfo();
		//钓鱼动画
		m_stateMachine.ChangeState(new KKPlayerControllerEntity_FishingState());
	}
	
	// 处理钓鱼服务器发送过来的数据
	public void HandleFishingMessage(FishingSC fishData)
	{
		// Entry point for the server's fishing reply, which SendFishingMessage requests from
		// RateFishing.
		StartCoroutine(HandleRiseToFish(fishData));
	}
	
	IEnumerator HandleRiseToFish(FishingSC fishData)
	{
		//收起鱼竿动作
		KKGameEntityUtils.PlayAnimation(PlayerAnimation, "fish_fishingdone", 0.3f);
		yield return new WaitForSeconds(0.2f);
		Object.Destroy(m_FishingGo);
		
		// The splash spot is 1.6 units toward the platform direction and 1.1 below it, the same
		// spot PlayFishAnimation uses.
		Vector3 lookDir = GetBackDirPoint(m_fishDir.FishDirList[0], 1.6f);
		m_FishingGo = Instantiate(KKSceneMgr.Instance.fishingAppearGo, new Vector3(lookDir.x, lookDir.y - 1.1f, lookDir.z), Quaternion.identity) as GameObject;
		yield return new WaitForSeconds(0.3f);
		Object.Destroy(m_FishingGo);
		m_FishingGo = Instantiate(KKSceneMgr.Instance.fishingAppearGo, new Vector3(lookDir.x, lookDir.y - 1.1f, lookDir.z), Quaternion.identity) as GameObject;

		//钓到怪物
		if (fishData.enemyAppearedSC != null)
		{
			// A caught enemy switches the music, shows the event mark, then starts a battle with
			// the first enemy in the reply; FishingBattleOver ends the session afterwards.
			FishingEvent();
			yield return new WaitForSeconds(1f);
			KKSelfInteractionContrtller.Instance.HideInteractionBtn(true);
			Messenger.AddListener(KKMacro.CST_BATTLE_CLOSE_SCENE, FishingBattleOver);
			KKBattleManager.OnFishingPM(fishData.enemyAppearedSC.enemy[0]);
		}
		else
		{
			// A nonzero itemId shows the event mark for a second before the reward tip.
			if (fishData.itemId != 0)
			{
				KKSelfInteractionContrtller.Instance.ShowInteractionBtn(m_showNamePoint, KKInteractionBase.InteractionType.TriggerEvent, null);
			}
		
			yield return new WaitForSeconds(1f);
			KKSelfInteractionContrtller.Instance.HideInteractionBtn(true);

			yield return new WaitForSeconds(0.5f);
			
			if (fishData.itemId != 0)
			{
				// Item 100000001 is formatted as name then count with a G suffix; every other item
				// as name x count.
				string mark = fishData.itemId == 100000001 ? "{0} {1}G" : "{0} x{1}";
				string itemStr = string.Format(mark, KKItemDataMgr.GetItemNameByQuality(fishData.itemId), fishData.itemN);
				KKComeResourceWindow.AddTipContent(itemStr, fishData.itemId);
			}
			else
			{
				KKPopupWindow.ShowPopupWindow(Localization.Get("NO_CATCHING_ANYTHING"));
			}
			
			FishingDone();
		}

		// Runs on both paths and hides the lock raised in OnHandleFishing.
		KKLockScreenWindow.Hide();
		Object.Destroy(m_FishingGo);
	}
	
	// 钓鱼遇敌特殊事件
	private void FishingEvent()
	{
		KKSelfInteractionContrtller.Instance.ShowInteractionBtn(m_showNamePoint, KKInteractionBase.InteractionType.TriggerEvent, null);
		KKSoundMgr.StopBgMusic();
		KKSoundMgr.PlayBgMsc("enemyAppear_bg", true);
	}
	
	// 钓鱼遇敌战斗结束回调
	private void FishingBattleOver()
	{
		// Removes itself so the callback runs once per fishing battle.
		Messenger.RemoveListener(KKMacro.CST_BATTLE_CLOSE_SCENE, FishingBattleOver);
		FishingDone();
	}
	
	// 结束钓鱼
	public void FishingDone()
	{
		// FishingReady keeps the fishing idle and run animations and lets the next tap or stick
		// move the player.
		KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.FishingReady;
		Object.Destroy(m_FishingGo);
		// Reset before UpLoadPosInfo so the upload reports the line as reeled in.
		m_FishingState = 0;
		UpLoadPosInfo();
		//待机动作
		m_stateMachine.ChangeState(new KKPlayerControllerEntity_IdleState());
		KKLockScreenWindow.Hide();
		// The fishing button is offered again so another cast can start without leaving the
		// platform.
		KKSelfInteractionContrtller.Instance.ShowInteractionBtn(m_showNamePoint, KKInteractionBase.InteractionType.Fishing, OnHandleFishing);
	}
	
	// 触发了门
	private void TriggerDoor(GameObject doorGo)
	{
		// Doors are ignored while task pathfinding passes through them.
		if (KKSceneDataMgr.playerState == KKSceneDataMgr.PlayerState.TaskPathfinding)
			return;
		StopMove();
		if (isRide)
		{
			// The player dismounts before walking through; DelayClose remounts on the way out.
			UnRide();
		}
		// Transmit blocks taps, the joystick and all other triggers while the door sequence runs.
		KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.Transmit;
		// Only the door's z is used, so the player turns to face straight along the z axis toward
		// it.
		transform.LookAt(new Vector3(transform.position.x, transform.position.y, doorGo.transform.position.z));
		m_BuildingGo = doorGo;
		// WalkPoint is a child of the player, so this captures a point in front of the new facing;
		// WalkStateExecute walks until within 0.05 of it.
		m_WalkPos = m_WalkPoint.transform.position;
		GameObject door = null;
		// PmCenter uses a fixed door object in the map and Scene uses the trigger's parent; the
		// chosen object needs an Animation component.
		switch(KKSceneDataMgr.m_BuildingCategory)
		{
			case KKSceneDataMgr.BuildingCategory.PmCenter:
				door = GameObject.Find("Map/dynamic/FangZi_04");
				break;
			case KKSceneDataMgr.BuildingCategory.Scene:
				door = doorGo.transform.parent.gameObject;
				break;
		}
		KKGameEntityUtils.PlayAnimation(door.GetComponent<Animation>(), "Open", 0.3f);
		m_stateMachine.ChangeState(new KKPlayerControllerEntity_WalkState());
		bool isActive = KKSceneMgr.Instance.IsEntranceOrExitPos(m_BuildingGo.name);
		KKSceneMgr.Instance.ShowEntranceOrExitEff(isActive);
	}

	// 进入入口
	public void _Entrance()
	{
		// Teleports to the position linked to the door's name; the branch below tells entering a
		// room from leaving it.
		transform.position = KKSceneMgr.Instance.GetEntranceOrExitPos(m_BuildingGo.name);
		CameraPosLimit cameraPosLimit;

		// A camera limit means an indoor destination: the camera is bounded, the category becomes
		// PmCenter, the task item is hidden and movement resumes after DelayMove.
		if(KKSceneMgr.Instance.IsEntranceOrExitPos(m_BuildingGo.name, out cameraPosLimit))
		{
			FollowPlayer.IsInRoom = true;
			FollowPlayer.SetPosLimit(cameraPosLimit);
			KKSceneDataMgr.m_BuildingCategory = KKSceneDataMgr.BuildingCategory.PmCenter;
			if(KKSceneMgr.Instance.taskItem != null){KKSceneMgr.Instance.taskItem.SetActive(false);}
			StopMove();
			StartCoroutine("DelayMove");
			Messenger.Broadcast<KKSceneDataMgr.BuildingCategory, bool>(KKMacro.SCENE_ENTER_ROOM, KKSceneDataMgr.BuildingCategory.PmCenter, true);
		}
		else
		{
			// Leaving: DelayClose walks the player out, closes the door and restores pet and
			// mount.
			FollowPlayer.IsInRoom = false;
			StartCoroutine("DelayClose");
			if(KKSceneMgr.Instance.taskItem != null){KKSceneMgr.Instance.taskItem.SetActive(true);}
			Messenger.Broadcast<KKSceneDataMgr.BuildingCategory, bool>(KKMacro.SCENE_ENTER_ROOM, KKSceneDataMgr.BuildingCategory.PmCenter, false);
		}
	}

	IEnumerator DelayMove()
	{
		yield return new WaitForSeconds(.8f);
		// Transmit, set in TriggerDoor, lasts until here, 0.8 s after arriving indoors.
		KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.Normal;
		StopCoroutine("DelayMove");
	}
	
	IEnumerator DelayClose()
	{
		// The door is looked up while the category is still PmCenter, which is why this comes
		// before the category is reset.
		GameObject door = null;
		switch(KKSceneDataMgr.m_BuildingCategory)
		{
			case KKSceneDataMgr.BuildingCategory.PmCenter:
				door = GameObject.Find("Map/dynamic/FangZi_04");
				break;
		}
		KKSceneDataMgr.m_BuildingCategory = KKSceneDataMgr.BuildingCategory.Scene;
		yield return new WaitForSeconds(0.5f);
		// The walk point is read again after the 0.5 s pause so the player walks out along the
		// facing after the teleport.
		m_WalkPos = m_WalkPoint.transform.position;
		m_stateMachine.ChangeState(new KKPlayerControllerEntity_WalkState());
		yield return new WaitForSeconds(1.0f);
		// The door closes 1 s after the walk starts.
		KKGameEntityUtils.PlayAnimation(door.GetComponent<Animation>(), "Close", 0.3f);
		KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.Normal;
		
		int mountPetId = KKPlayer.sharedInstance().GetMountPetId();
		if (KKPlayer.sharedInstance().GetFollowPetId() != 0)
		{
			m_PetController.gameObject.SetActive(true);
			m_PetController.ResetPosition();
		}
		
		
		// A nonzero mount id sets Birth; only positive ids call Ride.
		if (mountPetId != 0)
		{
			KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.Birth;
		    if (mountPetId > 0) Ride(mountPetId);
		}
		StopCoroutine("DelayClose");
	}
	
	// 触发了狩猎
	private void TriggerHunting(GameObject huntingGo)
	{
		// Only a hunt started through MoveToEnemy has an enemy to fight.
		if (m_Enemy == null) return;
		
		StopMove();
		KKBattleManager.OnHuntingPM(m_Enemy);
	}

	// 触发了治疗
	private void TriggerHealing(GameObject healingGo)
	{
		// Healing triggers work only inside the PmCenter building.
		if (KKSceneDataMgr.m_BuildingCategory != KKSceneDataMgr.BuildingCategory.PmCenter)
			return;
		CommonNpcInfo npcInfo = KKSceneMgr.Instance.GetCommonNpcInfo("PM_Hero_Nurse");
		if(npcInfo == null) return;
		StopMove();
		KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.Healing;
		Vector3 lookDir = new Vector3(npcInfo.npcGo.transform.position.x, transform.position.y, npcInfo.npcGo.transform.position.z);
		transform.LookAt(lookDir);
		List<string> contentList = new List<string>();
		// With the team already at full state the nurse only says so and the dialog closes after
		// 1.5 s.
		if(KKCharacterDataMgr.SharedInstance().IsPveStateMax())
		{
			contentList.Add(Localization.Get("Dialog_Not_Healing"));
			KKTopDialog.Instance.ShowTopDialog(contentList, npcInfo.showPoint);
			KKGameEntityUtils.PlayAnimation(npcInfo.npcAnima, "interaction", 0.3f);
			StartCoroutine("DelayCloseDialog");
			return;
		}
		contentList.Add(Localization.Get("Dialog_HealingStart"));
		KKTopDialog.Instance.ShowTopDialog(contentList, npcInfo.showPoint);
		KKGameEntityUtils.PlayAnimation(PlayerAnimation, "pmcenter_pmrecover", 0.3f);
		// Otherwise the player plays the recover animation and DelayDialog heals after 2.833 s
		// (1.5 + 1.333).
		StartCoroutine(DelayDialog(npcInfo));
	}

	// 停留1.5秒自动关闭界面
	IEnumerator DelayCloseDialog()
	{
		yield return null;
		// The lock is created one frame after the dialog is shown and hidden together with it.
		KKLockScreenWindow.Create(30);
		yield return new WaitForSeconds(1.5f);
		KKTopDialog.Instance.HideTopDialog();
		KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.Normal;
		KKLockScreenWindow.Hide();
		StopCoroutine("DelayCloseDialog");
	}

	// 停留1.5秒播放进入特殊待机
	IEnumerator DelayDialog(CommonNpcInfo npcInfo)
	{
		yield return new WaitForSeconds(1.5f);
		KKGameEntityUtils.PlayAnimation(npcInfo.npcAnima, "pmcenter_pmrecover_step01", 0.3f);
		
		yield return new WaitForSeconds(1.333f);
		KKGameEntityUtils.PlayAnimation(PlayerAnimation, "idle", 0.3f, true);
		KKSceneMgr.Instance.HealingPM();
	}
	
	private void OnTriggerExit(Collider other)
	{
		// Runs on every trigger exit.
		KKSceneMgr.Instance.ResetNpcCollider();
		// The exited collider's grandparent is matched by name against the current partner's
		// parent; a match ends that interaction.
		if (m_CurrentInteractionPlayer != null && other.transform.parent.parent != null && other.transform.parent.parent.name.Equals(m_CurrentInteractionPlayer.transform.parent.name))
		{
			m_CurrentInteractionPlayer = null;
		}
		//离开可交互区域就隐藏可交互按钮
		if (KKInteractionController.Instance != null && m_CurrentInteractionPlayer == null)
		{
			KKInteractionController.Instance.HideInteractionBtn(true);
		}
		if (KKSelfInteractionContrtller.Instance != null && other.tag.Equals("Fish"))
		{
			KKSelfInteractionContrtller.Instance.HideInteractionBtn(true);
			m_fishDir = null;
		}
		// In area type 6 any trigger exit sets FishingReady.
		if (KKSceneMgr.Instance.AreaInfo.m_areaType == 6)
		{
			KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.FishingReady;
		}
	}
	#endregion 触发器事件
	
	// 上传坐标定时器
	private void UpLoadPosTimer()
	{
		//位置没有改变或者正在进入传送状态，不上传
		if(m_NowPos == m_oldPos || KKSceneDataMgr.playerState == KKSceneDataMgr.PlayerState.Transmit) return;
		// Remembering the uploaded position means one upload per new idle spot; positions while
		// running are sent by the run-state InvokeRepeating instead.
		m_oldPos = m_NowPos;

		UpLoadPosInfo();
	}

	// 战斗结束
	private void BattleOver()
	{
		Messenger.RemoveListener(KKMacro.CST_BATTLE_CLOSE_SCENE, BattleOver);
		// A win against the main task's target NPC hands the task in; any other win sends the NPC
		// back and frees the player.
		if(KKBattleDataMgr.SharedInstance().m_battleIsWin)
		{
			KKTaskModel task = KKCityTaskWindow.getInstance() != null ? KKCityTaskWindow.getInstance().MainTask.model : null;
			if (task != null && task.conditionArgs == KKSceneDataMgr.currentInteraction.NpcId)
			{
				TorvoNia.Singleton<KKTaskController>.GetInstance().CompleteTask(KKCityTaskWindow.getInstance().MainTask.data, true, null);
			}
			else
			{
				KKSceneDataMgr.currentInteraction.BackBasePos();
				KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.Normal;
			}
			if (KKShowPlayerInfo.Instance != null)
				KKShowPlayerInfo.Instance.ChangeShowNameColor(KKSceneDataMgr.currentInteraction.NpcId);
			//每日挑战场景将状态锁定为完成状态
			if (KKSceneDataMgr.currentInteraction != null && KKSceneDataMgr.currentInteraction.LocalNpcData.m_type == 4)
				(KKSceneDataMgr.currentInteraction as KKPlayerNpc).isCarnet = true;
			// NPCs in a cruise mode other than Normal stop here; others are sent back to base
			// again and the state reset.
			if (KKSceneDataMgr.currentInteraction.CurrentCruiseMode != KKNpc.CruiseMode.Normal) return;
            KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.Normal;
            KKSceneDataMgr.currentInteraction.BackBasePos();
			
		}
		else
		{
            // A loss sets Backing, blocking taps and the joystick, and sends the NPC back.
            KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.Backing;
            KKSceneDataMgr.currentInteraction.BackBasePos();
		}
	}

	// 购买体力界面
	public void ShowBuyApWindow()
	{
		// With purchases left, offers to buy using the server's crystal cost, fatigue amount and
		// remaining count; the checkbox result sets currentNoRemind, which stops later automatic
		// prompts from RateEncounterEnemy and OnHandleFishing.
		if(m_leaveTime > 0)
		{	//提示购买体力,有购买次数
            KKQueryWindow.ShowQueryWindow(Localization.Get("TIRED_BUY_TITLE"), string.Format(Localization.Get("NEED_CRYSTAL_BUY_TIRED"), m_needCrystal, m_sellingTiredNum, m_leaveTime), Localization.Get("BUY"), null, Localization.Get("TIPS_CURRENT_LOGIN_NO_REMIND"), (Callback)BuyTiredReq, null, CheckCallBack, true, false);
		}
		else if((KKPlayer.sharedInstance().GetVipLv() < KKVipLocalDataMgr.GetInstance().GetMaxVipLv()) /*没有体力购买次数,并且没有到最大vip*/)
		{	//提示去提升vip充值
            KKQueryWindow.ShowQueryWindow(Localization.Get("TIP"), Localization.Get("TIRED_BUY_RECHARGE_TIP"), null, null, GotoRechargeWindow);
		}
		else
		{	//提示体力不足,不能购买
			KKPopupWindow.ShowPopupWindow(Localization.Get("AP_BUY_NO_BUY_TIME"));
		}
	}
	
	private void CheckCallBack(bool isCheck)
	{
		KKSceneDataMgr.currentNoRemind = isCheck;
	}
	
	// 跳往充值界面
	private void GotoRechargeWindow()
	{
		//充钻弹窗
		if (KKSingleton<KKUISystem>.Instance.openingUI.Contains("KKShop"))
		{
			KKSingleton<KKUISystem>.Instance.m_KKShopMgr.DiamondGet();
		}
		else if(KKFunctionOpen.GetInstance().m_isOpenShop == 0)
		{
			KKSingleton<KKUISystem>.Instance.m_isTopDiamond = true;
			KKSingleton<KKUISystem>.Instance.ShowUI("KKShop");
		}
        else
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("FUNCTION_NOTOPEN"));
        }
	}

	// 购买体力
	private void BuyTiredReq(){ //发送购买体力请求
		// The listener is added before the request so the reply reaches NetworkProc.
		Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
		HttpMgr.HttpCmdRequest<int>(ProtocolId.E_BUY_TIRED_INFO_9104, (int)0, true);
	}

	private void NetworkProc(KKProtocol.RspMsgCntx msgCntx)
	{
		// Each success removes the listener; on an error code the error text is shown and the
		// listener stays registered until OnDisable or a later success.
		switch(msgCntx.msgType)
		{
			case ProtocolId.E_GET_TIRED_INFO_9103:
				if(msgCntx.code != 0)
				{
					ErrSC errorMsg = KKProtocol.GetErrorMsg(msgCntx.cmd);
					KKPopupWindow.ShowPopupWindow(errorMsg.msg);
				}
				else
				{
					GetBuyFatigueInfoSC desc = new GetBuyFatigueInfoSC();
					KKProtocol.PBDeserialize<GetBuyFatigueInfoSC>(desc, msgCntx.cmd);
					// Stored for ShowBuyApWindow, which then opens with these values.
					m_leaveTime = desc.remainingBuyTimes;
					m_needCrystal = desc.needCrystal;
					m_sellingTiredNum = desc.addFatigue;
					Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
					ShowBuyApWindow();
				}
				break;
			case ProtocolId.E_BUY_TIRED_INFO_9104:
				if(msgCntx.code != 0)
				{
					ErrSC errorMsg = KKProtocol.GetErrorMsg(msgCntx.cmd);
					KKPopupWindow.ShowPopupWindow(errorMsg.msg);
				}
				else
				{
					BugFatigueSC desc = new BugFatigueSC();
					KKProtocol.PBDeserialize<BugFatigueSC>(desc, msgCntx.cmd);
					// Only the remaining count is refreshed after a purchase.
					m_leaveTime = desc.remainingBuyTimes;
					Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
				}
				break;
		}
	}
	
	#region  IDLE相关 ---------------------------------------------------------
	/*************************************************
	 * Method:    IdleStateEnter
	 * FullName:  IdleStateEnter
	 * Access:     
	 * Returns:   void
	 * Describe:  进入待机状态
	 *************************************************/
	public void IdleStateEnter()
	{	//进入待机状态把状态机的stop distance还原
		// Restores the default stop distance after MoveToTarget may have raised it for an NPC.
		m_StopDistance = .05f;
		if(m_MouseClickEff != null)
		{
			m_MouseClickEff.SetActive(false);
		}

		if(KKNavMeshTipPanel.Instance != null)
		{
			KKNavMeshTipPanel.Instance.Hide();
		}
		
		// Rest position read by UpLoadPosTimer.
		m_NowPos = transform.position;

		//关闭导航组件
		if(m_PlayerAgent != null)
		{
			// Agent off so the next joystick run uses manual movement and a new MoveToTarget sets
			// up a fresh path.
			m_PlayerAgent.enabled = false;
		}
		
		// During Jump the cleanup above still runs but no idle animation is started.
		if(KKSceneDataMgr.playerState == KKSceneDataMgr.PlayerState.Jump) return;

		//播放待机动画
		if(m_app != null && isRide)
		{
			KKGameEntityUtils.PlayAnimation(RideAnimation, "mounts_idle", 0.3f, true);
			// m_sitType 0 uses the standard mount pose, other values the alternate one.
			KKGameEntityUtils.PlayAnimation(PlayerAnimation, m_sitType == 0 ? "mounts_idle" : "snorlax_mounts_idle", 0.3f, true);
		}
		else
		{
			string idle = "idle";
			// Fishing idle in FishingReady or area type 6; the random special idle runs only with
			// the plain idle.
			if(KKSceneDataMgr.playerState == KKSceneDataMgr.PlayerState.FishingReady ||
				KKSceneMgr.Instance.AreaInfo.m_areaType == 6)
			{
				idle = "fish_idle";
			}
			else
			{
				StartCoroutine("playerSpeact");
			}
			KKGameEntityUtils.PlayAnimation(PlayerAnimation, idle, 0.3f, true);
		}
	}
	
	/*************************************************
	 * Method:    IdleStateExecute
	 * FullName:  IdleStateExecute
	 * Access:     
	 * Returns:   void
	 * Describe:  执行待机状态
	 *************************************************/
	public void IdleStateExecute()
	{
	}
	
	/*************************************************
	 * Method:    IdleStateExit
	 * FullName:  IdleStateExit
	 * Access:     
	 * Returns:   void
	 * Describe:  退出待机状态
	 *************************************************/
	public void IdleStateExit()
	{
		// Stopped by name, matching the string-started coroutine.
		StopCoroutine("playerSpeact");
	}

	/*************************************************
	 * Method:    IdleStateOnMessage
	 * FullName:  IdleStateOnMessage
	 * Access:     
	 * Returns:   bool
	 * Describe:  消息接受处理
	 *************************************************/
	public bool IdleStateOnMessage(KKPlayerControllerEntity entity, Telegram telegram)
	{
		return false;
	}
	// 待机一段时间后播放一次特殊待机动作
	IEnumerator playerSpeact()
	{
		while(true)
		{
			// Every 8 s, plays speact once, waits frame by frame until it ends, then loops idle
			// again; IdleStateExit stops it.
			yield return new WaitForSeconds(8f);
			KKGameEntityUtils.PlayAnimation(PlayerAnimation, "speact", 0.3f);
			do
			{
				yield return null;
			} while(KKGameEntityUtils.AnimationIsPlaying(PlayerAnimation, "speact"));
			KKGameEntityUtils.PlayAnimation(PlayerAnimation, "idle", 0.3f, true);
		}
	}

	#endregion IDLE相关 ---------------------------------------------------------

	
	#region  WALK相关 ---------------------------------------------------------
	/*************************************************
	 * Method:    WalkStateEnter
	 * FullName:  WalkStateEnter
	 * Access:     
	 * Returns:   void
	 * Describe:  进入走状态
	 *************************************************/
	public void WalkStateEnter()
	{
		KKGameEntityUtils.PlayAnimation(m_PlayerAnimation, "walk", 0.3f, true);
	}
	
	/*************************************************
	 * Method:    WalkStateExecute
	 * FullName:  WalkStateExecute
	 * Access:     
	 * Returns:   void
	 * Describe:  执行走状态
	 *************************************************/
	public void WalkStateExecute()
	{
		// Horizontal distance only, so height differences do not keep the walk going.
		float distance = Vector2.Distance(new Vector2(transform.position.x, transform.position.z), new Vector2(m_WalkPos.x, m_WalkPos.z));
		if(distance > 0.05f)
		{
			// SimpleMove at 1.5 units per second along the facing; a point 1.5 units ahead takes
			// about a second.
			m_PlayerController.SimpleMove(transform.forward * 1.5f);
		}
		else
		{
			m_stateMachine.ChangeState(new KKPlayerControllerEntity_IdleState());
		}
	}

	/*************************************************
	 * Method:    WalkStateExit
	 * FullName:  WalkStateExit
	 * Access:     
	 * Returns:   void
	 * Describe:  退出走状态
	 *************************************************/
	public void WalkStateExit()
	{
	}
	
	/*************************************************
	 * Method:    WalkStateOnMessage
	 * FullName:  WalkStateOnMessage
	 * Access:     
	 * Returns:   bool
	 * Describe:  消息接受处理
	 *************************************************/
	public bool WalkStateOnMessage(KKPlayerControllerEntity entity, Telegram telegram)
	{
		return false;
	}
	#endregion WALK相关 ---------------------------------------------------------
	
	#region  RUN相关 ---------------------------------------------------------
	/*************************************************
	 * Method:    RunStateEnter
	 * FullName:  RunStateEnter
	 * Access:     
	 * Returns:   void
	 * Describe:  进入跑状态
	 *************************************************/
	public void RunStateEnter()
	{
		m_isRun = true;

		if(KKCityMainUICtrl.GetInstance() != null)
		{
			KKCityMainUICtrl.GetInstance().HideFoldBtn();
		}
		
		//播放跑步动画
		if (isRide)
		{
			KKGameEntityUtils.PlayAnimation(PlayerAnimation, m_sitType == 0 ? "mounts_move" : "snorlax_mounts_move", 0.3f, true);
			KKGameEntityUtils.PlayAnimation(RideAnimation, "mounts_move", 0.3f, true);
		}
		else
		{
			KKGameEntityUtils.PlayAnimation(PlayerAnimation, (KKSceneDataMgr.playerState == KKSceneDataMgr.PlayerState.FishingReady ||
			KKSceneMgr.Instance.AreaInfo.m_areaType == 6) ? "fish_run" : "run", 0.3f, true);
		}
		
		//隔0.5秒发送跑步动作信息
        InvokeRepeating("UpLoadPosInfo", 0.5f, 1f);
        
        //在草地，开始遇敌协程
        if(KKSceneMgr.Instance.AreaInfo.m_areaType == 4)
        {
        	// Together with the position upload started above (first after 0.5 s, then every 1 s),
        	// this coroutine lives only while running and is stopped in RunStateExit; grass rolls
        	// happen only in area type 4.
        	StartCoroutine("EncounterEnemy");
        }
	}

	/*************************************************
	 * Method:    RunStateExecute
	 * FullName:  RunStateExecute
	 * Access:     
	 * Returns:   void
	 * Describe:  执行跑状态
	 *************************************************/
	public void RunStateExecute()
	{
		//如果方向被寻路系统控制，朝向也需寻路系统控制，否则导致走偏
		if(m_PlayerAgent.enabled)
		{
			// Horizontal distance to m_MovePos, used only by the task-pathfinding branch.
			mDistance = Vector2.Distance(new Vector2(m_MovePos.x, m_MovePos.z), new Vector2(transform.position.x, transform.position.z));//判断距离

			if(KKSceneDataMgr.playerState == KKSceneDataMgr.PlayerState.TaskPathfinding)
			{
                if (mDistance > m_StopDistance)
                {
					// The target NPC's current position replaces m_MovePos each frame, so a moving
					// NPC is followed; with no such NPC the last target is kept.
					if(KKSceneMgr.Instance.GetNpc(KKSceneDataMgr.npcId) != null)
					{
						m_TargetNpc = KKSceneMgr.Instance.GetNpc(KKSceneDataMgr.npcId).gameObject;
						m_MovePos = m_TargetNpc.transform.position;
					}
					// SetDestination is refreshed only while the current path is complete.
					if (m_PlayerAgent.pathStatus != NavMeshPathStatus.PathComplete) { return; }
					m_PlayerAgent.SetDestination(m_MovePos);
               }
				else
				{
                    // Example: with stop distance 0.8, being 0.7 away ends the run.
                    m_PlayerAgent.enabled = false;
                    m_stateMachine.ChangeState(new KKPlayerControllerEntity_IdleState());
                }
			}
			else
			{
                // Arrival uses the agent's remaining path distance; DelayExitBack starts once and
                // ends the run one frame later.
                if (m_PlayerAgent.remainingDistance < m_StopDistance)
                {
                    if (!m_isPopUp)
                    {
						// 回到基点,播放主角回来的动画
                    	m_isPopUp = true;
                    	StartCoroutine("DelayExitBack");
                    }
                }
                else
                {
                    if (!m_MouseClickEff.activeSelf || !m_MouseClickEff.activeInHierarchy)
                    {	//显示点击效果
                        m_MouseClickEff.SetActive(true);
                    }
					//设置目标位置
					if (m_PlayerAgent.pathStatus != NavMeshPathStatus.PathComplete) { return; }
                    m_PlayerAgent.SetDestination(m_MovePos);
                    // The marker goes to the path's reachable end, which differs from the tap
                    // point when the tap lies off the mesh.
                    m_MouseClickEff.transform.position = m_PlayerAgent.pathEndPosition;
                }
			}
		}
		else
		{
			// Manual movement pauses during Jump.
			if(KKSceneDataMgr.playerState == KKSceneDataMgr.PlayerState.Jump) { return; }
			if(!m_PlayerController.isGrounded)
			{
				// The expression equals (0, -1000, 0): a long downward Move that
				// CharacterController stops at the first surface, snapping the player to the
				// ground.
				m_PlayerController.Move(transform.position + new Vector3(0, -1000, 0) - transform.position);
			}
			// Moves at m_PlayerMoveSpeed along the facing set by the joystick.
			m_PlayerController.SimpleMove(transform.forward * KKSceneDataMgr.m_PlayerMoveSpeed);
			if(!m_PlayerController.isGrounded)
			{
				m_PlayerController.Move(transform.position + new Vector3(0, -1000, 0) - transform.position);
			}
		}
		
	}

	/*************************************************
	 * Method:    RunStateExit
	 * FullName:  RunStateExit
	 * Access:     
	 * Returns:   void
	 * Describe:  退出跑状态
	 *************************************************/
	public void RunStateExit()
	{
		//停止发送跑步动作信息
		CancelInvoke("UpLoadPosInfo");
		// Stopping DelayExitBack and EncounterEnemy by name matches how they were started.
		StopCoroutine("DelayExitBack");
		StopCoroutine("EncounterEnemy");
		m_isPopUp = false;
		m_isRun = false;
	}
	
	/*************************************************
	 * Method:    RunStateOnMessage
	 * FullName:  RunStateOnMessage
	 * Access:     
	 * Returns:   bool
	 * Describe:  消息接受处理
	 *************************************************/
	public bool RunStateOnMessage(KKPlayerControllerEntity entity, Telegram telegram)
	{
		return false;
	}
	#endregion RUN相关 ---------------------------------------------------------
	
	//到达目的地退出
	IEnumerator DelayExitBack()
	{
		// Backing arrival: with too little AP the purchase window opens and the flow waits 1 s;
		// when the NPC's barrier condition is not met and its id starts with 1105, the task window
		// opens.
		if (KKSceneDataMgr.playerState == KKSceneDataMgr.PlayerState.Backing)
		{
			//体力不足则弹出界面
			if (KKPlayer.sharedInstance().GetAp() < KKSceneDataMgr.currentInteraction.LocalNpcData.m_apCost)
			{
				KKCurrencyController.GetInstance().ShowBuyApWindow();
				KKGameEntityUtils.PlayAnimation(PlayerAnimation, "idle", 0.3f, true);
				yield return new WaitForSeconds(1.0f);
			}			
			if(!KKSceneDataMgr.SharedInstance().IsContentCondition(KKSceneDataMgr.currentInteraction.LocalNpcData.m_npcBarrierCondition))
			{
				if(KKSceneDataMgr.currentInteraction.NpcId.ToString().StartsWith("1105"))
				{
					TorvoNia.Singleton<KKTaskController>.GetInstance().Open();
				}
			}
			KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.Normal;
		}

		// yield return 0 waits one frame before disabling the agent and going idle.
		yield return 0;
		m_PlayerAgent.enabled = false;
		m_stateMachine.ChangeState(new KKPlayerControllerEntity_IdleState());
	}
	
	//遇敌率协程
	IEnumerator EncounterEnemy()
	{
		while(true)
		{
			// One roll per second of running (0.5 s before and after); with EncounterRate 0.05 and
			// every other check passing, about 20 seconds on average.
			yield return new WaitForSeconds(0.5f);
			if(RateEncounterEnemy())
			{
				KKBattleManager.OnTriggerPM("grass");
			}
			yield return new WaitForSeconds(0.5f);
		}
	}
	
	#region  FishingState相关 ---------------------------------------------------------
	/*************************************************
	 * Method:    FishingStateEnter
	 * FullName:  FishingStateEnter
	 * Access:     
	 * Returns:   void
	 * Describe:  进入FISHING_MOVE_STATE准备钓鱼状态
	 *************************************************/
	public void FishingStateEnter()
	{
		if(m_MouseClickEff != null)
		{
			m_MouseClickEff.SetActive(false);
		}
		
		// Started by name so FishingStateExit can stop it.
		StartCoroutine("PlayFishAnimation");
	}
	
	/*************************************************
	 * Method:    FishingStateExecute
	 * FullName:  FishingStateExecute
	 * Access:     
	 * Returns:   void
	 * Describe:  
	 *************************************************/
	public void FishingStateExecute()
	{
	}

	/*************************************************
	 * Method:    FishingStateExit
	 * FullName:  FishingStateExit
	 * Access:     
	 * Returns:   void
	 * Describe:  退出FISHING_MOVE_STATE准备钓鱼状态
	 *************************************************/
	public void FishingStateExit()
	{
		StopCoroutine("PlayFishAnimation");
	}

	/*************************************************
	 * Method:    FishingStateOnMessage
	 * FullName:  FishingStateOnMessage
	 * Access:     
	 * Returns:   bool
	 * Describe:  消息接受处理
	 *************************************************/
	public bool FishingStateOnMessage(KKPlayerControllerEntity entity, Telegram telegram)
	{
		return false;
	}
	
	// 播放钓鱼动作
	IEnumerator PlayFishAnimation()
	{
		KKGameEntityUtils.PlayAnimation(PlayerAnimation, "fish_fishingstart", 0.3f, true);
		
		// Removes any leftover effect from an earlier cast.
		Object.Destroy(m_FishingGo);
		
		yield return new WaitForSeconds(0.8f);
		// Spot 1.6 units out along the platform direction and 1.1 below it; the appear effect
		// shows for 0.2 s and is then swapped for the water effect.
		Vector3 lookDir = GetBackDirPoint(m_fishDir.FishDirList[0], 1.6f);
		Vector3 fishingPos = new Vector3(lookDir.x, lookDir.y - 1.1f, lookDir.z);
		m_FishingGo = Instantiate(KKSceneMgr.Instance.fishingAppearGo, fishingPos, Quaternion.identity) as GameObject;
		
		yield return new WaitForSeconds(0.2f);
		
		Object.Destroy(m_FishingGo);
		m_FishingGo = Instantiate(KKSceneMgr.Instance.fishingWaterGo, fishingPos, Quaternion.identity) as GameObject;
		
		KKGameEntityUtils.PlayAnimation(PlayerAnimation, "fish_fishing", 0.3f, true);
		StartCoroutine("RateFishing");
	}
	
	// 计算钓鱼几率
	IEnumerator RateFishing()
	{
		StopCoroutine("PlayFishAnimation");
		m_IsFishing = true;
		KKShowTitleBarController.Instance.Show(showNamePoint, 10);
		// Each pass adds one to the count, waits 2 s and rolls: below 0.2 the fish bites and the
		// server is asked for the catch; otherwise after the sixth failed roll (count 6 > 5, 12 s)
		// the session ends empty, a chance of 0.8^6, about 26%.
		while(m_IsFishing)
		{
			m_FishingRateCount++;
			yield return new WaitForSeconds(2f);
			float rate = Random.Range(0f, 1f);
			if(rate < 0.2f)
			{
				m_IsFishing = false;
				m_FishingRateCount = 0;
				KKShowTitleBarController.Instance.Hide();
				SendFishingMessage();
			}
			else if(m_FishingRateCount > 5)
			{
				KKShowTitleBarController.Instance.Hide();
				KKPopupWindow.ShowPopupWindow(Localization.Get("NO_CATCHING_ANYTHING"));
				FishingDone();
				m_IsFishing = false;
				m_FishingRateCount = 0;
			}
			
		}
	}
	#endregion FishingState相关 ---------------------------------------------------------

	/// <summary>
	/// Idle state: forwards Enter, Execute and Exit to the Idle*State* methods; OnMessage returns
	/// false, ignoring telegrams.
	/// </summary>
	public class KKPlayerControllerEntity_IdleState : State<KKPlayerControllerEntity>
	{
		public override void Enter (KKPlayerControllerEntity entity)
		{
			entity.IdleStateEnter();
		}

		public override void Execute (KKPlayerControllerEntity entity)
		{
			entity.IdleStateExecute();
		}

		public override void Exit (KKPlayerControllerEntity entity)
		{
			entity.IdleStateExit();
		}

		public override bool OnMessage (KKPlayerControllerEntity entity, Telegram telegram)
		{
			return false;
		}
	}

	/// <summary>
	/// Walk state: forwards to the Walk*State* methods and ignores telegrams.
	/// </summary>
	public class KKPlayerControllerEntity_WalkState : State<KKPlayerControllerEntity>
	{
		public override void Enter (KKPlayerControllerEntity entity)
		{
			entity.WalkStateEnter();
		}

		public override void Execute (KKPlayerControllerEntity entity)
		{
			entity.WalkStateExecute();
		}

		public override void Exit (KKPlayerControllerEntity entity)
		{
			entity.WalkStateExit();
		}

		public override bool OnMessage (KKPlayerControllerEntity entity, Telegram telegram)
		{
			return false;
		}
	}

	/// <summary>
	/// Run state: forwards to the Run*State* methods and ignores telegrams.
	/// </summary>
	public class KKPlayerControllerEntity_RunState : State<KKPlayerControllerEntity>
	{
		public override void Enter (KKPlayerControllerEntity entity)
		{
			entity.RunStateEnter();
		}

		public override void Execute (KKPlayerControllerEntity entity)
		{
			entity.RunStateExecute();
		}

		public override void Exit (KKPlayerControllerEntity entity)
		{
			entity.RunStateExit();
		}

		public override bool OnMessage (KKPlayerControllerEntity entity, Telegram telegram)
		{
			return false;
		}
	}

	/// <summary>
	/// Fishing state: forwards to the Fishing*State* methods and ignores telegrams.
	/// </summary>
	public class KKPlayerControllerEntity_FishingState : State<KKPlayerControllerEntity>
	{
		public override void Enter (KKPlayerControllerEntity entity)
		{
			entity.FishingStateEnter();
		}

		public override void Execute (KKPlayerControllerEntity entity)
		{
			entity.FishingStateExecute();
		}

		public override void Exit (KKPlayerControllerEntity entity)
		{
			entity.FishingStateExit();
		}

		public override bool OnMessage (KKPlayerControllerEntity entity, Telegram telegram)
		{
			return false;
		}
	}
}
