/*
 * One row of a skill list, filled by Create from local skill data and used by several windows to
 * choose a skill. The PP readout shows full PP unless the back-use-item window is open; in that
 * case the current PP comes from that window's pet card. A click writes this row's skill id into
 * whichever chooser is active, and the question button opens the skill's description.
 */
using LocalDataProto;
using protocol;
using UnityEngine;

public class KKUICharacterReplaceSkillItem : MonoBehaviour
{
    public UISprite m_skillTypeSp;
    public UILabel m_skillNameLab;
    public UISprite m_selfdomBg;
    public UILabel m_selfdomLabel;
    public UILabel m_powerLabel;
    public UILabel m_hitLabel;
    public UISlider m_ppProgress;
    public UILabel m_ppNumLabel;
    public GameObject m_studyPanel;
    public GameObject m_replacePanel;
    public KKUICharacterSkillPanel m_skillPanel;
    public GameObject m_replaceBtn;
    public KKCharacterSkillUnlockSkillItem m_unLockSkillItem;

    [HideInInspector]
    public int m_skillId;
    public GameObject m_questBtn;
    private KKLocalActiveSkillInfo m_skillInfo;

    void Start()
    {
        UIEventListener.Get(m_questBtn).onClick = QuestListen;
    }

    public void Create(int skillId)
    {
        m_skillId = skillId;
        KKLocalActiveSkillInfo kksl = KKSkillDataMgr.SharedInstance().GetActiveSkillInfo(skillId);
        m_skillInfo = kksl;
        m_skillTypeSp.spriteName = "skill_class_" + kksl.m_classType;
        m_skillNameLab.text = kksl.m_name;
        m_selfdomBg.spriteName = "element_type_" + kksl.m_elementType;
        m_selfdomLabel.text = Localization.Get(string.Format("ELEMENT_TYPE_EX_{0}", kksl.m_elementType));
        m_powerLabel.text = kksl.m_power.ToString();
        // Hit rate is stored as a fraction, so 0.95 shows as 95%.
        m_hitLabel.text = kksl.m_hitRate * 100.0f + "%";
        if (KKUIBackUseItemWindow.GetInstance() == null)
        {
            m_ppNumLabel.text = kksl.m_ppVal + "/" + kksl.m_ppVal;
            m_ppProgress.value = 1.0f;
        }
        else
        {
            Card pbCard = KKUIBackUseItemWindow.GetInstance().m_showPetSkillPanel.m_cardInfo;
            // Looks up this skill in the pet card's sorted skills; e.g. 12 of 20 PP shows 12/20
            // and fills the bar to 0.6. If the skill is absent, both labels keep their previous
            // values.
            for (int i = 0; i < KKCharacterDataMgr.SortSkill(pbCard.skills).Count; i++)
            {
                if (KKCharacterDataMgr.SortSkill(pbCard.skills)[i].skillId == skillId)
                {
                    m_ppNumLabel.text = KKCharacterDataMgr.SortSkill(pbCard.skills)[i].pp + "/" + kksl.m_ppVal;
                    m_ppProgress.value = (float)KKCharacterDataMgr.SortSkill(pbCard.skills)[i].pp/(float)kksl.m_ppVal;
                    break;
                }
            }
        }
    }

    void OnClick()
    {
        // An open unlock window takes priority. With neither window open the choice goes to the
        // replace panel; otherwise it goes to the back-use-item window.
        if (KKCharacterUnLockSkillWindow.GetInstance() != null)
        {
            m_unLockSkillItem.GetComponent<KKCharacterSkillUnlockSkillItem>().m_replaceSkillId = m_skillId;
        }
        else if (KKCharacterUnLockSkillWindow.GetInstance() == null && KKUIBackUseItemWindow.GetInstance() == null)
        {
            m_replacePanel.GetComponent<KKUICharacterReplacePanel>().m_replaceSkillId = m_skillId;
        }
        else if (KKUIBackUseItemWindow.GetInstance() != null)
        {
            KKUIBackUseItemWindow.GetInstance().m_skillItemId = m_skillId;
        }
    }

    void QuestListen(GameObject go)
    {
        // Uses the skill info stored by Create, so Create must run before this button is pressed.
        KKQueryWindow.ShowQueryWindow(m_skillInfo.m_name, m_skillInfo.m_desc, Localization.Get("CLOSE")
        , null, null, null, true);
    }
}
