/*
 * Holds one character's combat stats plus level, star level and quality level. SetData fills these
 * stats for an enemy from its local config and level.
 */
using UnityEngine;
using protocol;
using LocalDataProto;

public class KKCharacterAbility {

    public int m_hp; //生命
    public int m_physicalDmg; //物理攻击
    public int m_magicalDmg; //法术攻击
    public int m_physicalDef; //物理防御
    public int m_magicalDef; //魔法防御
    public int m_speed; //速度
    /// <summary>
    /// These rates are fractions: the ability detail panel multiplies them by 100 to show
    /// percentages.
    /// </summary>
    public float m_criticalRate; //暴击率
    public float m_criticalDmg; //暴击伤害
    public float m_dodge; //闪避
    public float m_block; //格挡
    public float m_weaknessAtkRate; //弱点击伤害
    public float m_penetration; //克制buff百分比，属性只占当前人物等级的16%
    /// <summary>
    /// Level, star level and quality level start at 1, and SetData overwrites only m_lv, so star
    /// and quality keep their current values.
    /// </summary>
    public int m_lv = 1;
    public int m_starLv = 1;
    public int m_qualityLv = 1;

    //!!for boss
    public void SetData(KKLocalEnemyInfo enemyInfo) {
        // Each stat below comes from KKCharacterDataMgr.GetCardAbilityValue, given a base field of
        // enemyInfo.m_abilityInfo, its paired increment field and enemyInfo.m_lv. Two enemies that
        // share one config but differ in level get their stats from the same base and increment
        // values. Every field is overwritten, so earlier values do not carry over.
        m_lv = enemyInfo.m_lv;
        KKLocalAbilityInfo abilityData = enemyInfo.m_abilityInfo;
        m_hp = KKCharacterDataMgr.GetCardAbilityValue( abilityData.m_hp, abilityData.m_hpInc, enemyInfo.m_lv );
        m_physicalDmg = KKCharacterDataMgr.GetCardAbilityValue( abilityData.m_physicalDmg, abilityData.m_physicalDmgInc, enemyInfo.m_lv );
        m_magicalDmg = KKCharacterDataMgr.GetCardAbilityValue( abilityData.m_magicalDmg, abilityData.m_magicalDmgInc, enemyInfo.m_lv );
        m_physicalDef = KKCharacterDataMgr.GetCardAbilityValue( abilityData.m_physicalDef, abilityData.m_physicalDefInc, enemyInfo.m_lv );
        m_magicalDef = KKCharacterDataMgr.GetCardAbilityValue( abilityData.m_magicalDef, abilityData.m_magicalDefInc, enemyInfo.m_lv );
        m_speed = KKCharacterDataMgr.GetCardAbilityValue( abilityData.m_speed, abilityData.m_speedInc, enemyInfo.m_lv );
        m_criticalRate = KKCharacterDataMgr.GetCardAbilityValue( abilityData.m_criticalRate, abilityData.m_criticalRateInc, enemyInfo.m_lv );
        m_criticalDmg = KKCharacterDataMgr.GetCardAbilityValue( abilityData.m_criticalDmg, abilityData.m_criticalDmgInc, enemyInfo.m_lv );
        m_dodge = KKCharacterDataMgr.GetCardAbilityValue( abilityData.m_dodge, abilityData.m_dodgeInc, enemyInfo.m_lv );
        m_block = KKCharacterDataMgr.GetCardAbilityValue( abilityData.m_block, abilityData.m_blockInc, enemyInfo.m_lv );
        m_weaknessAtkRate = KKCharacterDataMgr.GetCardAbilityValue( abilityData.m_weaknessAtk, abilityData.m_weaknessAtk, enemyInfo.m_lv );
        m_penetration = KKCharacterDataMgr.GetCardAbilityValue(abilityData.m_penetration, abilityData.m_penetrationInc, enemyInfo.m_lv);
    }
}
