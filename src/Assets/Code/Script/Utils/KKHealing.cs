/*
 * Holds one healing instance: a copy of a profile healing config plus its owner, its skill type
 * and the amount to heal. Instances come from a config through Create, or directly from an effect
 * path and amount. Clone copies every field of the instance.
 */
using LocalDataProto;
using UnityEngine;

public class KKHealing : KKCharacterProfHealingInfo
{
    public KKCharacterEntity m_owner;

    public KKSkillInfo.SkillType m_belongSkillType;

    //本次治疗量
    public float m_healingHp;

    public float DelayToDestroy
    {
        set
        {
            // A value of 0 is stored as 2 seconds, and negative values are stored unchanged.
            m_delayToDestroy = value == 0 ? 2f : value;
        }

        get
        {
            return m_delayToDestroy;
        }
    }

    public KKHealing Clone()
    {
        // The copy is shallow, so both instances share the same owner entity.
        return new KKHealing
        {
            m_effectPath = m_effectPath,
            m_healingHp = m_healingHp,
            m_healingPercent = m_healingPercent,
            m_extraHealingHp = m_extraHealingHp,
            m_delay = m_delay,
            m_delayToDestroy = m_delayToDestroy,
            m_delayToShowText = m_delayToShowText,
            m_delayToIdle = m_delayToIdle,
            m_owner = m_owner,
            m_belongSkillType=m_belongSkillType,
            m_isMagicalAtkPercent = m_isMagicalAtkPercent,
        };
    }

    public static KKHealing Create(KKCharacterProfHealingInfo data, KKCharacterEntity owner,KKSkillInfo.SkillType skillType)
    {
        // m_healingHp is not copied from the config, so it stays 0 here.
        return new KKHealing
        {
            m_effectPath = data.m_effectPath,
            m_healingPercent = data.m_healingPercent,
            m_extraHealingHp = data.m_extraHealingHp,
            m_delay = data.m_delay,
            m_delayToDestroy = data.m_delayToDestroy,
            m_delayToShowText = data.m_delayToShowText,
            m_delayToIdle = data.m_delayToIdle,
            m_isMagicalAtkPercent = data.m_isMagicalAtkPercent,
            m_owner = owner,
            m_belongSkillType = skillType
        };
    }

    public static KKHealing Create(string effectPath, float healingHp, float delayToShow)
    {
        // Gives a 2-second destroy delay.
        return Create(effectPath, healingHp, delayToShow, 2f);
    }

    public static KKHealing Create(string effectPath, float healingHp, float delayToShow, float delayToDestroy)
    {
        KKHealing healing = new KKHealing();
        healing.m_effectPath = effectPath;
        healing.m_healingHp = healingHp;
        // Zero or negative delays leave m_delayToDestroy at the base type's initial value.
        if (delayToDestroy > 0)
        {
            healing.m_delayToDestroy = delayToDestroy;
        }
        healing.m_delay = delayToShow;
        return healing;
    }
}
