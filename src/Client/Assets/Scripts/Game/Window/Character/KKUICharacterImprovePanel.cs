/*
 * Runs the panel where a chosen character is improved by consuming other cards. Awake wires the
 * buttons, the quality toggles and the Messenger listeners. Show stores the target character,
 * builds the candidate slots if none exist yet, and fills in the level and exp display. Slots in
 * the prepare-eating state are summed by GetEatingExp, which feeds the progress preview, the
 * confirm panel check and the strengthen request. UsingAllEatingItem applies the exp to the card
 * data and removes the eaten slots. If the level rose, a coroutine steps the displayed level up
 * one level per flying effect until it equals the real level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class KKUICharacterImprovePanel : MonoBehaviour
{
    public UIGrid m_listGrid;
    public GameObject m_improveBtn;
    public UISlider m_expSlider;
    public UILabel m_expLabel;
    public UILabel m_currLvLabel;
    public UILabel m_reachLvLabel;
    public GameObject m_reachLvSet;
    public UISprite m_silderFg;
    public GameObject m_improveConfirmPanel;
    public UIGrid m_improveConfirmGrid;
    public GameObject m_improveConfirmBtn;
    public GameObject m_improveCancelBtn;
    public GameObject m_sortMethodBtn;
    public Transform m_sortBtnListParent;

    public UIToggle m_whiteToggle;
    public UIToggle m_greenToggle;
    public UIToggle m_blueToggle;

    KKUICharacterBaseItem m_currCharacterSlotData;
    /// <summary>
    /// Fraction of the current improve level's exp the character already holds. AddEatingItem adds
    /// the preview to it, and DoImprSuccAnim stops its final fill here.
    /// </summary>
    float m_currExpPercent;
    /// <summary>
    /// Show resets this to 0 and then raises it to the real level. AddEatingItem sets it to the
    /// real level plus the whole levels gained, and 5 is treated as full.
    /// </summary>
    [HideInInspector]
    public int m_simuImproveLv;// 当前用于显示的模拟的进阶等级

    /// <summary>
    /// Position and clip offset of the scroll panel holding m_listGrid, captured in Awake so
    /// UsingAllEatingItem can scroll the list back to its start after removing slots.
    /// </summary>
    Vector3 m_dragPanelOrgTrans;
    Vector2 m_dragPanelOrgOffset;
    UIPanel m_dragPanelCS;

    KKUICharacterSortBtnList m_sorBtnListCS;
    /// <summary>
    /// Review slots in the confirm grid. They are destroyed and rebuilt each time the confirm panel
    /// opens, and destroyed when it closes.
    /// </summary>
    List<GameObject> m_eatingSlotConfirmList = new List<GameObject>();
    /// <summary>
    /// Every element is cast to KKUICharacterEatingSlot throughout, and UpdateCharacterList only
    /// adds slots of that type.
    /// </summary>
    List<KKUICharacterBaseSlot> m_characterSlotList = new List<KKUICharacterBaseSlot>();

    KKCharacterWindow m_characterWindow;
    /// <summary>
    /// Level currently shown during the success animation. It starts at the real level in Show and
    /// rises by one in each DelayToUpdateLv call.
    /// </summary>
    int m_currImprLv;
    /// <summary>
    /// Abilities captured before and after the improve, compared later for the combat power window.
    /// </summary>
    KKCharacterAbility m_oldAbility;
    KKCharacterAbility m_newAbility;
    bool m_isFirstShow = true;

    /// <summary>
    /// Each Messenger listener added here is removed in OnDestroy. The sort list gets its three
    /// callbacks in quality, level, star order.
    /// </summary>
    void Awake()
    {
        UIEventListener.Get(m_improveBtn).onClick = OpenImproveConfirmPanel;
        UIEventListener.Get(m_improveConfirmBtn).onClick = DoImproveEvent;
        UIEventListener.Get(m_improveCancelBtn).onClick = CloseImproveConfirmPanel;
        UIEventListener.Get(m_sortMethodBtn).onClick = SortBtnsOnFold;

        Messenger.AddListener<KKUICharacterEatingSlot, bool>(KKMacro.CST_CHARACTER_ADD_EATING_ITEM, AddEatingItem);

        m_sorBtnListCS = KKUICharacterSortBtnList.Create(m_sortBtnListParent, new Vector3(140, -116, 0),
                                         SortByQuality, SortByLv, SortByStar);
        // The grid's parent must carry the clipping UIPanel. Its starting transform and clip
        // offset are kept for resetting the scroll.
        m_dragPanelCS = m_listGrid.transform.parent.GetComponent<UIPanel>();
        m_dragPanelOrgTrans = m_dragPanelCS.transform.localPosition;
        m_dragPanelOrgOffset = m_dragPanelCS.clipOffset;

        // Effects spawned by this panel are parented to the character window found under the same
        // root.
        m_characterWindow = transform.root.GetComponentInChildren<KKCharacterWindow>();

        Messenger.AddListener(KKMacro.CST_CHARACTER_NEW_COMING, UpdateCharacterList);

        // Any toggle change re-runs the whole selection from all three toggles.
        EventDelegate.Add(m_whiteToggle.onChange, WhiteOnToggle);
        EventDelegate.Add(m_greenToggle.onChange, GreenOnToggle);
        EventDelegate.Add(m_blueToggle.onChange, BlueOnToggle);
    }

    void OnEnable()
    {
        // Forces both grids to lay out again whenever the panel is shown.
        m_improveConfirmGrid.repositionNow = true;
        m_listGrid.repositionNow = true;
    }

    void OnDestroy()
    {
        Messenger.RemoveListener<KKUICharacterEatingSlot, bool>(KKMacro.CST_CHARACTER_ADD_EATING_ITEM, AddEatingItem);
        m_listGrid.repositionNow = true;
        Messenger.RemoveListener(KKMacro.CST_CHARACTER_NEW_COMING, UpdateCharacterList);
    }

    void WhiteOnToggle()
    {
        // Toggle changes that arrive while this component is disabled are ignored.
        Boolean isTrue = UIToggle.current.value;
        if (this.enabled) OnToggleProc(isTrue);
    }

    /// <summary>
    /// Both branches do the same thing, so it does not matter whether the toggle went on or off.
    /// The selection is recomputed from the current state of every toggle.
    /// </summary>
    void OnToggleProc(bool isTrue)
    {
        if (isTrue)
        {
            OnClickSelectedCards();
        }
        else
        {
            OnClickSelectedCards();
        }
    }

    /// <summary>
    /// Returns every candidate slot to the non-prepared state.
    /// </summary>
    public void ResetAllSlotsState()
    {
        KKUICharacterEatingSlot slot = null;
        for (int i = 0; i < m_characterSlotList.Count; i++)
        {
            slot = (KKUICharacterEatingSlot)m_characterSlotList[i];
            slot.UndoPrepareEating();
        }
    }

    /// <summary>
    /// Clears the selection, then prepares every monster slot whose quality group has its toggle
    /// on, one pass per group. For example, with white off and green on, only E_GREEN and E_GREEN_1
    /// monster slots end up prepared.
    /// </summary>
    void OnClickSelectedCards()
    {
        ResetAllSlotsState();

        KKUICharacterEatingSlot slot = null;
        for (int i = 0; i < m_characterSlotList.Count; i++)
        {
            slot = (KKUICharacterEatingSlot)m_characterSlotList[i];
            // filter out non - monster
            if (slot.m_itemData.m_localCharacter.m_modelName.Contains("Monster") == false) continue;

            switch ((KKCharacterDataMgr.Quality)(slot.GetQuality()))
            {
                case KKCharacterDataMgr.Quality.E_WHITE:
                    if (m_whiteToggle.value == true)
                        slot.DoPrepareEating();
                    break;
                default:
                    break;
            }
        }

        for (int i = 0; i < m_characterSlotList.Count; i++)
        {
            slot = (KKUICharacterEatingSlot)m_characterSlotList[i];
            // filter out non - monster
            if (slot.m_itemData.m_localCharacter.m_modelName.Contains("Monster") == false) continue;

            switch ((KKCharacterDataMgr.Quality)(slot.GetQuality()))
            {
                case KKCharacterDataMgr.Quality.E_GREEN:
                case KKCharacterDataMgr.Quality.E_GREEN_1:
                    if (m_greenToggle.value == true)
                        slot.DoPrepareEating();
                    break;
                default:
                    break;
            }
        }

        for (int i = 0; i < m_characterSlotList.Count; i++)
        {
            slot = (KKUICharacterEatingSlot)m_characterSlotList[i];
            // filter out non - monster
            if (slot.m_itemData.m_localCharacter.m_modelName.Contains("Monster") == false) continue;

            switch ((KKCharacterDataMgr.Quality)(slot.GetQuality()))
            {
                case KKCharacterDataMgr.Quality.E_BLUE:
                case KKCharacterDataMgr.Quality.E_BLUE_1:
                case KKCharacterDataMgr.Quality.E_BLUE_2:
                    if (m_blueToggle.value == true)
                        slot.DoPrepareEating();
                    break;
                default:
                    break;
            }
        }
    }

    void GreenOnToggle()
    {
        Boolean isTrue = UIToggle.current.value;
        if (this.enabled) OnToggleProc(isTrue);
    }

    void BlueOnToggle()
    {
        Boolean isTrue = UIToggle.current.value;
        if (this.enabled) OnToggleProc(isTrue);
    }

    /// <summary>
    /// Rebuilds the slots from the data manager's card list, keeping only the cards IsImprMat
    /// accepts. It does nothing until Show has stored a target character.
    /// </summary>
    void UpdateCharacterList()
    {
        if (m_currCharacterSlotData == null) return;

        List<protocol.Card> candList = KKCharacterDataMgr.SharedInstance().GetPbCharacterList();
        for (int i = 0; i < m_characterSlotList.Count; i++)
            GameObject.Destroy(m_characterSlotList[i].gameObject);
        m_characterSlotList.Clear();
        for (int i = 0; i < candList.Count; i++)
        {
            if (KKCharacterDataMgr.IsImprMat(candList[i]) == false) continue;

            GameObject si = Instantiate(Resources.Load("Characters/UICharacterEatingSlot")) as GameObject;
            // The name and m_slotIndex use the index in the full card list, so they can skip
            // numbers where cards were filtered out. The name uses two digits here, but the sort
            // methods later rename slots with three.
            si.name = string.Format("slot{0:d2}", i);
            si.transform.parent = m_listGrid.transform;
            si.transform.localScale = Vector3.one;
            si.transform.localPosition = Vector3.zero;
            KKUICharacterEatingSlot characterSC = si.GetComponent<KKUICharacterEatingSlot>();
            characterSC.m_slotIndex = i;
            characterSC.Create(candList[i]);
            characterSC.m_improvePanel = this;
            m_characterSlotList.Add(characterSC);
        }

        // UIGrid applies the new layout on its next update rather than immediately.
        m_listGrid.repositionNow = true;
    }

    void SortBtnsOnFold(GameObject go)
    {
        m_sorBtnListCS.OnFoldEvent();
    }

    /// <summary>
    /// After sorting, each slot is renamed with its zero-padded position (slot000, slot001, …) so
    /// that name order matches the sorted list order.
    /// </summary>
    void SortByQuality()
    {
        KKCharacterDataMgr.SortSlotByQuality(m_characterSlotList);
        for (int i = 0; i < m_characterSlotList.Count; i++)
            m_characterSlotList[i].gameObject.name = string.Format("slot{0:d3}", i);
        m_listGrid.repositionNow = true;
    }

    /// <summary>
    /// Same renaming pattern as SortByQuality, after sorting by star level.
    /// </summary>
    void SortByStar()
    {
        KKCharacterDataMgr.SortSlotByStarLv(m_characterSlotList);
        for (int i = 0; i < m_characterSlotList.Count; i++)
            m_characterSlotList[i].gameObject.name = string.Format("slot{0:d3}", i);
        m_listGrid.repositionNow = true;
    }

    /// <summary>
    /// Same renaming pattern as SortByQuality, after sorting by level.
    /// </summary>
    void SortByLv()
    {
        KKCharacterDataMgr.SortSlotByLv(m_characterSlotList);
        for (int i = 0; i < m_characterSlotList.Count; i++)
            m_characterSlotList[i].gameObject.name = string.Format("slot{0:d3}", i);
        m_listGrid.repositionNow = true;
    }
    
    #region 确认进阶面板

    /// <summary>
    /// The confirm panel opens only when the prepared slots give more than zero exp; otherwise a
    /// popup asks the player to select cards. Old review slots are destroyed first so repeated
    /// opens don't stack them.
    /// </summary>
    void OpenImproveConfirmPanel(GameObject owner) 
    {
        KKUtils.DestroyGoList(m_eatingSlotConfirmList);
        if (GetEatingExp() > 0)
        {
            m_improveConfirmPanel.SetActive(true);

            for (int i = 0; i < m_characterSlotList.Count; i++)
            {
                KKUICharacterEatingSlot slot = (KKUICharacterEatingSlot)m_characterSlotList[i];
                if (slot.m_state == KKUICharacterEatingSlot.EatingState.E_STATE_PREPARE_EATING)
                {
                    GameObject si = Instantiate(Resources.Load("Characters/UICharacterEatingReviewSlot")) as GameObject;
                    si.name = string.Format("slot{0:d2}", i);
                    si.transform.parent = m_improveConfirmGrid.transform;
                    si.transform.localScale = Vector3.one;
                    si.transform.localPosition = Vector3.zero;
                    m_eatingSlotConfirmList.Add(si);
                    KKUICharacterEatingSlot characterSC = si.GetComponent<KKUICharacterEatingSlot>();
                    characterSC.m_slotIndex = i;
                    // The review slot is built from the same protocol card as the list slot it
                    // mirrors, and is named after that slot's list index.
                    characterSC.Create(m_characterSlotList[i].m_itemData.m_pbCharacter);
                }
            }
            m_improveConfirmGrid.repositionNow = true;
        }
        else 
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("PLEASE_SELECT_CARD_2"));
        }
    }

    /// <summary>
    /// Called by the cancel button and also by UsingAllEatingItem, which passes null.
    /// </summary>
    void CloseImproveConfirmPanel(GameObject go)
    {
        m_improveConfirmPanel.SetActive(false);
        KKUtils.DestroyGoList(m_eatingSlotConfirmList);
    }

    #endregion

    #region 点击面板初始化

    /// <summary>
    /// The target is stored first because UpdateCharacterList returns early without it. The slot
    /// list is built only while empty; later rebuilds come from the new-character message.
    /// </summary>
    public void Show(KKUICharacterBaseItem characterSlotData)
    {
        m_currCharacterSlotData = characterSlotData;
        m_simuImproveLv = 0;

        m_whiteToggle.value = false;
        m_greenToggle.value = false;
        m_blueToggle.value = false;

        if (m_characterSlotList.Count == 0) UpdateCharacterList();
        ResetAllSlotsState();
        m_currImprLv = m_currCharacterSlotData.GetImproveLv();
        m_currLvLabel.text = m_currImprLv.ToString();
        m_reachLvLabel.text = m_currCharacterSlotData.GetImproveLv().ToString();

        m_expSlider.value = KKCharacterDataMgr.SharedInstance().GetImproveExpPercent(m_currCharacterSlotData.m_pbCharacter);
        // White foreground undoes the green preview tint left by AddEatingItem.
        m_expSlider.foregroundWidget.color = new Color(1, 1, 1);
        m_currExpPercent = m_expSlider.value;

        if (m_simuImproveLv < m_currCharacterSlotData.GetImproveLv())
            m_simuImproveLv = m_currCharacterSlotData.GetImproveLv();
        // At level 5 the slider is forced full and the label shows FULL_LV. Otherwise it shows
        // current exp over the exp needed at m_simuImproveLv, using colour markup.
        if (m_simuImproveLv == 5)
        {
            m_expLabel.text = string.Format("[13f623]{0}[-]", Localization.Get("FULL_LV"));
            m_expSlider.value = 1;
        }
        else
            m_expLabel.text = string.Format("[ff2071]{0}[-][ffe7ca]/{1}[-]",
                                        m_currCharacterSlotData.GetImproveCurrExp(),
                                        KKCharacterDataMgr.SharedInstance().GetImproveCurrNeedExp(m_currCharacterSlotData.m_pbCharacter, m_simuImproveLv));

        // Sorting by quality on each Show also renames the slots and re-lays out the grid.
        SortByQuality();
    }

    #endregion

    #region 响应进阶逻辑

    /// <summary>
    /// Builds the strengthen request from the target's serial id plus the serial id of each
    /// prepared slot. It sends the request only if at least one slot is prepared, and does not
    /// change local state itself.
    /// </summary>
    void DoImproveEvent(GameObject go)
    {
        protocol.CardStrengthenCS csObj = new protocol.CardStrengthenCS();
        csObj.cardId = m_currCharacterSlotData.GetSerId();
        for (int i = 0; i < m_characterSlotList.Count; i++)
        {
            KKUICharacterEatingSlot slot = (KKUICharacterEatingSlot)m_characterSlotList[i];
            if (slot.m_state == KKUICharacterEatingSlot.EatingState.E_STATE_PREPARE_EATING)
            {
                csObj.usingCardIds.Add(m_characterSlotList[i].GetItemSerId());
            }
        }

        if (csObj.usingCardIds.Count > 0)
        {
            HttpMgr.HttpCmdWaitingRequest<protocol.CardStrengthenCS>(KKNetworkProtocol.ProtocolId.E_CHARACTER_IMPROVE_1403, csObj);
        }
        else 
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("PLEASE_SELECT_CARD_2"));
        }
        
    }

    /// <summary>
    /// For each prepared slot, adds the value from that card's m_provideExpList at an index equal
    /// to the card's own strengthenLevel. For example, two prepared cards at level 0 whose lists
    /// start with 100 and 150 give 250.
    /// </summary>
    int GetEatingExp()
    {
        int totalExp = 0;
        for (int i = 0; i < m_characterSlotList.Count; i++)
        {
            KKUICharacterEatingSlot slot = (KKUICharacterEatingSlot)m_characterSlotList[i];
            if (slot.m_state == KKUICharacterEatingSlot.EatingState.E_STATE_PREPARE_EATING)
            {
                totalExp += m_characterSlotList[i].m_itemData.m_localCharacter.m_provideExpList[m_characterSlotList[i].m_itemData.m_pbCharacter.strengthenLevel];
            }
        }
        return totalExp;
    }

    /// <summary>
    /// The slot and isAdd arguments are not read. The preview is recomputed from every prepared
    /// slot, and nothing happens once the target's strengthenLevel reaches 5.
    /// </summary>
    void AddEatingItem(KKUICharacterEatingSlot slot, bool isAdd)
    {
        if (m_currCharacterSlotData.m_pbCharacter.strengthenLevel >= 5) return;// has reach max lv limit now

        KKCharacterDataMgr.ExpContext expContext = KKCharacterDataMgr.SharedInstance().SimuImproveLvUp(m_currCharacterSlotData.m_pbCharacter, GetEatingExp());
        // m_percent is used as levels gained: its integer part is whole levels and its fraction is
        // extra progress.
        float addLevel = expContext.m_percent;

        // Trace: m_currExpPercent 0.6 and addLevel 1.7 give targetPercent 0.6 + 1.7 − 1 = 1.3,
        // which wraps to 0.3 below. addLvInt becomes (int)2.3 = 2, so the simulated level is the
        // current level plus 2.
        float targetPercent = m_currExpPercent + addLevel - (int)addLevel;
        m_expSlider.value = targetPercent;
        // Green foreground marks the slider as showing a preview, not real progress.
        m_expSlider.foregroundWidget.color = new Color(17.0f / 255.0f, 213.0f / 255.0f, 35.0f / 255.0f);

        int addLvInt = (int)(m_currExpPercent + addLevel);
        m_simuImproveLv = m_currCharacterSlotData.GetImproveLv() + addLvInt;
        if (targetPercent >= 1)
            targetPercent = targetPercent - 1; // avoid upper limit
        m_expSlider.value = targetPercent;
        // At a simulated level of 5 or more, the slider is shown full and the label shows FULL_LV
        // without the colour markup Show uses.
        if (m_simuImproveLv >= 5)
        {
            m_expSlider.value = 1;
            m_expLabel.text = Localization.Get("FULL_LV");
        }
        else m_expLabel.text = string.Format("[ff2071]{0}[-][ffe7ca]/{1}[-]",
                                        expContext.m_currExp,
                                        KKCharacterDataMgr.SharedInstance().GetImproveCurrNeedExp(m_currCharacterSlotData.m_pbCharacter));

        m_reachLvLabel.text = (m_currCharacterSlotData.GetImproveLv() + addLvInt).ToString();
    }

    /// <summary>
    /// Abilities and GetImproveLv are read before and after ImproveLvUp applies the prepared exp,
    /// so the difference in levels is the number of levels gained.
    /// </summary>
    public void UsingAllEatingItem()
    {
        m_oldAbility = KKCharacterDataMgr.GetCharacterAbility(m_currCharacterSlotData.m_pbCharacter, m_currCharacterSlotData.m_localCharacter);
        int oldLv = m_currCharacterSlotData.GetImproveLv();
        KKCharacterDataMgr.ExpContext expContext = KKCharacterDataMgr.SharedInstance().ImproveLvUp(m_currCharacterSlotData.m_pbCharacter, GetEatingExp(), true);
        m_newAbility = KKCharacterDataMgr.GetCharacterAbility(m_currCharacterSlotData.m_pbCharacter, m_currCharacterSlotData.m_localCharacter);
        int finalLv = m_currCharacterSlotData.GetImproveLv();

        List<KKUICharacterEatingSlot> removeList = new List<KKUICharacterEatingSlot>();
        // Each eaten card is broadcast and removed from the data manager here. Its slots are
        // collected and only removed from m_characterSlotList after this loop, since the list
        // can't change during foreach.
        foreach (KKUICharacterEatingSlot slot in m_characterSlotList)
        {
            if (slot.m_state == KKUICharacterEatingSlot.EatingState.E_STATE_PREPARE_EATING)
            {
                Messenger.Broadcast(KKMacro.CST_EATING_CHARACTER, slot.GetItemSerId());
                KKCharacterDataMgr.SharedInstance().RemovePbCard(slot.m_itemData.m_pbCharacter);
                removeList.Add(slot);
            }
        }

        foreach (KKUICharacterEatingSlot slot in removeList)
        {
            m_characterSlotList.Remove(slot);
            GameObject.Destroy(slot.gameObject);
        }
        removeList.Clear();

        m_listGrid.repositionNow = true;
        m_dragPanelCS.transform.localPosition = m_dragPanelOrgTrans;
        m_dragPanelCS.clipOffset = m_dragPanelOrgOffset;

        // The slider still holds the fraction left by AddEatingItem's preview. It becomes the
        // point where DoImprSuccAnim stops filling.
        m_currExpPercent = m_expSlider.value;
        CloseImproveConfirmPanel(null);

        // On a level gain, the red point is refreshed and KKLockScreenWindow.Create is called with
        // 6f. The lock is hidden in DelayToUpdateLv once the animation reaches the final level.
        // Without a gain, the labels simply show the current level.
        if (finalLv > oldLv)
        {
            Messenger.Broadcast(KKMacro.CST_CHARACTER_UPDATE_RED_POINT);
            KKLockScreenWindow.Create(6f);
            StartCoroutine(DoImprSuccAnim(finalLv - oldLv));
        }
        else
        {
            m_currLvLabel.text = m_currCharacterSlotData.GetImproveLv().ToString();
            m_reachLvLabel.text = m_currCharacterSlotData.GetImproveLv().ToString();
        }
    }

    #endregion

    #region 特效播放

    /// <summary>
    /// Completion callback for the flying effect started in DoImprSuccAnim. It destroys the flyer,
    /// spawns a two-second burst, and schedules DelayToUpdateLv.
    /// </summary>
    void FlyingEffectMoveFinished(GameObject owner)
    {
        GameObject.Destroy(owner);
        GameObject go = Instantiate(Resources.Load("Effects/UI/SH_Eff_UI_PetUI_PetStrengthen_3")) as GameObject;
        go.transform.parent = m_characterWindow.transform;
        go.transform.localPosition = new Vector3(-278, 210, -1000);
        go.transform.localEulerAngles = new Vector3(-90, 0, 0);
        go.transform.localScale = new Vector3(65, 65, 65);
        KKGOKillSelf.Create(go, 2.0f);
        // Invoke finds the method by its string name, so renaming DelayToUpdateLv would stop the
        // level from advancing without any compile error.
        Invoke("DelayToUpdateLv", 0.02f);
    }

    /// <summary>
    /// Raises the displayed level by one for each flying effect that lands. At level 5 it adds an
    /// extra effect.
    /// </summary>
    void DelayToUpdateLv()
    {
        m_currImprLv++;
        Messenger.Broadcast(KKMacro.CST_CHARACTER_DO_IMPROVE_LV_UP_ANIM, m_currImprLv);
        if (m_currImprLv == 5)
        {
            GameObject go = Instantiate(Resources.Load("Effects/UI/SH_Eff_UI_PetUI_PetStrengthen_2")) as GameObject;
            go.transform.parent = m_characterWindow.transform;
            go.transform.localPosition = new Vector3(-278, 160, -1000);
            go.transform.localEulerAngles = new Vector3(-90, 0, 0);
            go.transform.localScale = new Vector3(65, 65, 65);
            KKGOKillSelf.Create(go, 2.0f);
        }
        // The finish test uses ==, so it depends on exactly one landing per gained level to reach
        // the real level. At that point it broadcasts the level up, shows old versus new combat
        // power, and hides the lock screen.
        if (m_currImprLv == m_currCharacterSlotData.GetImproveLv())
        {
            Messenger.Broadcast<long>(KKMacro.CST_CHARACTER_IMPROVE_LV_UP, m_currCharacterSlotData.GetSerId());
            KKCombatPowerUpdateWindow.Create(KKCharacterDataMgr.GetCombatPowerValue(m_oldAbility, m_currCharacterSlotData.GetCardInfo()),
                                                 KKCharacterDataMgr.GetCombatPowerValue(m_newAbility, m_currCharacterSlotData.GetCardInfo()));
            KKLockScreenWindow.Hide();
        }
    }

    /// <summary>
    /// Fills the slider from 0 at 2 per second, so half a second per level, once for each gained
    /// level. It then fills up to m_currExpPercent.
    /// </summary>
    IEnumerator DoImprSuccAnim(int lvCount)
    {
        int count = 0;
        int oldLv = m_currImprLv;
        float speed = 2;
        m_expSlider.value = 0;
        m_expSlider.foregroundWidget.color = new Color(1, 1, 1);
        while (true)
        {
            m_expSlider.value += Time.deltaTime * speed;
            // This equality test depends on the slider clamping its value at 1 once the fill
            // passes the end.
            if (m_expSlider.value == 1)
            {
                m_expSlider.value = 0;
                GameObject go = Instantiate(Resources.Load("Effects/UI/SH_Eff_UI_PetUI_PetStrengthen_1")) as GameObject;
                go.transform.parent = m_characterWindow.transform;
                go.transform.localPosition = new Vector3(457, -278, -1000);
                go.transform.localScale = Vector3.one;
                KKMoveTowards.Create(go, 1000, 200, new Vector3(-278, 73, -1000), FlyingEffectMoveFinished, true);
                // The label moves ahead at launch, while m_currImprLv only advances when the
                // effect lands. For example, with oldLv 3 and lvCount 2, the label shows 4 and
                // then 5.
                m_currLvLabel.text = (oldLv + count + 1).ToString();
            }
            else
            {
                yield return null;
                continue;
            }

            count++;
            if (count >= lvCount) break;
        }

        // Final partial fill. The slider stops exactly at the leftover fraction rather than
        // overshooting it.
        while (true)
        {
            m_expSlider.value += Time.deltaTime * speed;
            if (m_expSlider.value > m_currExpPercent)
            {
                m_expSlider.value = m_currExpPercent;
                break;
            }
            else yield return null;
        }
    }

    #endregion
}
