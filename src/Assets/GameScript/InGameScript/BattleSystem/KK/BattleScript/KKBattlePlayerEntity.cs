/*
 * Holds one battle position's queued command for a turn: the acting character, an optional
 * character to switch in, the action type and the skill id. Turn ordering and skill lookup go
 * through whichever character is set.
 */
using UnityEngine;

public class KKBattlePlayerEntity : MonoBehaviour 
{
	public KKCharacterEntity m_currCharacterEntity;
	public KKCharacterEntity m_changeCharacterEntity;
	public KKBattleActionType m_battleActionType;
	public int m_standPos;
	public KKCharacterEntity.CampType m_campType;
	public bool m_isProcessingAction = false;
    public bool m_hadDoThisAction = true;
    public int m_currUseSkillId;
	public bool m_isChangeFinished = false;

    /// <summary>
    /// Attaches a new component to the container and records its camp and stand position. Command
    /// fields stay at their defaults until SetBattleCmdInfo is called.
    /// </summary>
    public static KKBattlePlayerEntity Create(KKCharacterEntity.CampType campType, int battleIndex,GameObject container)
    {
        KKBattlePlayerEntity entity = container.AddComponent<KKBattlePlayerEntity>();
        entity.m_standPos = battleIndex;
        entity.m_campType = campType;
        return entity;
    }

    // 不换精灵的行动
    public void SetBattleCmdInfo(KKBattleActionType actionType, int skillId, KKCharacterEntity actionEnity)
    {
        SetBattleCmdInfo(actionType, skillId, actionEnity, null);
    }

    /// <summary>
    /// Clears both progress flags so the command counts as pending and not yet started. A skill is
    /// selected on the character only when a character is given and skillId is positive, so 0 means
    /// no skill.
    /// </summary>
    public void SetBattleCmdInfo(KKBattleActionType actionType, int skillId, KKCharacterEntity actionEnity, KKCharacterEntity changeEntity)
	{
		m_currCharacterEntity = actionEnity;
		m_changeCharacterEntity = changeEntity;
		m_battleActionType = actionType;
		m_isProcessingAction = false;
        m_currUseSkillId = skillId;
        m_hadDoThisAction = false;
        if (m_currCharacterEntity != null && skillId > 0)
        {
            m_currCharacterEntity.SelectSkillById(skillId);
        }


	}

	/// <summary>
	/// Falls back to the switch-in character when there is no acting one. It returns 0 when both
	/// are null.
	/// </summary>
	public int GetSpeed()
	{
		int speed = 0;
		if (m_currCharacterEntity != null)
		{
			speed = m_currCharacterEntity.GetSpeed();
		}
		else if (m_changeCharacterEntity != null)
		{
			speed = m_changeCharacterEntity.GetSpeed();
		}
		return speed;
	}

	public KKSkillInfo GetCurrUseSkillInfo()
	{
		if (m_currCharacterEntity != null)
		{
			return m_currCharacterEntity.GetCurrUseSkillInfo();
		}
		return null;
	}

	/// <summary>
	/// Does nothing when no acting character is set.
	/// </summary>
	public void SetIsLastAttack(bool val)
	{
		if (m_currCharacterEntity != null)
		{	
			m_currCharacterEntity.m_isLastAttacker = val;
		}
	}

    public KKCharacterEntity.CampType GetCampType()
    {
        return m_campType;
    }

    
}
