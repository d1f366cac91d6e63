/*
 * Row in the recall panel for a skill that was swapped out. Show stores the id and fills the
 * labels from the active-skill table. The recall button hides the recall panel and opens the
 * replace panel, asking it to equip this skill.
 */
using LocalDataProto;
using UnityEngine;

// 回溯面板里一个已被替换下的技能：点回溯按钮选择替换掉哪个上阵技能
public class KKCharacterRecallSkillItem : MonoBehaviour
{
    public UISprite m_skillTypeSp;
    public UILabel m_skillNameLab;
    public UISprite m_selfdomBg;
    public UILabel m_selfdomLabel;
    public UILabel m_powerLabel;
    public UILabel m_hitLabel;
    public GameObject m_recallBtn;

    private int m_skillId;

    void Start()
    {
        UIEventListener.Get(m_recallBtn).onClick = RecallListen;
    }

    public void Show(int skillId)
    {
        m_skillId = skillId;
        KKLocalActiveSkillInfo skillInfo = KKSkillDataMgr.SharedInstance().GetActiveSkillInfo(skillId);
        m_skillTypeSp.spriteName = "skill_class_" + skillInfo.m_classType;
        m_skillNameLab.text = skillInfo.m_name;
        m_selfdomBg.spriteName = "element_type_" + skillInfo.m_elementType;
        m_selfdomLabel.text = Localization.Get(string.Format("ELEMENT_TYPE_EX_{0}", skillInfo.m_elementType));
        m_powerLabel.text = skillInfo.m_power.ToString();
        // The hit rate is stored as a fraction, so 0.5 is shown as "50%".
        m_hitLabel.text = skillInfo.m_hitRate * 100.0f + "%";
    }

    private void RecallListen(GameObject go)
    {
        // The skill panel is reached through the parent recall panel, so this row must sit under a
        // KKCharacterRecallPanel.
        KKUICharacterSkillPanel skillPanel = GetComponentInParent<KKCharacterRecallPanel>().m_skillPanel;
        skillPanel.m_recallSkillPanel.SetActive(false);
        skillPanel.m_replaceSkillPanel.SetActive(true);
        skillPanel.m_replaceSkillPanel.GetComponent<KKUICharacterReplacePanel>().CreateUsingSkill(m_skillId);
    }
}
