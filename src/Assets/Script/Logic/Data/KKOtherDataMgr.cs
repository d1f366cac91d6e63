/*
 * Singleton holding player and region status references along with default movement values and
 * facing directions for the player and pet.
 */
using UnityEngine;

public class KKOtherDataMgr : KKSingleton<KKOtherDataMgr>
{
	public PlayerStatus m_PlayerPlayerStatus;

	public RegnStatus m_RegnStatus;

	public int m_MoveSpeedX_Run = 3;

	public int m_MoveSpeedY_Run = 4;

	public int m_MoveSpeedMouse_Run = 5;

	public int m_MoveSpeedpet_Run = 5;

	public float m_MoveMax_X = 16.5f;

	public PlayerTowards m_PlayerTowards = PlayerTowards.PLAYER_RIGHT;

	public PetTowards m_PetTowards = PetTowards.PET_RIGHT;
}
