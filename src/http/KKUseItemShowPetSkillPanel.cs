/*
 * Panel that lists a card's skills in sorted order as cloned skill items under a grid, with cancel
 * and confirm buttons wired in Start. Cancel clears the pending skill item id on
 * KKUIBackUseItemWindow, destroys the listed skills and hides the panel. Confirm hands off to that
 * window's RecoverSkillItem.
 */
using UnityEngine;
using protocol;

public class KKUseItemShowPetSkillPanel : MonoBehaviour
{

    public GameObject m_skillItem;
    public UIGrid m_skillNode;
    public GameObject m_cancelRecoverBtn;
    public GameObject m_confirmRecoverBtn;

    public Card m_cardInfo; 

    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(m_cancelRecoverBtn).onClick = CancelRecoverListen;
        UIEventListener.Get(m_confirmRecoverBtn).onClick = ConfirmRecoverListen;

    }

    public void Show(Card card)
    {
        m_cardInfo = card;

        // SortSkill runs again for every loop check and every item, and the i-th skillId of the
        // sorted list builds the i-th entry.
        for (int i = 0; i < KKCharacterDataMgr.SortSkill(card.skills).Count; i++)
        {
            GameObject go = GameObject.Instantiate(m_skillItem) as GameObject;
            go.transform.parent = m_skillNode.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.SetActive(true);

            go.GetComponent<KKUICharacterReplaceSkillItem>().Create(KKCharacterDataMgr.SortSkill(card.skills)[i].skillId);
        }

        // Asks the grid to reposition the newly added children.
        m_skillNode.repositionNow = true;
    }


    void CancelRecoverListen(GameObject go)
    {
        KKUIBackUseItemWindow.GetInstance().m_skillItemId = 0;
        // Clearing the children leaves the panel empty for the next Show, which only appends
        // items.
        if(m_skillNode.transform.GetChildCount()!=0)
            NGUITools.DestroyChildren(m_skillNode.transform);
        this.gameObject.SetActive(false);
    }

    void ConfirmRecoverListen(GameObject go)
    {
        KKUIBackUseItemWindow.GetInstance().RecoverSkillItem();
    }

}
