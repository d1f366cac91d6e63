/*
 * Drives one NPC entry in the PvE preparation list. Create fills the name, portrait, pass state
 * and star icons from level data. Clicking an unlocked entry rebuilds the shared preparation
 * window: its enemy cards, drop rewards, six empty pet and item placeholders, AP cost and sweep
 * counts. Slots coordinate through Messenger while enabled. Each click broadcasts CST_CLICK_NPC
 * with the NPC id, so every enabled slot toggles its check marker, and CST_UPDATE_SWEEP_MORE_NUM
 * makes the matching slot refresh the sweep numbers. The window's m_enemySlotList and
 * m_dropItemList are shared by all slots, and whichever slot is clicked destroys their previous
 * contents.
 */
using UnityEngine;
using System.Collections.Generic;

public class KKPveEnemySlot : MonoBehaviour {
    public UIGrid m_starNode;
    public UISprite m_starItem;
    public UILabel m_nameLabel;
    public UISprite m_portraitSp;
    /// <summary>
    /// Assigned by Create. The message handlers compare incoming ids against its m_id, and OnClick
    /// reads its pet list, drop list, AP cost and challenge limits.
    /// </summary>
    public LocalDataProto.KKLocalNpc m_localNpc;

    /// <summary>
    /// Server level record for this NPC, fetched in Create and re-fetched by id in
    /// UpdateStarsState; while it is null the star refresh is skipped.
    /// </summary>
    protocol.Level m_currLevel;

    /// <summary>
    /// Set in Create: LOCKED when the star count is -1, PASSED when the level is passed, otherwise
    /// UNPASS. Only LOCKED makes OnClick show a popup instead of selecting.
    /// </summary>
    public PASSTYPE m_passType;

    public KKInstancePrepareWindow m_prePareWindow;

    public int m_pageIndex = 0;
    /// <summary>
    /// Marker shown only on the slot whose NPC id was last broadcast through CST_CLICK_NPC.
    /// </summary>
    public GameObject m_checkState;

    public enum PASSTYPE {
        PASSED,
        UNPASS,
        LOCKED
    }

    /// <summary>
    /// Star objects in creation order, filled ones first and then empties. Create makes either none
    /// or exactly three, which is what UpdateStarsState's fixed 0..2 indexing relies on.
    /// </summary>
    List<GameObject> m_npcStarList = new List<GameObject>();


    /// <summary>
    /// Listeners are added here and removed in OnDisable, so hidden slots ignore broadcasts. The
    /// star sprites are then reapplied from fresh level data.
    /// </summary>
    void OnEnable() {
        Messenger.AddListener<int>(KKMacro.CST_UPDATE_SWEEP_MORE_NUM, SetSweepMoreNum);
        Messenger.AddListener<int>(KKMacro.CST_CLICK_NPC, HideCheckActive);
        UpdateStarsState();
    }

    void OnDisable() {
        Messenger.RemoveListener<int>(KKMacro.CST_UPDATE_SWEEP_MORE_NUM, SetSweepMoreNum);
        Messenger.RemoveListener<int>(KKMacro.CST_CLICK_NPC, HideCheckActive);
    }

    public void OnClick() {
        if (m_passType == PASSTYPE.PASSED || m_passType == PASSTYPE.UNPASS) {
            // Clicking the NPC that is already the window's challenge target returns early, so the
            // same content is not torn down and rebuilt.
            if (m_localNpc.m_id == m_prePareWindow.m_challengelocalNpc.m_id) {
                return;
            }
            // Destroys the previous selection's enemy cards and drop slots before new ones go into
            // the same shared lists.
            ClearNpcPetList();
            m_prePareWindow.m_npcPortrait.spriteName = m_localNpc.m_NpcResName;
            m_prePareWindow.m_npcPortrait.MakePixelPerfect();
            m_prePareWindow.m_challengeNpcId = m_localNpc.m_id;
            m_prePareWindow.m_challengelocalNpc = m_localNpc;

            
            // Each id in the NPC's pet list becomes one enemy card under m_enemyNode. A null list
            // leaves the enemy grid empty.
            List<int> NpcPetIdList = KKSceneDataMgr.SharedInstance().GetNpcPetList(m_localNpc.m_petListId);
            if (NpcPetIdList != null) {
                for (int i = 0; i < NpcPetIdList.Count; i++) {
                    GameObject enemySlot = Instantiate(Resources.Load("Characters/UICharacterEnemySlot")) as GameObject;
                    enemySlot.transform.parent = m_prePareWindow.m_enemyNode.transform;
                    // Position and scale are reset after parenting so the card sits in the grid's
                    // local space; repositionNow then lets UIGrid lay the cards out.
                    enemySlot.transform.localPosition = Vector3.zero;
                    enemySlot.transform.localScale = Vector3.one;

                    KKUICharacterEnemySlot uiEnemySlot = enemySlot.GetComponent<KKUICharacterEnemySlot>();

                    LocalDataProto.KKLocalEnemyInfo enemyInfo = KKCharacterDataMgr.SharedInstance().GetLocalEnemyInfo(NpcPetIdList[i]);
                    uiEnemySlot.Create(enemyInfo);
                    m_prePareWindow.m_enemySlotList.Add(enemySlot);
                }
                m_prePareWindow.m_enemyNode.repositionNow = true;
            }

            LocalDataProto.KKLocalItemDrop itemDropInfo = KKItemDataMgr.SharedInstance().GetDropInfo(m_localNpc.m_dropListId);
            if (itemDropInfo != null) {
                for (int i = 0; i < itemDropInfo.m_dropInfoList.Count; i++) {
                    GameObject itemSlot = KKUIItemRewardSlot.Create(itemDropInfo.m_dropInfoList[i].m_itemId, itemDropInfo.m_dropInfoList[i].m_amount, m_prePareWindow.m_dropNode.transform);
                    itemSlot.GetComponent<KKUIItemRewardSlot>().HideAmountLabel(true);
                    // The label is first set to "x" plus the amount (amount 5 gives "x5"), and
                    // that text is then passed through GetItemNameByQuality with the item's
                    // quality.
                    itemSlot.GetComponent<KKUIItemRewardSlot>().m_nameLabel.text = string.Format("x{0}", itemDropInfo.m_dropInfoList[i].m_amount);
                    itemSlot.GetComponent<KKUIItemRewardSlot>().m_nameLabel.text = KKItemDataMgr.GetItemNameByQuality(itemSlot.GetComponent<KKUIItemRewardSlot>().m_nameLabel.text, itemSlot.GetComponent<KKUIItemRewardSlot>().m_itemData.m_localItem.m_qulity);
                    itemSlot.GetComponent<KKUIItemRewardSlot>().m_nameLabel.depth = 100;
                    itemSlot.GetComponent<KKUIItemRewardSlot>().m_nameLabel.fontSize = 20;
                    itemSlot.GetComponent<KKUIItemRewardSlot>().m_nameLabel.pivot = UIWidget.Pivot.Right;
                    itemSlot.GetComponent<KKUIItemRewardSlot>().m_nameLabel.gameObject.transform.localPosition = new Vector3(40, -29, 0);

                    m_prePareWindow.m_dropItemList.Add(itemSlot);

                    // Slots with these three ids are kept but hidden, and they stay in
                    // m_dropItemList so ClearNpcPetList still destroys them. The amount for
                    // 100000001 goes to m_getGoldLabel and the amount for 100000004 to
                    // m_getExpLabel; 100000005 is only hidden.
                    if (itemDropInfo.m_dropInfoList[i].m_itemId == 100000001 || itemDropInfo.m_dropInfoList[i].m_itemId == 100000004 || itemDropInfo.m_dropInfoList[i].m_itemId == 100000005) {
                        itemSlot.SetActive(false);
                        if (itemDropInfo.m_dropInfoList[i].m_itemId == 100000001) {
                            m_prePareWindow.m_getGoldLabel.text = itemDropInfo.m_dropInfoList[i].m_amount.ToString();
                        }else if (itemDropInfo.m_dropInfoList[i].m_itemId == 100000004) {
                            m_prePareWindow.m_getExpLabel.text = itemDropInfo.m_dropInfoList[i].m_amount.ToString();
                        }
                    }
                }

                m_prePareWindow.m_dropNode.repositionNow = true;
            }

            // Old placeholders are destroyed first, so repeated selections do not stack more than
            // six in each grid.
            if (m_prePareWindow.m_emptyItemNode.transform.GetChildCount() != 0) {
                NGUITools.DestroyChildren(m_prePareWindow.m_emptyItemNode.transform);
            }
            if (m_prePareWindow.m_emptyPetNode.transform.GetChildCount() != 0) {
                NGUITools.DestroyChildren(m_prePareWindow.m_emptyPetNode.transform);
            }

            for (int i = 0; i < 6; i++) {
                // Clones take the template's active state, so each clone is activated explicitly.
                GameObject emptyPetItem = Instantiate(m_prePareWindow.m_emptyPetItem) as GameObject;
                emptyPetItem.transform.parent = m_prePareWindow.m_emptyPetNode.transform;
                emptyPetItem.transform.localPosition = Vector3.zero;
                emptyPetItem.transform.localScale = Vector3.one;
                emptyPetItem.SetActive(true);
            }
            m_prePareWindow.m_emptyPetNode.repositionNow = true;

            for (int i = 0; i < 6; i++) {
                GameObject emptyItem = Instantiate(Resources.Load("Backpack/UIBackpackSlot")) as GameObject;
                // The "d3" format gives names slot000 through slot005.
                emptyItem.name = string.Format("slot{0:d3}", i);
                emptyItem.transform.parent = m_prePareWindow.m_emptyItemNode.transform;
                emptyItem.transform.localScale = Vector3.one;
                emptyItem.transform.localPosition = Vector3.zero;

                KKUIBackpackSlot tempUISlot = emptyItem.GetComponent<KKUIBackpackSlot>();
                tempUISlot.CreateEmptySlot();
                // The empty backpack slots get their colliders turned off, so they do not take
                // clicks.
                KKUtils.SetBoxColliderUsable(emptyItem.transform, false);
            }
            m_prePareWindow.m_emptyItemNode.repositionNow = true;

            // The NPC's AP cost fills the USE_AP_TITLE text and is stored as m_needApNum.
            m_prePareWindow.m_expendApLabel.text = string.Format(Localization.Get("USE_AP_TITLE"), m_localNpc.m_apCost);
            m_prePareWindow.m_needApNum = m_localNpc.m_apCost;
            // Passing this NPC's own id makes SetSweepMoreNum pass its id check.
            SetSweepMoreNum(m_localNpc.m_id);

            // Every enabled slot, this one included, runs HideCheckActive, so only this slot ends
            // up showing its check marker.
            Messenger.Broadcast<int>(KKMacro.CST_CLICK_NPC, m_localNpc.m_id);
            
        }else {
            KKPopupWindow.ShowPopupWindow(Localization.Get("NPC_LOCK"));
        }

    }

    /// <summary>
    /// Acts only for the matching NPC id, both as the CST_UPDATE_SWEEP_MORE_NUM handler and when
    /// OnClick calls it. The daily total is the per-day limit times one plus the purchases: 5 per
    /// day with 2 purchases gives 15.
    /// </summary>
    public void SetSweepMoreNum(int id) {
        if (id == m_localNpc.m_id) {
            int buyTimes = KKInstanceDataMgr.SharedInstance().GetLevelBuyTimes(m_localNpc.m_id);
            int totalChallengeTimes = m_localNpc.m_ChallengeTimesPerDay + m_localNpc.m_ChallengeTimesPerDay * buyTimes;

            int challengeTimes = KKInstanceDataMgr.SharedInstance().GetlevelChallengeNum(m_localNpc.m_id);

            // A total of -1 takes the unlimited branch, where the sweep count is capped at 10:
            // m_sweepNum 25 gives 10, and 4 gives 4.
            if (totalChallengeTimes == -1) {
                if (m_prePareWindow.m_sweepNum >= 10) {
                    m_prePareWindow.m_sweepMoreNum = 10;
                    m_prePareWindow.m_sweepBtn.GetComponentInChildren<UILabel>().text = Localization.Get("SWEEP");
                    m_prePareWindow.m_sweepMoreLabel.text = string.Format(Localization.Get("SWEEP_NUM"), 10);
                }else {
                    m_prePareWindow.m_sweepMoreNum = m_prePareWindow.m_sweepNum;
                    m_prePareWindow.m_sweepBtn.GetComponentInChildren<UILabel>().text = Localization.Get("SWEEP");
                    m_prePareWindow.m_sweepMoreLabel.text = string.Format(Localization.Get("SWEEP_NUM"), m_prePareWindow.m_sweepNum);
                }

            }else {
                // Remaining is the total minus the challenges already used: 15 - 12 = 3. The label
                // shows the smaller of m_sweepNum and the remaining count. m_sweepMoreNum keeps
                // the remaining count even when the label shows m_sweepNum.
                m_prePareWindow.m_sweepMoreNum = totalChallengeTimes - challengeTimes;

                if (m_prePareWindow.m_sweepNum >= m_prePareWindow.m_sweepMoreNum) {
                    m_prePareWindow.m_sweepBtn.GetComponentInChildren<UILabel>().text = Localization.Get("SWEEP");
                    m_prePareWindow.m_sweepMoreLabel.text = string.Format(Localization.Get("SWEEP_NUM"), m_prePareWindow.m_sweepMoreNum);
                }else {
                    m_prePareWindow.m_sweepBtn.GetComponentInChildren<UILabel>().text = Localization.Get("SWEEP");
                    m_prePareWindow.m_sweepMoreLabel.text = string.Format(Localization.Get("SWEEP_NUM"), m_prePareWindow.m_sweepNum);
                }

                // SetBuyNpcState is called only in the limited branch.
                m_prePareWindow.SetBuyNpcState();
            }
            
        }
    }

    void HideCheckActive(int id) {
        if (id == m_localNpc.m_id) {
            m_checkState.SetActive(true);
        }else {
            m_checkState.SetActive(false);
        }
    }

    /// <summary>
    /// Destroys at once rather than at the end of the frame, so the old objects are gone before new
    /// ones are parented and the grids are repositioned.
    /// </summary>
    void ClearNpcPetList() {
        for (int i = 0; i < m_prePareWindow.m_enemySlotList.Count; i++) {
            DestroyImmediate(m_prePareWindow.m_enemySlotList[i]);
        }
        m_prePareWindow.m_enemySlotList.Clear();

        for (int i = 0; i < m_prePareWindow.m_dropItemList.Count; i++) {
            DestroyImmediate(m_prePareWindow.m_dropItemList[i]);
        }
        m_prePareWindow.m_dropItemList.Clear();
    }

    /// <summary>
    /// A passed level always gets three stars: starNum filled, then 3 - starNum empty. starNum 2
    /// gives two star_01 and one star_05, and 3 or more gives three star_01. Locked and unpassed
    /// NPCs get no stars.
    /// </summary>
    public void Create(LocalDataProto.KKLocalNpc npc, int index) {
        m_pageIndex = index;
        m_localNpc = npc;
        m_nameLabel.text = npc.m_name;
        m_portraitSp.spriteName = npc.m_NpcResName;
        m_portraitSp.MakePixelPerfect();

        // Clearing first keeps a repeated Create from adding a second set of stars.
        ClearStarList();
        m_currLevel = KKInstanceDataMgr.SharedInstance().GetPbLevelInfo(npc.m_id);
        int starNum = KKInstanceDataMgr.SharedInstance().GetLevelStarNum(npc.m_id);
        
    
        if (starNum == -1) {
            m_passType = PASSTYPE.LOCKED;
            m_portraitSp.SetGray();
        } else {
            if (KKInstanceDataMgr.SharedInstance().IsPassLevel(npc.m_id)) {
                m_passType = PASSTYPE.PASSED;
                if (starNum < 3) {
                    for (int i = 0; i < starNum; i++) {
                        InstanceStar(m_starNode.gameObject, true);
                    }
                    for (int i = 0; i < 3 - starNum; i++) {
                        InstanceStar(m_starNode.gameObject, false);
                    }
                    m_starNode.repositionNow = true;
                }else {
                    for (int i = 0; i < 3; i++) {
                        InstanceStar(m_starNode.gameObject, true);
                    }
                    m_starNode.repositionNow = true;
                }
            } else {
                m_passType = PASSTYPE.UNPASS;
            }
        }


    }

    /// <summary>
    /// Clones the hidden star template under parent and uses the star_01 sprite for earned stars
    /// and star_05 for unearned ones. Each clone is recorded in m_npcStarList.
    /// </summary>
    void InstanceStar(GameObject parent, bool pass) {
        GameObject star = Instantiate(m_starItem.gameObject) as GameObject;
        star.transform.parent = parent.transform;
        star.transform.localPosition = Vector3.zero;
        star.transform.localScale = Vector3.one;
        star.gameObject.SetActive(true);
        if (pass) {
            star.GetComponent<UISprite>().spriteName = "star_01";
        } else {
            star.GetComponent<UISprite>().spriteName = "star_05";
        }

        m_npcStarList.Add(star);
    }

    void UpdateStarsState() {
        // Skipped until Create has built stars for a known level. The first m_currLevel.star icons
        // are then set filled: a star value of 1 gives one star_01 and two star_05.
        if (m_localNpc != null && m_currLevel != null && m_npcStarList.Count > 0) {
            m_currLevel = KKInstanceDataMgr.SharedInstance().GetPbLevelInfo(m_currLevel.id);
            for (int i = 0; i < 3; i++) {
                if (i < m_currLevel.star) {
                    m_npcStarList[i].GetComponent<UISprite>().spriteName = "star_01";
                } else {
                    m_npcStarList[i].GetComponent<UISprite>().spriteName = "star_05";
                }
            }
        }
    }

    /// <summary>
    /// Destroys every star immediately and empties the list, so Create starts from zero.
    /// </summary>
    void ClearStarList() {
        for (int i = 0; i < m_npcStarList.Count; i++) {
            DestroyImmediate(m_npcStarList[i]);
        }
        m_npcStarList.Clear();
    }
}
