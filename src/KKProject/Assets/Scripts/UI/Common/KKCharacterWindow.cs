/*
 * Drives a character detail window built with NGUI. It shows one character at a time through a
 * show panel and a set of sub-panels (transfer, improve, break, upgrade, reset, skill, ability).
 * The static Create overloads open it either for a single character, optionally with a list to
 * page through, or for a PVE team list of selectable card items. While the window is enabled it
 * listens on Messenger for network responses. NetworkProc routes them by protocol id: a nonzero
 * code shows the server's error popup, and success runs a handler, often deferred with a
 * string-named Invoke. m_currCharacterData, m_pveCardItemList, the recovery counters and
 * m_sortSkillType carry state between clicks, requests and the handlers that finish them.
 */
using System.Collections.Generic;
using KKNetworkProtocol;
using protocol;
using UnityEngine;

/// <summary>
/// Keeps one live instance in the static m_self. Awake sets it, OnDestroy clears it, and
/// GetInstance falls back to a scene search when it is empty.
/// </summary>
public class KKCharacterWindow : KKUIWindow
{
    public GameObject m_closeBtn;
    public KKCharacterShowPanel m_characterShowPanel;
    [HideInInspector]
    public KKUICharacterBaseItem m_currCharacterData;

    public UIToggle m_transferToggle;
    public UIToggle m_improveToggle;
    public UIToggle m_abilityToggle;
    public UIToggle m_skillToggle;
    public UIToggle m_breakToggle;

    /// <summary>
    /// Clicking m_tupoBtn calls ShowBreakPanel, which refreshes m_upgradePanel rather than
    /// m_breakPanel.
    /// </summary>
    public GameObject m_tupoBtn;

    public KKUICharacterTransferPanel m_trasferPanel;
    public KKUICharacterImprovePanel m_improvePanel;
    public KKUICharacterBreakPanel m_breakPanel;
    public KKUICharacterSkillPanel m_skillPanel;
    public KKUICharacterUpgradePanel m_upgradePanel;
    public KKUICharacterResetPanel m_resetPanel;
    /// <summary>
    /// Rebuilt only when Show receives more than one slot; otherwise it keeps its old contents or
    /// stays null, which RemoveSlot checks for.
    /// </summary>
    List<KKUICharacterBaseItem> m_allCharacterList;
    public KKUICharacterAbilityPanel m_abilityPanel;
    public KKUICharacterUseExpPanel m_useExpPanel;
    /// <summary>
    /// Created once in Awake and reused for every ability-upgrade result shown through
    /// ShowAbilityUpgradeSuccPanel.
    /// </summary>
    KKUICharacterImproveSuccPanel m_abilityUpgradeSuccPanel;
    /// <summary>
    /// FinishEvolution fills m_oldCardInfo and m_oldAbility before the character evolves and
    /// m_newAbility after it. DelayToShowSuccPanel passes all three to the transfer panel.
    /// </summary>
    Card m_oldCardInfo;
    KKCharacterAbility m_oldAbility;
    KKCharacterAbility m_newAbility;
    /// <summary>
    /// Remembered from CreateCharacterShowPanel so later Show and navigation calls can pass the
    /// same flag to the ability panel.
    /// </summary>
    bool m_isShowEquipAllBtn;
    public GameObject m_attrItemPrefab;


    /// <summary>
    /// One GameObject per PVE card, built by CreatePveCardList in list order. CloseWindow reads
    /// them back by grid position through GetPveCardItem, not by list order.
    /// </summary>
    public List<GameObject> m_pveCardItemList = new List<GameObject>();

    public List<int> m_oldAbilityNumList = new List<int>();

    /// <summary>
    /// With E_SPRITE, CloseWindow sends the team formation and does not close the window itself.
    /// The close happens when the formation response arrives.
    /// </summary>
    public enum EnterType
    {
        E_SPRITE_CENTER,
        E_SPRITE
    }

    /// <summary>
    /// Show resets this to E_NONE whenever the editable panels are refreshed, and FinishRestSucc
    /// sets E_RESET after a reset effect has played.
    /// </summary>
    public enum ResetType
    {
        E_NONE,
        E_RESET
    }

    public EnterType m_enterType;
    public ResetType m_resetType;

    /// <summary>
    /// Picks what follows a skill-order response: E_CHANGE refreshes the current card, while any
    /// other value closes the window. E_CLOSE, set by CloseWindow, also keeps the formation
    /// response from closing the window a second time.
    /// </summary>
    public enum SortSkillType
    {
        E_CHANGE,
        E_CLOSE,
        E_NULL
    }

    public SortSkillType m_sortSkillType = SortSkillType.E_NULL;
    public UIGrid m_pveCardNode;
    public GameObject m_pveCardItem;

    public GameObject m_recoverSpriteBtn;

    public UILabel m_recoverLabel;
    /// <summary>
    /// Filled by SetRecoverLabel: the free recovery allowance for the player's VIP level, the count
    /// of extra paid recoveries, and the free recoveries left (never below zero).
    /// </summary>
    int m_pmRecoverTimes;
    int m_pmExtraReciverTimes;
    int m_remainRecoverTimes;

    /// <summary>
    /// Price of the next paid recovery, as last computed by RecoverSpriteListen. SendRecoverPet
    /// compares the player's crystals against this value even for a free recovery, so a price left
    /// over from an earlier paid one is still compared.
    /// </summary>
    int expendCrystalCount;
    /// <summary>
    /// Copied onto the show panel at every Show. Only the two-argument public Show changes it, so
    /// the other overloads reuse the last value.
    /// </summary>
    private bool m_followPet;
    /// <summary>
    /// Last card item reported through CST_CHOOSEiTEM_SORT_SKILL. The parameterless
    /// UpdateChooseCardItem dereferences it, so that message must have arrived first.
    /// </summary>
    KKUIChooseCardItem m_cardItem;


    static KKCharacterWindow m_self;
    /// <summary>
    /// Returns the cached instance, or searches the scene when none is cached. The result is null
    /// if no window exists.
    /// </summary>
    public static KKCharacterWindow GetInstance()
    {
        if (m_self == null)
        {
            m_self = FindObjectOfType<KKCharacterWindow>();
        }
        return m_self;
    }

    void Awake()
    {
        // Set here so GetInstance finds the window without a scene search from the moment it
        // wakes.
        m_self = this;
        UIEventListener.Get(m_closeBtn).onClick = CloseWindow;
        UIEventListener.Get(m_tupoBtn).onClick = ShowBreakPanel;
        UIEventListener.Get(m_breakToggle.gameObject).onClick = ShowUpgradeStarPanel;
        UIEventListener.Get(m_skillToggle.gameObject).onClick = ShowSkillPanel;
        UIEventListener.Get(m_recoverSpriteBtn).onClick = RecoverSpriteListen;

        // The exp potion panel comes from Resources, is parented under the child named "Node", and
        // sits at z -1000 so it draws in front. It stays hidden until EnterEatExpPotionPanel shows
        // it.
        GameObject expPotionPanel = Instantiate(Resources.Load("Characters/EatExpPotionPanel")) as GameObject;
        expPotionPanel.transform.parent = transform.Find("Node");
        expPotionPanel.transform.localPosition = new Vector3(273, -51, -1000f);
        expPotionPanel.transform.localScale = Vector3.one;
        expPotionPanel.SetActive(false);
        m_useExpPanel = expPotionPanel.GetComponent<KKUICharacterUseExpPanel>();

        m_abilityUpgradeSuccPanel = KKUICharacterImproveSuccPanel.Create(transform, new Vector3(0, 0, -1000));
        // When the player is viewing another player's building, the transfer panel is hidden from
        // the start.
        if (KKCityBuildingDataMgr.m_staBuildingType == KKCityBuildingDataMgr.BuildingType.E_OTHER_PLAYER)
        {
            m_trasferPanel.gameObject.SetActive(false);
        }
    }

    void OnDestroy()
    {
        // Cleared so GetInstance does not hand out a destroyed window.
        m_self = null;
    }

    protected void OnEnable()
    {
        // These three subscriptions must match the three removals in OnDisable exactly, handler
        // for handler, or the handlers stay attached after the window is disabled.
        Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
        Messenger.AddListener<long>(KKMacro.CST_EATING_CHARACTER, RemoveSlot);
        Messenger.AddListener<KKUIChooseCardItem>(KKMacro.CST_CHOOSEiTEM_SORT_SKILL, UpdateChooseCardItem);

        // Recovery counts can change while the window is hidden, so they are recomputed every time
        // it becomes active.
        SetRecoverLabel();
    }

    protected void OnDisable()
    {
        Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
        Messenger.RemoveListener<long>(KKMacro.CST_EATING_CHARACTER, RemoveSlot);
        Messenger.RemoveListener<KKUIChooseCardItem>(KKMacro.CST_CHOOSEiTEM_SORT_SKILL, UpdateChooseCardItem);
    }

    /// <summary>
    /// Removes the first entry whose serial id matches. The break stops the loop right after the
    /// removal, because removing shifts the later entries down by one index.
    /// </summary>
    void RemoveSlot(long serId)
    {
        if (m_allCharacterList != null)
        {
            for (int i = 0; i < m_allCharacterList.Count; i++)
            {
                if (m_allCharacterList[i].GetSerId() == serId)
                {
                    m_allCharacterList.Remove(m_allCharacterList[i]);
                    break;
                }
            }

            if (m_allCharacterList.Count == 1)
            {
            }
        }
    }

    /// <summary>
    /// Must run before any Show, because Show calls into m_characterShowPanel. The panel is placed
    /// at a fixed offset under this window's transform, and its exp potion button opens
    /// EnterEatExpPotionPanel.
    /// </summary>
    public void CreateCharacterShowPanel(Transform root, bool showEquipAllBtn, bool showImprAll)
    {
        m_isShowEquipAllBtn = showEquipAllBtn;
        m_characterShowPanel = KKCharacterShowPanel.Create(transform, new Vector3(-158, -53, 0), showImprAll, showEquipAllBtn);
        m_characterShowPanel.m_eatExpPotionBtnCB = EnterEatExpPotionPanel;
    }

    void EnterEatExpPotionPanel()
    {
        // The potion panel opens only below the level cap from KKCharacterDataMgr. At the cap, a
        // localized popup is shown instead.
        if (m_currCharacterData.GetLv() < KKCharacterDataMgr.SharedInstance().m_maxLv)
        {
            m_useExpPanel.Show(m_currCharacterData);
        }
        else
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("CHARACTER_IS_TOP_LV"));
        }
    }

    /// <summary>
    /// Stores the follow flag before forwarding, so the private Show can pass it on to the show
    /// panel.
    /// </summary>
    public void Show(KKUICharacterBaseItem slotData, bool follow)
    {
        m_followPet = follow;
        Show(slotData, null, false);
    }

    public void Show(KKUICharacterBaseItem slotData)
    {
        Show(slotData, null, false);
    }

    /// <summary>
    /// Passes isUpgradeQuality as true so the show and transfer panels receive it after an
    /// evolution.
    /// </summary>
    void ShowWithUpgradeQuality(KKUICharacterBaseItem slotData)
    {
        Show(slotData, null, true);
    }

    void Show(KKUICharacterBaseItem slotData, KKUICharacterBaseSlot[] allCharacters)
    {
        Show(slotData, allCharacters, false);
    }

    /// <summary>
    /// Central Show. It records the character, refreshes the show and ability panels, and
    /// optionally rebuilds the paging list. It then either hides the editing toggles or refreshes
    /// every editing panel, and finally updates the recovery label.
    /// </summary>
    void Show(KKUICharacterBaseItem slotData, KKUICharacterBaseSlot[] allCharacters, bool isUpgradeQuality)
    {
        m_currCharacterData = slotData;
        m_characterShowPanel.m_followPet = m_followPet;
        m_characterShowPanel.Show(m_currCharacterData,isUpgradeQuality);

        m_abilityPanel.ShowAbility(m_isShowEquipAllBtn);

        // A null or single-slot array leaves m_allCharacterList untouched. For example, the paging
        // methods pass null, so the list they step through survives each Show.
        if (allCharacters != null && allCharacters.Length > 1)
        {
            m_allCharacterList = new List<KKUICharacterBaseItem>();
            for (int i = 0; i < allCharacters.Length; i++)
            {
                m_allCharacterList.Add(allCharacters[i].m_itemData);
            }
        }
        // A character in another player's building, or a handbook entry, hides the transfer,
        // improve and break toggles. In that case the editing panels are not refreshed either.
        if (KKCityBuildingDataMgr.m_staBuildingType == KKCityBuildingDataMgr.BuildingType.E_OTHER_PLAYER
            || (slotData.m_eSlotType == KKUICharacterBaseSlot.SlotType.E_TYPE_HANDBOOK))
        {
            m_transferToggle.gameObject.SetActive(false);
            m_improveToggle.gameObject.SetActive(false);
            m_breakToggle.gameObject.SetActive(false);
        }
        else
        {
            m_trasferPanel.Show(m_currCharacterData,isUpgradeQuality);
            m_breakPanel.Show(m_currCharacterData);
            m_upgradePanel.Show(m_currCharacterData);
            m_resetType = ResetType.E_NONE;
            m_resetPanel.Show(m_currCharacterData,true);
            // For editable characters this second call overrides the earlier
            // ShowAbility(m_isShowEquipAllBtn) with true.
            m_abilityPanel.ShowAbility(true);
            m_skillPanel.Show(m_currCharacterData);
        }
        SetRecoverLabel();
    }

    /// <summary>
    /// Steps backward through m_allCharacterList and wraps around. With three entries and the
    /// current one at index 0, the next shown is index 2.
    /// </summary>
    void ShowPreCharacter(GameObject go)
    {
       int index = m_allCharacterList.IndexOf(m_currCharacterData);

       if(index == 0)
       {
           Show(m_allCharacterList[m_allCharacterList.Count - 1], null);
       }
       else
       {
           Show(m_allCharacterList[index - 1], null);
       }
        m_abilityPanel.ShowAbility(m_isShowEquipAllBtn);
    }

    /// <summary>
    /// Returns the index of the entry whose m_pbCharacter equals the slot's card info under ==, or
    /// -1 when none matches.
    /// </summary>
    int FindIndexOfAllCharacterList(KKUICharacterBaseSlot slot)
    {
        for (int i = 0; i < m_allCharacterList.Count; i++)
        {
            if (m_allCharacterList[i].m_pbCharacter == slot.GetCardInfo())
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Steps forward and wraps around. With three entries and the current one at index 2, the next
    /// shown is index 0.
    /// </summary>
    void ShowNextCharacter(GameObject go)
    {
        int index = m_allCharacterList.IndexOf(m_currCharacterData);

        if (index == m_allCharacterList.Count - 1)
        {
            Show(m_allCharacterList[0], null);
        }
        else
        {
            Show(m_allCharacterList[index + 1], null);
        }
        m_abilityPanel.ShowAbility(m_isShowEquipAllBtn);
    }

    /// <summary>
    /// Bound to m_tupoBtn in Awake. It refreshes only the upgrade panel for the current character.
    /// </summary>
    void ShowBreakPanel(GameObject go)
    {
        m_upgradePanel.Show(m_currCharacterData);
        
    }

    /// <summary>
    /// Bound to the break toggle in Awake. It refreshes only the break panel for the current
    /// character.
    /// </summary>
    void ShowUpgradeStarPanel(GameObject go)
    {
        m_breakPanel.Show(m_currCharacterData);
        
    }

    void ShowSkillPanel(GameObject go)
    {
        m_skillPanel.Show(m_currCharacterData);
    }

    /// <summary>
    /// The first branch is a free recovery: fewer used than the allowance, with some remaining, so
    /// the request goes straight out. The second branch applies once the allowance is spent and
    /// paid recoveries exist: it prices the paid one and asks the player to confirm or go back. Any
    /// other case does nothing.
    /// </summary>
    void RecoverSpriteListen(GameObject go)
    {
        if (m_pmRecoverTimes > KKCharacterRecoverData.GetInstance().m_useRecoverTimes && m_remainRecoverTimes>0)
        {
            SendRecoverPet();
        }
        else if (m_remainRecoverTimes <= 0 && KKCharacterRecoverData.GetInstance().m_useRecoverTimes >= m_pmRecoverTimes &&m_pmExtraReciverTimes>0)
        {
            // The first argument is the ordinal of the paid recovery. For example, an allowance of
            // 3 with 3 already used gives 3 - 3 + 1 = 1, the first paid recovery.
            expendCrystalCount = KKVipLocalDataMgr.GetInstance().VipExpendPrice(KKCharacterRecoverData.GetInstance().m_useRecoverTimes - m_pmRecoverTimes + 1, 13);
            KKQueryWindow.ShowQueryWindow(Localization.Get("SPRITE_RECOVER"), string.Format(Localization.Get("EXPEND_RECOVER_PET"), expendCrystalCount), Localization.Get("SPRITE_RECOVER"), Localization.Get("BACK_TO_CITY"), SendRecoverPet, BackPetCenter, false);
        }
    }

    void BackPetCenter()
    {
        // Used as the decline callback of the recovery query window.
        KKSceneDataMgr.TransmitNearbyPmCenter();
    }

     /// <summary>
     /// Too few crystals for expendCrystalCount sends the player to the shop. Otherwise, if
     /// IsPveStateMax reports that the team is not already at its maximum state, it sends every
     /// card item's serial id in one recover request, which is handled under E_PET_RECOVER_1422 in
     /// NetworkProc.
     /// </summary>
     void SendRecoverPet()
     {
         if (KKPlayer.sharedInstance().GetCrystal() >= expendCrystalCount)
         {
             List<Card> petList = new List<Card>();
             for (int i = 0; i < m_pveCardItemList.Count; i++)
             {
                 petList.Add(m_pveCardItemList[i].GetComponent<KKUIChooseCardItem>().m_characterBaseItem);
             }

             if (!KKCharacterDataMgr.SharedInstance().IsPveStateMax(petList))
             {
                 CardResumeCS msg = new CardResumeCS();
                 if (m_pveCardItemList.Count > 0)
                 {
                     for (int i = 0; i < m_pveCardItemList.Count; i++)
                     {
                         KKUIChooseCardItem cardItem = m_pveCardItemList[i].GetComponent<KKUIChooseCardItem>();
                         msg.cardId.Add(cardItem.m_cardSerdId);
                     }
                 }
                 HttpMgr.HttpCmdRequest<CardResumeCS>(ProtocolId.E_PET_RECOVER_1422, msg, true);
             }
             else
             {
                 KKPopupWindow.ShowPopupWindow(Localization.Get("PET_STATE_MAX"));
             }
         }
         else
         {
             BuyVipJumpShop();
         }
     }

    /// <summary>
    /// Sets the shop's diamond flag before opening it, so the flag is already in place when the
    /// shop appears.
    /// </summary>
    void BuyVipJumpShop()
    {
        KKSingleton<KKUISystem>.Instance.m_isTopDiamond = true;
        KKSingleton<KKUISystem>.Instance.ShowUI("KKShop");
    }

     /// <summary>
     /// Matches an item by the exact local y its grid gave it. CloseWindow asks for 0, -85, -170
     /// and so on, so it relies on the grid spacing items 85 apart vertically. Returns null when
     /// nothing sits at yPos.
     /// </summary>
     public GameObject GetPveCardItem(int yPos)
     {
         for (int i = 0; i < m_pveCardItemList.Count; i++)
         {
             if (m_pveCardItemList[i].transform.localPosition.y==yPos)
             {
                 return m_pveCardItemList[i];
             }
         }
         return null;
     }

     /// <summary>
     /// Takes the first card item flagged m_followPet, writes its serial id into the message, and
     /// stores it on the player as a one-element list. The request is sent even when no item is
     /// flagged, with cardId left at its default.
     /// </summary>
     void SetPetFollow()
     {
         ChangeFollowingPetCS msg = new ChangeFollowingPetCS();
         List<long> petFollowList = new List<long>();
         for (int i = 0; i < m_pveCardItemList.Count; i++)
         {
             if (m_pveCardItemList[i].GetComponent<KKUIChooseCardItem>().m_followPet)
             {
                 msg.cardId = m_pveCardItemList[i].GetComponent<KKUIChooseCardItem>().m_cardSerdId;
                 petFollowList.Add(msg.cardId);
                 KKPlayer.sharedInstance().SetPetFollowSerdId(petFollowList);
                 break;
             }
         }
         HttpMgr.HttpCmdRequest<ChangeFollowingPetCS>(ProtocolId.E_PET_FOLLOW_2008, msg, true);
     }

    /// <summary>
    /// When the skill panel is open with a changed order, it sends the new order first and marks
    /// E_CLOSE, so the skill-order response is what closes the window. The rest depends on how the
    /// window was entered.
    /// </summary>
    void CloseWindow(GameObject go)
    {
        if (m_skillPanel.gameObject.active&&m_skillPanel.m_sortSkillIdList.Count>0)
        {
            SwapSkillOrderCS msg = new SwapSkillOrderCS();
            msg.cardId = m_skillPanel.m_currCharacterSlotData.GetSerId();
            for (int i = 0; i < m_skillPanel.m_sortSkillIdList.Count; i++)
            {
                msg.skillId.Add(m_skillPanel.m_sortSkillIdList[i]);
            }

            HttpMgr.HttpCmdRequest<SwapSkillOrderCS>(ProtocolId.E_SORT_SKILL_1425, msg, true);
            m_sortSkillType = SortSkillType.E_CLOSE;
        }

        // In E_SPRITE mode the window is not closed here. The formation response in NetworkProc
        // closes it, unless the skill-order path already owns the close.
        if (m_enterType==EnterType.E_SPRITE)
        {
           List<Formation> pveFormationList = new List<Formation>();
           // The formation string always holds six comma-separated serial ids in grid order, with
           // empty slots written as 0. For example, four items a, b, c, d give "a,b,c,d,0,0". Six
           // items put a comma after every id except the last.
           if (m_pveCardItemList.Count==6)
           {
               for (int j = 0; j < m_pveCardItemList.Count; j++)
               {
                   Formation sendFormation = new Formation();
                   sendFormation.type = 1;
                   if (j!=m_pveCardItemList.Count-1)
                   {
                       sendFormation.info = GetPveCardItem(-85*j).GetComponent<KKUIChooseCardItem>().m_characterSlot.GetItemSerId() + ",";
                   }
                   else
                   {
                       sendFormation.info = GetPveCardItem(-85 * j).GetComponent<KKUIChooseCardItem>().m_characterSlot.GetItemSerId().ToString();
                   }
                   

                   pveFormationList.Add(sendFormation);
               }
           }
           else
           {
               for (int j = 0; j < m_pveCardItemList.Count; j++)
               {
                   Formation sendFormation = new Formation();
                   sendFormation.type = 1;
                   sendFormation.info = GetPveCardItem(-85 * j).GetComponent<KKUIChooseCardItem>().m_characterSlot.GetItemSerId() + ",";
                   pveFormationList.Add(sendFormation);
               }
               for (int j = m_pveCardItemList.Count; j < 6; j++)
               {
                   Formation sendFormation = new Formation();
                   sendFormation.type = 1;
                   if (j!=5)
                   {
                       sendFormation.info = 0 + ",";
                   }
                   else
                   {
                       sendFormation.info = 0 +"" ;
                   }
                   pveFormationList.Add(sendFormation);
               }
           }

           UpdateFormationCS resetFormation = new UpdateFormationCS();
           Formation setFormation = new Formation();
           setFormation.type = 1;
           // Joins exactly six entries. Both branches above leave six entries when there are six
           // or fewer card items.
           setFormation.info = pveFormationList[0].info+pveFormationList[1].info+pveFormationList[2].info+pveFormationList[3].info+pveFormationList[4].info+pveFormationList[5].info;
           resetFormation.formations.Add(setFormation);
           HttpMgr.HttpCmdRequest<UpdateFormationCS>(ProtocolId.E_UPDATE_FORMATION_1502, resetFormation, true);
           // The follow pet is sent after the formation request, in both sending orders.
           SetPetFollow();
        }
        else
        {
            // Outside E_SPRITE mode, a window over the player's own building goes through
            // CloseWindow, and any other case through DestroyWindowOnly.
            if (KKCityBuildingDataMgr.m_staBuildingType == KKCityBuildingDataMgr.BuildingType.E_SELF)
            {
                KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_CHARACTER);
            }
            else
            {
                KKUIWindowMgr.DestroyWindowOnly(KKWindowID.E_WINDOW_ID_CHARACTER);
            }

            // Follow is re-sent only when the first card item is flagged to follow.
            if (m_pveCardItemList.Count > 0 && m_pveCardItemList[0].GetComponent<KKUIChooseCardItem>().m_followPet)
            {
                SetPetFollow();
            }

         
        }
    }

    public void UpgradeQualitySucc()
    {
       // Plays the evolution window, with FinishEvolution as its completion callback.
       KKCharacterEvolutionWindow.Create(m_currCharacterData.m_pbCharacter, FinishEvolution); 
    }

    /// <summary>
    /// Snapshots the old ability and card fields, then evolves the data and refreshes everything.
    /// It then broadcasts the change and opens the combat power popup.
    /// </summary>
    void FinishEvolution()
    {
        // Must be read before DoEvolve, which changes the character data that the old values come
        // from.
        m_oldAbility = KKCharacterDataMgr.GetCharacterAbility(m_currCharacterData.m_pbCharacter, m_currCharacterData.m_localCharacter);

        m_oldCardInfo = new Card();
        m_oldCardInfo.cardId = m_currCharacterData.GetCardId();
        m_oldCardInfo.id = m_currCharacterData.GetSerId();
        m_oldCardInfo.strengthenLevel = m_currCharacterData.GetImproveLv();
        m_oldCardInfo.level = m_currCharacterData.GetLv();
        m_oldCardInfo.star = m_currCharacterData.GetStarLv();

        string oldModel = m_currCharacterData.m_localCharacter.m_modelName;
        m_currCharacterData.DoEvolve();

        string newModel = m_currCharacterData.m_localCharacter.m_modelName;

        // A changed model name triggers an extra formation broadcast. The one further below is
        // sent unconditionally.
        if (!oldModel.Equals(newModel))
        { 
            Messenger.Broadcast(KKMacro.CST_UPDATE_TEAM_FORMATION);
        }

        ShowWithUpgradeQuality(m_currCharacterData);
        Messenger.Broadcast<long>(KKMacro.CST_CHARACTER_UPGRADE_SUCC, m_currCharacterData.GetItemSerId());
        Messenger.Broadcast(KKMacro.CST_CHARACTER_UPDATE_RED_POINT);
        Messenger.Broadcast<long>(KKMacro.CST_CHARACTER_CHANGE_SUCC, m_currCharacterData.GetItemSerId());
        m_newAbility = KKCharacterDataMgr.GetCharacterAbility(m_currCharacterData.m_pbCharacter, m_currCharacterData.m_localCharacter);
        KKSoundMgr.PlayUiSeByAb(UISoundEffectType.E_CHARACTER_UPGRADE); 

        // Cancels any pending timed call to DelayToShowSuccPanel before the transfer panel is
        // refreshed.
        CancelInvoke("DelayToShowSuccPanel");
        Messenger.Broadcast(KKMacro.CST_UPDATE_TEAM_FORMATION);
        m_trasferPanel.Show(m_currCharacterData,false);

        // Compares the transfer panel's saved power value with the current PVE team power.
        AddPowerWindow(m_trasferPanel.m_oldPowerValue);
    }

    /// <summary>
    /// Runs 0.1 s after a successful E_CHARACTER_UPGRADE_QUALITY_1404 response. It plays the break
    /// effect, broadcasts the change, and refreshes the upgrade panel before the power popup reads
    /// that panel's old value.
    /// </summary>
    void UpgradeBreakSucc()
    {
        m_characterShowPanel.AddBreakEff();
        Messenger.Broadcast(KKMacro.CST_CHARACTER_UPDATE_RED_POINT);
        Messenger.Broadcast<long>(KKMacro.CST_CHARACTER_CHANGE_SUCC, m_currCharacterData.GetItemSerId());
        m_newAbility = KKCharacterDataMgr.GetCharacterAbility(m_currCharacterData.m_pbCharacter, m_currCharacterData.m_localCharacter);
        Messenger.Broadcast(KKMacro.CST_UPDATE_TEAM_FORMATION);
        m_upgradePanel.Show(m_currCharacterData);
        AddPowerWindow(m_upgradePanel.m_oldPowerValue);
    }

    /// <summary>
    /// Opens the combat power popup, comparing the given old value with the PVE team's current
    /// total from KKTeamsData.
    /// </summary>
    public void AddPowerWindow(int oldPowerValue)
    {
        int allPower = KKTeamsData.SharedInstance().GetTeamsCombatPower(KKTeamsData.TeamType.E_TYPE_PVE);
        KKCombatPowerUpdateWindow.Create(oldPowerValue, allPower);
    }

    void EvolutionSucc()
    {
        UpgradeQualitySucc();
    }

    /// <summary>
    /// Locks the screen while the reset effect plays. FinishRestSucc, passed as the effect's
    /// callback, unlocks it.
    /// </summary>
    void ResetSucc()
    {
        KKLockScreenWindow.Create(3);
        m_resetPanel.AddResetEff(FinishRestSucc);
        
    }

    /// <summary>
    /// Runs after the reset effect. It unlocks the screen, broadcasts the change, marks E_RESET,
    /// refreshes the reset panel and its ability list, moves the ability graph to that list, and
    /// finally shows the power popup.
    /// </summary>
    void FinishRestSucc()
    {
        KKLockScreenWindow.Hide();
        Messenger.Broadcast(KKMacro.CST_CHARACTER_UPDATE_RED_POINT);
        Messenger.Broadcast<long>(KKMacro.CST_CHARACTER_CHANGE_SUCC, m_currCharacterData.GetItemSerId());
        m_newAbility = KKCharacterDataMgr.GetCharacterAbility(m_currCharacterData.m_pbCharacter, m_currCharacterData.m_localCharacter);
        Messenger.Broadcast(KKMacro.CST_UPDATE_TEAM_FORMATION);
        m_resetType = ResetType.E_RESET;
        m_resetPanel.Show();
        m_resetPanel.SetAbilityList();
        KKUICharacterDrawAblityLine.GetInstance().MoveNextPoint(m_resetPanel.m_abilityList);
        AddPowerWindow(m_resetPanel.m_oldPowerValue);
    }

    /// <summary>
    /// Runs 0.1 s after a successful skill study in study mode. It hides the replace panel if open,
    /// closes the study view, re-shows the skill panel, and reopens study so the new skill appears.
    /// </summary>
    void DelayReplaceSkill()
    {
        if (m_skillPanel.m_replaceSkillPanel.active)
        {
            m_skillPanel.m_replaceSkillPanel.SetActive(false);
        }
        m_skillPanel.CloseStudyListen(null);
        m_skillPanel.Show(m_currCharacterData);
        m_skillPanel.StudySkillListen(null);
        Messenger.Broadcast<long>(KKMacro.CST_CHARACTER_CHANGE_SUCC, m_currCharacterData.GetItemSerId());
    }

    /// <summary>
    /// Recall-mode counterpart of DelayReplaceSkill. It always hides the replace panel and then
    /// reopens the recall view instead of study.
    /// </summary>
    void DelayReplaceRecallSkill()
    {
        m_skillPanel.m_replaceSkillPanel.SetActive(false);
        m_skillPanel.Show(m_currCharacterData);
        m_skillPanel.RecallListen(null);
        Messenger.Broadcast<long>(KKMacro.CST_CHARACTER_CHANGE_SUCC, m_currCharacterData.GetItemSerId());
    }

    void DelayToShowSuccPanel()
    {
        // Uses the snapshot fields that FinishEvolution fills, so calling it earlier passes null
        // or stale values.
        m_trasferPanel.TransferSucc(m_oldCardInfo, m_oldAbility, m_newAbility);
    }

    public void ShowAbilityUpgradeSuccPanel(KKCharacterAbility oldOne, KKCharacterAbility newOne)
    {
        m_abilityUpgradeSuccPanel.Show(oldOne, newOne, m_currCharacterData.GetCardInfo());
    }

    /// <summary>
    /// Appends six rows in a fixed order: HP, physical damage, magical damage, physical defence,
    /// magical defence, speed. ChangeAbilityData fills rows by the same index, so the two orders
    /// must stay in step.
    /// </summary>
    public void CreateChangeAblityItem(GameObject parent, List<KKUICharacterAbilityChangeItem> attrItemList)
    {
        for (int i = 0; i < 6; i++)
        {
            GameObject Attribute = GameObject.Instantiate(m_attrItemPrefab) as GameObject;
            Attribute.transform.parent = parent.transform;
            Attribute.transform.localPosition = Vector3.zero;
            Attribute.transform.localScale = Vector3.one;
            Attribute.SetActive(true);

            KKUICharacterAbilityChangeItem changeAttrItem = Attribute.GetComponent<KKUICharacterAbilityChangeItem>();
            switch (i)
            {
                case 0:
                    changeAttrItem.m_abilityNameLabel.text = Localization.Get("HP_EX");
                    break;
                case 1:
                    changeAttrItem.m_abilityNameLabel.text = Localization.Get("PHYSICAL_DMG_EX");
                    break;
                case 2:
                    changeAttrItem.m_abilityNameLabel.text = Localization.Get("MAGICAL_DMG_EX");
                    break;
                case 3:
                    changeAttrItem.m_abilityNameLabel.text = Localization.Get("PHYSICAL_DEF_EX");
                    break;
                case 4:
                    changeAttrItem.m_abilityNameLabel.text = Localization.Get("MAGICAL_DEF_EX");
                    break;
                case 5:
                    changeAttrItem.m_abilityNameLabel.text = Localization.Get("SPEED_EX");
                    break;
                default:
                    break;
            }
            attrItemList.Add(changeAttrItem);
        }
        // Tells the parent UIGrid to lay the new rows out again.
        parent.GetComponent<UIGrid>().repositionNow = true;
    }

    /// <summary>
    /// Fills the first six rows with old value, new value and difference. For example, HP going
    /// from 1200 to 1350 gives a row of 1200, 1350, 150. The list must already hold at least six
    /// rows.
    /// </summary>
    public void ChangeAbilityData(KKCharacterAbility ability, KKCharacterAbility newOne, List<KKUICharacterAbilityChangeItem> attrItemList)
    {
        KKUICharacterAbilityChangeItem slotData = null;
        for (int i = 0; i < 6; i++)
        {
            slotData = attrItemList[i];
            slotData.gameObject.SetActive(true);

            switch (i)
            {
                case 0:
                    slotData.Create(ability.m_hp, newOne.m_hp, newOne.m_hp - ability.m_hp);
                    break;
                case 1:
                    slotData.Create(ability.m_physicalDmg, newOne.m_physicalDmg, newOne.m_physicalDmg - ability.m_physicalDmg);
                    break;
                case 2:
                    slotData.Create(ability.m_magicalDmg, newOne.m_magicalDmg, newOne.m_magicalDmg - ability.m_magicalDmg);
                    break;
                case 3:
                    slotData.Create(ability.m_physicalDef, newOne.m_physicalDef, newOne.m_physicalDef - ability.m_physicalDef);
                    break;
                case 4:
                    slotData.Create(ability.m_magicalDef, newOne.m_magicalDef, newOne.m_magicalDef - ability.m_magicalDef);
                    break;
                case 5:
                    slotData.Create(ability.m_speed, newOne.m_speed, newOne.m_speed - ability.m_speed);
                    break;
                default: 
                    break;
            }
        }
    }
    /// <summary>
    /// Receives every network response while the window is enabled. Protocol ids not listed are
    /// ignored. Most cases deserialize an ErrSC and show its message on a nonzero code. On success,
    /// several schedule a handler by method name with Invoke, so renaming one of those methods
    /// breaks the call only at run time.
    /// </summary>
    void NetworkProc(KKProtocol.RspMsgCntx msgCntx)
    {
        switch (msgCntx.msgType)
        {
            case ProtocolId.E_CHARACTER_UPGRADE_QUALITY_1404:
                if (msgCntx.code != 0)
                {
                    ErrSC result = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(result.msg);
                }
                else
                {
                    Invoke("UpgradeBreakSucc", 0.1f);
                }
                break;
            case ProtocolId.E_CHARACTER_EVOLUTION_1409:
                if (msgCntx.code != 0)
                {
                    ErrSC result = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(result.msg);
                }
                else
                {
                    EvolutionSucc();
                }
                break;
            case ProtocolId.E_CHARACTER_IMPROVE_1403:
                if (msgCntx.code != 0)
                {
                    ErrSC result = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(result.msg);
                }
                else
                {
                    // On success the improve panel consumes every item queued for eating.
                    m_improvePanel.UsingAllEatingItem();
                }
                break;
            case ProtocolId.E_CHARACTER_UPGRADE_STAR_1405:
                if (msgCntx.code != 0)
                {
                    ErrSC result = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(result.msg);
                }
                else
                {
                    m_breakPanel.StarLvUp();
                }
                break;
            // Only success is handled here. A failed potion use shows no popup from this window.
            case ProtocolId.E_CHARACTER_USING_EXP_POTION_1402:
                {
                    if (msgCntx.code == 0)
                    {
                        Show(m_currCharacterData);
                        m_abilityPanel.ShowAbility(m_isShowEquipAllBtn);
                    }
                }
                break;
            case ProtocolId.E_GET_CHARACTER_LIST_1401: //更新自己数据
                if (msgCntx.code == 0)
                {
                    GetCardsSC result = new GetCardsSC();
                    KKProtocol.PBDeserialize<GetCardsSC>(result, msgCntx.cmd);
                    // Replaces the current character's card data with the first card in the
                    // response.
                    m_currCharacterData.UpdatePbCharacter(result.cards[0]);
                }
                break;
            case ProtocolId.E_CHARACTER_RESET_1410:
                if (msgCntx.code != 0)
                {
                    ErrSC result = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(result.msg);
                }
                else
                {
                    CardResetIndividualAbilitySC resultCS = new CardResetIndividualAbilitySC();
                    KKProtocol.PBDeserialize<CardResetIndividualAbilitySC>(resultCS, msgCntx.cmd);
                    // The reset effect starts 0.1 s after the response, through ResetSucc.
                    Invoke("ResetSucc", 0.1f);
                }
                break;
            case ProtocolId.E_STUDY_SKILL_1423:
                if (msgCntx.code != 0)
                {
                    ErrSC result = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(result.msg);
                }
                else
                {
                    KKPopupWindow.ShowPopupWindow(Localization.Get("REPLACE_SUCC"));
                    // The skill panel is refreshed only when no unlock-skill window is open. The
                    // button mode chooses between the study flow and the recall flow.
                    if (KKCharacterUnLockSkillWindow.GetInstance() == null)
                    {
                        if (m_skillPanel.m_skillBtnType == KKUICharacterSkillPanel.SKILLBTNTYPE.E_STUDY)
                        {
                            Invoke("DelayReplaceSkill", 0.1f);
                        }
                        else
                        {
                            Invoke("DelayReplaceRecallSkill", 0.1f);
                        }
                    }
                } 
                break;
            case ProtocolId.E_UPDATE_FORMATION_1502:
                if (msgCntx.code != 0)
                {
                    ErrSC result = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(result.msg);
                }
                else
                {
                    UpdateFormationSC rc = new UpdateFormationSC();
                    KKProtocol.PBDeserialize<UpdateFormationSC>(rc, msgCntx.cmd);
                    // Skipped under E_CLOSE, because DelayCloseSortSkill closes the window on that
                    // path. Otherwise the window closes by building type, then team data is
                    // refreshed and the field state broadcast.
                    if (m_sortSkillType != SortSkillType.E_CLOSE)
                    {
                        if (KKCityBuildingDataMgr.m_staBuildingType == KKCityBuildingDataMgr.BuildingType.E_SELF)
                        {
                            KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_CHARACTER);
                        }
                        else
                        {
                            KKUIWindowMgr.DestroyWindowOnly(KKWindowID.E_WINDOW_ID_CHARACTER);
                        }
                        KKTeamsData.SharedInstance().UpdateAllRealData();
                        Messenger.Broadcast(KKMacro.CST_UPDATE_FIELD_STATE);
                    }
                }
                break;
            case ProtocolId.E_PET_RECOVER_1422:
                if (msgCntx.code != 0)
                {
                    ErrSC result = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(result.msg);
                }
                else
                {
                    CardResumeSC rc = new CardResumeSC();
                    KKProtocol.PBDeserialize<CardResumeSC>(rc, msgCntx.cmd);

                    // Marks each card item's character as recovered locally before the team list
                    // is collected.
                    for (int i = 0; i < m_pveCardItemList.Count; i++)
                    {
                        KKCharacterDataMgr.SharedInstance().SetPbCardRecover(m_pveCardItemList[i].GetComponent<KKUIChooseCardItem>().m_characterBaseItem);
                    }

                    KKTeamsData.TeamInfo pveTeamData = KKTeamsData.SharedInstance().GetPveTeamInfo();
                    List<Card> recoverPetList = new List<Card>();
                    for (int i = 0; i < pveTeamData.m_heroList.Count; i++)
                    {
                        long pos = pveTeamData.m_heroList[i + 1];
                        // Positive entries are looked up as character serial ids, and zero
                        // entries, the empty slots, are skipped.
                        if (pos > 0)
                        {
                            recoverPetList.Add(KKCharacterDataMgr.SharedInstance().GetPbCharacter(pos));
                        }
                    }
                    Messenger.Broadcast<List<Card>>(KKMacro.CST_CHARACTER_RECOVER, recoverPetList);
                    // The counters are recomputed 0.01 s later rather than immediately.
                    Invoke("SetRecoverLabel", 0.01f);


                    for (int i = 0; i < recoverPetList.Count; i++)
                    {
                        m_characterShowPanel.SetStatus(recoverPetList[i]);
                    }
                    KKSoundMgr.PlayUiSeByAb(UISoundEffectType.E_PM_RECOVER); 
                }
                break;
            case ProtocolId.E_SORT_SKILL_1425:
                if (msgCntx.code != 0)
                {
                    ErrSC result = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(result.msg);
                }
                else
                {
                    SwapSkillOrderSC rc = new SwapSkillOrderSC();
                    KKProtocol.PBDeserialize<SwapSkillOrderSC>(rc, msgCntx.cmd);
                    // E_CHANGE refreshes the current card. E_CLOSE, or E_NULL, closes the window.
                    if(m_sortSkillType == SortSkillType.E_CHANGE)
                        Invoke("DelaySortSkill", 0.1f);
                    else
                        Invoke("DelayCloseSortSkill", 0.1f);
                }
                break;
            case ProtocolId.E_COPY_ABILITY_1426:
                if (msgCntx.code != 0)
                {
                    ErrSC result = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(result.msg);
                }
                else
                {
                    BackupIndividualAbilitiesSC rc = new BackupIndividualAbilitiesSC();
                    KKProtocol.PBDeserialize<BackupIndividualAbilitiesSC>(rc, msgCntx.cmd);
                    Invoke("DelayCopyAbility", 0.01f);
                }
                break;
            case ProtocolId.E_RESTORE_ABILITY_1427:
                if (msgCntx.code != 0)
                {
                    ErrSC result = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(result.msg);
                }
                else
                {
                    RestoreIndividualAbilitiesSC rc = new RestoreIndividualAbilitiesSC();
                    KKProtocol.PBDeserialize<RestoreIndividualAbilitiesSC>(rc, msgCntx.cmd);
                    Invoke("DelayRestoreAbility", 0.1f);
                }
                break;
            case ProtocolId.E_BUY_GOLD_1224:
                if (msgCntx.code == 0)
                {
                    Invoke("DelayGoldSlot", 0.1f);
                }
                break;
        }
    }

    /// <summary>
    /// Runs 0.1 s after a successful gold purchase. It broadcasts a compound success with the fixed
    /// id shown, refreshes the break panel's star red point, and asks every card item to refresh
    /// its red point.
    /// </summary>
    void DelayGoldSlot()
    {
        Messenger.Broadcast<int>(KKMacro.CST_COMPOUND_SUCC, 100000001);
        m_breakPanel.SetUpgradeStarRedPoint(m_breakPanel.m_currCharacterSlotData.m_pbCharacter);

        for (int i = 0; i < m_pveCardItemList.Count; i++)
        { 
            Card cardData = m_pveCardItemList[i].GetComponent<KKUIChooseCardItem>().m_characterBaseItem;
            Messenger.Broadcast<Card>(KKMacro.CST_UPDATE_CHOOSECARDITEM_REDPOINT, cardData);
        }
    }

    /// <summary>
    /// Plays the reset effect on the copy mode, moves the copy graph to the current ability list,
    /// and enables the copy view.
    /// </summary>
    void DelayCopyAbility()
    {
        m_resetPanel.AddResetEff(m_resetPanel.m_copyValue.m_copyMode);
        KKCharacterRestoreValueMgr  rComponent = m_resetPanel.m_copyValue.m_copyMeshMode.GetComponent<KKCharacterRestoreValueMgr>();
        rComponent.MoveNextPoint(m_resetPanel.m_abilityList);
        Messenger.Broadcast<long>(KKMacro.CST_CHARACTER_CHANGE_SUCC, m_currCharacterData.GetItemSerId());
        m_resetPanel.m_copyValue.SetCopyActive(true);
    }

    /// <summary>
    /// SetAbilityList runs before MoveNextPoint, so the graph moves to the refreshed ability
    /// values.
    /// </summary>
    void DelayRestoreAbility()
    {
        m_resetPanel.AddResetEff(m_resetPanel.m_copyValue.m_currMode);
        Messenger.Broadcast<long>(KKMacro.CST_CHARACTER_CHANGE_SUCC, m_currCharacterData.GetItemSerId());
        KKCharacterResetValueMgr rComponent = m_resetPanel.m_copyValue.m_currMeshMode.GetComponent<KKCharacterResetValueMgr>();
        m_resetPanel.SetAbilityList();
        rComponent.MoveNextPoint(m_resetPanel.m_abilityList);
    }

    /// <summary>
    /// Clearing the pending order keeps a later CloseWindow from sending it again. It then
    /// reselects the last reported card item.
    /// </summary>
    void DelaySortSkill()
    {
        m_skillPanel.m_sortSkillIdList.Clear();
        Messenger.Broadcast<Card>(KKMacro.CST_SORT_SKILL, m_currCharacterData.m_pbCharacter);
        UpdateChooseCardItem();
    }

    /// <summary>
    /// Closes the window by building type, then refreshes all team data.
    /// </summary>
    void DelayCloseSortSkill()
    {
        if (KKCityBuildingDataMgr.m_staBuildingType == KKCityBuildingDataMgr.BuildingType.E_SELF)
        {
            KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_CHARACTER);
        }
        else
        {
            KKUIWindowMgr.DestroyWindowOnly(KKWindowID.E_WINDOW_ID_CHARACTER);
        }
        KKTeamsData.SharedInstance().UpdateAllRealData();
    }

    void UpdateChooseCardItem(KKUIChooseCardItem cardItem)
    {
        m_cardItem = cardItem;
    }

    /// <summary>
    /// Marks m_cardItem chosen and shows its character with its follow flag.
    /// </summary>
    void UpdateChooseCardItem()
    {
        m_cardItem.ChooseState();
        Show(m_cardItem.m_characterSlot.m_itemData, m_cardItem.m_followPet);
    }

    public static void Create(KKUICharacterBaseItem slotData)
    {
        Create(slotData, null, false, false);
    }

    public static void Create(KKUICharacterBaseItem slotData, KKUICharacterBaseSlot[] allCharacters)
    {
        Create(slotData, allCharacters, false, false);
    }

    /// <summary>
    /// Creates the show panel before Show, because Show needs it. When showEquipAllBtn is false,
    /// the transfer, break and improve panels are hidden after Show has already refreshed them.
    /// </summary>
    public static void Create(KKUICharacterBaseItem slotData, KKUICharacterBaseSlot[] allCharacters, bool showEquipAllBtn, bool showImprAll)
    {
        GameObject go = Instantiate(Resources.Load("UIWindows/CharacterWindow")) as GameObject;
        if (!KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_CHARACTER, go))
        {
            Destroy(go);
        }

        KKCharacterWindow characterWindow = go.GetComponent<KKCharacterWindow>();

        characterWindow.CreateCharacterShowPanel(go.transform, showEquipAllBtn, showImprAll);
        characterWindow.Show(slotData, allCharacters);
        if (!showEquipAllBtn)
        {
            characterWindow.m_trasferPanel.gameObject.SetActive(false);
            characterWindow.m_breakPanel.gameObject.SetActive(false);
            characterWindow.m_improvePanel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Opens the window for a PVE team list. The first card is selected.
    /// </summary>
    public static void Create(List<Card> pveCardList,EnterType type)
    {
        GameObject go = Instantiate(Resources.Load("UIWindows/CharacterWindow")) as GameObject;
        if (!KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_CHARACTER, go))
        {
            Destroy(go);
            return;
        }
        KKCharacterWindow characterWindow = go.GetComponent<KKCharacterWindow>();
        characterWindow.CreatePveCardList(pveCardList,type);
    }

    /// <summary>
    /// Opens the window for a PVE team list with currCard selected.
    /// </summary>
    public static void Create(List<Card> pveCardList, Card currCard,EnterType type)
    {
        GameObject go = Instantiate(Resources.Load("UIWindows/CharacterWindow")) as GameObject;
        if (!KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_CHARACTER, go))
        {
            Destroy(go);
            return;
        }
        KKCharacterWindow characterWindow = go.GetComponent<KKCharacterWindow>();
        characterWindow.CreatePveCardList(pveCardList, currCard,type);
    }

    /// <summary>
    /// Destroys every card item GameObject and empties the list, so the list never refers to
    /// destroyed objects.
    /// </summary>
    void ClearChooseCardItemList()
    {
        for (int i = 0; i < m_pveCardItemList.Count;i++)
        {
            Destroy(m_pveCardItemList[i]);
        }
        m_pveCardItemList.Clear();
    }

    /// <summary>
    /// Sets the entry mode and rebuilds one card item per card, named by its index. A vertical sort
    /// is applied 0.1 s later. It then selects the first item and recreates the show panel before
    /// showing it, so pveCardList must contain at least one card.
    /// </summary>
    void CreatePveCardList(List<Card> pveCardList, EnterType type)
    {
        m_enterType = type;
        ClearChooseCardItemList();
        for (int i = 0; i < pveCardList.Count; i++)
        {
            GameObject cardItemObj = Instantiate<GameObject>(m_pveCardItem);
            cardItemObj.transform.parent = m_pveCardNode.transform;
            cardItemObj.transform.localPosition = Vector3.zero;
            cardItemObj.transform.localScale = Vector3.one;
            cardItemObj.SetActive(true);
            cardItemObj.name = i.ToString();

            m_pveCardItemList.Add(cardItemObj);

            KKUIChooseCardItem cardItem = cardItemObj.GetComponent<KKUIChooseCardItem>();
            cardItem.Create(pveCardList[i]);
            m_pveCardNode.AddChild(cardItemObj.transform);
        }
        m_pveCardNode.repositionNow = true;
        Invoke("ChangePveCardNode",0.1f);

        m_pveCardItemList[0].GetComponent<KKUIChooseCardItem>().ChooseState();
        // GameObject.Find searches active objects in the whole scene by name, so any existing
        // cloned show panel is removed before a new one is made.
        if (GameObject.Find("CharacterShowPanel(Clone)") != null)
        {
            Destroy(GameObject.Find("CharacterShowPanel(Clone)"));
        }
        CreateCharacterShowPanel(transform, false, false);
        Show(m_pveCardItemList[0].GetComponent<KKUIChooseCardItem>().m_characterSlot.m_itemData, m_pveCardItemList[0].GetComponent<KKUIChooseCardItem>().m_followPet);
    }

    /// <summary>
    /// Builds the items like the other overload, but selects the item whose serial id equals
    /// currCard.id. If none matches, no show panel is created and Show is not called.
    /// </summary>
    void CreatePveCardList(List<Card> pveCardList, Card currCard, EnterType type)
    {
        m_enterType = type;
        ClearChooseCardItemList();
        for (int i = 0; i < pveCardList.Count; i++)
        {
            GameObject cardItemObj = Instantiate<GameObject>(m_pveCardItem);
            cardItemObj.transform.parent = m_pveCardNode.transform;
            cardItemObj.transform.localPosition = Vector3.zero;
            cardItemObj.transform.localScale = Vector3.one;
            cardItemObj.SetActive(true);
            cardItemObj.name = i.ToString();

            m_pveCardItemList.Add(cardItemObj);

            KKUIChooseCardItem cardItem = cardItemObj.GetComponent<KKUIChooseCardItem>();
            cardItem.Create(pveCardList[i]);
            m_pveCardNode.AddChild(cardItemObj.transform);
        }
        m_pveCardNode.repositionNow = true;
        Invoke("ChangePveCardNode", 0.1f);

        for (int i = 0; i < m_pveCardItemList.Count; i++)
        {
            if (m_pveCardItemList[i].GetComponent<KKUIChooseCardItem>().m_cardSerdId == currCard.id)
            {
                m_pveCardItemList[i].GetComponent<KKUIChooseCardItem>().ChooseState();
                if (GameObject.Find("CharacterShowPanel(Clone)") != null)
                {
                    Destroy(GameObject.Find("CharacterShowPanel(Clone)"));
                }
                CreateCharacterShowPanel(transform, false, false);
                Show(m_pveCardItemList[i].GetComponent<KKUIChooseCardItem>().m_characterSlot.m_itemData, m_pveCardItemList[i].GetComponent<KKUIChooseCardItem>().m_followPet);
                break;
            }
        }
    }

    /// <summary>
    /// Applied after the first layout pass, switching the grid to vertical sorting and laying it
    /// out again.
    /// </summary>
    void ChangePveCardNode()
    {
        m_pveCardNode.sorting = UIGrid.Sorting.Vertical;
        m_pveCardNode.repositionNow = true;
    }

    /// <summary>
    /// Recomputes the allowance, the extra paid count and the remaining free recoveries, then
    /// writes "remaining/allowance". For example, an allowance of 5 with 2 used shows "3/5", and 7
    /// used is clamped to show "0/5".
    /// </summary>
    void SetRecoverLabel()
    {
        int vipPrivilegeId = KKVipLocalDataMgr.GetInstance().VipPrivilegeId(KKPlayer.sharedInstance().GetVipLv());

        m_pmRecoverTimes = KKVipLocalDataMgr.GetInstance().GetPmRecoveryTimes(KKPlayer.sharedInstance().GetVipLv());
        m_pmExtraReciverTimes = KKVipLocalDataMgr.GetInstance().RefreshNum(vipPrivilegeId, 13);
        m_remainRecoverTimes = m_pmRecoverTimes - KKCharacterRecoverData.GetInstance().m_useRecoverTimes;
        if (m_remainRecoverTimes < 0)
        {
            m_remainRecoverTimes = 0;
        }
        m_recoverLabel.text = m_remainRecoverTimes + "/" + m_pmRecoverTimes;
    }
}
