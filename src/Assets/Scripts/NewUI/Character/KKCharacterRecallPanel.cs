/*
 * Lists a card's skills that are not in use, together with the grow skills still locked at its
 * level, in one grid. Show destroys the previous entries and clears the skill panel's study list.
 * It then adds an item for each unused skill and each locked grow skill, and asks the grid to
 * reposition. Start records the scroll panel's position and clip offset so that the close button
 * can restore them before hiding the panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class KKCharacterRecallPanel : MonoBehaviour
{
    public GameObject m_recallSkillItem;
    public GameObject m_skillItemNode;
    public GameObject m_closeBtn;
    public KKUICharacterSkillPanel m_skillPanel;
    public GameObject m_unlockSkillItem;
    public UIPanel m_recallSkillPanel;
    private Vector3 m_panelPos;
    private Vector2 m_offset; 
    
    private List<GameObject> m_skillItemList = new List<GameObject>();

    public KKCharacterRecallPanel()
    { 
    }

    void Start()
    {
        UIEventListener.Get(m_closeBtn).onClick = CloseListen;

        // Saved once; CloseListen puts this starting scroll state back.
        m_panelPos = m_recallSkillPanel.transform.localPosition;
        m_offset = m_recallSkillPanel.GetComponent<UIPanel>().clipOffset;


    }

    public void Show(protocol.Card card)
    {
        ClearSkillList();
        m_skillPanel.ClearStudySkillItemList();
        for (int i = 0; i < card.skills.Count; i++)
        {
            if (!card.skills[i].@using)
            {
                GameObject temp = GameObject.Instantiate<GameObject>(m_recallSkillItem);
                temp.transform.parent = m_skillItemNode.transform;
                temp.transform.localPosition = Vector3.zero;
                temp.transform.localScale = Vector3.one;
                temp.SetActive(true);

                temp.GetComponent<KKCharacterRecallSkillItem>().Show(card.skills[i].skillId);

                m_skillItemList.Add(temp);
            }
        }

        m_skillPanel.SetUnLockGrowSkillList(m_skillItemNode);
        SetUnLockSkillList(card);
    }

    private void SetUnLockSkillList(protocol.Card card)
    {
        int growSkillRef = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(card.cardId).m_growSkillReference;
        List<LocalDataProto.KKLocalCharacterGrowSkillInfo> unlockGrowSkillList = KKCharacterDataMgr.SharedInstance().GetLockGrowSkillList(growSkillRef, card.level);

        for (int i = 0; i < unlockGrowSkillList.Count; i++)
        {
            GameObject temp = GameObject.Instantiate<GameObject>(m_unlockSkillItem);
            temp.transform.parent = m_skillItemNode.transform;
            temp.transform.localPosition = Vector3.zero;
            temp.transform.localScale = Vector3.one;
            temp.SetActive(true);
            temp.GetComponent<KKUICharacterGrowSkillItem>().Create(unlockGrowSkillList[i].m_skillId, unlockGrowSkillList[i].m_demandLevel);
            
            m_skillItemList.Add(temp);
        }
        // Repositions once, after both kinds of item have been added.
        m_skillItemNode.GetComponent<UIGrid>().repositionNow = true;
    }

    private void ClearSkillList()
    {
        for (int i = 0; i < m_skillItemList.Count; i++)
        {
            // DestroyImmediate removes the old entries at once rather than at the end of the
            // frame, so they are gone before the grid repositions later in the same Show call.
            DestroyImmediate(m_skillItemList[i]);
        }
        m_skillItemList.Clear();
    }

    private void CloseListen(GameObject go)
    {
        // Any SpringPanel still on the scroll panel is removed before the saved position is
        // restored, so it cannot go on moving the panel.
        if (m_recallSkillPanel.GetComponent<SpringPanel>() != null)
        {
            Destroy(m_recallSkillPanel.GetComponent<SpringPanel>());
        }
        m_recallSkillPanel.transform.localPosition = m_panelPos;
        m_recallSkillPanel.GetComponent<UIPanel>().clipOffset = m_offset;
        gameObject.SetActive(false);
    }

}
