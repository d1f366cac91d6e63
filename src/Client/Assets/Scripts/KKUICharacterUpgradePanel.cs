/*
 * Shows the quality upgrade view for one card and sends the upgrade request. Show stores the card,
 * rebuilds the material cost rows for its current quality and shows the required level. It also
 * rebuilds the attribute change rows, writes the names for the current and next quality, and
 * refreshes the red point markers. Quality 14 is treated as the top: from there the max-state
 * objects replace the cost grid and the attribute list. The upgrade button sends the request with
 * the card's server id and records the PVE team combat power.
 */
using System.Collections.Generic;
using UnityEngine;
using protocol;
using KKNetworkProtocol;
using LocalDataProto;

public class KKUICharacterUpgradePanel : MonoBehaviour
{
    public GameObject m_ablityNode;
    public UIGrid m_breakExpendNode;
    public GameObject m_breakbtn;
    public UILabel m_upgradeNeedLvLabel;
    public UIGrid m_abilityNode;
    public KKUICharacterBaseItem m_characterSlotData;
    public KKCharacterWindow m_characterWindow;
    public UILabel m_beforeLabel;
    public UILabel m_afterLabel;
    public GameObject m_matItemPrefab;
	/// <summary>
	/// Written by the upgrade button handler when it is clicked.
	/// </summary>
	public int m_oldPowerValue;

    public GameObject m_updradeQualityBtnRed;
    public GameObject m_upgradeQualityToggleRed;

    public GameObject m_abilityMaxState;
    public GameObject m_expendMaxState;      

    private List<KKUICharacterAbilityChangeItem> m_attrItemList = new List<KKUICharacterAbilityChangeItem>();
    private List<GameObject> m_upgradeExpendItemList = new List<GameObject>();
	
	void Start()
	{
		UIEventListener.Get(m_breakbtn).onClick = BreakListen;
	}

    void OnEnable()
    {
        if (m_characterSlotData != null)
        {
            // Refreshes the markers each time the panel is re-enabled, once a card has been shown.
            SetUpgradeQualityRedPoint(m_characterSlotData.m_pbCharacter);
        }
    }
	
	void BreakListen(GameObject go)
	{		
		// 升品
		CardUpQualityCS cs = new CardUpQualityCS();
		cs.cardId = m_characterSlotData.GetSerId();
        HttpMgr.HttpCmdRequest<CardUpQualityCS>(ProtocolId.E_CHARACTER_UPGRADE_QUALITY_1404, cs, true);
		m_oldPowerValue = KKTeamsData.SharedInstance().GetTeamsCombatPower(KKTeamsData.TeamType.E_TYPE_PVE);
	}

    /// <summary>
    /// Destroy only takes effect at the end of the frame, so the old rows stay children of the grid
    /// until then. The list itself is emptied at once.
    /// </summary>
    private void ClearExpendItemList()
    {
        for (int i = 0; i < m_upgradeExpendItemList.Count; ++i)
        {
            Destroy(m_upgradeExpendItemList[i]);
        }
        m_upgradeExpendItemList.Clear();
    }

    public void Show(KKUICharacterBaseItem characterSlotData)
    {
        m_characterSlotData = characterSlotData;
        ClearExpendItemList();
        // 创建升级消耗的材料列表  
        List<LocalDataProto.KKLocalCharacterUpgradeCond.ExpendItem> list = new List<LocalDataProto.KKLocalCharacterUpgradeCond.ExpendItem>();
        list = KKCharacterDataMgr.SharedInstance().GetCharacterUpgradeExpendList(characterSlotData.GetCardId(), (int)characterSlotData.m_pbCharacter.quality);
        // Quality below 14 shows costs and the required level; 14 and above shows the max state
        // instead.
        if (characterSlotData.m_pbCharacter.quality < 14)
        {
            // With an empty cost list, the max-state object and the grid keep whatever visibility
            // they had before.
            if (list.Count > 0)
            {
                m_expendMaxState.SetActive(false);
                m_breakExpendNode.gameObject.SetActive(true);
                for (int i = 0; i < list.Count; ++i)
                {
                    GameObject item = (GameObject)Instantiate(m_matItemPrefab);
                    item.transform.parent = m_breakExpendNode.transform;
                    item.transform.localPosition = Vector3.zero;
                    item.transform.localScale = Vector3.one;
                    item.SetActive(true);

                    KKUIBreakMatSlot comp = item.GetComponent<KKUIBreakMatSlot>();
                    ItemMsg pbItem = KKItemDataMgr.SharedInstance().GetPbItemInfo(list[i].m_itemId);

                    if (pbItem != null)
                    {
                        comp.Create(pbItem, list[i].m_itemAmount);
                    }
                    else
                    {
                        pbItem = new ItemMsg();
                        pbItem.itemId = list[i].m_itemId;
                        pbItem.itemCount = 0;
                        comp.Create(pbItem, list[i].m_itemAmount);
                    }

                    m_upgradeExpendItemList.Add(item);
                }
                // The layout waits 0.03 s so that the old rows destroyed by ClearExpendItemList
                // are gone before the grid repositions.
                this.Invoke("DelayNode", 0.03f);
            }

            m_upgradeNeedLvLabel.text = string.Format(Localization.Get("UPGRADE_NEED_LV"), KKCharacterDataMgr.SharedInstance().GetCharacterUpgradeLv(characterSlotData.GetCardId(), (int)characterSlotData.m_pbCharacter.quality));
        }
        else
        {
            m_expendMaxState.SetActive(true);
            m_breakExpendNode.gameObject.SetActive(false);
        }
        // 属性变化列表  
        ChangeAbilityData();
        KKCharacterDataMgr.SetNameByQuality(characterSlotData.m_localCharacter.m_name, (int)characterSlotData.m_pbCharacter.quality, m_beforeLabel);
        // At quality 14 the after label shows the same quality as the before label. Otherwise it
        // shows the next one, so 13 becomes 14.
        if (characterSlotData.m_pbCharacter.quality == 14)
        {
            KKCharacterDataMgr.SetNameByQuality(characterSlotData.m_localCharacter.m_name, (int)characterSlotData.m_pbCharacter.quality, m_afterLabel);
        }
        else
        {
            KKCharacterDataMgr.SetNameByQuality(characterSlotData.m_localCharacter.m_name, (int)characterSlotData.m_pbCharacter.quality + 1, m_afterLabel);
        }
        SetUpgradeQualityRedPoint(characterSlotData.m_pbCharacter);
    }

    private void DelayNode()
    {
        m_breakExpendNode.repositionNow = true;
    }

    /// <summary>
    /// DestroyImmediate removes the rows at once, before new ones are created under the same node,
    /// so the new layout never includes the old rows.
    /// </summary>
    private void ClearItemList()
    {
        for (int i = 0; i < m_attrItemList.Count; ++i)
        {
            DestroyImmediate(m_attrItemList[i].gameObject);
        }
        m_attrItemList.Clear();
    }

    /// <summary>
    /// Needs m_characterSlotData and m_characterWindow to be set; Show calls it after storing the
    /// card.
    /// </summary>
    public void ChangeAbilityData()
    {
        ClearItemList();
        if (m_characterSlotData.m_pbCharacter.quality < 14)
        {
            m_abilityMaxState.SetActive(false);
            m_abilityNode.gameObject.SetActive(true);
            m_characterWindow.CreateChangeAblityItem(m_abilityNode.gameObject, m_attrItemList);
            KKCharacterAbility oldAbility = KKCharacterDataMgr.GetCharacterAbility(m_characterSlotData.m_pbCharacter, m_characterSlotData.m_localCharacter); 
            // Abilities are computed for the current quality and for one quality higher, using the
            // card returned by CloneCardInfo with its quality raised, e.g. quality 5 against 6.
            Card oldCard = KKCharacterDataMgr.CloneCardInfo(m_characterSlotData.m_pbCharacter);
            oldCard.quality++;
            KKCharacterAbility newAbility = KKCharacterDataMgr.GetCharacterAbility(oldCard, m_characterSlotData.m_localCharacter);
            m_characterWindow.ChangeAbilityData(oldAbility, newAbility, m_attrItemList);
        }
        else
        {
            m_abilityMaxState.SetActive(true);
            m_abilityNode.gameObject.SetActive(false);
        }
    }

    public void SetUpgradeQualityRedPoint(Card card)
    {
        // Both markers follow the same check. The two broadcasts run either way, and the second
        // carries the card.
        if (KKCharacterRedPointDataMgr.GetInstance().CheckUpgradeQualityRedPoint(card))
        {
            m_updradeQualityBtnRed.SetActive(true);
            m_upgradeQualityToggleRed.SetActive(true);
        }
        else
        {
            m_updradeQualityBtnRed.SetActive(false);
            m_upgradeQualityToggleRed.SetActive(false);
        }
        Messenger.Broadcast(KKMacro.CST_UPDATE_SPRITE_BTN_RED);
        Messenger.Broadcast<Card>(KKMacro.CST_UPDATE_FIELD_CARD_RED,card);
    }
}
