/*
 * Collects, from a bullet and its target, every input that the damage formula in
 * KKBattleDataMgr.CalcDamage reads.
 */
using UnityEngine;

using LocalDataProto;

public class KKAttackCntx
{
    public int m_attackerLv;
    public float m_damage;
    public float m_skillPower;
    public float m_targetDef;
    public float m_stab;                    // 属性相同系数 attack's element type is in the list of attacker's element types ? 1.5 : 1
    public KKPMElementType m_attackElementType;
    public KKPMElementType m_targetElementType1;
    public KKPMElementType m_targetElementType2;
    public bool m_haveForeSightBuffer;

    public float m_criticalFactor;          // 暴击系数
    public float m_otherFactor;             // 其他修正系数

    public bool m_isPursuit;

    public static KKAttackCntx Create(KKBullet bullet, KKCharacterEntity targetEntity)
    {
        KKAttackCntx cntx = new KKAttackCntx();

        cntx.m_attackerLv = bullet.GetInfo().m_owner.GetLv();
        cntx.m_attackElementType = (KKPMElementType)bullet.GetInfo().m_elementType;

        // Hitting a vital part doubles damage through the critical factor and also selects which
        // defend value is read below.
        if (bullet.GetInfo().m_isHitVitalpart == true)
        {
            cntx.m_criticalFactor = 2;
        }
        else 
        {
            cntx.m_criticalFactor = 1;
        }

        // Base damage is scaled by the owner's equipment increase for the attack element, e.g. 100
        // with an increase of 1.2 gives 120.
        cntx.m_damage = bullet.GetInfo().m_damage
            * bullet.GetInfo().m_owner.GetEquipmentElementInc(cntx.m_attackElementType);

        // Fixed at 1 here, so it leaves the product in CalcDamage unchanged.
        cntx.m_otherFactor = 1;

        cntx.m_skillPower = bullet.GetInfo().m_skillPower;

        // Same-element bonus: 1.5 when the attack element matches either of the owner's two
        // elements, otherwise 1.
        if (bullet.GetInfo().m_owner.GetElement1() == cntx.m_attackElementType || bullet.GetInfo().m_owner.GetElement2() == cntx.m_attackElementType)
        {
            cntx.m_stab = 1.5f;
        }
        else
        {
            cntx.m_stab = 1.0f;
        }

        // Physical bullets use physical defend and others magical defend; this value divides the
        // damage in CalcDamage.
        cntx.m_targetDef = bullet.GetInfo().m_isPhysical ? targetEntity.GetCurrPhysicalDefend(bullet.GetInfo().m_isHitVitalpart) : targetEntity.GetCurrMagicalDefend(bullet.GetInfo().m_isHitVitalpart);

        cntx.m_targetElementType1 = targetEntity.GetElement1();
        cntx.m_targetElementType2 = targetEntity.GetElement2();
        cntx.m_haveForeSightBuffer = targetEntity.IsExistBuffer(KKCharacterBuffer.BuffType.Foresight);

        cntx.m_isPursuit = targetEntity.GetIsPursuited();

        return cntx;
    }

    /// <summary>
    /// Returns null; no context is built.
    /// </summary>
    public static KKAttackCntx Create()
    {
        return null;
    }
}
