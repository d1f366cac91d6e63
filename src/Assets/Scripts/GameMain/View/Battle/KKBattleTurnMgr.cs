/*
 * Tracks turn state for the battle turn display. Static counters hold the total and per-wave turn
 * numbers and the turn percent, so other code can read them without a reference. Awake subscribes
 * to the pause, clear-queue and wave-clear messages and resets the counters and the display to
 * turn 1 with an empty fill. OnDestroy unsubscribes and resets the counters again, so a later
 * battle starts from 1.
 */
using UnityEngine;

public class KKBattleTurnMgr : MonoBehaviour {
	public static int 	m_staTurnCount = 1;
	public static int   m_staCurrWaveTurnCount = 1;

	private const float CST_TURN_DURATION = 1.6f;
	public UILabel		m_turnLabel;
	public UISprite		m_turnSprite;
	public GameObject	m_turnOverEff;

	private bool		m_isPause		= false;
	private float		m_elapsedTime	= 0.0f;

	public static float m_staCurrTurnPercent = 0.0f;

	// 行动条id（KKBattleActiveTime.m_actionId）
	public enum AttackType
	{
		IDLE = 1,				// 普通攻击行动条
		NORMAL_SKILL = 2,
		SUPER_SKILL = 4,
		COMBINATION_SKILL = 5,
	}

	// 受到伤害的类型（Injury.Type，同技能m_classType）
	public enum InTurnType
	{
		INTYPE_ATK = 1,			// 物理
		INTYPE_SKILL = 2,		// 特殊
	}
	// Use this for initialization
	void Awake () {
		Messenger.AddListener<bool, int>( KKMacro.CST_ATB_PAUSE, PauseEvent );
		Messenger.AddListener( KKMacro.CST_CLEAR_QUEUE_PORTRAIT, ClearRunningTime );
		Messenger.AddListener<int>( KKMacro.CST_BATTLE_WAVE_CLEAR, WaveClear);

		m_staTurnCount = 1;
		m_staCurrWaveTurnCount = 1;
		m_turnLabel.text = "1";
		m_turnSprite.fillAmount = 0;
		m_staCurrTurnPercent = 0.0f;
	}

	void Start() {

	}

	void OnDestroy() {
		Messenger.RemoveListener<bool, int>( KKMacro.CST_ATB_PAUSE, PauseEvent );
		Messenger.RemoveListener( KKMacro.CST_CLEAR_QUEUE_PORTRAIT, ClearRunningTime );
		Messenger.RemoveListener<int>( KKMacro.CST_BATTLE_WAVE_CLEAR, WaveClear);

		m_staTurnCount = 1;
		m_staCurrWaveTurnCount = 1;
	}

	/// <summary>
	/// Only the per-wave count restarts at 1; the total turn count carries on across waves.
	/// </summary>
	private void WaveClear(int index) {
		m_staCurrWaveTurnCount = 1;
	}

	private void PauseEvent(bool isPause, int id) {
		m_isPause = isPause;
	}

	/// <summary>
	/// Restarts the turn's progress: the elapsed time, the shared percent and the sprite fill go to
	/// zero, and the turn-over effect is hidden.
	/// </summary>
	private void ClearRunningTime() {
		m_elapsedTime = 0.0f;
		m_staCurrTurnPercent = 0.0f;
		m_turnSprite.fillAmount = 0;
		m_turnOverEff.SetActive (false);
	}
}
