/*
 * Wraps one character shown in a UI slot. The server card record supplies per-instance values: id,
 * level, star and strengthen data. The local character or enemy table entry supplies static
 * values: type, quality, rarity and upgrade ids. Evolving and updating change which records the
 * getters read.
 */
using UnityEngine;
using protocol;
using LocalDataProto;

public class KKUICharacterBaseItem  {
	public string m_iconName;
	public int m_star;
	public KKUICharacterBaseSlot.SlotType m_eSlotType;
	
	public Card m_pbCharacter;
	public KKLocalCharacterInfo m_localCharacter;
	public KKLocalEnemyInfo m_localEnemyInfo;

    public long GetSerId()
    {
        return m_pbCharacter.id;
    }


    public long GetItemSerId()
    {
        return GetSerId();
    }


    public int GetAttrType()
    {
        return m_localCharacter.m_type;
    }


    public int GetImproveLv()
    {
        return m_pbCharacter.strengthenLevel;
    }


    public int GetStarLv()
    {
        return m_pbCharacter.star;
    }


    public int GetStarUpgradeId()
    {
        return m_localCharacter.m_starUpgradeId;
    }


    public int GetLv()
    {
        return m_pbCharacter.level;
    }


    public int GetCardId()
    {
        return m_pbCharacter.cardId;
    }


    // 从 localCharacter或者localEnemy 中获取 品质信息
    public int GetQuality()
    {
        if (m_localCharacter != null)
        {
            return m_localCharacter.m_quality;
        }
        // Reached only when no local character is set, so the enemy info must then be present.
        return m_localEnemyInfo.m_quality;
    }


    public Card GetCardInfo()
    {
        return m_pbCharacter;
    }


    public KKLocalCharacterInfo GetLocalCharacter()
    {
        return m_localCharacter;
    }


    public int GetStarCond()
    {
        return m_localCharacter.m_starCond;
    }


    public int GetImproveCurrExp()
    {
        return m_pbCharacter.strengthenExp;
    }

    public int GetRare()
    {
        return m_localCharacter.m_rare;
    }

    public void DoEvolve()
    {
        // Order matters: cardId is overwritten with the superior id first, so the lookup on the
        // next line loads the table entry for the evolved card, and every later getter that reads
        // m_localCharacter reflects the evolved form.
        m_pbCharacter.cardId = m_localCharacter.m_superiorId;
        m_localCharacter = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(m_pbCharacter.cardId);
    }

    public void UpdatePbCharacter(Card newPbCharacter)
    {
        // Replaces only the card reference; m_localCharacter is left as it was even if the new
        // card carries a different cardId.
        m_pbCharacter = newPbCharacter;
    }
}
