/*
 * Battle backpack panel that switches between a menu of item categories and a scrolling grid of
 * the owned items in one category. Awake wires up the category buttons, the back button and the
 * messenger events, and OnDestroy removes those events. A shared flag in the battle data manager
 * records whether the last item used was a pokeball. OnEnable reads that flag to reopen the
 * pokeball list, and otherwise shows the category menu.
 */
using UnityEngine;
using System.Collections.Generic;

public class KKBattleBackpackPanel : MonoBehaviour
{
    public GameObject m_itemBackBtn;

    public UIGrid m_itemGrisCS;

    public GameObject m_ppHpTypeBtn;
    public GameObject m_statusTypeBtn;
    public GameObject m_battleTypeBtn;
    public GameObject m_pokeballTypeBtn;
    public GameObject m_typesMenuRoot;
    public GameObject m_itemListRoot;

    List<GameObject> m_slotsList = new List<GameObject>();

    void Awake()
    {
        // Clears the pokeball flag so a newly created panel opens on the category menu, not on a
        // pokeball list left over from earlier.
        KKBattleDataMgr.SharedInstance().m_isLastTimeUsePokeball = false;

        UIEventListener.Get(m_ppHpTypeBtn).onClick = PpHpTypeBtnEvent;
        UIEventListener.Get(m_statusTypeBtn).onClick = StatusTypeBtnEvent;
        UIEventListener.Get(m_battleTypeBtn).onClick = BattleTypeBtnEvent;
        UIEventListener.Get(m_pokeballTypeBtn).onClick = PokeballTypeBtnEvent;
        UIEventListener.Get(m_itemBackBtn).onClick = BackToMenu;

        // The pre-use and manual-skill events keep the pokeball flag current, and the show event
        // re-lays out the grid. OnDestroy must remove all three with the same type arguments.
        Messenger.AddListener<KKUIBattleUsingItemSlot>(KKMacro.CST_BATTLE_PRE_USING_ITEM, PreUsingItem);
        Messenger.AddListener<KKCharacterEntity>(KKMacro.CST_BATTLE_DO_MANUAL_SKILL, DoManualSkill);

        Messenger.AddListener(KKMacro.CST_BATTLE_SHOW_SKILL_PANEL, ShowPanel);
    }

    void OnDestroy()
    {
        Messenger.RemoveListener<KKUIBattleUsingItemSlot>(KKMacro.CST_BATTLE_PRE_USING_ITEM, PreUsingItem);
        Messenger.RemoveListener<KKCharacterEntity>(KKMacro.CST_BATTLE_DO_MANUAL_SKILL, DoManualSkill);

        Messenger.RemoveListener(KKMacro.CST_BATTLE_SHOW_SKILL_PANEL, ShowPanel);
    }

    void OnEnable()
    {
        if (KKBattleDataMgr.SharedInstance().m_isLastTimeUsePokeball)
        {
            // ShowItemList returns false when no pokeball slot was built, and in that case the
            // category menu is shown instead.
            if (!ShowItemList((int)KKItem.BattleUseType.E_POKEBALL))
            {
                BackToMenu(null);
            }
        }
        else
        {
            BackToMenu(null);
        }
    }

    void OnDisable()
    {

    }

    void ShowPanel()
    {
        m_itemGrisCS.repositionNow = true;
    }

    void PreUsingItem(KKUIItemBaseSlot slot)
    {
        KKItem.BattleUseType inUseType = (KKItem.BattleUseType)slot.m_itemData.m_localItem.m_useType;

        // Every item use clears the flag first and only a pokeball use sets it again, so the flag
        // reflects the most recent use alone.
        KKBattleDataMgr.SharedInstance().m_isLastTimeUsePokeball = false;

        switch (inUseType)
        {
            case KKItem.BattleUseType.E_POKEBALL:
                KKBattleDataMgr.SharedInstance().m_isLastTimeUsePokeball = true;
                break;
        }
    }

    void DoManualSkill(KKCharacterEntity entity)
    {
        // After a skill is chosen, the next time the panel opens it starts at the menu rather than
        // the pokeball list.
        KKBattleDataMgr.SharedInstance().m_isLastTimeUsePokeball = false;
    }

    void BackToMenu(GameObject go)
    {
        m_typesMenuRoot.SetActive(true);
        m_itemListRoot.SetActive(false);
    }

    void PpHpTypeBtnEvent(GameObject go)
    {
        ShowItemList((int)KKItem.BattleUseType.E_RECOVER_PP_HP);
    }

    void StatusTypeBtnEvent(GameObject go)
    {
        ShowItemList((int)KKItem.BattleUseType.E_STATUS);
    }

    void BattleTypeBtnEvent(GameObject go)
    {
        ShowItemList((int)KKItem.BattleUseType.E_SPECIAL);
    }

    void PokeballTypeBtnEvent(GameObject go)
    {
        ShowItemList((int)KKItem.BattleUseType.E_POKEBALL);
    }

    /// <summary>
    /// Shows the grid, destroys the previous slots and builds one slot per owned item whose local
    /// use type equals type. Returns true when at least one slot was made.
    /// </summary>
    bool ShowItemList(int type)
    {
        bool ret = false;

        m_typesMenuRoot.SetActive(false);
        m_itemListRoot.SetActive(true);

        KKUtils.DestroyGoList(m_slotsList);

        List<protocol.ItemMsg> pbList = KKItemDataMgr.SharedInstance().GetPbItemList();

        int i = 0;
        for (int j = 0; j < pbList.Count; ++j)
        {
            LocalDataProto.KKLocalItemInfo localItemInfo = KKItemDataMgr.SharedInstance().GetLocalItemInfo(pbList[j].itemId);
            // Stops at the first owned item that has no local info and returns false. Any slots
            // already made are kept, and the grid reposition is skipped.
            if (localItemInfo == null)
            {
                return false;
            }
            if (type == localItemInfo.m_useType)
            {
                KKUIBattleUsingItemSlot slot = KKUIBattleUsingItemSlot.Create(pbList[j], m_itemGrisCS.transform);
                // Slots are numbered in creation order and zero-padded to three digits, so the
                // eighth slot is named slot_007.
                slot.name = string.Format("slot_{0:d3}", i++);

                slot.gameObject.AddComponent<UIDragScrollView>();

                m_slotsList.Add(slot.gameObject);

                //精灵球按照serId从小到大排序
                if ((int)KKItem.BattleUseType.E_POKEBALL == type)
                {
                    // This runs after each pokeball slot is added, so the whole list is re-sorted
                    // and renamed every time.
                    SortSlots();
                }

                ret = true;
            }
        }

        m_itemGrisCS.repositionNow = true;

        return ret;
    }

    /// <summary>
    /// Orders m_slotsList by ascending item serial id, then renames the slots to match. Pass i
    /// compares position i with every later slot and swaps whenever position i holds the larger id,
    /// which leaves the smallest remaining id at i. For ids 5, 2, 7, pass 0 swaps 5 and 2 to give
    /// 2, 5, 7, and pass 1 finds 5 already less than 7.
    /// </summary>
    void SortSlots()
    {
        for (int i = 0; i < m_slotsList.Count - 1; ++i)
        {
            for (int j = i; j < m_slotsList.Count; ++j)
            {
                if (m_slotsList[i].GetComponent<KKUIBattleUsingItemSlot>().GetItemSerId() >
                    m_slotsList[j].GetComponent<KKUIBattleUsingItemSlot>().GetItemSerId())
                {
                    GameObject go = m_slotsList[i];
                    m_slotsList[i] = m_slotsList[j];
                    m_slotsList[j] = go;
                }
            }
        }

        // Renaming makes name order match list order, so the slot with the lowest serial id
        // becomes slot_000.
        for (int i = 0; i < m_slotsList.Count; ++i)
        {
            m_slotsList[i].name = string.Format("slot_{0:d3}", i);
        }
    }
}
