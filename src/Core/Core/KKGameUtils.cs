/*
 * Static battle helpers: percentage and ranged random rolls, accuracy and stat multipliers,
 * hit-count and power tables, copies of buff and bullet data, and small scene helpers. Every
 * random helper draws from one shared KKGameRandom in m_gameRandom. That field stays null until
 * CreateGameRandom runs, so that call must come first. The generator is deterministic, so the same
 * seed followed by the same sequence of helper calls gives the same results. BulletClone relies on
 * BufferClone to give each cloned bullet its own buff copies.
 */
using UnityEngine;
using System.Collections.Generic;

using LocalDataProto;


public static class KKGameUtils
{
    const float m_AccEvFixedValue = 3.0f;
    const float m_StatsFixedVaule = 2.0f;
    public static Vector3 MountRatation = new Vector3(90, 90, 0);
    public static string MountPoint = "Mounts_point";


    static KKGameRandom m_gameRandom = null;


    //概率算法，传进一个浮点数，以百分比计算概率。
    public static bool ProbabilityHappend(float probability)
    {
        // Random(100) gives 0..99, and adding 1 then dividing by 100 gives 0.01..1.00. So
        // probability is a fraction: 0.3 succeeds on 30 of the 100 outcomes, 0 never succeeds, and
        // 1 or more always does.
        float befloat = (float)m_gameRandom.Random(100);
        float realNum = befloat + 1;//排除0

        float temp = realNum / 100;

        return probability >= temp ? true : false;
    }

    public static float Accuracy(float Accuracyvalue, float Evasion)
    {
        // The gap is clamped to ±6, so the result ranges from 3/9 to 9/3, and equal values give
        // exactly 1.
        float fvalue = Accuracyvalue - Evasion;

        //边界值
        fvalue = Mathf.Clamp(fvalue, -6.0f, 6.0f);

        // A gap of 3 gives (3+3)/3 = 2, and a gap of -3 gives 3/(3+3) = 0.5, so opposite gaps give
        // reciprocal multipliers.
        if (fvalue >= 0)
        {
            float val = m_AccEvFixedValue + fvalue;
            return val / m_AccEvFixedValue;
        }
        else
        {
            float val = m_AccEvFixedValue + (-fvalue);
            return m_AccEvFixedValue / val;
        }
    }
    //修整能力值
    public static float StatsValueFix(float stats, float level)
    {
        // The level is clamped to ±6 but not rounded. Level 2 doubles stats (2/2+1), level -2
        // halves them (2/(2+2)), and the extremes are 4x and 0.25x.
        float adjustLevel = Mathf.Clamp(level, -6.0f, 6.0f);


        if (adjustLevel >= 0)
        {

            return stats * ((adjustLevel / m_StatsFixedVaule) + 1.0f);
        }
        else
        {

            return stats * (m_StatsFixedVaule / ((-adjustLevel) + m_StatsFixedVaule));
        }



    }

    public static int GetAttackNumber()
    {
        // Random(12) yields 0..11. Rolls 0-3 give 2 hits, 4-7 give 3, 8-9 give 4 and 10-11 give 5,
        // so the odds are 4, 4, 2 and 2 in 12.
        int random = m_gameRandom.Random(12);


        if (random <= 3)
        {
            return 2;

        }
        else if (3 < random && random <= 7)
        {
            return 3;

        }
        else if (7 < random && random <= 9)
        {
            return 4;

        }
        else if (9 < random && random <= 11)
        {
            return 5;

        }
        return 2;
    }

    /// <summary>
    /// 创建随机器
	/// 给予游戏一个统一的种子创建随机数
	/// 如果要制造不同的随机数则需要参入seed，默认seed为当前时间
	/// 要每次都在进入打斗时调用
	/// 不然随机数都是一组数
    /// </summary>
    public static void CreateGameRandom(int seed)
    {
        m_gameRandom = new KKGameRandom(seed);
    }

    public static bool IsHitVitalpart(int level)
    {
        int num = 100;

        // Levels outside 0..3 act like 0 or 3. A roll of 0 counts as the hit, so the chances are
        // 1/16, 1/8, 1/2 and certain.
        level = Mathf.Clamp(level, 0, 3);
        switch (level)
        {
            case 0:
                num = m_gameRandom.Random(16);
                break;
            case 1:
                num = m_gameRandom.Random(8);
                break;
            case 2:
                num = m_gameRandom.Random(2);
                break;
            case 3:
                num = 0;
                break;

        }

        if (num == 0)
        {
            return true;
        }

        return false;
    }


    ///
    /// 返回 [min,max]的闭合区间的整数
    ///
    public static int RandomRange(int min, int max)
    {
        int rangeRandom = 0;

        // The bound is the count of integers in [min,max]: min 3 and max 5 give Random(3) = 0..2,
        // shifted to 3..5. If max is below min, the bound is not positive, Random returns -1 and
        // the result is min-1.
        rangeRandom = max - min + 1;
        return m_gameRandom.Random(rangeRandom) + min;
    }
    ///
    /// 返回 [min,max]的闭合区间的小数
    ///
    public static float RandomRange(float min, float max)
    {
        // Both bounds are scaled by 100 and truncated toward zero, so only two decimals survive:
        // 0.5..1.257 becomes 50..125, and results step by 0.01.
        int minNum = (int)(min * 100);
        int maxNum = (int)(max * 100);
        int temp = KKGameUtils.RandomRange(minNum, maxNum);


        return temp / 100.0f;
    }

    //随机数产生器，产生[0,bound)的整数
    public static int Random(int bound)
    {
        return m_gameRandom.Random(bound);
    }

    /// <summary>
    /// Buffer Clone
    /// 克隆一个Buffer信息
    /// </summary>
    public static KKCharacterProfBuffInfo BufferClone(this KKCharacterProfBuffInfo bf)
    {
        KKCharacterProfBuffInfo newBf = new KKCharacterProfBuffInfo();
        newBf.m_actionType = bf.m_actionType;
        newBf.m_addType = bf.m_addType;
        newBf.m_buffProperty = bf.m_buffProperty;
        newBf.m_buffType = bf.m_buffType;
        newBf.m_buffValue = bf.m_buffValue;
        newBf.m_delay = bf.m_delay;
        newBf.m_durationTurn = bf.m_durationTurn;
        // The other fields are assigned directly. The effect entries are appended into the clone's
        // own list, so the two lists are separate objects.
        newBf.m_effectInList.AddRange(bf.m_effectInList);
        newBf.m_effectOut = bf.m_effectOut;
        newBf.m_effectStart = bf.m_effectStart;
        newBf.m_hitRate = bf.m_hitRate;
        newBf.m_id = bf.m_id;
        newBf.m_isAutoClearAfterBattle = bf.m_isAutoClearAfterBattle;
        newBf.m_isPassive = bf.m_isPassive;
        newBf.m_isPhysical = bf.m_isPhysical;
        newBf.m_maxDurationTurn = bf.m_maxDurationTurn;
        newBf.m_rate = bf.m_rate;
        newBf.m_skillId = bf.m_skillId;
        newBf.m_specialArgs = bf.m_specialArgs;
        newBf.m_targetType = bf.m_targetType;
        return newBf;
    }


    /// <summary>
    /// Feature  :     Bullet Clone
    /// Description：  克隆一个子弹信息
    /// </summary>
    public static KKCharacterProfBulletInfo BulletClone(this KKCharacterProfBulletInfo bulletinfo)
    {
        KKCharacterProfBulletInfo newB = new KKCharacterProfBulletInfo();
        newB.m_buffHitRate = bulletinfo.m_buffHitRate;
        newB.m_skillId = bulletinfo.m_skillId;
        newB.m_skillPower = bulletinfo.m_skillPower;
        newB.m_shakeTime = bulletinfo.m_shakeTime;
        newB.m_shakePos = bulletinfo.m_shakePos;
        newB.m_prefabPath = bulletinfo.m_prefabPath;
        newB.m_prefabOffsetX = bulletinfo.m_prefabOffsetX;
        newB.m_prefabFlipType = bulletinfo.m_prefabFlipType;
        newB.m_prefabDelayDestroy = bulletinfo.m_prefabDelayDestroy;
        newB.m_offsetPosList.AddRange(bulletinfo.m_offsetPosList);
        newB.m_offsetPos = bulletinfo.m_offsetPos;
        newB.m_isPhysical = bulletinfo.m_isPhysical;
        newB.m_isParabolaMove = bulletinfo.m_isParabolaMove;
        newB.m_isMeeleeAtk = bulletinfo.m_isMeeleeAtk;
        newB.m_isLookAtTarget = bulletinfo.m_isLookAtTarget;
        newB.m_isHitFoot = bulletinfo.m_isHitFoot;
        newB.m_isGenAtTarget = bulletinfo.m_isGenAtTarget;
        newB.m_isEffectOnly = bulletinfo.m_isEffectOnly;
        newB.m_ingoreDodgeChance = bulletinfo.m_ingoreDodgeChance;
        newB.m_hitSoundInfo = bulletinfo.m_hitSoundInfo;
        newB.m_hitRate = bulletinfo.m_hitRate;
        newB.m_hitEffPath = bulletinfo.m_hitEffPath;
        newB.m_hitEffOffset = bulletinfo.m_hitEffOffset;
        newB.m_hitEffNeedFlip = bulletinfo.m_hitEffNeedFlip;
        newB.m_hitEffDelayDestroy = bulletinfo.m_hitEffDelayDestroy;
        newB.m_hitDelay = bulletinfo.m_hitDelay;
        newB.m_generateTime = bulletinfo.m_generateTime;
        newB.m_elementType = bulletinfo.m_elementType;
        newB.m_delay = bulletinfo.m_delay;
        newB.m_damage = bulletinfo.m_damage;
        newB.m_criticalRate = bulletinfo.m_criticalRate;
        newB.m_colliderSize = bulletinfo.m_colliderSize;
        // Each buff goes through BufferClone, so editing a buff on the clone leaves the source
        // bullet's buffs unchanged.
        for (int i = 0; i < bulletinfo.m_buffInfoList.Count; i++)
        {
            KKCharacterProfBuffInfo bufInfo = bulletinfo.m_buffInfoList[i].BufferClone();
            newB.m_buffInfoList.Add(bufInfo);
        }
        return newB;
    }

    public static float GetAnimationStateLength(string aniname, Animation an)
    {
        if (an != null)
        {
            AnimationState state = an[aniname];
            if (state != null)
            {
                // Dividing clip length by playback speed gives the real duration: a 2 s clip at
                // speed 2 lasts 1 s. A missing Animation or state yields 0.
                return state.length / state.speed;
            }
        }
        return 0;
    }

    public static void ShowBattleTips(string tips)
    {
        Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, tips);
    }

    public static int GetPowerByLeftHp(int currenthp, int maxhp)
    {
        if (maxhp == 0)
            return 0;

        // Remaining HP is mapped onto a 0..64 scale. For example, 10 of 100 HP gives 6.4, which
        // falls in the 100 band, while full HP gives 64 and power 20. Lower HP gives higher power,
        // up to 200.
        float per = (float)currenthp / (float)maxhp;
        int power = 0;
        float val = per * 64f;
        if (val < 2f)
        {
            power = 200;
        }
        else if (val >= 2f && val < 6f)
        {
            power = 150;
        }
        else if (val >= 6f && val < 13f)
        {
            power = 100;
        }
        else if (val >= 13f && val < 22f)
        {
            power = 80;
        }
        else if (val >= 22f && val < 43f)
        {
            power = 40;
        }
        else
        {
            power = 20;
        }
        return power;
    }

    public static void DelAllChild(GameObject parentTarget)
    {
        if(parentTarget==null || parentTarget.transform==null)
        {
            return;
        }
        Transform childTransform = null;
        for (int i = 0; i < parentTarget.transform.childCount; i++)
        {
            childTransform = parentTarget.transform.GetChild(i);
            // Destroy only takes effect at the end of the frame. Deactivating the child hides it
            // at once, and childCount stays stable during the loop. DetachChildren then empties
            // the parent immediately.
            childTransform.gameObject.SetActive(false);
            GameObject.DestroyObject(childTransform.gameObject);
        }
        parentTarget.transform.DetachChildren();
    }

	public static KKPMElementType FindTypeOppressive(KKPMElementType type)
	{
		// Scans element indices 0..17 and keeps the last index whose factor is below 1. The first
		// factor of exactly 0 stops the scan, and that index is returned. E_NONE is returned when
		// no factor is below 1.
		int totalTypeNbr = 18;
		float factor = 0f;
		KKPMElementType result = KKPMElementType.E_NONE;
		for(int i=0; i<totalTypeNbr; i++)
		{
			factor = KKPMElementCntx.GetFactor((int)type, i);
			if(factor<1f)
			{
				result = (KKPMElementType)i;
				if(factor==0f)
				{
					break;
				}
			}
		}
		return result;
	}
	
	public static int GetMagnitudeSkillPower()
	{
		// A roll of 0..99 falls into bands of 5, 10, 20, 30, 20, 10 and 5 values; for example, 40
		// lands in 35..64 and gives 70.
		int i = Random(100);
		int result = 0;
		if(i<5)
		{
			result = 10;
		}
		else if(i<15)
		{
			result = 30;
		}
		else if(i<35)
		{
			result = 50;
		}
		else if(i<65)
		{
			result = 70;
		}
		else if(i<85)
		{
			result = 90;
		}
		else if(i<95)
		{
			result = 110;
		}
		else if(i<100)
		{
			result = 150;
		}
		return result;
	}
}
