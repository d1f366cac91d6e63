/*
 * A selectable card row in the task submit window. Create fills the name, HP bar and character
 * slot from a Card, and OnClick toggles the card's server id in the window's shared selection
 * list. The window's m_needCount caps how many ids can be added, and each toggle rewrites the
 * window's remaining-count label.
 */
using System;
using LocalDataProto;
using protocol;
using UnityEngine;

public class KKTaskSubmitCardItem : MonoBehaviour
{
    public UILabel m_nameLabel;
    public UISlider m_progress;
    public UILabel m_progressLabel;
    public KKUICharacterBaseSlot m_characterSlot;
    public GameObject m_checkSprite;
    public UISprite m_cardItemBg;

    private Card m_characterBaseItem;
    private long m_cardSerdId;
    private bool m_isOnclick;

    public KKTaskSubmitWindow m_submitWindow;

    public void Create(Card characterBaseItem)
    {
        m_characterBaseItem = characterBaseItem;
        m_cardSerdId = characterBaseItem.id;
        KKLocalCharacterInfo cardInfo = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(characterBaseItem.cardId);
        KKCharacterAbility dNewCharacterAbility = KKCharacterDataMgr.GetCharacterAbility(characterBaseItem, cardInfo);
        m_nameLabel.text = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(characterBaseItem.cardId).m_name;
        // The HP bar is current hp over the computed max hp; for example, 30 of 120 gives 0.25 and
        // the label "HP:30/120".
        m_progress.value = (float)characterBaseItem.hp / dNewCharacterAbility.m_hp;
        m_progressLabel.text = "HP:" + characterBaseItem.hp + "/" + dNewCharacterAbility.m_hp;

        m_characterSlot.Create(characterBaseItem);
        m_characterSlot.HideNameLabel(true);
    }

    private void OnClick()
    { 
        // m_isOnclick tracks whether this row is selected. Selecting adds the id only while the
        // shared list is below m_needCount; otherwise the ENOUGH_SUBMIT popup is shown.
        if(!m_isOnclick)
        {
            if(m_submitWindow.m_cardSerdIdList.Count < m_submitWindow.m_needCount)
            {
                m_checkSprite.SetActive(true);
                m_cardItemBg.spriteName = "slice_bg_66";
                m_submitWindow.m_cardSerdIdList.Add(m_cardSerdId);
                // The label shows how many more cards are needed; for example, a need of 3 with 1
                // selected gives 2.
                m_submitWindow.m_submitNumLabel.text = string.Format(Localization.Get("SUBMIT_PET_NUM"), m_submitWindow.m_needCount - m_submitWindow.m_cardSerdIdList.Count);
                m_isOnclick = true;
            }
            else
            {
                KKPopupWindow.ShowPopupWindow(Localization.Get("ENOUGH_SUBMIT"));
            }
        }
        else
        {
            m_checkSprite.SetActive(false);
            m_cardItemBg.spriteName = "slice_bg_34";
            // Deselecting removes this id from the shared list and restores the unselected
            // background.
            m_submitWindow.m_cardSerdIdList.Remove(m_cardSerdId);
            m_submitWindow.m_submitNumLabel.text = string.Format(Localization.Get("SUBMIT_PET_NUM"), m_submitWindow.m_needCount - m_submitWindow.m_cardSerdIdList.Count);
            m_isOnclick = false;
        }
    }
}
