/*
 * Decides whether the character screens show a red dot, meaning a card could be evolved,
 * star-upgraded, quality-upgraded or have its individual values reset right now. Each Check method
 * reads limits from KKCharacterDataMgr and compares them with the card's level, star, quality or
 * reset count. It then asks IsItemEnough about every required material, and the first shortfall
 * returns false. CheckChooseCardItemRedPoint ORs the four checks for one card, and
 * CheckSpriteBtnRedPoint ORs that over the PVE team. The checks only read data, so their calling
 * order does not matter.
 */
using System.Collections.Generic;
using LocalDataProto;
using protocol;

// 精灵界面各页签的红点：材料是否足够进化、升星、升品、改造
public class KKCharacterRedPointDataMgr
{
    private const int CST_MAX_STAR_LV = 7;
    private const int CST_MAX_QUALITY = 14;

    private static KKCharacterRedPointDataMgr m_self;

    /// <summary>
    /// Created on the first call and reused after that.
    /// </summary>
    public static KKCharacterRedPointDataMgr GetInstance()
    {
        if (m_self == null)
        {
            m_self = new KKCharacterRedPointDataMgr();
        }
        return m_self;
    }

    // 进化：有进化形态、等级达到、材料足够
    public bool CheckEvolutionRedPoint(Card card)
    {
        KKCharacterDataMgr dataMgr = KKCharacterDataMgr.SharedInstance();
        KKLocalCharacterInfo info = dataMgr.GetLocalCharacter(card.cardId);
        int needLv = dataMgr.GetEvolutionNeedLv(card.cardId);
        // Any missing piece returns false: no table row, an m_superiorId of zero or less, a
        // negative needed level, or a card below that level.
        if (info == null || info.m_superiorId <= 0 || needLv < 0 || card.level < needLv)
        {
            return false;
        }

        List<KKLocalCharacterEvolutionCond.ExpendItem> itemList = dataMgr.GetEvolutionExpendItemList(card.cardId);
        // A null material list counts as nothing required, so the dot shows once the level and
        // form checks pass.
        if (itemList != null)
        {
            for (int i = 0; i < itemList.Count; i++)
            {
                if (!IsItemEnough(itemList[i].m_itemId, itemList[i].m_itemAmount))
                {
                    return false;
                }
            }
        }
        return true;
    }

    // 升星：未满星、当前星级的材料和金币足够
    public bool CheckUpgradeStarRedPoint(Card card)
    {
        KKLocalCharacterInfo info = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(card.cardId);
        // Star 7 (CST_MAX_STAR_LV) is already full. Star 0 would index the list at -1, so it is
        // rejected here.
        if (info == null || card.star < 1 || card.star >= CST_MAX_STAR_LV)
        {
            return false;
        }

        KKLocalCharacterStarCond starCond = KKCharacterDataMgr.SharedInstance().GetStarCondition(info.m_starCond);
        if (starCond == null || starCond.m_starItemList.Count < card.star)
        {
            return false;
        }

        // Stars start at 1 and the list at 0, so a star-3 card uses entry 2. The check above
        // already returned false when the list is shorter than the current star.
        KKLocalCharacterStarCond.ItemList itemList = starCond.m_starItemList[card.star - 1];
        // The gold cost sits outside the item list, so it is checked on its own before the
        // materials.
        if (KKPlayer.sharedInstance().GetGold() < itemList.m_needGold)
        {
            return false;
        }
        for (int i = 0; i < itemList.m_itemList.Count; i++)
        {
            if (!IsItemEnough(itemList.m_itemList[i].m_itemId, itemList.m_itemList[i].m_amount))
            {
                return false;
            }
        }
        return true;
    }

    // 升品：未到最高品质、等级达到、材料足够
    public bool CheckUpgradeQualityRedPoint(Card card)
    {
        if (card.quality >= CST_MAX_QUALITY)
        {
            return false;
        }

        KKCharacterDataMgr dataMgr = KKCharacterDataMgr.SharedInstance();
        List<KKLocalCharacterUpgradeCond.ExpendItem> itemList = dataMgr.GetCharacterUpgradeExpendList(card.cardId, card.quality);
        // Unlike evolution, a missing material list here means no dot.
        if (itemList == null || card.level < dataMgr.GetCharacterUpgradeLv(card.cardId, card.quality))
        {
            return false;
        }
        for (int i = 0; i < itemList.Count; i++)
        {
            if (!IsItemEnough(itemList[i].m_itemId, itemList[i].m_itemAmount))
            {
                return false;
            }
        }
        return true;
    }

    // 改造个体值：下一次改造的材料足够
    public bool CheckSelfValueRedPoint(Card card)
    {
        // Reset costs are looked up by the next attempt number, so a card already reset twice
        // reads entry 3.
        KKLocalCharacterResetInfo resetInfo = KKCharacterDataMgr.SharedInstance().GetResetItemListInfo(card.individualAbilityResetTimes + 1);
        if (resetInfo == null)
        {
            return false;
        }
        for (int i = 0; i < resetInfo.m_resetItemList.Count; i++)
        {
            if (!IsItemEnough(resetInfo.m_resetItemList[i].m_itemId, resetInfo.m_resetItemList[i].m_itemAmount))
            {
                return false;
            }
        }
        return true;
    }

    // 出战列表上的精灵卡片
    public bool CheckChooseCardItemRedPoint(Card card)
    {
        // Short-circuits: the later checks are skipped once one returns true.
        return CheckEvolutionRedPoint(card)
            || CheckUpgradeStarRedPoint(card)
            || CheckUpgradeQualityRedPoint(card)
            || CheckSelfValueRedPoint(card);
    }

    // 场景里的精灵按钮：出战队伍中任一精灵有红点
    public bool CheckSpriteBtnRedPoint()
    {
        List<Card> cardList = KKTeamsData.SharedInstance().GetPveTeamCardList();
        for (int i = 0; i < cardList.Count; i++)
        {
            // Empty team slots are null and are skipped.
            if (cardList[i] != null && CheckChooseCardItemRedPoint(cardList[i]))
            {
                return true;
            }
        }
        return false;
    }

    private static bool IsItemEnough(int itemId, int amount)
    {
        // Gold and crystal are read from KKPlayer. Any other id needs a bag entry with a large
        // enough count, and a missing entry counts as not enough.
        if (itemId == (int)KKItem.ID.E_GOLD)
        {
            return KKPlayer.sharedInstance().GetGold() >= amount;
        }
        if (itemId == (int)KKItem.ID.E_CRYSTAL)
        {
            return KKPlayer.sharedInstance().GetCrystal() >= amount;
        }
        ItemMsg item = KKItemDataMgr.SharedInstance().GetPbItemInfo(itemId);
        return item != null && item.itemCount >= amount;
    }
}
