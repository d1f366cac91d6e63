/*
 * One entry in the skill panel's list of skills that are not equipped. Create fills the shared
 * skill display from the active-skill table, then sets the study flag and the lock overlay from
 * either the skill type or a required level. Only an entry created as a study skill reacts to
 * clicks: it swaps the study panel for the replace panel and passes this skill as the one to
 * equip.
 */
using LocalDataProto;
using UnityEngine;

// 技能面板里一个未上阵的技能：升级习得、可用技能书学习、缺技能书，或到等级才解锁
public class KKUICharacterGrowSkillItem : MonoBehaviour
{
    public UISprite m_skillTypeSp;
    public UILabel m_skillNameLab;
    public UISprite m_selfdomBg;
    public UILabel m_selfdomLabel;
    public UILabel m_powerLabel;
    public UILabel m_hitLabel;
    public GameObject m_studyFlag;      // 有技能书可学
    public GameObject m_lockState;      // 未解锁
    public UILabel m_lockLabel;

    private int m_skillId;
    private bool m_canStudy;

    public void Create(int skillId, KKUICharacterSkillPanel.SKILLTYPE type)
    {
        ShowSkill(skillId);
        m_skillId = skillId;
        m_canStudy = type == KKUICharacterSkillPanel.SKILLTYPE.E_STUDY_SKILL;
        KKUtils.ActiveGameObject(m_studyFlag, type == KKUICharacterSkillPanel.SKILLTYPE.E_STUDY_SKILL);
        KKUtils.ActiveGameObject(m_lockState, type == KKUICharacterSkillPanel.SKILLTYPE.E_LOCK_STUDY_SKILL);
        if (m_lockLabel != null)
        {
            // The other Create overload writes a level requirement here; this one leaves the label
            // empty.
            m_lockLabel.text = string.Empty;
        }
    }

    // demandLevel: 解锁需要的等级
    public void Create(int skillId, int demandLevel)
    {
        // This overload does not set m_skillId or m_canStudy, so a newly created item stays
        // unclickable.
        ShowSkill(skillId);
        KKUtils.ActiveGameObject(m_studyFlag, false);
        KKUtils.ActiveGameObject(m_lockState, true);
        if (m_lockLabel != null)
        {
            m_lockLabel.text = string.Format(Localization.Get("LOCK_SKILL"), demandLevel);
        }
    }

    // 有技能书可学时: 关掉学习面板, 在替换面板里选要换掉的上阵技能 (替换面板发 1423)
    void OnClick()
    {
        if (!m_canStudy)
        {
            return;
        }
        KKUICharacterSkillPanel skillPanel = GetComponentInParent<KKUICharacterSkillPanel>();
        skillPanel.m_studyPanel.SetActive(false);
        skillPanel.m_replaceSkillPanel.SetActive(true);
        skillPanel.m_replaceSkillPanel.GetComponent<KKUICharacterReplacePanel>().CreateUsingSkill(m_skillId);
    }

    private void ShowSkill(int skillId)
    {
        KKLocalActiveSkillInfo skillInfo = KKSkillDataMgr.SharedInstance().GetActiveSkillInfo(skillId);
        // An unknown skill id leaves the labels and sprites as they are in the prefab.
        if (skillInfo == null)
        {
            return;
        }
        m_skillTypeSp.spriteName = "skill_class_" + skillInfo.m_classType;
        m_skillNameLab.text = skillInfo.m_name;
        m_selfdomBg.spriteName = "element_type_" + skillInfo.m_elementType;
        m_selfdomLabel.text = Localization.Get(string.Format("ELEMENT_TYPE_EX_{0}", skillInfo.m_elementType));
        m_powerLabel.text = skillInfo.m_power.ToString();
        // The hit rate is stored as a fraction, so 0.5 is shown as "50%".
        m_hitLabel.text = (skillInfo.m_hitRate * 100f) + "%";
    }
}
