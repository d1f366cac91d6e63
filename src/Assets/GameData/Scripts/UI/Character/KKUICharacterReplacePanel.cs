/*
 * Lets the player pick which current skill a character drops in order to learn a new one.
 * CreateUsingSkill stores the new skill id and builds one KKUICharacterReplaceSkillItem per entry
 * in the skill panel's using list. Clicking an entry writes its id into m_replaceSkillId, and the
 * replace button sends the study request with both ids. Closing clears the choice and returns to
 * the study or recall panel.
 */
using KKNetworkProtocol;
using LocalDataProto;
using protocol;
using UnityEngine;

public class KKUICharacterReplacePanel : MonoBehaviour
{
    public KKUICharacterSkillPanel m_skillPanel;
    public GameObject m_usingSkillItem;
    public UIGrid m_usingSkillNode;
    public GameObject m_closeBtn;
    public GameObject m_replaceBtn;
    public UILabel m_replaceLabel;
    
    /// <summary>
    /// Skill being learned; CreateUsingSkill sets it before the replace button is used.
    /// </summary>
    [HideInInspector]
    public int m_skillId;
    /// <summary>
    /// Skill chosen to drop; while it is 0 the replace button only shows a tip.
    /// </summary>
    [HideInInspector]
    public int m_replaceSkillId;


    void Start()
    {
        UIEventListener.Get(m_closeBtn).onClick = CloseListen;
        UIEventListener.Get(m_replaceBtn).onClick = ReplaceListen;
    }

    public void CreateUsingSkill(int skillId)
    {
        m_skillId = skillId;
        CreateUsingSkillPanel();
    }

    void CreateUsingSkillPanel()
    {
        ClearUingSkill();
        for (int i = 0; i < m_skillPanel.m_usingSkillList.Count; i++)
        {
            GameObject skillItemObj = Instantiate(m_usingSkillItem) as GameObject;
            skillItemObj.transform.parent = m_usingSkillNode.transform;
            skillItemObj.transform.localPosition = Vector3.zero;
            skillItemObj.transform.localScale = Vector3.one;
            skillItemObj.SetActive(true);
            KKUICharacterReplaceSkillItem replaceSkillItem = skillItemObj.GetComponent<KKUICharacterReplaceSkillItem>();
            replaceSkillItem.Create(m_skillPanel.m_usingSkillList[i].skillId);
            m_skillPanel.m_replaceUsingSkillItemList.Add(skillItemObj);
        }
        m_usingSkillNode.repositionNow = true;

        KKLocalActiveSkillInfo newSkill = KKSkillDataMgr.SharedInstance().GetActiveSkillInfo(m_skillId);
        // The prompt is formatted with the character's name and the new skill's name.
        m_replaceLabel.text = string.Format(Localization.Get("SKILL_MAX"), m_skillPanel.m_currCharacterSlotData.m_localCharacter.m_name, newSkill.m_name);

    }

    /// <summary>
    /// DestroyImmediate removes the old entries at once, so they are gone before the grid
    /// repositions; the list belongs to the skill panel.
    /// </summary>
    void ClearUingSkill()
    {
        for (int i = 0; i < m_skillPanel.m_replaceUsingSkillItemList.Count; i++)
        {
            DestroyImmediate(m_skillPanel.m_replaceUsingSkillItemList[i]);
        }
        m_skillPanel.m_replaceUsingSkillItemList.Clear();
    }


    public void CloseListen(GameObject go)
    {
        
        // Returns to the study or recall panel, chosen by the skill panel's button type.
        if (m_skillPanel.m_skillBtnType == KKUICharacterSkillPanel.SKILLBTNTYPE.E_STUDY)
        {
            m_skillPanel.m_studyPanel.SetActive(true);
            m_replaceSkillId = 0;
            gameObject.SetActive(false);
        }
        else
        {
            m_skillPanel.m_recallSkillPanel.SetActive(true);
            m_replaceSkillId = 0;
            gameObject.SetActive(false);
        }
    }

    void ReplaceListen(GameObject go)
    {
        if (m_replaceSkillId > 0)
        {
            // The request carries the character's server id, the skill to learn and the skill to
            // drop.
            CardStudySkillCS req = new CardStudySkillCS();
            req.cardId = m_skillPanel.m_currCharacterSlotData.GetSerId();
            req.studySkillId = m_skillId;
            req.replaceSkillId = m_replaceSkillId;

            HttpMgr.HttpCmdRequest<CardStudySkillCS>(ProtocolId.E_STUDY_SKILL_1423, req, true);
        }
        else
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("PLEASE_REPLACE_SKILL"));
        }
    }
}
