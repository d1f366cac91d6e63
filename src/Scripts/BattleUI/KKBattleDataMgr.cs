/*
 * Holds per-battle state in a lazily created singleton: the current instance info, reward list,
 * used-item totals and flags, plus a static damage formula and a name check. Release drops the
 * instance, so the next SharedInstance call starts from fresh defaults, including an empty
 * used-item list.
 */
using System.Collections.Generic;
using LocalDataProto;
using protocol;

/// <summary>
/// this class is used for storaging battle data, like battle item info, battle attack info, etc.
/// </summary>
public class KKBattleDataMgr
{
    private static KKBattleDataMgr m_self = null;

    public const float CST_BATTLE_START_ILLU_TIME = 2f;
    public const float CST_BATTLE_END_ILLU_WIN_TIME = 1.7f;
    public const float CST_BATTLE_END_ILLU_LOST_TIME = 2.1f;

    public const float CST_BATTLE_ITEM_FOCUS_BAND_RANDVAL = 0.15f;
    public const float CST_BATTLE_ITEM_ATK_FIRST_RANDVAL = 0.25f; 

    private List<ItemMsg> m_battleRewardList;

    private List<int> m_rewardGoldList = new List<int>();
    public int m_waveAmount;

    public KKInstanceItem.Info m_currInstanceInfo;

    public bool m_battleIsWin = false;

    public bool m_isInSkillReview = false;

    public bool m_isNeedToCheckLastFieldBattle = true;

    public bool m_isLastTimeUsePokeball = false;

    public bool m_isAddingExp;

    public bool m_isEscapeBattle;

    private List<UsedItem> m_usedItemList = new List<UsedItem>();

    public static KKBattleDataMgr SharedInstance()
    {
        if (m_self == null)
        {
            m_self = new KKBattleDataMgr();
        }

        return m_self;
    }

    public void Release()
    {
        m_self = null;
    }

    //----------------------------------------  member function ------------------------------------------------------

    /// <summary>
    /// to get playing battle's instance type
    /// </summary>
    /// <returns></returns>
    public KKInstanceType GetCurrInstanceType()
    {
        // With no current instance the type falls back to E_TYPE_NORMAL, so IsPveCurrInstance also
        // returns true in that case.
        if (m_currInstanceInfo != null)
        {
            return m_currInstanceInfo.m_type;
        }
        // m_currInstanceInfo is null
        else
        {
            return KKInstanceType.E_TYPE_NORMAL;
        }
    }

    /// <summary>
    /// the npc info in current npc battle instance
    /// </summary>
    /// <returns></returns>
    public LocalDataProto.KKLocalNpc GetCurrNpcInfo()
    {
        // Unlike GetCurrInstanceType this has no null fallback and needs m_currInstanceInfo set;
        // the same holds for IsRealPvp and GetRealPvpSelfPlayerIndex.
        return m_currInstanceInfo.m_npcInfo;
    }

    public void SetRewardList(List<ItemMsg> rewardList)
    {
        // Keeps the caller's list object itself, so later changes to it are visible through
        // GetRewardList.
        m_battleRewardList = rewardList;
    }

    public List<ItemMsg> GetRewardList()
    {
        return m_battleRewardList;
    }

    public int GetPlayerRewardExp()
    {
        // Returns the count of the first entry with the fixed item id, or 0 when none matches; the
        // list must have been set first, since it is read without a null check.
        for (int i = 0; i < m_battleRewardList.Count; i++)
        {
            if (m_battleRewardList[i].itemId == 100000004)
            {
                return m_battleRewardList[i].itemCount;
            }
        }

        return 0;
    }

    /// <summary>
    /// get the battle gold reward of the instance
    /// </summary>
    /// <returns></returns>
    public int GetRewardGold()
    {
        // A null list or no matching id gives 0; only the first matching entry is read.
        if (m_battleRewardList != null)
        {
            for (int i = 0; i < m_battleRewardList.Count; i++)
            {
				if (m_battleRewardList[i].itemId == 100000001)
                {
                    return m_battleRewardList[i].itemCount;
                }
            }
        }
        return 0;
    }

    public int GetWaveRewardGold(int waveIndex)
    {
        return m_rewardGoldList[waveIndex];
    }

    public bool IsPveCurrInstance()
    {
        if (GetCurrInstanceType() == KKInstanceType.E_TYPE_NORMAL
            || GetCurrInstanceType() == KKInstanceType.E_TYPE_NPC
            || GetCurrInstanceType() == KKInstanceType.E_TYPE_DRAGON_CORRIDOR
            || GetCurrInstanceType() == KKInstanceType.E_STAR_PALACE
            )
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Merges by item id: calls (5, 1) then (5, 2) leave one entry with num 3. Amounts are added as
    /// given, negative ones included.
    /// </summary>
    public void UpdateUsingItem(int itemId, int amount)
    {
        bool isExist = false;

        for (int i = 0; i < m_usedItemList.Count; i++)
        {
            if (m_usedItemList[i].itemId == itemId)
            {
                isExist = true;
                m_usedItemList[i].num += amount;
                break;
            }
        }

        if (!isExist)
        {
            UsedItem usedItem = new UsedItem();
            usedItem.itemId = itemId;
            usedItem.num = amount;
            m_usedItemList.Add(usedItem);
        }
    }

    public List<UsedItem> GetUsedItemList()
    {
        return m_usedItemList;
    }

    /// <summary>
    /// is a current battle a real pvp battle.
    /// </summary>
    /// <returns></returns>
    public bool IsRealPvp()
    {
        if (m_currInstanceInfo.m_type == KKInstanceType.E_REAL_PVP)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// get the index of self player character in a current real pvp battle.
    /// </summary>
    /// <returns></returns>
    public int GetRealPvpSelfPlayerIndex()
    {
        return m_currInstanceInfo.m_playerStandPos;
    }

    /// <summary>
    /// to calculate the damage
    /// </summary>
    /// <param name="cntx"></param>
    /// <returns></returns>
    public static float CalcDamage(KKAttackCntx cntx)
    {
        // Worked example: level 50, damage 100, defend 50 and skill power 80 give
        // ((50*2+10)*0.004*(100/50)*80+2)*10 = 724; with stab 1.5, critical 1, other 1, element 1,
        // pursuit 1 and a random factor of 0.9 the total factor is 1.35 and the result 977.4.
        float damage = 0;

        float elementFactor = KKPMElementCntx.GetElementFactor(cntx.m_attackElementType, cntx.m_targetElementType1, cntx.m_targetElementType2, cntx.m_haveForeSightBuffer);
        // Random factor in hundredths from KKGameUtils.RandomRange(85, 100), so around 0.85 up to
        // 1.0 depending on that helper's bounds.
        float randomFactor = KKGameUtils.RandomRange(85, 100) * 0.01f;

        // A pursued target takes double damage.
        float pursuitFactor = cntx.m_isPursuit == true ? 2 : 1;

        // A skill power of 0 returns 0 outright, after the factors above were already computed.
        if (cntx.m_skillPower == 0)
        {
            return 0;
        }

        float totalFactor = cntx.m_stab * cntx.m_criticalFactor * cntx.m_otherFactor * elementFactor * randomFactor * pursuitFactor;

        damage = ((cntx.m_attackerLv * 2 + 10) * 0.004f * (cntx.m_damage / cntx.m_targetDef) * cntx.m_skillPower + 2) * 10 
            * totalFactor;


        return damage;
    }

    public static bool IsFourKing(string npcModelName)
    {
        // Exact, case-sensitive match against four fixed model names; a null name throws.
        if (npcModelName.Equals("PM_Hero_Lorelei")
            || npcModelName.Equals("PM_Hero_Bruno")
            || npcModelName.Equals("PM_Hero_Agatha")
            || npcModelName.Equals("PM_Hero_Lance"))
        {
            return true;
        }

        return false;
    }
}
