/*
 * Shows a character's stats after a level-up and how much each one rose. Create instantiates the
 * window prefab and calls Show with the card. Show looks up the character's ability data, computes
 * the abilities at the card's level and at one level lower, and writes each new value with its
 * difference.
 */
using UnityEngine;

public class KKCharacterLevelUpWindow : MonoBehaviour
{

    public UILabel m_hpLabel;
    public UILabel m_hpIncLabel;
    public UILabel m_physicalAtkLabel;
    public UILabel m_physicalAtkIncLabel;
    public UILabel m_physicalDefLabel;
    public UILabel m_physicalDefIncLabel;
    public UILabel m_specialAtkLabel;
    public UILabel m_specialAtkIncLabel;
    public UILabel m_specialDefLabel;
    public UILabel m_specialDefIncLabel;
    public UILabel m_speedLabel;
    public UILabel m_speedIncLabel;
    public UILabel m_titleLabel;

    public KKCharacterLevelUpWindow()
    { 
    }

    public void Show(protocol.Card cardInfo)
    {
       
        LocalDataProto.KKLocalCharacterInfo localCharacter = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(cardInfo.cardId);
       
        // The card must already hold the new level, so level - 1 is the level before. For example,
        // a new HP of 120 against an old 100 shows "120" and "+20".
        KKCharacterAbility oldAbility = KKCharacterDataMgr.GetCharacterAbility(cardInfo, cardInfo.level - 1, localCharacter.m_abilityInfo);
        KKCharacterAbility newAbility = KKCharacterDataMgr.GetCharacterAbility(cardInfo, cardInfo.level, localCharacter.m_abilityInfo);

        m_hpLabel.text = newAbility.m_hp.ToString();
        m_hpIncLabel.text = "+" + (newAbility.m_hp - oldAbility.m_hp).ToString();

        m_physicalAtkLabel.text = newAbility.m_physicalDmg.ToString();
        m_physicalAtkIncLabel.text = "+" + (newAbility.m_physicalDmg - oldAbility.m_physicalDmg).ToString();

        m_physicalDefLabel.text = newAbility.m_physicalDef.ToString();
        m_physicalDefIncLabel.text = "+" + (newAbility.m_physicalDef - oldAbility.m_physicalDef).ToString();

        m_specialAtkLabel.text = newAbility.m_magicalDmg.ToString();
        m_specialAtkIncLabel.text = "+" + (newAbility.m_magicalDmg - oldAbility.m_magicalDmg).ToString();

        m_specialDefLabel.text = newAbility.m_magicalDef.ToString();
        m_specialDefIncLabel.text = "+" + (newAbility.m_magicalDef - oldAbility.m_magicalDef).ToString();

        m_speedLabel.text = newAbility.m_speed.ToString();
        m_speedIncLabel.text = "+" + (newAbility.m_speed - oldAbility.m_speed).ToString();

        m_titleLabel.text = string.Format(Localization.Get("BATTLE_TIP_010"), localCharacter.m_name);
    }

    /// <summary>
    /// Returns the instantiated root so the caller can place or destroy it; nothing shown here
    /// removes the window.
    /// </summary>
    public static GameObject Create(protocol.Card cardInfo)
    {
        GameObject obj = Instantiate(Resources.Load("CommonWindows/CharacterLevelUpUIRoot")) as GameObject;
        KKCharacterLevelUpWindow window = obj.GetComponent<KKCharacterLevelUpWindow>();
        window.Show(cardInfo);
        return obj;
    }
}
