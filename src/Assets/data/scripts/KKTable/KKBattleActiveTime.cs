/*
 * Tracks one character's action gauge in battle. Run is called repeatedly and adds real elapsed
 * time to m_elapsedTime until it passes the current threshold, then marks the action ready.
 * ResetAT clears the gauge for the next cycle. The first fill after ResetRunningTime can use
 * m_preActiveTime instead of the default.
 */
using UnityEngine;

public class KKBattleActiveTime 
{
	//行动优先度种类
	public enum AttackType
	{
		E_START = 0,
		E_NORMAL_ATTACK,	//普通击球
		E_NORMAL_SKILL,		//小技能
		E_SUPER_SKILL,		//必杀技
		E_COMBINATION_SKILL, //组合招式
        E_PASSIVE_SKILL,     //被动技能

		E_MAX,
	};

	public float  m_defaultActiveTime;
	public float  m_preActiveTime;
	public float  m_currActiveTime;
	public AttackType  m_eType;
	public bool        m_isActive;
	public int		   m_actionId;
	public KKCharacterEntity m_owner;

    
	public float m_elapsedTime;//已经进行时间  
    public float m_activeTimeSpeed = 1.0f; //行动条时间普通速度系数
    
	int m_runningTime;  

	public void Run()
	{
		if(!m_isActive)
		{
			// Only the first fill since ResetRunningTime uses a positive preset time. Later fills,
			// or a preset of zero or less, use the default.
			if(m_runningTime == 0)
			{
				if(m_preActiveTime >0.0f)
				{
					m_currActiveTime = m_preActiveTime;
				}
				else
				{
					m_currActiveTime = m_defaultActiveTime;
				}
			}
			else
			{
				m_currActiveTime = m_defaultActiveTime;
			}
            if (Time.timeScale > 0)
            {
                // Dividing by timeScale undoes game-speed scaling, so only the owner's speed
                // affects the fill rate. For example, deltaTime 0.01 at timeScale 0.5 with speed 2
                // adds 0.04. When timeScale is zero, nothing is added.
                m_elapsedTime += Time.deltaTime / Time.timeScale * m_owner.GetActiveTimeSpeed();
            }
			
			// Elapsed time is not reset here. It stays past the threshold until ResetAT is called.
			if(m_elapsedTime > m_currActiveTime)
			{
				m_isActive = true;			
				m_runningTime ++;
			}
		}
	}

	public void SetDefaultActiveTime(float time)
	{
		m_currActiveTime = m_defaultActiveTime = time;
	}

    public void ResetAT()
    {
        m_isActive = false;
        m_currActiveTime = m_defaultActiveTime;
        m_elapsedTime = 0f;
    }

	public void ResetRunningTime()
	{
		m_runningTime = 0;
	}

	public void SetAttackType( AttackType type ) 
	{
		m_eType = type;
	}

	public AttackType GetAttackType() 
	{
		return m_eType;
	}

	public bool IsActive()
	{
		return m_isActive;
	}

	public void SetActionId(int id)
	{
		m_actionId = id;
	}

    //本次行动条进行到的百分比
	public float GetRunningPercent()
	{
		// For example, 1.5 elapsed of 3 gives 0.5, and any overshoot is capped at 1.
		float percent = m_elapsedTime/m_currActiveTime;
		percent = percent >= 1f?1f:percent;
		return percent;
	}
}
