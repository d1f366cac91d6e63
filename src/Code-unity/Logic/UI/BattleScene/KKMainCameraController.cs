/*
 * Moves the battle camera between two fixed local positions and turns on a victory animator when
 * Messenger broadcasts a matching message. Awake stores the starting local transform, subscribes
 * both handlers and applies KKAppManager's viewport rect to the main and map cameras. OnDestroy
 * removes the same two listeners.
 */
using UnityEngine;


public class KKMainCameraController : MonoBehaviour {

	private Vector3 CST_ORG_POS = new Vector3(-5.05f, 1.83f, -3.2f);
	private Vector3 CST_FIELD_APPEAR_POS = new Vector3(1.68f, 1.1f, -2.78f);
	private Vector3 FAR_POS = new Vector3(-5.67f, 2.43f, -3.75f);

	/// <summary>
	/// Every KKMoveTowards.Create call in this class uses this same speed, whichever target it
	/// moves to.
	/// </summary>
	private	const float CST_CAMERA_MOVE_SPEED = 4f;

	public Camera 	m_mainCamera;
	public Camera 	m_mapCamera;
	public Animator m_victoryAnimator;

	private Animator m_currAnimator=null;

	private Vector3 m_defaultPos = Vector3.zero;
	private Vector3 m_defaultRotation = Vector3.zero;

	/// <summary>
	/// Static, so the last requested mode is shared across instances. It changes only when a move
	/// actually starts, meaning the camera was not already at that target.
	/// </summary>
	public static PositionMode m_staCurrPositionMode = PositionMode.E_NORMAL;

	public enum AnimationType
	{
		E_PLAYER_ATTACK_START		= 0,
		E_PLAYER_ATTACK_FIN			= 1,
		E_PLAYER_HURT				= 2,
		E_VICTORY					= 3,	
	}

	public enum PositionMode
	{
		E_NORMAL		= 1,
		E_FAR			= 2,

		E_MAX			= 3,
	}

	void Awake()
	{
		m_defaultPos = transform.localPosition;
		m_defaultRotation = transform.localEulerAngles;

		// The RemoveListener calls in OnDestroy must use the same keys and methods as these, or
		// the pairs will not match.
		Messenger.AddListener<AnimationType>(KKMacro.BATTLE_DO_CAMERA_ANIM, DoCameraAnimation);
		Messenger.AddListener<PositionMode>(KKMacro.BATTLE_CAMERA_SWITCH_POSITION_MODE, SwitchCameraPositionMode);
		KKAppManager.SetCameraViewportRect(m_mainCamera);
		KKAppManager.SetCameraViewportRect(m_mapCamera);

		if( KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_type == 0 )
		{
		}
	}

	void OnDestroy()
	{
		Messenger.RemoveListener<AnimationType>(KKMacro.BATTLE_DO_CAMERA_ANIM, DoCameraAnimation);
		Messenger.RemoveListener<PositionMode>(KKMacro.BATTLE_CAMERA_SWITCH_POSITION_MODE, SwitchCameraPositionMode);
	}

	void SwitchCameraPositionMode(PositionMode mode)
	{
		switch( mode )
		{
		case PositionMode.E_NORMAL:
			// Unity's Vector3 comparison allows tiny float differences. If the camera is already
			// at CST_ORG_POS, no move is created and the mode flag is left as it was.
			if( transform.localPosition != CST_ORG_POS )		// 不在原处
			{
				m_staCurrPositionMode = PositionMode.E_NORMAL;		// 标记成被移动
				KKMoveTowards.Create(gameObject, CST_CAMERA_MOVE_SPEED, 1.0f, CST_ORG_POS, null, true);
			}
			break;

		case PositionMode.E_FAR:
			if( transform.localPosition != FAR_POS )		// 不在FAR
			{
				m_staCurrPositionMode = PositionMode.E_FAR;		// 标记成被移动
				KKMoveTowards.Create(gameObject, CST_CAMERA_MOVE_SPEED, 1.0f, FAR_POS, null, true);
			}
			break;
		}
	}

	/// <summary>
	/// Makes the same move as the E_NORMAL case, but it skips the at-origin check and leaves
	/// m_staCurrPositionMode unchanged.
	/// </summary>
	void CameraMoveBack()
	{
		KKMoveTowards.Create(gameObject, CST_CAMERA_MOVE_SPEED, 1.0f, CST_ORG_POS, null, true);		// 再移动回原位置
	}

	void DoCameraAnimation(AnimationType type)
	{
		switch( type )
		{
		case AnimationType.E_PLAYER_ATTACK_START:
			break;
		case AnimationType.E_PLAYER_ATTACK_FIN:
			break;
		case AnimationType.E_PLAYER_HURT:
			break;

		// Only this case has an effect; the other three animation types pass through without
		// changing anything.
		case AnimationType.E_VICTORY:			// 胜利没有特效，所有相机播放
			m_victoryAnimator.enabled = true;
			break;
		default:
			break;
		}
	}
}
