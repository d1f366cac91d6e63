/*
 * Holds a battle character's combat stats and hit points and derives the effective values used in
 * fights. Numeric stats are written through KKEncrypt.EnDecryptInt or EnDecryptLong and read back
 * through the same call, so the fields hold transformed values and should only be read or written
 * through these accessors or copied field to field. Rate-like stats are stored as whole hundredths
 * and returned as floats, with buff sums from the entity's own, passive and camp-shared buff lists
 * and equipment levels added on top. Attack, defense and speed getters pass the decoded value and
 * a level to KKGameUtils.StatsValueFix. Damage taken goes through DecCurrHp, which applies skill,
 * protect, substitute and survive-at-1 rules before writing HP and broadcasting CST_UPDATE_HP.
 */
using System;
using System.Collections.Generic;
using MyStateMachine;
using UnityEngine;
using LocalDataProto;

public partial class KKCharacterEntity : BaseGameEntity
{
	/// <summary>
	/// Sums physical-attack buffs from local buff records. Increase types add m_propertyValue,
	/// reduce types subtract it, and every other type is skipped. An empty list gives 0, and a +0.2
	/// record with a -0.05 record gives 0.15.
	/// </summary>
	private float GetPhysicalDamageBonus(List<KKLocalBuffInfo> buffList)
	{
		float bonus = 0.0f;
		for(int i = 0; i < buffList.Count; i++)
		{
			switch ((KKCharacterBuffer.BuffType)buffList[i].m_buffType)
			{
			case KKCharacterBuffer.BuffType.E_INCREASE_PHYSICAL_ATTACK:
				bonus += buffList[i].m_propertyValue;
				break;
			case KKCharacterBuffer.BuffType.E_REDUCE_PHYSICAL_ATTACK:
				bonus -= buffList[i].m_propertyValue;
				break;
			default:
				break;
			}
		}
		return bonus;
	}


	/// <summary>
	/// 获取当前物理攻击(程序内部js公式为潜在小数会乘以100倍，这里都么有处理需要一致)
	/// </summary>
	public int GetCurrPhysicalDamage()
	{
		return GetCurrPhysicalDamage(false);
	}

	/// <summary>
	/// 把等级、装备特殊效果添加进去
	/// </summary>
	/// <param name="isHitVitalpart">是否攻击弱点.</param>
	/// <returns></returns>
	public int GetCurrPhysicalDamage(bool isHitVitalpart)
	{
		float bonus = 0.0f;
		// m_currPhysicalDamage holds the transformed form, so it is decoded before any math.
		int temp = KKEncrypt.EnDecryptInt(m_currPhysicalDamage);
		// A weak-point hit leaves equipment levels out and passes a negative attack level as 0.
		if(isHitVitalpart)
		{
            return (int)KKGameUtils.StatsValueFix(temp, (m_attackLevelValue < 0 ? 0 : m_attackLevelValue));
		}
        
        // A normal hit adds the equipment physical-attack level to the attack level. The int cast
        // truncates the float result toward zero.
        return (int)KKGameUtils.StatsValueFix(temp, m_attackLevelValue + GetEquipmentAbilityIncLv(KKItem.EquipmentIncAbilityType.E_INC_PHYSICAL_ATK));
	}

	public void SetDefaultMagicalDamage(int damage)
	{
        // Default and current magical damage start out equal, since both fields get the same
        // transformed value.
        m_defaultMagicalDamage = m_currMagicalDamage = KKEncrypt.EnDecryptInt(damage);
	}
	public int GetDefaultMagicalDamage()
	{
		return KKEncrypt.EnDecryptInt(m_defaultMagicalDamage);
	}
    public void SetCurrMagicalDamage(int damage)
    {
        // Only the current value changes; the default stays as the baseline set by
        // SetDefaultMagicalDamage.
        m_currMagicalDamage = KKEncrypt.EnDecryptInt(damage);
    }
    private float GetMagicalDamageBonus(List<KKCharacterBuffer> buffList)
	{
		// Same summing rule as the local-record overload, but reads GetInfo().m_buffValue from
		// live buffer objects.
		float bonus = 0.0f;
		for(int i = 0; i < buffList.Count; i++)
		{
			switch ((KKCharacterBuffer.BuffType)buffList[i].GetInfo().m_buffType)
			{
			case KKCharacterBuffer.BuffType.E_INCREASE_MAGICAL_ATTACK:
				bonus += buffList[i].GetInfo().m_buffValue;
				break;
			case KKCharacterBuffer.BuffType.E_REDUCE_MAGICAL_ATTACK:
				bonus -= buffList[i].GetInfo().m_buffValue;
				break;
			default:
				break;
			}
		}
		return bonus;
	}
	private float GetMagicalDamageBonus(List<KKLocalBuffInfo> buffList)
	{
		float bonus = 0.0f;
		for(int i = 0; i < buffList.Count; i++)
		{
			switch ((KKCharacterBuffer.BuffType)buffList[i].m_buffType)
			{
			case KKCharacterBuffer.BuffType.E_INCREASE_MAGICAL_ATTACK:
				bonus += buffList[i].m_propertyValue;
				break;
			case KKCharacterBuffer.BuffType.E_REDUCE_MAGICAL_ATTACK:
				bonus -= buffList[i].m_propertyValue;
				break;
			default:
				break;
			}
		}
		return bonus;
	}

	public void SetDefaultPhysicalDefend(int defend)
	{
        // Writes default and current physical defense together. SetCurrPhysicalDefend later
        // changes only the current one.
        m_defaultPhysicalDefend = m_currPhysicalDefend = KKEncrypt.EnDecryptInt(defend);
	}
	public int GetDefaultPhysicalDefend()
	{
		return KKEncrypt.EnDecryptInt(m_defaultPhysicalDefend);
	}
    public void SetCurrPhysicalDefend(int defend)
    {
        m_currPhysicalDefend = KKEncrypt.EnDecryptInt(defend);
    }
    private float GetPhysicalDefendBonus(List<KKCharacterBuffer> buffList)
	{
		// Increase-defense buffs add GetInfo().m_buffValue and reduce-defense buffs subtract it.
		// Other buff types do not count.
		float bonus = 0.0f;
		for(int i = 0; i < buffList.Count; i++)
		{
			switch ((KKCharacterBuffer.BuffType)buffList[i].GetInfo().m_buffType)
			{
			case KKCharacterBuffer.BuffType.E_INCREASE_PHYSICAL_DEFEND:
				bonus += buffList[i].GetInfo().m_buffValue;
				break;
			case KKCharacterBuffer.BuffType.E_REDUCE_PHYSICAL_DEFEND:
				bonus -= buffList[i].GetInfo().m_buffValue;
				break;
			default:
				break;
			}
		}
		return bonus;
	}
	private float GetPhysicalDefendBonus(List<KKLocalBuffInfo> buffList)
	{
		float bonus = 0.0f;
		for(int i = 0; i < buffList.Count; i++)
		{
			switch ((KKCharacterBuffer.BuffType)buffList[i].m_buffType)
			{
			case KKCharacterBuffer.BuffType.E_INCREASE_PHYSICAL_DEFEND:
				bonus += buffList[i].m_propertyValue;
				break;
			case KKCharacterBuffer.BuffType.E_REDUCE_PHYSICAL_DEFEND:
				bonus -= buffList[i].m_propertyValue;
				break;
			default:
				break;
			}
		}
		return bonus;
	}
	/// <summary>
	/// 获取当前物理防御
	/// </summary>
	public int GetCurrPhysicalDefend()
	{
		return GetCurrPhysicalDefend(false);
	}
	public int GetCurrPhysicalDefend(bool isHitVitalpart)
	{
		float bonus = 0.0f;
		// Decode the stored current defense before passing it to StatsValueFix.
		int temp = KKEncrypt.EnDecryptInt(m_currPhysicalDefend);
		// This mirrors the attack side. On a weak-point hit a positive defense level is passed as
		// 0, a negative one is kept, and equipment defense is left out.
		if(isHitVitalpart)
		{
            return (int)KKGameUtils.StatsValueFix(temp, (m_defenseLevelValue > 0 ? 0 : m_defenseLevelValue));
		}

        // On a normal hit the defense level plus the equipment defense level goes through
        // StatsValueFix. The result is then scaled by 1 plus the equipment percent, so 200 with a
        // percent of 0.1 becomes 220 before the int cast.
        float finalv = KKGameUtils.StatsValueFix(temp, (m_defenseLevelValue + GetEquipmentAbilityIncLv(KKItem.EquipmentIncAbilityType.E_INC_PHYSICAL_DEF)));
        finalv *= 1 + GetEquipmentAbilityIncPercent(KKItem.EquipmentIncAbilityType.E_INC_PHYSICAL_DEF);
        return (int)finalv;
	}



	public void SetDefaultMagicalDefend(int defend)
	{
        // Default and current magical defense start out equal.
        m_defaultMagicalDefend = m_currMagicalDefend = KKEncrypt.EnDecryptInt(defend);
	}
	public int GetDefaultMagicalDefend()
	{
		return KKEncrypt.EnDecryptInt(m_defaultMagicalDefend);
	}
    public void SetCurrMagicalDefend(int defend)
    {
        m_currMagicalDefend = KKEncrypt.EnDecryptInt(defend);
    }
    private float GetMagicalDefendBonus(List<KKCharacterBuffer> buffList)
	{
		// Sums magical-defense buffs: increase adds, reduce subtracts, and an empty list gives 0.
		float bonus = 0.0f;
		for(int i = 0; i < buffList.Count; i++)
		{
			switch ((KKCharacterBuffer.BuffType)buffList[i].GetInfo().m_buffType)
			{
			case KKCharacterBuffer.BuffType.E_INCREASE_MAGICAL_DEFEND:
				bonus += buffList[i].GetInfo().m_buffValue;
				break;
			case KKCharacterBuffer.BuffType.E_REDUCE_MAGICAL_DEFEND:
				bonus -= buffList[i].GetInfo().m_buffValue;
				break;
			default:
				break;
			}
		}
		return bonus;
	}
	private float GetMagicalDefendBonus(List<KKLocalBuffInfo> buffList)
	{
		float bonus = 0.0f;
		for(int i = 0; i < buffList.Count; i++)
		{
			switch ((KKCharacterBuffer.BuffType)buffList[i].m_buffType)
			{
			case KKCharacterBuffer.BuffType.E_INCREASE_MAGICAL_DEFEND:
				bonus += buffList[i].m_propertyValue;
				break;
			case KKCharacterBuffer.BuffType.E_REDUCE_MAGICAL_DEFEND:
				bonus -= buffList[i].m_propertyValue;
				break;
			default:
				break;
			}
		}
		return bonus;
	}
	public int GetCurrMagicalDefend()
	{
		return GetCurrMagicalDefend(false);
	}
	public int GetCurrMagicalDefend(bool isHitVitalpart)
	{
		float bonus = 0.0f;
		int temp = KKEncrypt.EnDecryptInt(m_currMagicalDefend);
		// Weak-point hits clamp a positive magical defense level to 0 and skip equipment, as the
		// physical defense getter does.
		if(isHitVitalpart)
		{
            return (int)KKGameUtils.StatsValueFix(temp, (m_speDefenseLevelValue > 0 ? 0 : m_speDefenseLevelValue));
		}

        // The magical path uses the same level-then-percent order as physical defense, with the
        // magical equipment entries.
        float final = KKGameUtils.StatsValueFix(temp, (m_speDefenseLevelValue + GetEquipmentAbilityIncLv(KKItem.EquipmentIncAbilityType.E_INC_MAGICAL_DEF)));
        final *= 1 + GetEquipmentAbilityIncPercent(KKItem.EquipmentIncAbilityType.E_INC_MAGICAL_DEF);

        return (int)final;
	}

	public void SetLv(int lv)
	{
        // CalcDamage reads the level through GetLv, where it sets the size of the defense divisor.
        m_lv = KKEncrypt.EnDecryptInt(lv);
	}
	public int GetLv()
	{
		return KKEncrypt.EnDecryptInt(m_lv);
	}

	/// <summary>
	/// Gets the curr magical damage.
	/// </summary>
	/// <returns>The curr magical damage.</returns>
	/// <param name="isHitVitalpart">If set to <c>true</c> is hit vitalpart.</param>
	public int GetCurrMagicalDamage(bool isHitVitalpart)
	{
		float bonus = 0.0f;
		int temp = KKEncrypt.EnDecryptInt(m_currMagicalDamage);
		// Like the physical attack getter, a weak-point hit floors the level at 0 and drops the
		// equipment level.
		if(isHitVitalpart)
		{
			return (int)KKGameUtils.StatsValueFix(temp, (m_speAttackLevelValue < 0 ? 0 : m_speAttackLevelValue));
		}
        return (int)KKGameUtils.StatsValueFix(temp, m_speAttackLevelValue + GetEquipmentAbilityIncLv(KKItem.EquipmentIncAbilityType.E_INC_MAGICAL_ATK));
	}

	/// <summary>
	/// Gets the curr damage.
	/// </summary>
	/// <returns>The curr damage.</returns>
	/// <param name="isPhysical">If set to <c>true</c> is physical.</param>
	public int GetCurrDamage(bool isPhysical)
	{
		return GetCurrDamage(isPhysical, false);
	}
	
	/// <summary>
	/// Gets the curr damage.
	/// </summary>
	/// <returns>The curr damage.</returns>
	/// <param name="isHitVitalpart">If set to <c>true</c> is hit vitalpart.</param>
	public int GetCurrDamage(bool isPhysical, bool isHitVitalpart)
	{
		// Picks the physical or magical attack getter. The weak-point flag is passed through
		// unchanged.
		if(isPhysical)
		{
			return GetCurrPhysicalDamage(isHitVitalpart);
		}
		else
		{
			return GetCurrMagicalDamage(isHitVitalpart);
		}
	}

	/// <summary>
	/// Gets the combination skill dmg.
	/// </summary>
	/// <returns>The combination skill dmg.</returns>
	public int GetCombinationSkillDmg()
	{
		return 0;
	}

	private int CalcDamage(float damage, bool isPhysical, bool isPenetration)
	{
		float bonus = 0.0f;
		// Both defenses are read. Magical defense replaces physical when the hit is not physical,
		// and penetration then sets defense to 0 so the reduction factor becomes 1.
		int defend = GetCurrPhysicalDefend();
		int speDefend = GetCurrMagicalDefend();
		if(!isPhysical)
		{
			defend = speDefend;
		}
		if(isPenetration == true)
		{
			defend=0;
		}
		// Damage is 1.25 times the input, reduced by defend / (defend + (level + 2) * 40), then
		// scaled by a random factor in 0.95 to 1.05. Example: damage 100, defend 200, level 3
		// gives a divisor of 200 and a factor of 0.5, so 62.5 becomes 59 to 65 after truncation.
		bonus = ((damage * 1.25f) * (1.0f - ((float)defend / (defend + ((GetLv() + 2.0f) * 40.0f)))) * UnityEngine.Random.Range(0.95f, 1.05f));
 
		return (int)bonus;
	}
	public void SetDefaultHp(Int64 hp)
	{
        // HP limit, default HP and current HP all start at the same value. The limit is the base
        // that UpdateHpLimit rebuilds the default from.
        m_defaultHpLimit = m_defaultHp = m_currHp = KKEncrypt.EnDecryptLong(hp);
	}

    /// <summary>
    /// 更新生命值 需要先判定服务器推送生命值信息是否有效  
    /// </summary>
    /// <param name="hp"></param>
    public void UpdateDefaultHp(Int64 hp)
    {
        // Only the default HP changes here. Current HP is not clamped, so a following SetCurrHp or
        // AddCurrHp keeps it within the new range.
        m_defaultHp = KKEncrypt.EnDecryptLong(hp);
    }

    /// <summary>
    /// 重置生命值
    /// </summary>
    int ResetDefaultHp()
    {
        // Reads both values decoded before overwriting, because the returned difference needs the
        // old default HP.
        Int64 curr = GetDefaultHp();
        Int64 limit = GetDefaultHpLimit();
        
        // Both fields use the same encoding, so a direct field copy sets the default HP back to
        // the limit.
        m_defaultHp = m_defaultHpLimit;

        // Returns how far the default HP was above the limit, truncated to int.
        return (int)(curr - limit);
    }
	/// <summary>
	/// Gets the default hp.
	/// </summary>
	/// <returns>The default hp.</returns>
	public Int64 GetDefaultHp()
	{
		return KKEncrypt.EnDecryptLong(m_defaultHp);
	}

    /// <summary>
    /// 更新生命值上限
    /// </summary>
    /// <param name="val"></param>
    public void UpdateHpLimit(int val)
    {
        // The new default is always rebuilt from the limit, so repeated calls do not stack.
        // Example: limit 1000, default 1000, current 600, val 200 gives a default of 1200 and a
        // current of 800. Calling again with 200 leaves the default at 1200.
        int nRestHp = ResetDefaultHp();//当前血量减法
        
        UpdateDefaultHp(GetDefaultHpLimit() + val);//增加上限
        // Current HP changes by the removed difference and then by val. Each AddCurrHp call caps
        // the result at the new default HP.
        AddCurrHp(nRestHp);     //当前血量改变
        AddCurrHp(val);
        // If current HP ends at or below 0, it is set to 0 and raised by 1.
        if (GetCurrHp() <= 0)
        {
            SetCurrHp(0);
            AddCurrHp(1);
        }
    }


	/// <summary>
	/// Gets the default hp limit.
	/// </summary>
	/// <returns>The default hp limit.</returns>
	public Int64 GetDefaultHpLimit()
	{
		return KKEncrypt.EnDecryptLong(m_defaultHpLimit);
	}

	/// <summary>
	/// Sets the curr hp.
	/// </summary>
	/// <param name="hp">Curr hp.</param>
	public void SetCurrHp(Int64 hp, bool updateview = false)
	{
		Int64 temp = hp;
		// Clamps into the range 0 to the default HP. With a default of 1000, 1200 becomes 1000 and
		// -5 becomes 0.
		if(temp < 0)
		{
			temp = 0;
		}
		else if(temp > GetDefaultHp())
		{
			temp = GetDefaultHp();
		}
		m_currHp = KKEncrypt.EnDecryptLong(temp);

        // The HP-update message goes out only when asked. DecCurrHp, DecCurrHpByPercent and
        // AddCurrHp pass false and broadcast themselves after overwriting m_hpLeftPercent.
        if (updateview)
        {
			Messenger.Broadcast<Int64>(KKMacro.CST_UPDATE_HP, GetId());
        }
		m_hpLeftPercent = (float)m_currHp / (float)(GetDefaultHp());
	}
	/// <summary>
	/// Gets the curr hp.
	/// </summary>
	/// <returns>The curr hp.</returns>
	public Int64 GetCurrHp()
	{
		return KKEncrypt.EnDecryptLong(m_currHp);
	}
  
	/// <summary>
	/// Determines whether this instance is in taunt.
	/// </summary>
	/// <returns><c>true</c> if this instance is in taunt; otherwise, <c>false</c>.</returns>
	public bool IsInTaunt()
	{
		return m_isInTaunt;
	}
	/// <summary>
	/// Determines whether this instance is in chaos.
	/// </summary>
	/// <returns><c>true</c> if this instance is in chaos; otherwise, <c>false</c>.</returns>
	public bool IsInChaos()
	{
		return m_isInChaos;
	}

    public bool IsInvinsible()
    {
        return m_isInvinsible;
    }

	/// <summary>
	/// Determines whether this instance is in silence.
	/// </summary>
	public bool IsInSilence()
	{
		// Only m_buffList is scanned. Passive and camp-shared lists are not checked for silence.
		for(int i = 0; i < m_buffList.Count; i ++)
		{
			if((int)(KKCharacterBuffer.BuffType.KND_VIRTUAL_SILNECE) == m_buffList[i].GetInfo().m_buffType)
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Sets the hit rate.
	/// </summary>
	/// <param name="hitRate">Hit rate.</param>
	public void SetHitRate(float hitRate)
	{
		// Stores the rate as whole hundredths, so 0.85 becomes 85. The cast truncates, so anything
		// finer than a hundredth is dropped.
		SetHitRate((int)(hitRate * 100));
	}
	public void SetHitRate(int hitRate)
	{
        m_hitRate = KKEncrypt.EnDecryptInt(hitRate);
	}
	private float GetHitRateBonus(List<KKCharacterBuffer> buffList)
	{
		float bonus = 0.0f;
		for(int i = 0; i < buffList.Count; i++)
		{
			switch ((KKCharacterBuffer.BuffType)buffList[i].GetInfo().m_buffType)
			{
			case KKCharacterBuffer.BuffType.E_INCREASE_HIT_RATE:
				bonus += buffList[i].GetInfo().m_buffValue;
				break;
			case KKCharacterBuffer.BuffType.E_REDUCE_HIT_RATE:
				bonus -= buffList[i].GetInfo().m_buffValue;
				break;
			default:
				break;
			}
		}
		return bonus;
	}
	private float GetHitRateBonus(List<KKLocalBuffInfo> buffList)
	{
		float bonus = 0.0f;
		for(int i = 0; i < buffList.Count; i++)
		{
			switch ((KKCharacterBuffer.BuffType)buffList[i].m_buffType)
			{
			case KKCharacterBuffer.BuffType.E_INCREASE_HIT_RATE:
				bonus += buffList[i].m_propertyValue;
				break;
			case KKCharacterBuffer.BuffType.E_REDUCE_HIT_RATE:
				bonus -= buffList[i].m_propertyValue;
				break;
			default:
				break;
			}
		}
		return bonus;
	}
	/// <summary>
	/// Gets the hit rate.
	/// </summary>
	/// <returns>The base hit chance.</returns>
	public float GetHitRate()
	{
		// Decodes hundredths back to a fraction, then adds buff sums from the own, passive and
		// camp-shared lists and the equipment hit-rate level. A base of 85 with a +0.1 buff gives
		// 0.95 before equipment.
		float hitRate = KKEncrypt.EnDecryptInt(m_hitRate) * 0.01f;
        hitRate += GetHitRateBonus(m_buffList);
        hitRate += GetHitRateBonus(m_passiveBuffList);
		hitRate += GetHitRateBonus(KKBattleEntityManager.GetSharedBuffList(m_eCamp));
        hitRate += GetEquipmentAbilityIncLv(KKItem.EquipmentIncAbilityType.E_INC_HIT_RATE);
        return hitRate;
	}
	
	/// <summary>
	/// Sets the dodge.
	/// </summary>
	/// <param name="dodge">Dodge.</param>
	public void SetDodge(float dodge)
	{
		SetDodge((int)(dodge * 100));
	}
	public void SetDodge(int dodge)
	{
        m_dodge = KKEncrypt.EnDecryptInt(dodge);
	}
	

	/// <summary>
	/// Gets the dodge.
	/// </summary>
	/// <returns>The dodge.</returns>
	public float GetDodge()
	{
        // The result starts at 0 and is the equipment dodge level alone.
        float dodge = 0;
        dodge += GetEquipmentAbilityIncLv(KKItem.EquipmentIncAbilityType.E_INC_DODGE_CHANCE);
        return dodge;
	}
	private float GetDodgeBonus(List<KKCharacterBuffer> buffList)
	{
		// Sums dodge buffs: increase adds, reduce subtracts, and other types are skipped.
		float bonus = 0.0f;
		for(int i = 0; i < buffList.Count; i++)
		{
			switch ((KKCharacterBuffer.BuffType)buffList[i].GetInfo().m_buffType)
			{
			case KKCharacterBuffer.BuffType.E_INCREASE_DODGE_CHANCE:
				bonus += buffList[i].GetInfo().m_buffValue;
				break;
			case KKCharacterBuffer.BuffType.E_REDUCE_DODGE_CHANCE:
				bonus -= buffList[i].GetInfo().m_buffValue;
				break;
			default:
				break;
			}
		}
		return bonus;
	}
	private float GetDodgeBonus(List<KKLocalBuffInfo> buffList)
	{
		float bonus = 0.0f;
		for(int i = 0; i < buffList.Count; i++)
		{
			switch ((KKCharacterBuffer.BuffType)buffList[i].m_buffType)
			{
			case KKCharacterBuffer.BuffType.E_INCREASE_DODGE_CHANCE:
				bonus += buffList[i].m_propertyValue;
				break;
			case KKCharacterBuffer.BuffType.E_REDUCE_DODGE_CHANCE:
				bonus -= buffList[i].m_propertyValue;
				break;
			default:
				break;
			}
		}
		return bonus;
	}
	
	/// <summary>
	/// Sets the weakness atk rate.
	/// </summary>
	public void SetWeaknessAtkRate(float rate)
	{
		// Stored as whole hundredths with truncation, like the hit rate.
		SetWeaknessAtkRate((int)(rate * 100));
	}
	public void SetWeaknessAtkRate(int rate)
	{
        m_weaknessAtkRate = KKEncrypt.EnDecryptInt(rate);
	}
	
	/// <summary>
	/// Gets the weakness atk rate.
	/// </summary>
	/// <returns>The weakness atk rate.</returns>
	public float GetWeaknessAtkRate()
	{
		// The weakness rate is read back as the stored hundredths only, with no buff or equipment
		// additions.
		float bonus = KKEncrypt.EnDecryptInt(m_weaknessAtkRate) * 0.01f;
		return bonus;
	}
	
	
	/// <summary>
	/// Sets the block rate.
	/// </summary>
	public void SetBlock(float rate)
	{
		// Block is stored as whole hundredths; 0.3 becomes 30.
		SetBlock((int)(rate * 100));
	}
	public void SetBlock(int rate)
	{
        m_block = KKEncrypt.EnDecryptInt(rate);
	}
	
	/// <summary>
	/// Gets the block rate.
	/// </summary>
	/// <returns>The block rate.</returns>
	public float GetBlock()
	{
		// Block is returned as a fraction only, with no bonuses added.
		float bonus = KKEncrypt.EnDecryptInt(m_block) * 0.01f;
		return bonus;
	}
	
	/// <summary>
	/// Sets the penetration rate.
	/// </summary>
	public void SetPenetration(float rate)
	{
		SetPenetration((int)(rate * 100));
	}
	public void SetPenetration(int rate)
	{
        m_penetration = KKEncrypt.EnDecryptInt(rate);
	}
	/// <summary>
	/// Gets the penetration rate.
	/// </summary>
	/// <returns>The penetration rate.</returns>
	public float GetPenetration()
	{
		// Penetration is decoded from hundredths, with no bonuses added.
		float bonus = KKEncrypt.EnDecryptInt(m_penetration) * 0.01f;
		return bonus;
	}

    public void SetActiveTimeSpeed(float speed)
    {
        // Stored as whole hundredths, so 1.5 becomes 150.
        SetActiveTimeSpeed((int)(speed * 100));
    }
    public void SetActiveTimeSpeed(int speed)
    {
        m_activeTimeSpeed = KKEncrypt.EnDecryptInt(speed);
    }
    private float GetActiveTimeSpeedBonus(List<KKCharacterBuffer> buffList)
    {
        // Increase-speed buffs add and reduce-speed buffs subtract. This total feeds
        // GetActiveTimeSpeed.
        float bonus = 0.0f;
        for (int i = 0; i < buffList.Count; i++)
        {
            switch ((KKCharacterBuffer.BuffType)buffList[i].GetInfo().m_buffType)
            {
                case KKCharacterBuffer.BuffType.E_INCREASE_SPEED:
                    bonus += buffList[i].GetInfo().m_buffValue;
                    break;
                case KKCharacterBuffer.BuffType.E_REDUCE_SPEED:
                    bonus -= buffList[i].GetInfo().m_buffValue;
                    break;
                default:
                    break;
            }
        }
        return bonus;
    }
    private float GetActiveTimeSpeedBonus(List<KKLocalBuffInfo> buffList)
    {
        float bonus = 0.0f;
        for (int i = 0; i < buffList.Count; i++)
        {
            switch ((KKCharacterBuffer.BuffType)buffList[i].m_buffType)
            {
                case KKCharacterBuffer.BuffType.E_INCREASE_SPEED:
                    bonus += buffList[i].m_propertyValue;
                    break;
                case KKCharacterBuffer.BuffType.E_REDUCE_SPEED:
                    bonus -= buffList[i].m_propertyValue;
                    break;
                default:
                    break;
            }
        }
        return bonus;
    }
    public float GetActiveTimeSpeed()
    {
        // Base hundredths as a fraction plus speed buffs from the own, passive and camp-shared
        // lists. No equipment term is added here.
        float speed = KKEncrypt.EnDecryptInt(m_activeTimeSpeed) * 0.01f;
        speed += GetActiveTimeSpeedBonus(m_buffList);
        speed += GetActiveTimeSpeedBonus(m_passiveBuffList);
        speed += GetActiveTimeSpeedBonus(KKBattleEntityManager.GetSharedBuffList(m_eCamp));
        return speed;
    }

	private float GetSpeedBonus()
	{
        // A Paralysis buffer gives a flat -0.25. Otherwise the result is 0.
        if (IsExistBuffer(KKCharacterBuffer.BuffType.Paralysis))
        {
            return -0.25f;
        }
        return 0;
	}

	/// <summary>
	/// Gets the speed.
	/// </summary>
	/// <returns>The speed.</returns>
	public int GetSpeed()
	{
        // The current speed and its level plus the equipment speed level go through StatsValueFix,
        // and the result is truncated to int.
        int temp = KKEncrypt.EnDecryptInt(m_speed);
        return (int)KKGameUtils.StatsValueFix(temp, m_speedLevelValue + GetEquipmentAbilityIncLv(KKItem.EquipmentIncAbilityType.E_INC_SPEED));
	}

	public void SetDafaultSpeed(int speed)
	{
        // Default and current speed are set together. SetSpeed later changes only the current
        // value.
        m_defaultSpeed = m_speed = KKEncrypt.EnDecryptInt(speed);
	}

	public int GetDefaultSpeed()
	{
		return KKEncrypt.EnDecryptInt(m_defaultSpeed);
	}

	/// <summary>
	/// Sets the speed.
	/// </summary>
	/// <param name="speed">Speed.</param>
	public void SetSpeed(int speed)
	{
        m_speed = KKEncrypt.EnDecryptInt(speed);
	}

	/// <summary>
	/// Shows the hp bar.
	/// </summary>
	protected void ShowHpBar()
	{
	}


	/// <summary>
	/// Hids the hp bar.
	/// </summary>
	private void HideHpBar()
	{
	}

	private int DoAbsorbsBufferDecHp(int damage, KKCharacterBuffer buffer)
	{
		int newDmg = damage;
        // Each absorb replaces m_absorbsDamageCntx with a fresh context. It records the buffer
        // type and the absorbed part, which is the buff value times the damage, truncated.
        // Example: 200 damage with a 0.3 buff absorbs 60 and returns 140.
        if (buffer != null)
        {
            m_absorbsDamageCntx = new AbsorbsDamageCntx();
            m_absorbsDamageCntx.m_buffType = buffer.GetInfo().m_buffType;
            m_absorbsDamageCntx.m_absorbsDamage = (int)(buffer.GetInfo().m_buffValue * newDmg);
            newDmg -= m_absorbsDamageCntx.m_absorbsDamage;
        }
		return newDmg;
	}

	private int DoAbsorbsBufferDecHp(int realDamage, bool isPhysical)
	{
		// The HP-limit shield takes priority. Only when it is missing is the physical or magical
		// shield chosen by isPhysical, so at most one shield absorbs per hit.
		KKCharacterBuffer buffer = FindHpLimitAbsorbsShieldBuffer();
		int newDamage = realDamage;
		if(buffer != null)
		{
			newDamage = DoAbsorbsBufferDecHp(newDamage, buffer);
		}
		else if(isPhysical)
		{
			buffer = FindPhysicalAbsorbsShieldBuffer();
			if(buffer != null)
			{
				newDamage = DoAbsorbsBufferDecHp(newDamage, buffer);
			}
		}
		else
		{
			buffer = FindMagicalAbsorbsShieldBuffer();
			if(buffer != null)
			{
				newDamage = DoAbsorbsBufferDecHp(newDamage, buffer);
			}
		}
		return newDamage;
	}
	
	/// <summary>
	/// Dec the curr hp.
	/// </summary>
	/// <returns>The curr hp.</returns>
	/// <param name="cntx">Cntx.</param>

	private float DecCurrHp(KKAttackCntx cntx,KKBullet bullet = null)
	{
		// 真实伤害计算
		int dec = (int)KKBattleDataMgr.CalcDamage(cntx);
		
		//--血量极限，可解除致死---
		int skillid = 0;
		// temp holds the HP left after the hit. It stays 0 when the hit would kill.
		Int64 temp = 0;

		// Skill rules apply only when a bullet with skill info is given. A special-hit handler may
		// replace the damage outright, then field buffers adjust it in place.
		if (bullet != null)
		{
			skillid = bullet.GetInfo().m_skillId;

			KKSkillInfo skillinfo = bullet.GetInfo().m_bulletSkillInfo;
			if (skillinfo != null)
			{

				int speChangedDamage = 0;
				bool bhandle = false;

				bhandle = HandleSpeSkillHit(bullet, out speChangedDamage);
				if (bhandle)
				{
					dec = speChangedDamage;
				}

				HandleFieldBuffer(bullet, ref dec);

				// Protect cancels the hit unless the skill is marked as not blocked by it. The
				// continuing skill is then flagged as failed and a tip is shown.
				if (FindBuffer(KKCharacterBuffer.BuffType.Protect))
				{
					if (!KKSkillInfo.IsNotProtectByProtectSkill(skillinfo.m_id))
					{
						dec = 0;

						bullet.GetInfo().m_bulletSkillInfo.HandleContinusSkillFaild();

						KKGameUtils.ShowBattleTips(string.Format(Localization.Get("BATTLE_DLG_043"), m_characterName));
					}
				}
			}
		}

        // With Substitute up, the substitute's HP takes the hit and the character's HP is
        // untouched. The returned damage is capped at what the substitute had, so 80 damage
        // against 50 substitute HP returns 50 and leaves 0.
        if (FindBuffer(KKCharacterBuffer.BuffType.Substitute))
        {
			KKGameUtils.ShowBattleTips(string.Format(Localization.Get("BATTLE_DLG_044"), m_characterName));

            if (SubstituteHp > dec)
            {
                SubstituteHp -= dec;
            }
            else
            {
                dec = SubstituteHp;
                SubstituteHp = 0;
            }
        }
        else
        {
            // Damage is capped at current HP, so the returned value equals the HP actually lost. A
            // hit of exactly the current HP also leaves temp at 0.
            if (dec > GetCurrHp())//如果计算出来的伤害大于当前血量
            {
                temp = 0;
                dec = (int)GetCurrHp();
            }
            else//计算出来的伤害没有大于当前血量
            {
                temp = GetCurrHp() - dec;
            }

            // At most one survival rule applies, checked in this order: the specific skill id,
            // then a 15% Focus Band roll, then an Endure buffer. Each one leaves 1 HP and lowers
            // the returned damage by one, so 150 against 100 HP under Endure returns 99.
            if (temp == 0 && skillid == 400100176)
            {
                temp = 1;
                dec--;
            }
            else if (temp == 0 && GetEquipmentType() == KKItem.EquipmentType.E_FOCUS_BAND)
            {
                if (KKGameUtils.ProbabilityHappend(0.15f))
                {
		           	Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, string.Format(Localization.Get("BATTLE_DLG_10033"), m_characterName));
                    temp = 1;
                    dec--;
                }
            }
            else if (temp == 0 && FindBuffer(KKCharacterBuffer.BuffType.Endure)) 
            {
                temp = 1;
                dec--;
            }
          
            {
                // HP is written without the setter's broadcast, then the percentage and the update
                // message are set here.
                SetCurrHp(temp, false);
				
				m_hpLeftPercent = (float)temp / (float)(GetDefaultHp());
                Messenger.Broadcast<Int64>(KKMacro.CST_UPDATE_HP, GetId());
            }
        }

		return dec;
	}

	/// <summary>
	/// Gets the hp left percent.
	/// </summary>
	/// <returns>The hp left percent.</returns>
	public float GetHpLeftPercent()
	{
		// The value is computed fresh from decoded HP rather than read from m_hpLeftPercent. A
		// default HP of 0 makes the float division return NaN or infinity instead of throwing.
		return (float)GetCurrHp() / (float)GetDefaultHp();
	}
	/// <summary>
	/// Decs the curr hp by percent.
	/// </summary>
	/// <returns>The curr dec hp.</returns>
	/// <param name="percent">Percent.</param>
	protected float DecCurrHpByPercent(float percent)
	{
		return DecCurrHpByPercent(percent, false);
	}

	/// <summary>
	/// Decs the curr hp by percent.
	/// </summary>
	/// <returns>The curr dec hp.</returns>
	/// <param name="percent">Percent.</param>
	protected float DecCurrHpByPercent(float percent, bool canDie)
	{
		// The amount is a share of the default HP, truncated. Unless canDie is set, the entity is
		// left at 1 HP. Example: default 1000, percent 0.3, current 200 gives 300, so the new HP
		// is 1, or 0 with canDie.
		Int64 temp = (Int64)(GetDefaultHp() * percent);
		//使用百分比伤害不会真正死亡
		Int64 newHp = 0L;
		if(canDie)
		{
			newHp = GetCurrHp() <= temp ? 0 : GetCurrHp() - temp;
		}
		else
		{
			newHp = GetCurrHp() <= temp ? 1 : GetCurrHp() - temp;
		}
		SetCurrHp(newHp, false);
		m_hpLeftPercent = (float)newHp / (float)(GetDefaultHp());
		ShowHpBar();

		Messenger.Broadcast<Int64>(KKMacro.CST_UPDATE_HP, GetId());
		// Returns the requested amount, not the HP actually removed, so the example above returns
		// 300 even though only 199 or 200 HP was lost.
		return temp;
	}
	
	/// <summary>
	/// Adds the curr hp.
	/// </summary>
	/// <param name="hp">Hp.</param>
	public void AddCurrHp(float hp)
	{
		AddCurrHp((int)hp);
	}

	/// <summary>
	/// Adds the curr hp.
	/// </summary>
	/// <param name="hp">Hp.</param>
	public void AddCurrHp(int hp)
	{
		// The sum is capped at the default HP and floored at 0, so a negative hp value works as
		// damage.
		Int64 temp = GetCurrHp() + hp > GetDefaultHp() ? GetDefaultHp() : GetCurrHp() + hp;
		if (temp <= 0)
		{
			temp = 0;
		}
		// Any result of 0 gets a 15% Focus Band roll to stay at 1 HP, whatever the sign of hp.
		if (temp == 0 && GetEquipmentType() == KKItem.EquipmentType.E_FOCUS_BAND)
		{
            if (KKGameUtils.ProbabilityHappend(0.15f))
            {
			temp = 1;
            }
		}

		{
			SetCurrHp(temp, false);
			
			m_hpLeftPercent = (float)temp / (float)(GetDefaultHp());
			ShowHpBar();
			Messenger.Broadcast<Int64>(KKMacro.CST_UPDATE_HP, GetId());
			return;
		}
	}

	/// <summary>
	/// Sets the critical chance.
	/// </summary>
	/// <param name="chc">Chc.</param>
	public void SetCriticalChance(float chc)
	{
		// Stored as whole hundredths with truncation, so 0.25 becomes 25.
		SetCriticalChance((int)(chc * 100));
	}
	
	/// <summary>
	/// Sets the critical chance.
	/// </summary>
	/// <param name="chc">Chc.</param>
	public void SetCriticalChance(int chc)
	{
        m_criticalChance = KKEncrypt.EnDecryptInt(chc);
	}
	private float GetCriticalChanceBonus(List<KKCharacterBuffer> buffList)
	{
		// Only increase-critical buffs count. No reduce type is handled, so this sum is never
		// negative unless a buff value is negative.
		float bonus = 0.0f;
		for(int i = 0; i < buffList.Count; i++)
		{
			switch ((KKCharacterBuffer.BuffType)buffList[i].GetInfo().m_buffType)
			{
			case KKCharacterBuffer.BuffType.E_INCREASE_CRITICAL_CHANCE:
				bonus += buffList[i].GetInfo().m_buffValue;
				break;
			default:
				break;
			}
		}
		return bonus;
	}
	private float GetCriticalChanceBonus(List<KKLocalBuffInfo> buffList)
	{
		float bonus = 0.0f;
		for(int i = 0; i < buffList.Count; i++)
		{
			switch ((KKCharacterBuffer.BuffType)buffList[i].m_buffType)
			{
			case KKCharacterBuffer.BuffType.E_INCREASE_CRITICAL_CHANCE:
				bonus += buffList[i].m_propertyValue;
				break;
			default:
				break;
			}
		}
		return bonus;
	}
	/// <summary>
	/// Gets the critical chance.
	/// </summary>
	/// <returns>The critical chance.</returns>
	public float GetCriticalChance()
	{
		// Base hundredths as a fraction plus critical-chance buffs from the own, passive and
		// camp-shared lists.
		float critical = KKEncrypt.EnDecryptInt(m_criticalChance) * 0.01f;
        critical += GetCriticalChanceBonus(m_buffList);
        critical += GetCriticalChanceBonus(m_passiveBuffList);
		critical += GetCriticalChanceBonus(KKBattleEntityManager.GetSharedBuffList(m_eCamp));
        return critical;
	}
	
	
	/// <summary>
	/// Sets the critical damage.
	/// </summary>
	/// <param name="chd">Chd.</param>
	public void SetCriticalDamage(float chd)
	{
		SetCriticalDamage((int)(chd * 100));
	}
	/// <summary>
	/// Sets the critical damage.
	/// </summary>
	/// <param name="chd">Chd.</param>
	public void SetCriticalDamage(int chd)
	{
        m_criticalDamage = KKEncrypt.EnDecryptInt(chd);
	}
	private float GetCriticalDamageBonus(List<KKCharacterBuffer> buffList)
	{
		// Only increase-critical-damage buffs are added. Other types are ignored.
		float bonus = 0.0f;
		for(int i = 0; i < buffList.Count; i++)
		{
			switch ((KKCharacterBuffer.BuffType)buffList[i].GetInfo().m_buffType)
			{
			case KKCharacterBuffer.BuffType.E_INCREASE_CRITICAL_DAMAGE:
				bonus += buffList[i].GetInfo().m_buffValue;
				break;
			default:
				break;
			}
		}
		return bonus;
	}
	private float GetCriticalDamageBonus(List<KKLocalBuffInfo> buffList)
	{
		float bonus = 0.0f;
		for(int i = 0; i < buffList.Count; i++)
		{
			switch ((KKCharacterBuffer.BuffType)buffList[i].m_buffType)
			{
			case KKCharacterBuffer.BuffType.E_INCREASE_CRITICAL_DAMAGE:
				bonus += buffList[i].m_propertyValue;
				break;
			default:
				break;
			}
		}
		return bonus;
	}
	/// <summary>
	/// Gets the critical damage.
	/// </summary>
	/// <returns>The critical damage.</returns>
	public float GetCriticalDamage()
	{
		// Base critical damage as a fraction plus buffs from all three lists. No equipment term is
		// added.
		float critical = KKEncrypt.EnDecryptInt(m_criticalDamage) * 0.01f;
        critical += GetCriticalDamageBonus(m_buffList);
        critical += GetCriticalDamageBonus(m_passiveBuffList);
		critical += GetCriticalDamageBonus(KKBattleEntityManager.GetSharedBuffList(m_eCamp));
		return critical;
	}

	
	/// <summary>
	/// Sets the state of the battle.
	/// </summary>
	/// <param name="state">State.</param>
	protected virtual void SetBattleState(KKEntityBattleState state)
	{
		m_battleState = state;
	}
	/// <summary>
	/// Gets the state of the battle.
	/// </summary>
	/// <returns>The battle state.</returns>
	public KKEntityBattleState GetBattleState()
	{
		return m_battleState;
	}
	/// <summary>
	/// Sets the default active time.
	/// </summary>
	/// <param name="cd">Cd.</param>
	protected void SetDefaultActiveTimeCD(float cd)
	{
	    // Setting the default also resets the current cooldown to the same value.
	    m_defaultActiveTimeCD = cd;
		m_currActiveTimeCD = cd;
	}
	/// <summary>
	/// Gets the default active time.
	/// </summary>
	protected float GetDefaultActiveTimeCD()
	{
	    return m_defaultActiveTimeCD;
	}
	/// <summary>
	/// Sets the curr active time.
	/// </summary>
	protected void SetCurrActiveTimeCD(float cd)
	{
		m_currActiveTimeCD = cd;
	}
	/// <summary>
	/// Gets the curr active time.
	/// </summary>
	protected float GetCurrActiveTimeCD()
	{
		return m_currActiveTimeCD;
	}
	
	/// <summary>
	/// Sets the type of the camp.
	/// </summary>
	/// <param name="type">Type.</param>
	public void SetCampType(CampType type)
	{
		m_eCamp = type;
	}
	/// <summary>
	/// Gets the type of the camp.
	/// </summary>
	/// <returns>The camp type.</returns>
	public CampType GetCampType()
	{
		return m_eCamp;
	}
	
	/// <summary>
	/// Sets the direction.
	/// </summary>
	/// <param name="direction">Direction.</param>
	public void SetDiretion(Direction direction)
	{
		m_eDirection = direction;
	}
	/// <summary>
	/// Gets the direction.
	/// </summary>
	/// <returns>The direction.</returns>
	public Direction GetDirection()
	{
		return m_eDirection;
	}
	
	/// <summary>
	/// Sets the type of the class.
	/// </summary>
	/// <param name="type">Type.</param>
	public void SetClassType(ClassType type)
	{
		m_eClass = type;
	}
	/// <summary>
	/// Gets the type of the class.
	/// </summary>
	/// <returns>The class type.</returns>
	public ClassType GetClassType()
	{
		return m_eClass;
	}

	/// <summary>
	/// Sets the type of the combat.
	/// </summary>
	/// <param name="type">Type.</param>
	public void SetCombatType(HeroCombatType type)
	{
		m_eCombatType = type;
	}
	/// <summary>
	/// Gets the type of the combat.
	/// </summary>
	/// <returns>The combat type.</returns>
	public HeroCombatType GetCombatType()
	{
		return m_eCombatType;
	}
	
	/// <summary>
	/// Checks if can running AT.
	/// </summary>
	/// <returns><c>true</c> if this instance CanRUNNINGAT(); otherwise, <c>false</c>.</returns>
	protected bool CheckIfCanRunningAT()
	{
		bool ret = false;
		// Active time never runs before the battle starts. After that, only the listed states
		// allow it and every other state returns false.
		if(!(KKBattleEntityManager.IsBattleStarted()))
		{
			return false;
		}
		switch(m_battleState)
		{
		case KKEntityBattleState.E_STUN:
		case KKEntityBattleState.E_SLEEP:
		case KKEntityBattleState.E_STONE:
		case KKEntityBattleState.E_FROZEN:
		case KKEntityBattleState.E_SILENCE:
		case KKEntityBattleState.E_NUMB:
		case KKEntityBattleState.E_IDLE:
		case KKEntityBattleState.E_PREPARE_TO_ATTACK:
		case KKEntityBattleState.E_NORMAL_ATTACK:
		case KKEntityBattleState.E_CRITICAL_ATTACK:
		case KKEntityBattleState.E_NORMAL_SKILL_ATTACK:
		case KKEntityBattleState.E_SUPER_SKILL_ATTACK:
		case KKEntityBattleState.E_BE_HITTED:
			ret = true;
			break;
		default:
			break;
		}
		return ret;
	}
	
	/// <summary>
	/// Dos the running AT.
	/// </summary>
	protected void DoRunningAT()
	{
        // Every active-time entry advances except the normal-attack entry.
        for (int i = 0; i < m_activeTimeList.Count; i++)
        {
            if (m_activeTimeList[i].m_eType != KKBattleActiveTime.AttackType.E_NORMAL_ATTACK)
            {
                m_activeTimeList[i].Run();
            }
        }
	}

	public void ResetAT(int actionId)
	{
		for(int i =0;i<m_activeTimeList.Count;i++)
		{ 
            // Only the first entry with a matching action id is reset. Duplicates after it are
            // left alone, and an id with no match does nothing.
            if (actionId == m_activeTimeList[i].m_actionId)
			{
                m_activeTimeList[i].ResetAT();
                break;
			}
		}
	}
	
	private void ResetAllAT()
	{
		for(int i = 0; i < m_activeTimeList.Count; i++)
		{
            // Resets both the active-time value and the running time of every entry, including the
            // normal-attack one.
            m_activeTimeList[i].ResetAT();
            m_activeTimeList[i].ResetRunningTime();

		}
	}
}
