/*
 * Fills one row of a card list with the card's slot, name, HP bar and status, and on click applies
 * the chosen item to that card. Show must run before OnClick, because it stores the card and item
 * id that the click uses. A recover-skill item opens the skill panel; any other item sends a
 * request straight away.
 */
using UnityEngine;

public class KKBackCardUseItem : MonoBehaviour {
	public KKUICharacterBaseSlot m_cardSlot;
	public UILabel m_nameLabel;
	public UISlider m_hpProgress;
    public UILabel m_hpLabel;
    public KKUIBackUseItemWindow m_useItemWindow;

    public UILabel      m_statusLabel;
    public UISprite     m_statusSprite;

    private protocol.Card m_cardInfo;
    /// <summary>
    /// Zero means no item is in use, and OnClick then does nothing.
    /// </summary>
    private int m_itemId;

	public void Show(protocol.Card card,int itemId)
	{
	    this.m_cardInfo = card;
        this.m_itemId = itemId;
	    m_cardSlot.Create(card);
        m_cardSlot.HideNameLabel(true);
        LocalDataProto.KKLocalCharacterInfo info = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(card.cardId);

	    KKCharacterAbility av = KKCharacterDataMgr.GetCharacterAbility(card, info);
        KKCharacterDataMgr.SetNameByQuality(card, info, m_nameLabel);
        m_hpLabel.text = "HP:" + card.hp + "/" + av.m_hp;
		// Both casts prevent integer division. For example, 30 HP out of a maximum of 120 gives
		// 0.25 rather than 0.
		m_hpProgress.value = (float)card.hp / (float)av.m_hp;
		KKCharacterDataMgr.SetHpSlider (m_hpProgress,m_hpProgress.value);
        SetStatus(card);
	}

    void OnClick()
    {
        if (m_itemId != 0) //物品消耗
        {
            // A skill-restoring item needs a skill choice first. The panel is shown, and the
            // card's id is stored on the window for the later request.
            if (KKItemDataMgr.SharedInstance().IsRecoverAssignSkillItem(m_itemId))
            {
                m_useItemWindow.m_showPetSkillPanel.gameObject.SetActive(true);
                m_useItemWindow.m_showPetSkillPanel.Show(this.m_cardInfo);
                m_useItemWindow.m_cardSerdId = m_cardInfo.id;
                return;
            }
            else
            {
                    protocol.OpenItemMsgCS backItem = new protocol.OpenItemMsgCS();
                    backItem.cardPId = this.m_cardInfo.id;
                    backItem.itemId = m_itemId;
                    // Any other item goes straight to the server, carrying this card's id and the
                    // item id.
                    HttpMgr.HttpCmdRequest<protocol.OpenItemMsgCS>(KKNetworkProtocol.ProtocolId.E_UPDATE_BACKPACK_7002, backItem, true);
            }
        }
    }


    public void SetStatus(protocol.Card card)
    {
        // Zero HP takes priority, so a dead card shows the dead status even if it also has
        // debuffs.
        if (card.hp == 0)
        {
            m_statusSprite.gameObject.SetActive(true);
            KKCharacterDataMgr.SetDebuffBgSpriteName(this.m_statusSprite, KKCharacterBuffer.BuffType.Dead);
            m_statusLabel.text = Localization.Get("PET_DIE");
        }
        else if (card.buff.Count > 0)
        {
            // Each matching debuff overwrites the sprite and label, so the last one in the list
            // wins. For example, Poison followed by Sleep shows Sleep.
            for (int i = 0; i < card.buff.Count; i++)
            {
                KKCharacterBuffer.BuffType buffType = (KKCharacterBuffer.BuffType)card.buff[i].buffId;
                switch (buffType)
                {
                    case KKCharacterBuffer.BuffType.Burn:
                    case KKCharacterBuffer.BuffType.Freeze:
                    case KKCharacterBuffer.BuffType.Paralysis:
                    case KKCharacterBuffer.BuffType.Poison:
                    case KKCharacterBuffer.BuffType.Sleep:
                    m_statusSprite.gameObject.SetActive(true);
                    KKCharacterDataMgr.SetDebuffBgSpriteName(this.m_statusSprite, buffType);
                    // The localization key is built from the buff's numeric enum value.
                    m_statusLabel.text = string.Format(Localization.Get("BUFF_TYPE_" + (int)buffType));
                    break;
                default:
                    break;
                }
            }

        }
        else
        {
            // The card is alive with no buffs, so the status sprite is hidden and the label is
            // cleared.
            m_statusSprite.gameObject.SetActive(false);
            m_statusLabel.text = string.Empty;
        }
    }
}
