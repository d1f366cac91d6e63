/*
 * Shows one combined skill that pairs two characters, and lets the player upgrade it.
 * KKCharacterFetterPanel calls Show with the skill and two characters. Show builds two character
 * slots, sets m_state from how many of the pair the player owns, and reads the skill group's
 * intimacy value and level from the server list. It then calls UpdateShowInfo, which fills the
 * name, description, upgrade cost and red point. DoUpgrade checks the costs and sends the request;
 * while enabled, the item levels up when a successful response matches the group stored in the
 * shared static id.
 */
using UnityEngine;
using System.Collections.Generic;
using KKNetworkProtocol;
using protocol;

public class KKCharacterFetterItem : MonoBehaviour
{
    /// <summary>
    /// Tracks how many characters of the pair the player owns. Show sets E_BOTH when both are owned
    /// and E_ONLY_ONE when one is; only E_BOTH allows upgrades and the red point.
    /// </summary>
    public enum State
    {
        E_NONE = 0,
        E_ONLY_ONE,
        E_BOTH,
        E_MAX,
    }

    public UILabel m_fetterNameLabel;
    public UILabel m_skillNameLabel;
    public UILabel m_descLabel;
    public UILabel m_trigLabel;
    public GameObject m_slotsRoot;
    public UISlider m_intimacySlider;
    public UILabel m_intimacyPercentLabel;
    public UISprite m_skillIconSprite;
    public GameObject m_upgradeBtn;
    public UILabel m_consumeGoldLabel;
    public UISprite m_consumeItemSprite;
    public UILabel m_consumeItemLabel;

    /// <summary>
    /// Public so the panel can read it after Show to group items; when neither character is owned,
    /// Show leaves it at whatever value it already held.
    /// </summary>
    public State m_state;
    public GameObject m_redPoint;   
    
    /// <summary>
    /// Starts at 1. Show replaces it with the server level when the skill's group appears in the
    /// intimacy list.
    /// </summary>
    private int m_skillLevel = 1;
    private LocalDataProto.KKLocalCombineSkillInfo m_skillInfo;
    private LocalDataProto.KKLocalCombineSkillUpgradeInfo m_upgradeInfo;

    /// <summary>
    /// Static, so every item shares it: DoUpgrade stores the group being upgraded, and since every
    /// enabled item receives the same response, only the item whose group matches levels up.
    /// </summary>
    static int m_staCurrUpgradeGroupId = 0;

    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(m_upgradeBtn).onClick = DoUpgrade;
        
        m_consumeItemSprite.atlas = KKAtlasResMgr.SharedInstance().GetItemAtlas(110000021);
        m_consumeItemSprite.spriteName = 110000021.ToString();
    }
 
    void OnEnable()
    {
        // The item listens only while enabled, so a hidden item misses upgrade and backpack
        // responses; this must stay paired with the removal in OnDisable.
        Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }

    void OnDisable()
    {
        Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }

    private void DoUpgrade(GameObject go)
    {
        if (m_state != State.E_BOTH)
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("FETTER_NOT_EXIST"));
        }
        else
        {
            // The skill level is capped by the player level: a level 10 player can raise a level 9
            // skill to 10, but not a level 10 skill.
            if (m_skillLevel < KKPlayer.sharedInstance().GetLv())
            {
                // m_upgradeInfo is the cost row for the current level, set by
                // SetUpgradeConsumeData. Gold is checked first, then the item, and the item only
                // when the row names one.
                if (m_upgradeInfo.m_goldCost > KKPlayer.sharedInstance().GetGold())
                {
                    KKPopupWindow.ShowPopupWindow(Localization.Get("GOLD_NOT_ENOUGH"));
                    return;
                }

                if (m_upgradeInfo.m_itemId > 0)
                {
                    protocol.ItemMsg item = KKItemDataMgr.SharedInstance().GetPbItemInfo(m_upgradeInfo.m_itemId);
                    if (item == null || m_upgradeInfo.m_itemCost > item.itemCount)
                    {
                        KKPopupWindow.ShowPopupWindow(Localization.Get("MAT_NOT_ENOUGH"));
                        return;
                    }
                }
      
                // Recorded before the request so that NetworkProc can tell which item started it.
                m_staCurrUpgradeGroupId = m_skillInfo.m_groupId;
                protocol.UpCombineSkillCS cs = new protocol.UpCombineSkillCS();
                cs.groupId = m_skillInfo.m_groupId;
				HttpMgr.HttpCmdWaitingRequest<protocol.UpCombineSkillCS>(ProtocolId.E_UPGRADE_COMBINE_SKILL_1432, cs);

                GameObject effect = KKEffectProperty.CreateUiEffect(go.transform, "Effects/UI/SH_Eff_UI_PetUI_CombineSkillIncreaseBtn");
                KKGOKillSelf.Create(effect, 1.0f);

                KKLockScreenWindow.Create(0.6f);
            }
            else
            {
                KKPopupWindow.ShowPopupWindow(Localization.Get("COMBINE_SKILL_LV_FULL"));
            }
        }
    }

    /// <summary>
    /// Redraws everything that depends on m_skillLevel, so it runs after Show sets the level and
    /// after LevelUp raises it; m_skillInfo must already be set.
    /// </summary>
    private void UpdateShowInfo()
    {
        LocalDataProto.KKLocalActiveSkillInfo localSkillInfo = KKSkillDataMgr.SharedInstance().GetActiveSkillInfo(m_skillInfo.m_skillId);
        
        // A skill named X at level 3 shows as "X Lv.3".
        m_skillNameLabel.text = string.Format("{0} Lv.{1}", localSkillInfo.m_name, m_skillLevel);
        m_descLabel.text = KKSkillDataMgr.GetCombineSkillDesc(localSkillInfo, m_skillLevel);
        SetUpgradeConsumeData(m_skillLevel);
        CheckRedPoint();
    }

    /// <summary>
    /// Loads the cost row for the given level into m_upgradeInfo, which DoUpgrade and CheckRedPoint
    /// then read. A gold cost of 500 shows as "x500"; at the maximum level, or when no row exists,
    /// both labels read "0".
    /// </summary>
    private void SetUpgradeConsumeData(int level)
    {
        m_upgradeInfo = KKSkillDataMgr.SharedInstance().GetCombineSkillUpgradeInfo(level);
        if (m_upgradeInfo != null && level < KKSkillDataMgr.SharedInstance().GetMaxCombineSkillLevel())
        {
            m_consumeGoldLabel.text = string.Format("x{0}", m_upgradeInfo.m_goldCost);
            m_consumeItemLabel.text = string.Format("x{0}", m_upgradeInfo.m_itemCost);
        }
        else
        {
            m_consumeGoldLabel.text = "0";
            m_consumeItemLabel.text = "0";
        }
    }

    /// <summary>
    /// Turns the red point on only when the pair is complete, the level is below the player level,
    /// gold covers m_upgradeInfo, and the item stock covers the cost row fetched here; it returns
    /// whether the point is shown. If the player holds none of the item, the point stays off.
    /// </summary>
    public bool CheckRedPoint()
    {
        m_redPoint.SetActive(false);
        if (m_state == State.E_BOTH && m_skillLevel < KKPlayer.sharedInstance().GetLv())
        {
            LocalDataProto.KKLocalCombineSkillUpgradeInfo upgradeInfo 
                = KKSkillDataMgr.SharedInstance().GetCombineSkillUpgradeInfo(m_skillLevel);

            if (m_upgradeInfo != null && KKPlayer.sharedInstance().GetGold() >= m_upgradeInfo.m_goldCost)
            {
                protocol.ItemMsg itemMsg = KKItemDataMgr.SharedInstance().GetPbItemInfo(upgradeInfo.m_itemId);
                if (itemMsg != null && upgradeInfo.m_itemCost <= itemMsg.itemCount)
                {
                    m_redPoint.SetActive(true);
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Must run before the item is used, because it sets m_skillInfo, which DoUpgrade,
    /// UpdateShowInfo and NetworkProc read. Each call adds two new slots under m_slotsRoot.
    /// </summary>
    public void Show(LocalDataProto.KKLocalCombineSkillInfo skillInfo,
        LocalDataProto.KKLocalCharacterInfo firstCharacter, LocalDataProto.KKLocalCharacterInfo secondCharacter)
    {
        m_skillInfo = skillInfo;
        int noCardNum = 0;
        for (int i = 0; i < 2; i++)
        {
            LocalDataProto.KKLocalCharacterInfo localCharacter = firstCharacter;
            if (i == 1) localCharacter = secondCharacter;
            
            protocol.Card cardInfo = new protocol.Card();
            cardInfo.id = localCharacter.m_id + 10000;
            cardInfo.cardId = localCharacter.m_id;

            GameObject tempSlot = KKUICharacterReviewSlot.CreateByCardInfo(cardInfo, false);
            tempSlot.transform.parent = m_slotsRoot.transform;
            // The slots sit 140 units apart, with x at -52 for the first and 88 for the second.
            tempSlot.transform.localPosition = new Vector3(i * 140 - 52.0f, -20.0f, 0);
            tempSlot.transform.localScale = Vector3.one;
            tempSlot.name = string.Format("slot{0:D2}", i);
            KKUICharacterReviewSlot slotUi = tempSlot.GetComponent<KKUICharacterReviewSlot>();
            slotUi.m_slotIndex = i;

            // A character the player does not own is greyed out and counted; the count decides
            // m_state below.
            if (KKCharacterDataMgr.SharedInstance().GetPbCharacter(localCharacter.m_id) == null)
            {
                slotUi.GreyIconSet(true);
                noCardNum++;
            }

            slotUi.HideAmountLabel(true);
            slotUi.HideImproveLv(true);
            slotUi.HideLvLabel(true);
            slotUi.HideStars(true);
        }

        switch (noCardNum)
        {
            case 0:
                m_state = State.E_BOTH;
                break;
            case 1:
                m_state = State.E_ONLY_ONE;
                break;
            default:
                break;
        }
        
        m_fetterNameLabel.text = skillInfo.m_name;
        // Cleared here, then filled again by SetUpgradeConsumeData through UpdateShowInfo.
        m_consumeGoldLabel.text = string.Empty;
        m_consumeItemLabel.text = string.Empty;

        List<protocol.CombineSkillInfo> skillInfoList = KKCharacterDataMgr.SharedInstance().GetFetterIntimacyList();
        protocol.CombineSkillInfo combineSkillInfo = null;

        // If the group is missing from the list, the slider stays at 0 and m_skillLevel keeps its
        // current value.
        if (skillInfoList.Count > 0)
        {
            bool isSet = false;

            for (int i = 0; i < skillInfoList.Count; i++)
            {
                if (skillInfoList[i].groupId == skillInfo.m_groupId)
                {
                    // The server value is out of 100, so 45 becomes 0.45 on the slider and
                    // "45/100" in the label below.
                    m_intimacySlider.value = (float)skillInfoList[i].value * 0.01f;
                    isSet = true;
                    combineSkillInfo = skillInfoList[i];
                    break;
                }
            }

            if (!isSet)
            {
                m_intimacySlider.value = 0.0f;
            }
            else
            {
                m_skillLevel = combineSkillInfo.level;
            }
        }
        else
        {
            m_intimacySlider.value = 0.0f;
        }

        UpdateShowInfo();
                
        // Reads the slider back and rounds it, so the label matches the value set above.
        m_intimacyPercentLabel.text = string.Format("{0}/100", Mathf.RoundToInt(m_intimacySlider.value * 100.0f));
        m_skillIconSprite.spriteName = KKSkillDataMgr.GetCombinationSkillIcon(skillInfo.m_groupId);
    }

    /// <summary>
    /// Raises the level locally by one instead of asking the server again, then redraws with the
    /// new level's cost.
    /// </summary>
    void LevelUp()
    {
        m_skillLevel++;
        UpdateShowInfo();
        GameObject effect = KKEffectProperty.CreateUiEffect(m_skillIconSprite.transform, "Effects/UI/SH_Eff_UI_PetUI_CombineSkillIncreaseIcon");
        KKGOKillSelf.Create(effect, 1.0f);
    }

    /// <summary>
    /// A non-zero upgrade code shows the server's error message; a zero code levels up only the
    /// item whose group DoUpgrade stored. A successful backpack update rechecks the red point,
    /// since item counts may have changed.
    /// </summary>
    private void NetworkProc(KKProtocol.RspMsgCntx msgCntx)
    {
        switch (msgCntx.msgType)
        {
            case ProtocolId.E_UPGRADE_COMBINE_SKILL_1432:
                {
                    if (msgCntx.code != 0)
                    {
                        ErrSC err = KKProtocol.GetErrorMsg(msgCntx.cmd);

                        KKPopupWindow.ShowPopupWindow(err.msg);
                    }
                    else
                    {
                        if (m_staCurrUpgradeGroupId == m_skillInfo.m_groupId)
                        {
                            LevelUp();
                        }
                    }
                    break;
                }
            case ProtocolId.E_UPDATE_BACKPACK_7002:
                 {
                     if (msgCntx.code == 0)
                     {
                         CheckRedPoint();
                     }
                     break;
                 }

            default:
                break;
        }
    }  
}
