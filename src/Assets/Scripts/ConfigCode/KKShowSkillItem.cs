/*
 * Fills one skill row from a KKSkillInfo: class and element sprites, the localized element label,
 * power, hit rate, and the PP text and bar. It then compares the skill's element with the first
 * enemy's elements and the Foresight buff through KKPMElementCntx. From that factor it shows an up
 * arrow, a down arrow, no arrow, or the invalid-attack marker.
 */
using UnityEngine;
using System.Collections.Generic;

public class KKShowSkillItem : MonoBehaviour {
    public UISprite m_skillTypeSp;
    public UILabel m_skillNameLab;
    public UISprite m_selfdomBg;
    public UILabel m_selfdomLabel;
    public UILabel m_powerLabel;
    public UILabel m_hitLabel;
    public UISlider m_ppProgress;
    public UILabel m_ppNumLabel;
    public UISprite m_upDownSprite;
    public GameObject m_attackInvalidSprite;

    public KKShowSkillItem()
    {

    }

    public void Create(KKSkillInfo skillInfo)
    {
        // A null skill leaves every widget of the row as it was.
        if (skillInfo == null)
        {
            return;
        }

        m_skillTypeSp.spriteName   = "skill_class_" + skillInfo.m_classType;
        m_skillNameLab.text        = skillInfo.m_name;
        m_selfdomBg.spriteName     = "element_type_" + skillInfo.m_elementType;

        m_selfdomLabel.text        = Localization.Get(string.Format("ELEMENT_TYPE_EX_{0}", skillInfo.m_elementType));

        m_powerLabel.text          = skillInfo.m_skillPower.ToString();
        // The hit rate is a fraction, so 0.5 is shown as "50%".
        m_hitLabel.text            = skillInfo.m_hitRate * 100f + "%";
        m_ppNumLabel.text          = skillInfo.m_currPPVal + "/" + skillInfo.m_maxPPVal;

        // The cast to float comes before the division, so 3 of 10 PP gives a bar at 0.3 instead of
        // integer 0.
        m_ppProgress.value         = (float)skillInfo.m_currPPVal / skillInfo.m_maxPPVal;

        List<KKCharacterEntity> enemyList = KKBattleEntityManager.GetCharacterListByCamp(KKCharacterEntity.CampType.E_ENEMY);
        // k stays 1 (neutral) when there is no enemy or the skill's class type is 3, so no arrow
        // is shown then; only the first enemy in the list is compared.
        float k = 1;
        if (enemyList != null &&
            enemyList.Count > 0 &&
            skillInfo.m_classType != 3)
        {
            k = KKPMElementCntx.GetElementFactor((KKPMElementType)skillInfo.m_elementType,
                                                 enemyList[0].GetElement1(),
                                                 enemyList[0].GetElement2(),
                                                 enemyList[0].IsExistBuffer(KKCharacterBuffer.BuffType.Foresight));
        }

        // Both indicators are reset on each call, so a row filled twice does not keep its earlier
        // state.
        m_upDownSprite.gameObject.SetActive(true);
        m_attackInvalidSprite.gameObject.SetActive(false);

        // A factor of 0 hides the arrow and shows the invalid marker, and exactly 1 hides both;
        // for example 0.5 shows arrow_down and 2 shows arrow_up.
        if (k == 0)
        {
            m_upDownSprite.gameObject.SetActive(false);
            m_attackInvalidSprite.gameObject.SetActive(true);
        }
        else if (k == 1)
        {
            m_upDownSprite.gameObject.SetActive(false);
        }
        else if (k < 1)
        {
            m_upDownSprite.spriteName = "arrow_down";
        }
        else
        {
            m_upDownSprite.spriteName = "arrow_up";
        }
    }
}
