/*
 * Handles a combat character's battle behaviour. It copies carried-over statuses from another
 * character, runs a single auto-use berry that can block a status or restore HP once until it is
 * reset, and reads equipment bonuses for abilities, elements and buffs. It also holds the handlers
 * the state machine calls on entering, executing and leaving the idle, prepare-attack,
 * normal-attack and critical-attack states. On each global tick, AT accumulates and an idle
 * character moves into the prepare-attack state once it can attack. Incoming telegrams are
 * dispatched by message id to track attackers, heal, move, reset AT or fire a direct-hurt bullet.
 * BeHitted applies damage, records an Injury, updates fury and chooses the dead or be-hit state,
 * reaching the berry methods through the shared BerriesHaveUsed flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MyStateMachine;

/// <summary>
/// 战斗实体
/// </summary>
public partial class KKCharacterEntity : BaseGameEntity 
{
    /// <summary>
    /// 传递技能
    /// </summary>
    /// <param name="other"></param>
    //--------------------------------------------------------------------------------------------
    public void PassStatusByBatonPassSkill(KKCharacterEntity other)
    {
        //检查混乱状态
        KKCharacterBuffer buffer = other.FindBuffer(KKCharacterBuffer.BuffType.Confused);
        // Each block below follows the same pattern. It looks up one buff type on other and, if
        // found, adds a buffer with the same info and creator to this entity. It then sets the
        // copy's remaining turns to other's m_turnCount, so the copy continues from other's count
        // rather than from a fresh duration.
        if (buffer != null)
        {
            AddBuffer(buffer.GetInfo(), buffer.m_creator).SetExistTurnCount(buffer.m_turnCount);
        }

        //检查蓄力状态
        buffer = other.FindBuffer(KKCharacterBuffer.BuffType.FocusEnergy);
        if (buffer != null)
        {
            AddBuffer(buffer.GetInfo(), buffer.m_creator).SetExistTurnCount(buffer.m_turnCount);
        }

        //生根
        buffer = other.FindBuffer(KKCharacterBuffer.BuffType.Ingrain);
        if (buffer != null)
        {
            AddBuffer(buffer.GetInfo(), buffer.m_creator).SetExistTurnCount(buffer.m_turnCount);
        }

        //寄生种子
        buffer = other.FindBuffer(KKCharacterBuffer.BuffType.LeechSeed);
        if (buffer != null)
        {
            AddBuffer(buffer.GetInfo(), buffer.m_creator).SetExistTurnCount(buffer.m_turnCount);
        }

        //死亡倒计时
        buffer = other.FindBuffer(KKCharacterBuffer.BuffType.PerishSong);
        if (buffer != null)
        {
            AddBuffer(buffer.GetInfo(), buffer.m_creator).SetExistTurnCount(buffer.m_turnCount);
        }

        //CURSE
        buffer = other.FindBuffer(KKCharacterBuffer.BuffType.Curse);
        if (buffer != null)
        {
            AddBuffer(buffer.GetInfo(), buffer.m_creator).SetExistTurnCount(buffer.m_turnCount);
        }

        //郁闷
        buffer = other.FindBuffer(KKCharacterBuffer.BuffType.GastroAcid);
        if (buffer != null)
        {
            AddBuffer(buffer.GetInfo(), buffer.m_creator).SetExistTurnCount(buffer.m_turnCount);
        }

        //看破
        buffer = other.FindBuffer(KKCharacterBuffer.BuffType.MindReader);
        if (buffer != null)
        {
            AddBuffer(buffer.GetInfo(), buffer.m_creator).SetExistTurnCount(buffer.m_turnCount);
        }

        //AQUA RING
        buffer = other.FindBuffer(KKCharacterBuffer.BuffType.AquaRing);
        if (buffer != null)
        {
            AddBuffer(buffer.GetInfo(), buffer.m_creator).SetExistTurnCount(buffer.m_turnCount);
        }

        //EMBARGO
        buffer = other.FindBuffer(KKCharacterBuffer.BuffType.Embargo);
        if (buffer != null)
        {
            AddBuffer(buffer.GetInfo(), buffer.m_creator).SetExistTurnCount(buffer.m_turnCount);
        }

        //MAGNET RISE
        buffer = other.FindBuffer(KKCharacterBuffer.BuffType.MagnetRise);
        if (buffer != null)
        {
            AddBuffer(buffer.GetInfo(), buffer.m_creator).SetExistTurnCount(buffer.m_turnCount);
        }

        //Power Trick
        buffer = other.FindBuffer(KKCharacterBuffer.BuffType.PowerTrick);
        if (buffer != null)
        {
            AddBuffer(buffer.GetInfo(), buffer.m_creator).SetExistTurnCount(buffer.m_turnCount);
        }

        //回复封锁
        buffer = other.FindBuffer(KKCharacterBuffer.BuffType.HealBlock);
        if (buffer != null)
        {
            AddBuffer(buffer.GetInfo(), buffer.m_creator).SetExistTurnCount(buffer.m_turnCount);
        }

        //Foresight
        buffer = other.FindBuffer(KKCharacterBuffer.BuffType.Foresight);
        if (buffer != null)
        {
            AddBuffer(buffer.GetInfo(), buffer.m_creator).SetExistTurnCount(buffer.m_turnCount);
        }

        //梦话
        buffer = other.FindBuffer(KKCharacterBuffer.BuffType.BadDreams);
        // BadDreams carries over only when this entity already holds a Sleep buffer; otherwise it
        // is not copied even if other has it.
        if (buffer != null && IsExistBuffer(KKCharacterBuffer.BuffType.Sleep))
        {
            AddBuffer(buffer.GetInfo(), buffer.m_creator).SetExistTurnCount(buffer.m_turnCount);
        }

        //Substitute
        buffer = other.FindBuffer(KKCharacterBuffer.BuffType.Substitute);
        // For Substitute, this entity is hidden first, then the buffer is added and a new avatar
        // is created from "PM_Pet". SubstituteHp is then taken from other, so the substitute
        // continues from other's remaining value.
        if (buffer != null)
        {
            //先隐藏
            Hide(true);
            AddBuffer(buffer.GetInfo(), buffer.m_creator).SetExistTurnCount(buffer.m_turnCount);
            //创建新的形象
            CreateNewAvatar("PM_Pet");
            //上一个替身的HP数据
            SubstituteHp = other.SubstituteHp;

            AddBuffer(buffer.GetInfo(), buffer.m_creator).SetExistTurnCount(buffer.m_turnCount);
        }

        //minimize
        buffer = other.FindBuffer(KKCharacterBuffer.BuffType.Minimize);
        // Minimize is the last buff checked. The ability changes from other are applied after all
        // buff copies through SetAblityByOtherPlayer.
        if (buffer != null)
        {
            AddBuffer(buffer.GetInfo(), buffer.m_creator).SetExistTurnCount(buffer.m_turnCount);
        }
        //能力值变化
        SetAblityByOtherPlayer(other);
    }
    /// <summary>
    /// 得到样果的道具信息
    /// </summary>
    /// <returns></returns>
    //-----------------------------------------------------------------
    public LocalDataProto.KKLocalItemInfo GetBerryItemInfo()
    {
        // Returns the berry item reference, which is null when no berry is held. Whether it was
        // already used is tracked separately in BerriesHaveUsed, not here.
        return m_autoUseBerries;
    }

    /// <summary>
    /// 样果是否可以阻止Buffer
    /// </summary>
    /// <param name="buffertype"></param>
    /// <returns></returns>
    //------------------------------------------------------------
    public bool BerriesCanStopBuffer(int buffertype)
    {
        // Once the berry has been consumed it blocks nothing, for any buffer type, until
        // ProduceBerries clears the flag.
        if (BerriesHaveUsed)
        {
            return false;
        }
        // Each berry effect id matches exactly one buffer type, except 4018, which accepts any
        // type that KKCharacterBuffer.IsExceptionBuffer reports true for. Example: effect 4015
        // with buffertype 3002 returns true; the same berry asked about 3001 falls through to the
        // final false.
        if (m_autoUseBerries != null)
        {
            if (m_autoUseBerries.m_medicineEffectInfo.m_effectId == 4014)
            {
                if (buffertype == 3001)
                {
                    //晕眩状态
                    return true;
                }
            }
            else if (m_autoUseBerries.m_medicineEffectInfo.m_effectId == 4013)
            {
                if (buffertype == 3003)
                {
                    //疼痛状态
                    return true;
                }
            }
            else if (m_autoUseBerries.m_medicineEffectInfo.m_effectId == 4015)
            {
                if (buffertype == 3002)
                {
                    //混乱状态
                    return true;
                }
            }
            else if (m_autoUseBerries.m_medicineEffectInfo.m_effectId == 4016)
            {
                if (buffertype == 3004)
                {
                    //中毒状态
                    return true;
                }
            }
            else if (m_autoUseBerries.m_medicineEffectInfo.m_effectId == 4017)
            {
                if (buffertype == 3005)
                {
                    //灼伤状态
                    return true;
                }
            }
            else if (m_autoUseBerries.m_medicineEffectInfo.m_effectId == 4018)
            {
                // The matched type is stored in m_cureType so ConsumeBerries can name the cured
                // buff later. The fixed-type berries need no such record. This method never sets
                // BerriesHaveUsed, so a true result does not by itself use the berry up.
                if (KKCharacterBuffer.IsExceptionBuffer(buffertype))
                {
                    m_cureType = buffertype;
                    return true;
                }
            }

        }
        // Also reached when no berry is held or the effect id matches none of the listed ids.
        return false;
    }

    /// <summary>
    /// 是否是自动增加HP的果实
    /// </summary>
    /// <returns></returns>
    //-------------------------------------------------------------
    public bool IsAutoAddHpBerries()
    {
        if (BerriesHaveUsed)
        {
            return false;
        }
        // Only effect id 4012 counts as the HP berry, and only while BerriesHaveUsed is still
        // false.
        if (m_autoUseBerries != null && m_autoUseBerries.m_medicineEffectInfo.m_effectId == 4012)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 使用果实，自动HP增加
    /// </summary>
    //-----------------------------------------------------------
    public void BerriesAutoAddHp()
    {
        // Triggers at half of default HP or below. Example: with a default HP of 200 the berry
        // fires at a current HP of 100 or less; above that it stays unused for a later hit.
        if (GetCurrHp() <= GetDefaultHp() / 2)
        {
            // Heals the flat m_hpCoverVal from the berry's effect info and then consumes it, so
            // IsAutoAddHpBerries returns false on later hits.
            AddCurrHp(m_autoUseBerries.m_medicineEffectInfo.m_hpCoverVal);
            ConsumeBerries();
        }
    }

    /// <summary>
    /// 道具已经使用
    /// </summary>
    //-----------------------------------------------------------
    public void ConsumeBerries()
    {
        // The flag is set before the message is built. From here BerriesCanStopBuffer and
        // IsAutoAddHpBerries both return false until ProduceBerries runs.
        BerriesHaveUsed = true;
        string ret = string.Empty; 

        // Chooses the dialog text by effect id. The HP berry uses TIPS2 with the healed amount.
        // The status berries use TIPS1 with the localized name of the buff type they block, the
        // same pairing BerriesCanStopBuffer checks.
        switch(m_autoUseBerries.m_medicineEffectInfo.m_effectId)
        {
            case 4012:
                ret = string.Format(Localization.Get("BATTLE_AUTO_USE_BERRIES_TIPS2"), m_characterName, m_autoUseBerries.m_name, m_autoUseBerries.m_medicineEffectInfo.m_hpCoverVal);
                break;
            case 4014:
                ret = string.Format(Localization.Get("BATTLE_AUTO_USE_BERRIES_TIPS1"), m_characterName, m_autoUseBerries.m_name, Localization.Get("BUFF_TYPE_3001"));
                break;
            case 4013:
                ret = string.Format(Localization.Get("BATTLE_AUTO_USE_BERRIES_TIPS1"), m_characterName, m_autoUseBerries.m_name, Localization.Get("BUFF_TYPE_3003"));
                break;
            case 4015:
                ret = string.Format(Localization.Get("BATTLE_AUTO_USE_BERRIES_TIPS1"), m_characterName, m_autoUseBerries.m_name, Localization.Get("BUFF_TYPE_3002"));
                break;
            case 4016:
                ret = string.Format(Localization.Get("BATTLE_AUTO_USE_BERRIES_TIPS1"), m_characterName, m_autoUseBerries.m_name, Localization.Get("BUFF_TYPE_3004"));
                break;
            case 4017:
                ret = string.Format(Localization.Get("BATTLE_AUTO_USE_BERRIES_TIPS1"), m_characterName, m_autoUseBerries.m_name, Localization.Get("BUFF_TYPE_3005"));
                break;
            case 4018:
                // The key is built from m_cureType as last stored by BerriesCanStopBuffer.
                // Example: a stored 3004 yields the key "BUFF_TYPE_3004".
                string buffName = string.Format("BUFF_TYPE_{0}", m_cureType);
                ret = string.Format(Localization.Get("BATTLE_AUTO_USE_BERRIES_TIPS1"), m_characterName, m_autoUseBerries.m_name, Localization.Get(buffName));
                break;
        }
        // The text reaches the battle dialog through the CST_BATTLE_UPDATE_DIALOG broadcast. An
        // effect id outside the listed cases leaves ret as the empty string.
        Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, ret);
    }

    /// <summary>
    /// 重新载入果实
    /// </summary>
    /// <returns></returns>
    //-----------------------------------------------------------
    public void ProduceBerries()
    {
        // Only clears the used flag; the same m_autoUseBerries item becomes usable again, with
        // nothing reloaded or replaced.
        BerriesHaveUsed = false;
    }

    /// <summary>
    /// 获得HP自动增加果实的id
    /// </summary>
    /// <returns></returns>
    //---------------------------------------------------------
    public int GetBerryItemId()
    {
        // Reads m_autoUseBerries directly with no null check, so a berry must be held when this is
        // called.
        return m_autoUseBerries.m_id;
    }
    /// <summary>
    /// BeHit特性的处理
    /// </summary>
    /// <param name="bullet"></param>
    /// <returns></returns>
    //---------------------------------------------------------
    private bool DoBeHitCharacteristicProc(KKBullet bullet)
    {
        // bRet becomes true only in the two absorb cases below, where the hit is turned into
        // healing.
        bool bRet = false;
        KKCharacterDataMgr.Characteristic characteristic = KKCharacterDataMgr.Characteristic.Adaptability;
        KKCharacterEntity attacker = bullet.GetInfo().m_owner;
        switch (characteristic)
        {
            case KKCharacterDataMgr.Characteristic.Stench:
                break;
            //降雨
            case KKCharacterDataMgr.Characteristic.Drizzle:
                break;
            //神速
            case KKCharacterDataMgr.Characteristic.SpeedBoost:
                break;
            //坚硬壳甲
            case KKCharacterDataMgr.Characteristic.BattleArmor:
                break;
            //结实
            case KKCharacterDataMgr.Characteristic.Sturdy:
                break;
            //潮湿身体
            case KKCharacterDataMgr.Characteristic.Damp:
                break;
            //舒缓
            case KKCharacterDataMgr.Characteristic.Limber:
                break;
            //沙隐
            case KKCharacterDataMgr.Characteristic.SandVeil:
                break;
            //静电
            case KKCharacterDataMgr.Characteristic.Static:
                break;
            //蓄电   受到伤害
            case KKCharacterDataMgr.Characteristic.VoltAbsorb:
                {
                    // A bullet of element type 12 heals a quarter of default HP, broadcasts dialog
                    // BATTLE_DLG_1010 and makes the method return true. Example: default HP 400
                    // heals 100.
                    if (bullet.GetInfo().m_elementType == 12)
                    {
                        //加血
                        AddCurrHp(GetDefaultHp() * 0.25f);
                        Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, Localization.Get("BATTLE_DLG_1010"));
                        bRet = true;
                    }
                }
                break;
            //储水
            case KKCharacterDataMgr.Characteristic.WaterAbsorb:
                {
                    // Same as the case above, but for element type 10, using dialog
                    // BATTLE_DLG_1011.
                    if (bullet.GetInfo().m_elementType == 10)
                    {
                        //加血
                        AddCurrHp(GetDefaultHp() * 0.25f);
                        Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, Localization.Get("BATTLE_DLG_1011"));
                        bRet = true;
                    }
                }
                break;
            default:
                break;
        }
        return bRet;
    }
    /// <summary>
    /// 进入战斗前的处理
    /// </summary>
    //--------------------------------------------------------------
    public void GotoBattleCharacteristicPro()
    {
        
    }
    //-------------------------------------------------------
    void SetEquipmentItemInfo(LocalDataProto.KKLocalItemInfo itemInfo)
    {
        // Replaces the equipped item. GetEquipmentType and every bonus getter below read from this
        // field.
        m_equipmentItemInfo = itemInfo;
    }
    /// <summary>
    /// 取得装备的类型
    /// </summary>
    /// <returns></returns>
    //------------------------------------------------------
    public KKItem.EquipmentType GetEquipmentType()
    {
        // A null item means nothing is equipped and yields E_NONE silently. A present item with no
        // effect info, or with a type of 0 or less, logs an error and also yields E_NONE.
        if (m_equipmentItemInfo != null)
        {
            if (m_equipmentItemInfo.m_equipEffectInfo != null)
            {
                if (m_equipmentItemInfo.m_equipEffectInfo.m_equipmentType > 0)
                {
                    // Positive table values are cast straight to the enum, so the table's
                    // numbering has to match KKItem.EquipmentType.
                    return (KKItem.EquipmentType)m_equipmentItemInfo.m_equipEffectInfo.m_equipmentType;
                }
                else
                {
                    Debug.LogError("GetEquipmentType, no type, id="+m_equipmentItemInfo.m_id);
                }
            }
            else
            {
                Debug.LogError("GetEquipmentType, no equipment effect, id="+m_equipmentItemInfo.m_id);
            }
        }
        return KKItem.EquipmentType.E_NONE;
    }
    /// <summary>
    /// 得到装备的能力增加
    /// </summary>
    //--------------------------------------------------------
    public float GetEquipmentAbilityIncLv(KKItem.EquipmentIncAbilityType type)
    {
        float ret = 0f;
        // Only base-ability equipment counts, and only for the single ability type stored in
        // m_abilityIncType; asking for any other type returns 0.
        if (GetEquipmentType() == KKItem.EquipmentType.E_INC_BASE_ABILITY)
        {
            if ((int)type == m_equipmentItemInfo.m_equipEffectInfo.m_abilityIncType)
            {
                // A required id list whose first entry is positive limits the bonus to those card
                // ids. An empty list, or a first entry of 0 or less, lets any card qualify.
                // Example: list [25, 26] with card id 30 returns 0.
                if (m_equipmentItemInfo.m_equipEffectInfo.m_requirePokemonIdList.Count > 0 && m_equipmentItemInfo.m_equipEffectInfo.m_requirePokemonIdList[0] > 0)
                {
                    if (!m_equipmentItemInfo.m_equipEffectInfo.m_requirePokemonIdList.Contains(m_cardInfo.cardId))
                    {
                        return ret;
                    }
                }

                LocalDataProto.KKLocalItemEquipEffect equipEff = m_equipmentItemInfo.m_equipEffectInfo;
                switch (type)
                {
                    case KKItem.EquipmentIncAbilityType.E_INC_PHYSICAL_ATK:
                    case KKItem.EquipmentIncAbilityType.E_INC_PHYSICAL_DEF:
                    case KKItem.EquipmentIncAbilityType.E_INC_MAGICAL_ATK:
                    case KKItem.EquipmentIncAbilityType.E_INC_MAGICAL_DEF:
                    case KKItem.EquipmentIncAbilityType.E_INC_SPEED:
                    case KKItem.EquipmentIncAbilityType.E_INC_HIT_HEART_RATE:
                        {
                            // The six level-style abilities return the flat level increase,
                            // m_abilityIncLv.
                            ret = equipEff.m_abilityIncLv;
                        }
                        break;
                    case KKItem.EquipmentIncAbilityType.E_INC_DODGE_CHANCE:
                    case KKItem.EquipmentIncAbilityType.E_INC_HIT_RATE:
                        {
                            // Dodge chance and hit rate return m_abilityIncPercent instead, so for
                            // these two this getter gives the same value as
                            // GetEquipmentAbilityIncPercent.
                            ret = equipEff.m_abilityIncPercent;
                            break;
                        }
                    default:
                        Debug.LogError("GetEquipmentAbilityIncL, wrong type="+(int)type);
                        break;
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// Uses the same equipment-type, ability-type and card-id gating as GetEquipmentAbilityIncLv,
    /// but every recognised ability type returns m_abilityIncPercent.
    /// </summary>
    public float GetEquipmentAbilityIncPercent(KKItem.EquipmentIncAbilityType type)
    {
        float ret = 0f;
        if (GetEquipmentType() == KKItem.EquipmentType.E_INC_BASE_ABILITY)
        {
            if ((int)type == m_equipmentItemInfo.m_equipEffectInfo.m_abilityIncType)
            {
                if (m_equipmentItemInfo.m_equipEffectInfo.m_requirePokemonIdList.Count > 0 && m_equipmentItemInfo.m_equipEffectInfo.m_requirePokemonIdList[0] > 0)
                {
                    if (!m_equipmentItemInfo.m_equipEffectInfo.m_requirePokemonIdList.Contains(m_cardInfo.cardId))
                    {
                        return ret;
                    }
                }
                LocalDataProto.KKLocalItemEquipEffect equipEff = m_equipmentItemInfo.m_equipEffectInfo;
                switch (type)
                {
                    case KKItem.EquipmentIncAbilityType.E_INC_PHYSICAL_ATK:
                    case KKItem.EquipmentIncAbilityType.E_INC_PHYSICAL_DEF:
                    case KKItem.EquipmentIncAbilityType.E_INC_MAGICAL_ATK:
                    case KKItem.EquipmentIncAbilityType.E_INC_MAGICAL_DEF:
                    case KKItem.EquipmentIncAbilityType.E_INC_SPEED:
                    case KKItem.EquipmentIncAbilityType.E_INC_HIT_HEART_RATE:
                    case KKItem.EquipmentIncAbilityType.E_INC_DODGE_CHANCE:
                    case KKItem.EquipmentIncAbilityType.E_INC_HIT_RATE:
                        {
                            ret = equipEff.m_abilityIncPercent;
                            break;
                        }
                    default:
                        Debug.LogError("GetEquipmentAbilityIncPercent, wrong type="+(int)type);
                        break;
                }
            }
        }
        return ret;
    }
    /// <summary>
    /// 得到装备增加属性的比率
    /// </summary>
    /// <param name="elementType"></param>
    /// <returns></returns>
    //----------------------------------------------------
    public float GetEquipmentElementInc(KKPMElementType elementType)
    {
        // Starts at 1.0 as a neutral multiplier. Non-element equipment, or a different element,
        // leaves the scaled value unchanged; a matching element returns m_skillIncreaseCoe.
        float ret = 1.0f;
        if (GetEquipmentType() == KKItem.EquipmentType.E_INC_SKILL_ELEMENT)
        {
            if ((int)elementType == m_equipmentItemInfo.m_equipEffectInfo.m_elementType)
            {
                ret = (m_equipmentItemInfo.m_equipEffectInfo.m_skillIncreaseCoe);
            }
        }
        return ret;
    }
    /// <summary>
    /// 得到道具的BUFF信息
    /// </summary>
    /// <returns></returns>
    //----------------------------------------------------
    public LocalDataProto.KKLocalBuffInfo GetEquipmentBuffInfo()
    {
        if (m_equipmentItemInfo != null)
        {
            // A buff id of 0 or less means the item carries no buff, and null is returned.
            if (m_equipmentItemInfo.m_equipEffectInfo.m_buffId > 0)
            {
                return KKSkillDataMgr.SharedInstance().GetBuffInfo(m_equipmentItemInfo.m_equipEffectInfo.m_buffId);
            }
        }
        return null;
    }

    /// <summary>
    /// 给设置到道具上的敌人增加Buff
    /// </summary>
    //-------------------------------------------------
    public void AddEquipmentBuff(KKCharacterEntity entity)
    {
        if (m_equipmentItemInfo != null)
        {
            if (m_equipmentItemInfo.m_equipEffectInfo.m_buffId > 0)
            {
                // The buff is rolled against m_buffHitRate on each call, so it can fail. On
                // success the target gets the buff type for a duration drawn between m_time and
                // m_maxTime, with a null creator.
                bool bHappend = KKGameUtils.ProbabilityHappend(m_equipmentItemInfo.m_equipEffectInfo.m_buffHitRate);
                if (bHappend)
                {
                    LocalDataProto.KKLocalBuffInfo buff = KKSkillDataMgr.SharedInstance().GetBuffInfo(m_equipmentItemInfo.m_equipEffectInfo.m_buffId);
                    entity.AddBufferDynamic(buff.m_buffType, KKGameUtils.RandomRange(buff.m_time, buff.m_maxTime), null);
                }
            }
        }
    }
    //-------------------------------------------------------------------
    public LocalDataProto.KKLocalItemInfo GetEquipmetnItemInfo()
    {
        return m_equipmentItemInfo;
    }
    /// <summary>
    /// 移动到目标完成
    /// </summary>
    //----------------------------------------------------------
    void MoveFinishedProc(GameObject owner)
    {
        // The callback stored by MoveToPosition runs first, and then sound effects are stopped on
        // every arrival, whether or not a callback was set.
        if (m_onMoveFinished != null)
        {
            m_onMoveFinished(owner);
        }
        KKSoundMgr.StopSoundEffect();
    }

	/// <summary>
	/// 全状态入口
	/// </summary>
	//----------------------------------------------------------------
	public virtual void GlobalStateEnter()
	{
		
	}

	/// <summary>
	/// 全状态执行
	/// </summary>
	//----------------------------------------------------------------
	public virtual void GlobalStateExecute()
	{
        //如果能累计角色AT 且 当前 角色AT活跃标记和出手标记都为false
        if (CheckIfCanRunningAT())
        {
            // AT accumulates on every global tick whenever CheckIfCanRunningAT allows it, whatever
            // state the entity is currently in.
            DoRunningAT();
        }

        // Only an idle entity is moved into the prepare-attack state, and only while the battle
        // has started and is not finished. Entities in other states are left to their own
        // transitions.
        if (m_battleState == KKEntityBattleState.E_IDLE && CheckIfCanAttack() && !KKBattleEntityManager.BattleIsFinished()
            && KKBattleEntityManager.IsBattleStarted())
        {
            m_stateMachine.ChangeState(new KKCharacterEntity_PrepareAttackState());
        }

	}

	/// <summary>
	/// 全状态出口
	/// </summary>
	//-----------------------------------------------------------------
	public virtual void GlobalStateExit()
	{
		
	}

    /// <summary>
    /// 把自己可以攻击的卡片加入到攻击序列
    /// </summary>
    //-----------------------------------------------------
    void CheckIfCanAddToAttackerQueue()
    {
        // Dead entities are never added to the attacker queue.
        if (m_battleState == KKEntityBattleState.E_DEAD)
        {
            return;
        }
        // Only the first active normal-attack timer is queued. The loop breaks after one match, so
        // each call adds at most one entry.
        for (int i = 0; i < m_activeTimeList.Count; ++i)
        {
            if (m_activeTimeList[i].m_eType == KKBattleActiveTime.AttackType.E_NORMAL_ATTACK)
            {
                if (m_activeTimeList[i].IsActive())
                {
                    KKBattleEntityManager.AddAttackerQueue(m_activeTimeList[i]);
                    break;
                }
            }
        }
    }
    /// <summary>
    /// 真正进行加血的处理
    /// </summary>
    /// <param name="temp"></param>
    /// <returns></returns>
    //---------------------------------------------------------------------
    private System.Collections.IEnumerator DelayToHealing(KKHealing temp)
    {
        // Waits m_delayToShowText seconds before healing, so both the HP change and the rounded
        // "+N" floating text appear after that delay.
        yield return new WaitForSeconds(temp.m_delayToShowText);
        AddCurrHp(temp.m_healingHp);
        KKFloatingText.CreateHealingText(transform.parent, string.Format("+{0}", Mathf.RoundToInt(temp.m_healingHp)), GetFloatingTextPos(), 1.2f);
        // m_healingHp is zeroed after use, so running this coroutine again with the same KKHealing
        // instance adds no further HP.
        temp.m_healingHp = 0;
    }

    //------------------------------------------------------------------
	public virtual bool GlobalStateOnMessage(KKCharacterEntity entity, Telegram telegram)
	{
        bool bRet = false;
        switch ((KKBattleMsgID)telegram.mMsgId)
        {
            case KKBattleMsgID.E_BT_SOMEONE_ATTACK_YOU:
                // The attacker list holds no duplicates; a repeated attack message from the same
                // entity leaves it unchanged.
                if (!m_attackerList.Contains((KKCharacterEntity)telegram.mUserData))
                {
                    m_attackerList.Add((KKCharacterEntity)telegram.mUserData);
                }
                bRet = true;
                break;

            case KKBattleMsgID.E_BT_ATTACK_FINISHED:
                // Removing an entity that is not in the list leaves the list unchanged, because
                // List.Remove simply returns false.
                m_attackerList.Remove((KKCharacterEntity)telegram.mUserData);
                bRet = true;
                break;
            //石化
            case KKBattleMsgID.E_BT_STONE:
                {
                    // Dead entities ignore the stone message, but it still counts as handled.
                    if (m_battleState != KKEntityBattleState.E_DEAD)
                    {
                        m_stateMachine.ChangeState(new KKCharacterEntity_StoneState());
                    }
                    bRet = true;
                }
                break;
            //走向战斗地点
            case KKBattleMsgID.E_BT_BATTLE_MOVE_TO_STAGE:
                {
                    MoveToBattleStage();
                    bRet = true;
                    break;
                }
            //通知开始战斗
            case KKBattleMsgID.E_BT_BATTLE_START:
                {
                    //对象在此时放到战斗场景
                    transform.localPosition = m_prepareCombatPos;
                    // The position is set first. The idle state is entered again only when not
                    // already idle, so an idle entity does not rerun IdleStateEnter.
                    if (m_battleState != KKEntityBattleState.E_IDLE)
                    {
                        m_stateMachine.ChangeState(new KKCharacterEntity_IdleState());
                    }
                    bRet = true;
                }
                break;
            //当前波清理
            case KKBattleMsgID.E_BT_CURR_WAVE_CLEAR:
                {
                    // Clearing a wave removes every debuff from this entity.
                    RemoveAllDebuff();
                    bRet = true;
                    break;
                }

            //战场进入下一个地形
            case KKBattleMsgID.E_BT_GOTO_NEXT_STAGE:
                {
                    // ResetAT(1) runs before the move state is set. The move target is the current
                    // local position shifted 12 units along x.
                    ResetAT(1);
                    //移动到新的地点
                    m_stateMachine.ChangeState(new KKCharacterEntity_MoveAheadState(transform.localPosition + new Vector3(12f, 0, 0)));
                    bRet = true;
                    break;
                }
            //战斗结束
            case KKBattleMsgID.E_BT_BATTLE_END:
                {
                    // mUserData carries the win flag. All AT is reset either way, but only a win
                    // switches to the victory state; a loss leaves the current state as it is.
                    bool bWin = (bool)telegram.mUserData;
                    //重置行动力系统
                    ResetAllAT();
                    if (bWin)
                    {
                        m_stateMachine.ChangeState(new KKCharacterEntity_VictoryState());
                    }
                    bRet = true;
                }
                break;

            //Healing once
            case KKBattleMsgID.E_BT_HEALING_ONCE:
                {
                    // The heal is applied at once here, unlike in DelayToHealing. The effect is
                    // optional, placed at this entity's local position, and handed to KKGOKillSelf
                    // with DelayToDestroy.
                    KKHealing temp = (KKHealing)telegram.mUserData;
                    AddCurrHp(temp.m_healingHp);
                    if(!string.IsNullOrEmpty(temp.m_effectPath))
                    {
                        GameObject ob = Instantiate(Resources.Load(temp.m_effectPath)) as GameObject;
                        ob.transform.localPosition = transform.localPosition;
                        ob.transform.localScale = Vector3.one;
                        KKGOKillSelf.Create(ob, temp.DelayToDestroy);
                    }
                    bRet = true;
                    break;
                }
            //Healing all
            case KKBattleMsgID.E_BT_HEALING_ALL:
                {
                    // Here mUserData is an int amount. The effect prefab path is fixed, and 2 is
                    // passed to KKGOKillSelf as its lifetime.
                    int temp = (int)telegram.mUserData;
                    AddCurrHp(temp);
                    GameObject ob = Instantiate(Resources.Load("Effects/Heroes/SH_Eff_WhiteMage/SH_Eff_WhiteMage_F_SpecialSkill_03")) as GameObject;
                    ob.transform.localPosition = transform.localPosition;
                    ob.transform.localScale = Vector3.one;
                    KKGOKillSelf.Create(ob, 2);
                    bRet = true;
                    break;
                }
            //攻击类型的DIRECT伤害
            case KKBattleMsgID.E_BT_ATT_DIRECT_HURT:
                {
                    // The attacker is resolved from the sender id and the skill is read from
                    // mUserData. The bullet info is built from the first bullet entry of the
                    // cloned skill, so that skill must have at least one bullet.
                    KKCharacterEntity attacker = (KKCharacterEntity)MyStateMachine.EntityManager.Instance().GetEntityFromId(telegram.mSender);
                    KKSkillInfo skillInfo = (KKSkillInfo)telegram.mUserData;
                    KKSkillInfo tempInfo = skillInfo.Clone();

                    KKBullet.Info info = new KKBullet.Info();
                    info.SetInfo(tempInfo.m_bulletList[0]);

                    info.m_isPhysical = tempInfo.IsPhysicalAttack();
                    info.m_owner = attacker;
                    info.m_targetEntity = this;
                    info.m_targetPos = GetHitPoint();
                    // Hit rate is set to 1, and both the target and the target position point at
                    // this entity, so the bullet is aimed straight at it.
                    info.m_hitRate = 1;

                    // Skill type 5 marks a combination skill: damage comes from the attacker's
                    // combination damage and dodge chance is ignored. Other skills get their
                    // damage through SetDamage from the attacker's current physical or magical
                    // damage.
                    if (skillInfo.m_eSkillType == 5)
                    {
                        info.m_isCombinationSkill = true;
                        info.m_damage = (float)attacker.GetCombinationSkillDmg();
                        info.m_ingoreDodgeChance = true;
                    }
                    else
                    {
                        info.SetDamage(tempInfo, attacker.GetCurrDamage(info.m_isPhysical));
                    }

                    // Created with no source object, starting at this entity's own hit point.
                    KKBulletManager.CreateBullet(null, GetHitPoint(), info);
                   bRet = true;
                    break;
                }
            case KKBattleMsgID.E_BT_COMBINATION_SKILL_CALL_PARTNER:
                {
                    // Stores the partner, broadcasts a queue portrait update for this entity with
                    // false, and then enters the combination skill state.
                    m_combinationSkillPartner = (KKCharacterEntity)telegram.mUserData;
                    Messenger.Broadcast<KKCharacterEntity, bool>(KKMacro.CST_UPDATE_QUEUE_PORTRAIT, this,false);
                    m_stateMachine.ChangeState(new KKCharacterEntity_CombinationSkillState());
                }
                break;
            default:
                break;
        }
		
		return false;
	}

    /// <summary>
    /// 收到攻击 计算伤害
    /// </summary>
    /// <param name="skillId"></param>
    /// <param name="bullet"></param>
    //-----------------------------------------------------------------
    float BeHitted(int skillId, KKBullet bullet)
    {
        // A bullet that this entity fired at itself while confused is cancelled by a focus band.
        // It returns 0 damage and shows a dialog line before any HP is touched.
        if (bullet.GetInfo().m_owner == this)
        {
            KKCharacterBuffer confusedBuffer = bullet.GetInfo().m_owner.FindBuffer(KKCharacterBuffer.BuffType.Confused);
            if (confusedBuffer != null && GetEquipmentType() == KKItem.EquipmentType.E_FOCUS_BAND)
            {
                Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, string.Format(Localization.Get("BATTLE_DLG_10032"), m_characterName));
                return 0;
            }
        }

        KKSkillInfo skillInfo = bullet.GetInfo().m_bulletSkillInfo;
        // Damage is applied through DecCurrHp before anything else. hp holds the amount it returns
        // and is reused below for the Injury record, fury and statistics.
        float hp = DecCurrHp(KKAttackCntx.Create(bullet, this), bullet);
        // Mode 3 skills leave the normal path after DecCurrHp has already run. Protect cancels
        // them with a tip and returns 0. Endure leaves 1 HP; otherwise HP is set to 0 and the
        // entity dies. Example: Endure with 40 HP left after DecCurrHp returns 39. This path adds
        // no Injury, fury or damage statistics.
        if (skillInfo.m_modeList.Contains(3))
        {
            string textTips = string.Format(Localization.Get("BATTLE_DLG_043"), bullet.GetInfo().m_bulletSkillInfo.m_name, m_characterName);

            KKCharacterBuffer protectBuffer = FindBuffer(KKCharacterBuffer.BuffType.Protect);
            if (protectBuffer)
            {
                KKGameUtils.ShowBattleTips(textTips);
                return 0;
            }

            KKCharacterBuffer endureBuffer = FindBuffer(KKCharacterBuffer.BuffType.Endure);

            if (endureBuffer)
            {
                hp = GetCurrHp() - 1;
                SetCurrHp(1, false);

            }
            else
            {
                hp = GetCurrHp();
                SetCurrHp(0, false);
                ChangeToDeadState();
            }
            return hp;
        }
        // Each hit that reaches here is recorded with the attacker's card id, the amount, the
        // skill id, the turn count and the skill class type.
        Injury temp = new Injury();
        temp.CardId = bullet.GetInfo().m_owner.m_cardInfo.id;
        temp.InjuryValue = hp;
        temp.SkillId = skillId;
        temp.Round = KKBattleTurnMgr.m_staTurnCount;
        temp.Type = bullet.GetInfo().m_bulletSkillInfo.m_classType;
        InjuryList.Add(temp);


            // Fury grows by the amount GetBeHitedFury derives from the damage taken and the
            // default HP.
            UpdateFury(KKSkillDataMgr.GetBeHitedFury(hp, GetDefaultHp()));

        //受伤处理
        if (GetCurrHp() <= 0)
        {
            //执念
            KKCharacterBuffer destinyBondBuffer = FindBuffer(KKCharacterBuffer.BuffType.DestinyBond);
            // DestinyBond also kills the bullet's owner, setting its HP to 0 before switching it
            // to the dead state.
            if (destinyBondBuffer != null)
            {
                bullet.GetInfo().m_owner.SetCurrHp(0, true);
                bullet.GetInfo().m_owner.ChangeToDeadState();
            }
            //进入死亡
            if (m_battleState != KKEntityBattleState.E_DEAD)
            {
                // Damage is credited to the attacker only if this entity was not already dead, so
                // a hit on a dead entity adds nothing to m_damageStatistics.
                bullet.GetInfo().m_owner.m_damageStatistics += (int)hp;
                ChangeToDeadState();
            }
        }
        else
        {
            //伤害统计
            bullet.GetInfo().m_owner.m_damageStatistics += (int)hp;

            //自动增加hp的果实
            if (IsAutoAddHpBerries())
            {
                // The HP berry is only checked on hits that are survived, after the damage has
                // been applied, so it can fire just after HP drops to half.
                BerriesAutoAddHp();
            }
            // Only idle, preparing or already be-hit entities switch to the be-hit state; an
            // entity in any other state keeps its current one.
            if (m_battleState == KKEntityBattleState.E_IDLE || m_battleState == KKEntityBattleState.E_PREPARE_TO_ATTACK ||
            m_battleState == KKEntityBattleState.E_BE_HITTED)
            {
                m_stateMachine.ChangeState(new KKCharacterEntity_BeHittedState());
            }
        }
        return hp;
    }




   
    /// <summary>
    /// 角色IDLE
    /// </summary>
    public void IdleStateEnter()
    {
        // Entering idle resets the face, loops the idle animation and shows the HP bar for
        // enemies. If HP is already 0 or less, it switches straight to the dead state.
        SetBattleState(KKEntityBattleState.E_IDLE);
        ResetEmoji();
        KKGameEntityUtils.PlayAnimation(m_animation, "idle", 0.3f, true);
        if (m_eCamp == CampType.E_ENEMY)
        {
            ShowHpBar();
        }
        if (GetCurrHp() <= 0)
        {
            ChangeToDeadState();
        }
    }

    /// <summary>
    /// 角色IDLE ex
    /// </summary>
    public void IdleStateExecute()
    {
    }

    /// <summary>
    /// 角色IDLE  ex
    /// </summary>
    public void IdleStateExit()
    {
        // Enemy HP bars shown on idle entry are hidden again on exit; player-side entities are
        // untouched.
        if (m_eCamp == CampType.E_ENEMY)
        {
            HideHpBar();
        }
    }

    public bool IdleStateOnMessage(KKCharacterEntity entity, Telegram telegram)
    {
        return false;
    }
    //--------------------------------------------------------------------------------------------
    public bool PrepareAttackMessageHandler(Telegram telegram)
    {
       
        return false;
    }
    /// <summary>
    /// 眨眼处理
    /// </summary>
    //--------------------------------------------------------------------------------------------
    private IEnumerator CheckAndDoBlink()
    {
        // Loops until PrepareAttackStateExit stops it. With no exception buffer, it closes the
        // eyes for 0.1 seconds after a random 3 to 6 second wait; otherwise it waits one frame and
        // checks again.
        while(true)
        {
            if(HaveExceptionBuffer()==null)
            {
                yield return new WaitForSeconds(UnityEngine.Random.Range(3f,6f));
                SetEmoji(KKCharacterDataMgr.EmojiType.E_EYE_CLOSE);
                yield return new WaitForSeconds(0.1f);
                ResetEmoji();
            }
            else
            {
                yield return null;
            }
        }
        
    }
    //--------------------------------------------------------------------------------------------
    public void PrepareAttackStateEnter()
    {
        SetBattleState(KKEntityBattleState.E_PREPARE_TO_ATTACK);
        
        // Started by name, so that StopCoroutine with the same string can stop it in
        // PrepareAttackStateExit.
        StartCoroutine("CheckAndDoBlink");
    }
    //--------------------------------------------------------------------------------------------
    public void PrepareAttackStateExecute()
    {
        
    }
    //--------------------------------------------------------------------------------------------
    public void PrepareAttackStateExit()
    {
        // Leaving clears m_isInOrder, hides an enemy's HP bar and stops the blink coroutine
        // started on entry.
        m_isInOrder = false;
        if (m_eCamp == CampType.E_ENEMY)
        {
            HideHpBar();
        }
        
        StopCoroutine("CheckAndDoBlink");
    }
    protected void MoveToPosition(float speed, Vector3 targetPos, KKMoveTowards.Finished onFinished)
    {
        // Only one move callback is kept: a new move replaces any pending callback, and
        // MoveFinishedProc invokes whichever is stored on arrival.
        m_onMoveFinished = onFinished;
        KKMoveTowards.Create(this.gameObject, speed, 0, targetPos, MoveFinishedProc);
    }


    //-------------------------------------------------------------------
    protected void MoveBackFinished(GameObject owner)
    {
        // The avatar is flipped on arrival before the entity returns to idle.
        KKGameEntityUtils.Flip(m_avatar.transform);
        //前置移动的行为结束，切换到idle
        m_stateMachine.ChangeState(new KKCharacterEntity_IdleState());
    }
	/// <summary>
	/// 进入攻击入口
	/// </summary>
    //----------------------------------------------------
	public virtual void NormalAttackStateEnter()
	{
        // The target list is cleared before FindEnemies searches using the normal attack's
        // priority.
        m_targetList = null;
        FindEnemies(m_normalAttackInfo.m_attackPriority);
        SetBattleState(KKEntityBattleState.E_NORMAL_ATTACK);
	}

	/// <summary>
	/// 进入攻击执行状态
	/// </summary>
	//--------------------------------------------------
	public virtual void NormalAttackStateExecute()
	{

	}

	/// <summary>
	/// 进入攻击出口
	/// </summary>
	//---------------------------------------------------------
	public virtual void NormalAttackStateExit()
	{
        // Leaving the attack state removes this entity from the attacker queue and calls
        // ResetAT(1), the same as the critical exit.
        KKBattleEntityManager.RemoveAttackerQueueByEntity(this);
        ResetAT(1);
	}


    //-------------------------------------------------------------
    public virtual bool AttackStateOnMessage(KKCharacterEntity entity, Telegram telegram)
    {
        return false;
    }

	/// <summary>
	/// 进入暴击入口
	/// </summary>
	//-----------------------------------------------------
	public virtual void CriticalAttackStateEnter()
	{
		m_targetList = null;
        FindEnemies(m_normalAttackInfo.m_attackPriority);

		SetBattleState(KKEntityBattleState.E_CRITICAL_ATTACK);

		// Sets up the same way as the normal attack, plus a "critical" floating text shown above
		// the entity.
		KKFloatingText.CreateBattleStateText(transform.parent, "critical", GetFloatingTextPos(), 1.5f);
	}

	/// <summary>
	/// 进入暴击执行状态
	/// </summary>
	//-------------------------------------------------
	public virtual void CriticalAttackStateExecute()
	{

	}

	/// <summary>
	/// 进入暴击出口
	/// </summary>
	//-------------------------------------------------
	public virtual void CriticalAttackStateExit()
	{
        // Exits the same way as the normal attack: the entity leaves the attacker queue and
        // ResetAT(1) runs.
        KKBattleEntityManager.RemoveAttackerQueueByEntity(this);
        ResetAT(1);
	}

	public virtual bool CriticalStateOnMessage(KKCharacterEntity entity, Telegram telegram)
    {
        return false;
    }


	/// <summary>
	/// 根据方向找到自动攻击目标
	/// </summary>
	/// <param name="skillInfo">目标表</param>
	//-----------------------------------------------------
	public List<KKCharacterEntity> FindTargetList(KKSkillInfo skillInfo)
	{
        // A null skill returns null, not an empty list.
        if (skillInfo == null)
        {
            return null;
        }
        // Effect types 7 and 9 select partners by priority. Any other effect first tries
        // HandleSpeFindTargt and returns m_targetList when that returns true; otherwise it falls
        // back to FindEnemies.
        if (skillInfo.m_eEffectType == 7 || skillInfo.m_eEffectType == 9)
        {
            return FindPartners(skillInfo.m_attackPriority);
        }
        else
        {
            if ( HandleSpeFindTargt(skillInfo) )
            {
                return m_targetList;
            }
            
            return FindEnemies(skillInfo.m_attackPriority);
        }
	}


}
