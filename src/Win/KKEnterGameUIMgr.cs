/*
 * Builds a panel for choosing up to six cards for a formation, then commits the choice by message
 * broadcast or server request. Init creates the view, subscribes to network responses and calls
 * SetUIData, which destroys earlier instances, wires buttons and, by shared KKUIDataMgr settings,
 * builds a card list alone (SetPetListNo) or a list plus the current team (SetPetListYes). Clicks
 * edit m_GoTeam and the dictionaries tracking spawned objects. Buttons m_Obj[4..9] open an
 * equipment window per slot, and the E_EQUIP_1411 response redraws that slot's icon. Close drops
 * the listener.
 */
using protocol;
using Protocal;
using KKNetworkProtocol;
using LocalDataProto;
using System;
using System.Collections.Generic;
using UnityEngine;

public class KKEnterGameUIMgr : KKBaseUIMgr
{
    /// <summary>
    /// View holder created in Init; every widget lookup goes through its m_Obj, m_Label and m_Tran
    /// arrays, so SetUIData must not run before Init has assigned it.
    /// </summary>
    private KKEnterGameUI m_KKEnterGameUI;

    /// <summary>
    /// List entries under the scroll view's Grid, keyed by their index in the sorted card list;
    /// cards below level 10 are skipped, so keys can have gaps. RemovePvpList scans these to clear
    /// the Select marker.
    /// </summary>
    private Dictionary<int, GameObject> m_DicAwardGoGame = new Dictionary<int, GameObject>();

    /// <summary>
    /// Team slot objects keyed by 0-based slot index 0..5, matching the Pos1..Pos6 children of
    /// m_Tran[0]; OnClickPvpList searches them by name to find the team copy of a clicked card.
    /// </summary>
    private Dictionary<int, GameObject> m_DicAwardGoGame1 = new Dictionary<int, GameObject>();

    /// <summary>
    /// Filled by AddScrollView; only key 0 is read, as the scroll view root whose "Grid" child
    /// receives the list entries.
    /// </summary>
    private Dictionary<int, GameObject> m_DicAwardGoGameView = new Dictionary<int, GameObject>();

    /// <summary>
    /// Item icons keyed by 1-based slot number 1..6, each parented under m_Obj[3 + key]; entries
    /// are set to null rather than removed when an icon is destroyed.
    /// </summary>
    private Dictionary<int, GameObject> m_DicGetItem = new Dictionary<int, GameObject>();

    /// <summary>
    /// Six comma-separated card ids, one per team slot, with "0" marking an empty slot; every edit
    /// splits it, changes the array and rejoins exactly six entries.
    /// </summary>
    private string m_GoTeam = "0,0,0,0,0,0";

    /// <summary>
    /// 1-based slot whose item button opened the equipment window; OnEnterGameUIResp uses it to
    /// pick the slot to redraw, and 0 means no pending slot.
    /// </summary>
    private int m_GetItemIds = 0;

    public KKEnterGameUIMgr()
    {
        // Registers this manager under the view's UIName so KKUISystem can find it; each
        // construction adds one entry.
        KKSingleton<KKUISystem>.Instance.uiMgrs.Add(KKEnterGameUI.UIName, this);
    }

    public override void Init()
    {
        m_KKEnterGameUI = new KKEnterGameUI();

        // Paired with the RemoveListener in Close; without that call the handler keeps receiving
        // network responses after the panel is gone.
        Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, OnEnterGameUIResp);

        // Runs after m_KKEnterGameUI is assigned, because SetUIData dereferences it immediately.
        SetUIData();
    }

    private void SetUIData()
    {
        // 清空读取数组
        foreach (var key in m_DicAwardGoGame.Keys)
        {
            if (m_DicAwardGoGame[key] != null)
            {
                UnityEngine.Object.Destroy(m_DicAwardGoGame[key]);
            }
        }
        m_DicAwardGoGame.Clear();

        // 清空读取数组
        foreach (var key in m_DicAwardGoGameView.Keys)
        {
            if (m_DicAwardGoGameView[key] != null)
            {
                UnityEngine.Object.Destroy(m_DicAwardGoGameView[key]);
            }
        }
        m_DicAwardGoGameView.Clear();

        // 清空读取数组
        foreach (var key in m_DicAwardGoGame1.Keys)
        {
            if (m_DicAwardGoGame1[key] != null)
            {
                UnityEngine.Object.Destroy(m_DicAwardGoGame1[key]);
            }
        }
        m_DicAwardGoGame1.Clear();

        // 清空读取数组
        foreach (var key in m_DicGetItem.Keys)
        {
            if (m_DicGetItem[key] != null)
            {
                UnityEngine.Object.Destroy(m_DicGetItem[key]);
            }
        }
        m_DicGetItem.Clear();



        //关闭面板
        UIEventListener.Get(m_KKEnterGameUI.m_CloseButton).onClick = this.OnClickCloseButton;
        // Buttons m_Obj[4] through m_Obj[9] belong to team slots 1 to 6; other code reaches the
        // same widget for 0-based slot i as m_Obj[4 + i].
        for (int i = 4; i < 10; i++)
        {
            UIEventListener.Get(m_KKEnterGameUI.m_Obj[i]).onClick = this.OnClickGetFruitBtn;
        }
        //标题名称
        m_KKEnterGameUI.m_Label[0].text = KKSingleton<KKUIDataMgr>.Instance.m_GoGameTitleName;

        //出站
        UIEventListener.Get(m_KKEnterGameUI.m_Obj[10]).onClick = this.OnClickGoGame;

        // Attack shows m_Obj[0] and hides m_Obj[1]; defend swaps them and moves the m_Obj[2] list
        // container down to y = -120. Any other style leaves all three untouched.
        switch (KKSingleton<KKUIDataMgr>.Instance.m_GoGameStyle)
        {
            case GoGameStyle.GOGAME_ATTACK:
                {
                    m_KKEnterGameUI.m_Obj[0].SetActive(true);
                    m_KKEnterGameUI.m_Obj[1].SetActive(false);
                }
                break;
            case GoGameStyle.GOGAME_DEFEND:
                {
                    m_KKEnterGameUI.m_Obj[2].transform.localPosition = new Vector3(0, -120, 0);
                    m_KKEnterGameUI.m_Obj[0].SetActive(false);
                    m_KKEnterGameUI.m_Obj[1].SetActive(true);
                }
                break;
        }
		// Reset before choosing the source, so a formation type matching none of the cases yields
		// an empty team string and no pending item slot.
		m_GoTeam = "0,0,0,0,0,0";
        m_GetItemIds = 0;
        // Loads the saved team string for the current formation type; the three stored formations
        // expose it through m_FormationInfo, while PVP3 reads m_Pvp3Formation directly.
        switch (KKSingleton<KKUIDataMgr>.Instance.m_GoGametype)
        {
            case Formationtype.FORMATION_PVE://PVE
                {
                    m_GoTeam = KKSingleton<KKUIDataMgr>.Instance.GetFormationPVE().m_FormationInfo;
                }
                break;
            case Formationtype.FORMATION_PVP://PVP
                {
                    m_GoTeam = KKSingleton<KKUIDataMgr>.Instance.GetFormationPVP().m_FormationInfo;
                }
                break;
            case Formationtype.FORMATION_PVP2://PVP
                {
                    m_GoTeam = KKSingleton<KKUIDataMgr>.Instance.GetFormationPVP2().m_FormationInfo;
                }
                break;
            case Formationtype.FORMATION_PVP3://PVP
                {
                    m_GoTeam = KKSingleton<KKUIDataMgr>.Instance.m_Pvp3Formation;
                    // For PVP3 the team row m_Tran[0] moves to y = 196 and all six item buttons
                    // are hidden, so no equipment window can be opened from this panel in that
                    // mode.
                    m_KKEnterGameUI.m_Tran[0].transform.localPosition = new Vector3(0, 196, 0);

                    for (int i = 4; i < 10; i++)
                    {
                        m_KKEnterGameUI.m_Obj[i].SetActive(false);
                    }
                }
                break;
        }
        // Open style decides whether a current team is shown at all; with neither case matched no
        // list is built.
        switch (KKSingleton<KKUIDataMgr>.Instance.m_GoGameOpenStyle)
        {
            case GoGameOpenStyle.GOGAMEOPEN_NO:
                {
                    // The team is forced empty, so whatever formation was loaded above is
                    // discarded and a later commit starts from "0,0,0,0,0,0".
                    m_GoTeam = "0,0,0,0,0,0";
                    SetPetListNo();
                }
                break;
            case GoGameOpenStyle.GOGAMEOPEN_YES:
                {
                    SetPetListYes();
                }
                break;
        }
    }

    /// <summary>
    /// Builds only the selectable list: adds the scroll view, orders cards by quality from 15 down
    /// to 1, and creates one entry for each card of level 10 or higher, marking none as selected.
    /// In PVP3 the entries use the blood-bar prefab and show HP from hpPercent; otherwise they use
    /// the plain prefab. If no entry is created, m_Obj[3] is shown instead.
    /// </summary>
    private void SetPetListNo()
    {
        Vector3 pos = new Vector3(-44f, -15f, 0);
        Vector4 size = new Vector4(0, -18f, 760.0f, 258.0f);
        Vector3 distance = new Vector3(0, 54, 0);

        // Creates the scroll view under m_Obj[2] and stores its root in m_DicAwardGoGameView under
        // key 0, which the rest of the method depends on.
        KKSingleton<KKUISystem>.Instance.AddScrollView(1, m_KKEnterGameUI.m_Obj[2].transform, pos, size, distance, 6, 120, 110, m_DicAwardGoGameView);

        GameObject petSkillSlotObj = null;
        List<Card> tempCardList = new List<Card>();
        // PVP3 lists the mode's own card set from m_GoGameCard; other modes list the full
        // character list from KKCharacterDataMgr.
        if (KKSingleton<KKUIDataMgr>.Instance.m_GoGametype == Formationtype.FORMATION_PVP3)
        {
            petSkillSlotObj = (Resources.Load("Windows/ElfCenterBloodIcon") as GameObject);
            tempCardList = KKSingleton<KKUIDataMgr>.Instance.m_GoGameCard;
        }
        else
        {
            petSkillSlotObj = (Resources.Load("Windows/ElfCenterIcon") as GameObject);
            tempCardList = KKCharacterDataMgr.SharedInstance().GetPbCharacterList();
        }
        int levelIndex = 0;
        // Counts cards of level 10 or higher before the quality and IsImprMat filters, so the
        // count can be larger than the number of entries actually placed.
        for (int j = 0; j < tempCardList.Count; j++)
        {
            if (tempCardList[j].level >= 10)
            {
                levelIndex++;
            }

        }
        int tempIndex = 0;
        // Without the scroll view root no entries are built, tempIndex stays 0 and only the empty
        // notice appears.
        if (m_DicAwardGoGameView.ContainsKey(0))
        {
            m_DicAwardGoGameView[0].GetComponent<UIPanel>().depth = 111;
            // With fewer than six qualifying cards the grid is disabled and entries are positioned
            // by hand in one row.
            if (levelIndex < 6)
            {
                m_DicAwardGoGameView[0].transform.Find("Grid").GetComponent<UIGrid>().enabled = false;
            }

            List<Card> cardList = new List<Card>();
            // Outer loop over quality 15 down to 1 sorts the list by descending quality while
            // keeping list order within a quality; cards whose quality is outside 1..15 or for
            // which IsImprMat is true never enter cardList.
            for (int j = 15; j > 0; j--)
            {
                //品质
                for (int q = 0; q < tempCardList.Count; q++)
                {
                    if (KKCharacterDataMgr.IsImprMat(tempCardList[q]))
                    {
                        continue;
                    }
                    if (tempCardList[q].quality == j)
                    {
                        cardList.Add(tempCardList[q]);
                    }
                }
            }

            for (int i = 0; i < cardList.Count; i++)
            {
                // Only cards of level 10 or higher get an entry; tempIndex counts placed entries
                // and drives the manual row position.
                if (cardList[i].level >= 10)
                {
                    tempIndex++;
                    GameObject cardinfoObj = KKUICharacterReviewSlot.CreateByCardInfo(cardList[i], true);
                    GameObject petSkillSlotObj1 = KKSingleton<KKUISystem>.Instance.InstantiateObject(petSkillSlotObj, m_DicAwardGoGameView[0].transform.Find("Grid").transform);
                    if (levelIndex < 6)
                    {
                        // Manual layout steps 120 units from x = -300: entry 1 sits at -300, entry
                        // 3 at -300 + 2 * 120 = -60, entry 6 at 300.
                        petSkillSlotObj1.transform.localPosition = new Vector3((-300 + (tempIndex - 1) * 120), 0, 0);
                    }
                    // The entry's name carries the card id, which OnClickPvpList parses back with
                    // long.Parse.
                    petSkillSlotObj1.name = cardList[i].id.ToString();
                    petSkillSlotObj1.GetComponent<BoxCollider>().size = new Vector3(120, 110, 0);
                    petSkillSlotObj1.transform.Find("Bg").gameObject.SetActive(true);
                    cardinfoObj.transform.parent = petSkillSlotObj1.transform;
                    cardinfoObj.transform.localPosition = new Vector3(0, 0, 0);
                    cardinfoObj.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
                    // The card view's collider is turned off so clicks land on the enclosing slot,
                    // whose collider was just sized to 120 by 110.
                    cardinfoObj.GetComponent<BoxCollider>().enabled = false;
                    // Any card showing the quality_bg_0 background or quality_frame_0 frame is
                    // switched to the _1 variant; other sprite names are left as created.
                    if (cardinfoObj.transform.Find("BgSprite1").GetComponent<UISprite>().spriteName == "quality_bg_0")
                    {
                        cardinfoObj.transform.Find("BgSprite1").GetComponent<UISprite>().spriteName = "quality_bg_1";
                    }
                    if (cardinfoObj.transform.Find("BgSprite").GetComponent<UISprite>().spriteName == "quality_frame_0")
                    {
                        cardinfoObj.transform.Find("BgSprite").GetComponent<UISprite>().spriteName = "quality_frame_1";
                    }

                    if (KKSingleton<KKUIDataMgr>.Instance.m_GoGametype == Formationtype.FORMATION_PVP3)
                    {
                        UIProgressBar body_at = petSkillSlotObj1.GetComponent<UIProgressBar>();
                        UISprite body_at1 = (petSkillSlotObj1.transform.Find("Blood2").GetComponent<UISprite>());
                        // HP bar from hpPercent: 50 and above keeps the bar sprite; 30 to 49 sets
                        // "007"; 0 to 29 sets "008"; negative values empty the bar. For example
                        // hpPercent 42 gives sprite "007" and value 0.42.
                        if (cardList[i].hpPercent >= 50)
                        {
                            body_at.value = (float)cardList[i].hpPercent * 0.01f;
                        }
                        else if (cardList[i].hpPercent < 50 && cardList[i].hpPercent >= 30)
                        {
                            body_at1.spriteName = "007";
                            body_at.value = (float)cardList[i].hpPercent * 0.01f;
                        }
                        else if (cardList[i].hpPercent < 30 && cardList[i].hpPercent >= 0)
                        {
                            body_at1.spriteName = "008";
                            body_at.value = (float)cardList[i].hpPercent * 0.01f;
                        }
                        else
                        {
                            body_at.value = 0;
                        }
                    }
                    else
                    {
                        cardinfoObj.GetComponent<KKUICharacterReviewSlot>().SetStatusSprite(null);
                    }

                    // Keyed by i, the card's index in cardList, not by tempIndex, so skipped
                    // low-level cards leave gaps in the keys.
                    m_DicAwardGoGame[i] = petSkillSlotObj1;
                    UIEventListener.Get(petSkillSlotObj1).onClick = OnClickPvpList;
                }

            }

        }
        // Shows m_Obj[3] when no entry was placed, including when the scroll view root was
        // missing.
        if (tempIndex == 0)
        {
            m_KKEnterGameUI.m_Obj[3].SetActive(true);
        }

    }

    /// <summary>
    /// Builds the current team and the selectable list. It prunes and compacts m_GoTeam, places
    /// team cards into Pos1..Pos6 with item icons and remove handlers, then lists cards of level 10
    /// or higher and marks team members with Select. PVP3 shows HP as hp over the ability's m_hp
    /// and orders living cards by that ratio, then level, with zero-HP cards last; other modes
    /// order by quality from 15 down to 1.
    /// </summary>
    private void SetPetListYes()
    {
        Vector3 pos = new Vector3(-44f, -15f, 0);
        Vector4 size = new Vector4(0, -18f, 760.0f, 258.0f);
        Vector3 distance = new Vector3(0, 54, 0);

        if (KKSingleton<KKUIDataMgr>.Instance.m_GoGametype == Formationtype.FORMATION_PVP3)
        {
            // PVP3 passes 120 where other modes pass 110 in the same argument position; everything
            // else matches.
            KKSingleton<KKUISystem>.Instance.AddScrollView(1, m_KKEnterGameUI.m_Obj[2].transform, pos, size, distance, 6, 120, 120, m_DicAwardGoGameView);
        }
        else
        {
            KKSingleton<KKUISystem>.Instance.AddScrollView(1, m_KKEnterGameUI.m_Obj[2].transform, pos, size, distance, 6, 120, 110, m_DicAwardGoGameView);
        }

        GameObject tempObj = (Resources.Load("Windows/KKItemIcon") as GameObject);
        GameObject petSkillSlotObj = null;
        List<Card> tempCardList = new List<Card>();
        if (KKSingleton<KKUIDataMgr>.Instance.m_GoGametype == Formationtype.FORMATION_PVP3)
        {
            petSkillSlotObj = (Resources.Load("Windows/ElfCenterBloodIcon") as GameObject);
            tempCardList = KKSingleton<KKUIDataMgr>.Instance.m_GoGameCard;
        }
        else
        {
            petSkillSlotObj = (Resources.Load("Windows/ElfCenterIcon") as GameObject);
            tempCardList = KKCharacterDataMgr.SharedInstance().GetPbCharacterList();
        }

        string[] goTeams;
        goTeams = m_GoTeam.Split(',');
        // In PVP3, team entries whose card is found by GetPbCard with level below 10 are emptied;
        // entries 0 through Length-2 are checked and ids with no card are kept.
        if (KKSingleton<KKUIDataMgr>.Instance.m_GoGametype == Formationtype.FORMATION_PVP3)
        {
            for (int i = 0; i < goTeams.Length - 1; i++)
            {
                if (goTeams[i] != "0")
                {
                    // long.Parse throws on any non-numeric entry, so every entry of m_GoTeam must
                    // be "0" or a numeric id.
                    long unitId = long.Parse(goTeams[i]);
                    Card card = KKCharacterDataMgr.SharedInstance().GetPbCard(unitId);
                    if (card != null)
                    {
                        if (card.level < 10)
                        {
                            goTeams[i] = "0";
                        }
                    }
                }
            }
        }

        int cardIndex = 0;
        // cardIndex ends equal to tempCardList.Count, counting every card before any level, hp or
        // IsImprMat filter; it decides below whether the grid is disabled.
        for (int j = 0; j < tempCardList.Count; j++)
        {
            cardIndex++;
        }
        // Pulls the next non-empty id into each empty slot so members fill the front. Example:
        // "0,5,0,7,0,0" moves 5 to slot 0, then 7 to slot 1, giving "5,7,0,0,0,0".
        for (int j = 0; j < goTeams.Length - 1; j++)
        {
            if (goTeams[j] == "0")
            {
                for (int i = j + 1; i < goTeams.Length; i++)
                {
                    if (goTeams[i] != "0")
                    {
                        goTeams[j] = goTeams[i];
                        goTeams[i] = "0";
                        break;
                    }
                }
            }
        }
        // Rejoins exactly six entries; a team string with fewer than six parts throws
        // IndexOutOfRangeException here.
        m_GoTeam = goTeams[0] + "," + goTeams[1] + "," + goTeams[2] + "," + goTeams[3] + "," + goTeams[4] + "," + goTeams[5];
        List<Card> cardList = new List<Card>();
        // Resolves ids to cards by comparing with each card id's string form; ids not found are
        // left in m_GoTeam but get no team card.
        for (int i = 0; i < goTeams.Length; i++)
        {
            if (goTeams[i] != "0")
            {
                for (int j = 0; j < tempCardList.Count; j++)
                {
                    if (goTeams[i] == tempCardList[j].id.ToString())
                    {
                        cardList.Add(tempCardList[j]);
                        break;
                    }
                }
            }
        }

        for (int i = 0; i < cardList.Count; i++)
        {
            GameObject cardinfoObj = KKUICharacterReviewSlot.CreateByCardInfo(cardList[i], true);
            // cardList index i goes to Pos(i + 1); since the team was compacted first, this
            // matches the slot order of m_GoTeam when every id was found.
            GameObject petObj = m_KKEnterGameUI.m_Tran[0].Find("Pos" + (i + 1).ToString()).gameObject;
            cardinfoObj.transform.parent = petObj.transform;
            cardinfoObj.transform.localPosition = new Vector3(0, 0, 0);
            cardinfoObj.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
            // Here the card view keeps its collider, sized to 120 by 110, because the team card
            // itself is the click target for removal.
            cardinfoObj.GetComponent<BoxCollider>().size = new Vector3(120, 110, 1);
            if (cardinfoObj.transform.Find("BgSprite1").GetComponent<UISprite>().spriteName == "quality_bg_0")
            {
                cardinfoObj.transform.Find("BgSprite1").GetComponent<UISprite>().spriteName = "quality_bg_1";
            }
            if (cardinfoObj.transform.Find("BgSprite").GetComponent<UISprite>().spriteName == "quality_frame_0")
            {
                cardinfoObj.transform.Find("BgSprite").GetComponent<UISprite>().spriteName = "quality_frame_1";
            }
            if (KKSingleton<KKUIDataMgr>.Instance.m_GoGametype == Formationtype.FORMATION_PVP3)
            {
                // HP ratio is current hp divided by the max HP from GetCharacterAbility, computed
                // from the card and its local character record.
                LocalDataProto.KKLocalCharacterInfo tempInfo = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(cardList[i].cardId);
                Protocal.KKCharacterAbility tAbilityEx = KKCharacterDataMgr.GetCharacterAbility(cardList[i], tempInfo);
                float hpCurr = (float)cardList[i].hp / (float)tAbilityEx.m_hp;
                GameObject petBloodSet = petObj.transform.Find("Blood").gameObject;
                petBloodSet.SetActive(true);
                UIProgressBar body_at = petBloodSet.GetComponent<UIProgressBar>();
                UISprite body_at1 = petBloodSet.transform.Find("Blood2").GetComponent<UISprite>();
                // Ratio thresholds are 0.45 and 0.15: at 0.45 or more the bar sprite is kept;
                // below 0.15 it becomes "008". For hp 120 of m_hp 1000 the ratio is 0.12, giving
                // "008" and value 0.12.
                if (hpCurr >= 0.45)
                {
                    body_at.value = hpCurr;
                }
                else if (hpCurr < 0.45 && hpCurr >= 0.15)
                {
                    body_at1.spriteName = "007";
                    body_at.value = hpCurr;
                }
                else if (hpCurr < 0.15 && hpCurr >= 0)
                {
                    body_at1.spriteName = "008";
                    body_at.value = hpCurr;
                }
                else
                {
                    body_at.value = 0;
                }
            }
            else
            {
                cardinfoObj.GetComponent<KKUICharacterReviewSlot>().SetStatusSprite(null);
            }

            m_DicAwardGoGame1[i] = cardinfoObj;
            cardinfoObj.name = cardList[i].id.ToString();
            // A card with a take item gets a 0.55-scaled icon under slot button m_Obj[4 + i]; a
            // null item leaves the slot without an icon.
            KKLocalItemInfo tempItem = KKCharacterDataMgr.GetCardTakeExpendItemInfo(cardList[i]);
            if (tempItem != null)
            {
                GameObject tempObj2 = KKSingleton<KKUISystem>.Instance.InstantiateObject(tempObj, m_KKEnterGameUI.m_Obj[4 + i].transform).gameObject;
                tempObj2.transform.localPosition = Vector3.zero;
                tempObj2.transform.localScale = new Vector3(0.55f, 0.55f, 0.55f);
                KKRegnRun tItemParam = tempObj2.transform.GetComponent<KKRegnRun>();
                tItemParam.Create(tempItem.m_id);

                // Find returns null when the child is missing, and the Transform's bool conversion
                // skips the AmountLabel hide in that case.
                if (tempObj2.transform.Find("UIItemIconSet(Clone)"))
                {
                    tempObj2.transform.Find("UIItemIconSet(Clone)/AmountLabel").gameObject.SetActive(false);
                }

                tempObj2.GetComponent<BoxCollider>().enabled = false;
                // Stored under i + 1 so the 1-based keys line up with m_GetItemIds and the cases
                // in OnEnterGameUIResp.
                m_DicGetItem[i + 1] = tempObj2;
            }
            // Clicking the team card removes that member through RemovePvpList.
            UIEventListener.Get(cardinfoObj).onClick = OnClickRemovePvpList;
        }

        int tempIndex = 0;
        if (m_DicAwardGoGameView.ContainsKey(0))
        {
            m_DicAwardGoGameView[0].GetComponent<UIPanel>().depth = 111;
            // Uses the unfiltered card count, unlike SetPetListNo, which counts only cards of
            // level 10 or higher.
            if (cardIndex < 6)
            {
                m_DicAwardGoGameView[0].transform.Find("Grid").GetComponent<UIGrid>().enabled = false;
            }

            List<Card> cardList1 = new List<Card>();
            // PVP3 splits the list: cards with hp exactly 0 wait in tempCardList2, the rest are
            // sorted, then the zero-HP cards are appended in their original order.
            if (KKSingleton<KKUIDataMgr>.Instance.m_GoGametype == Formationtype.FORMATION_PVP3)
            {
                List<Card> tempCardList2 = new List<Card>();
                for (int q = 0; q < tempCardList.Count; q++)
                {
                    if (KKCharacterDataMgr.IsImprMat(tempCardList[q]))
                    {
                        continue;
                    }
                    if (tempCardList[q].hp == 0)
                    {
                        tempCardList2.Add(tempCardList[q]);

                    }
                    else
                    {
                        cardList1.Add(tempCardList[q]);
                    }
                }
                //位置冒泡排序法
                for (int j1 = 0; j1 < cardList1.Count - 1; j1++)
                {
                    // For each j1, every later card with a higher ratio, or an equal ratio and
                    // higher level, is swapped in, giving descending HP ratio then level. Example:
                    // A(0.8, lv20), B(0.8, lv30), C(0.5) sorts to B, A, C.
                    for (int j2 = j1; j2 < cardList1.Count; j2++)
                    {
                        // Ratios are recomputed on every comparison from the current
                        // cardList1[j1], so a swap in the previous step is reflected at once.
                        LocalDataProto.KKLocalCharacterInfo tempInfo = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(cardList1[j1].cardId);
                        Protocal.KKCharacterAbility tAbilityEx = KKCharacterDataMgr.GetCharacterAbility(cardList1[j1], tempInfo);
                        float hpCurr = (float)cardList1[j1].hp / (float)tAbilityEx.m_hp;

                        LocalDataProto.KKLocalCharacterInfo tempInfo1 = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(cardList1[j2].cardId);
                        Protocal.KKCharacterAbility tAbilityEx1 = KKCharacterDataMgr.GetCharacterAbility(cardList1[j2], tempInfo1);
                        float hpCurr1 = (float)cardList1[j2].hp / (float)tAbilityEx1.m_hp;

                        if (hpCurr < hpCurr1)
                        {
                            protocol.Card ctemp = cardList1[j1];
                            cardList1[j1] = cardList1[j2];
                            cardList1[j2] = ctemp;
                        }
                        else if (hpCurr1 == hpCurr)
                        {
                            if (cardList1[j1].level < cardList1[j2].level)
                            {
                                protocol.Card ctemp = cardList1[j1];
                                cardList1[j1] = cardList1[j2];
                                cardList1[j2] = ctemp;
                            }
                        }
                    }
                }

                for (int j = 0; j < tempCardList2.Count; j++)
                {
                    cardList1.Add(tempCardList2[j]);
                }
            }
            else
            {
                // Non-PVP3 ordering matches SetPetListNo: descending quality 15..1, skipping
                // IsImprMat cards and qualities outside that range.
                for (int j = 15; j > 0; j--)
                {
                    //品质
                    for (int q = 0; q < tempCardList.Count; q++)
                    {
                        if (KKCharacterDataMgr.IsImprMat(tempCardList[q]))
                        {
                            continue;
                        }
                        if (tempCardList[q].quality == j)
                        {
                            cardList1.Add(tempCardList[q]);
                        }
                    }
                }
            }
            for (int i = 0; i < cardList1.Count; i++)
            {
                if (cardList1[i].level >= 10)
                {
                    tempIndex++;
                    GameObject cardinfoObj = KKUICharacterReviewSlot.CreateByCardInfo(cardList1[i], true);
                    GameObject petSkillSlotObj1 = KKSingleton<KKUISystem>.Instance.InstantiateObject(petSkillSlotObj, m_DicAwardGoGameView[0].transform.Find("Grid").transform);
                    if (cardIndex < 6)
                    {
                        petSkillSlotObj1.transform.localPosition = new Vector3((-300 + (tempIndex - 1) * 120), 0, 0);
                    }
                    petSkillSlotObj1.name = cardList1[i].id.ToString();
                    petSkillSlotObj1.GetComponent<BoxCollider>().size = new Vector3(120, 110, 0);
                    petSkillSlotObj1.transform.Find("Bg").gameObject.SetActive(true);
                    cardinfoObj.transform.parent = petSkillSlotObj1.transform;
                    cardinfoObj.transform.localPosition = new Vector3(0, 0, 0);
                    cardinfoObj.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
                    cardinfoObj.GetComponent<BoxCollider>().enabled = false;
                    if (cardinfoObj.transform.Find("BgSprite1").GetComponent<UISprite>().spriteName == "quality_bg_0")
                    {
                        cardinfoObj.transform.Find("BgSprite1").GetComponent<UISprite>().spriteName = "quality_bg_1";
                    }
                    if (cardinfoObj.transform.Find("BgSprite").GetComponent<UISprite>().spriteName == "quality_frame_0")
                    {
                        cardinfoObj.transform.Find("BgSprite").GetComponent<UISprite>().spriteName = "quality_frame_1";
                    }
                    if (KKSingleton<KKUIDataMgr>.Instance.m_GoGametype == Formationtype.FORMATION_PVP3)
                    {
                        LocalDataProto.KKLocalCharacterInfo tempInfo = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(cardList1[i].cardId);
                        Protocal.KKCharacterAbility tAbilityEx = KKCharacterDataMgr.GetCharacterAbility(cardList1[i], tempInfo);
                        float hpCurr = (float)cardList1[i].hp / (float)tAbilityEx.m_hp;
                        UIProgressBar body_at = petSkillSlotObj1.GetComponent<UIProgressBar>();
                        UISprite body_at1 = (petSkillSlotObj1.transform.Find("Blood2").GetComponent<UISprite>());
                        if (hpCurr >= 0.45)
                        {
                            body_at.value = hpCurr;
                        }
                        else if (hpCurr < 0.45 && hpCurr >= 0.15)
                        {
                            body_at1.spriteName = "007";
                            body_at.value = hpCurr;
                        }
                        else if (hpCurr < 0.15 && hpCurr >= 0)
                        {
                            body_at1.spriteName = "008";
                            body_at.value = hpCurr;
                        }
                        else
                        {
                            body_at.value = 0;
                        }
                    }
                    else
                    {
                        cardinfoObj.GetComponent<KKUICharacterReviewSlot>().SetStatusSprite(null);
                    }
                    // Marks the entry as selected when its id matches a card placed in the team,
                    // which OnClickPvpList reads to choose between adding and removing.
                    for (int j = 0; j < cardList.Count; j++)
                    {
                        if (cardList1[i].id == cardList[j].id)
                        {
                            petSkillSlotObj1.transform.Find("Select").gameObject.SetActive(true);
                            break;
                        }
                    }
                    // Same index-based keying as SetPetListNo, with gaps where cards below level
                    // 10 were skipped.
                    m_DicAwardGoGame[i] = petSkillSlotObj1;
                    UIEventListener.Get(petSkillSlotObj1).onClick = OnClickPvpList;
                }

            }
            // Unlike SetPetListNo, the empty notice is only checked when the scroll view root
            // exists.
            if (tempIndex == 0)
            {
                m_KKEnterGameUI.m_Obj[3].SetActive(true);
            }
        }
    }

    private void SetWebUIData()
    {
    }

    /// <summary>
    /// 出战响应
    /// </summary>
    private void OnClickGoGame(GameObject obj)
    {
        // Only PVP3 reacts to this button; other formation types ignore the click.
        if (KKSingleton<KKUIDataMgr>.Instance.m_GoGametype == Formationtype.FORMATION_PVP3)
        {
            // An entirely empty team shows the ACTIVITY_TITLE_153 message and keeps the panel
            // open.
            if (m_GoTeam == "0,0,0,0,0,0")
            {
                KKPopupWindow.ShowPopupWindow(Localization.Get("ACTIVITY_TITLE_153"));
            }
            else
            {
                // Broadcasts the team string before CloseUI removes the panel.
                Messenger.Broadcast<string>(KKMacro.CAST_GOGAME_VlANE_FORMATION, m_GoTeam);
                CloseUI();
            }
        }
    }

    /// <summary>
    /// 选择精灵
    /// </summary>
    private void OnClickPvpList(GameObject obj)
    {
        // The entry's name is the card id set when the entry was built; a non-numeric name makes
        // long.Parse throw.
        long cardId = long.Parse(obj.name);
        List<Card> cardList = new List<Card>();
        if (KKSingleton<KKUIDataMgr>.Instance.m_GoGametype == Formationtype.FORMATION_PVP3)
        {
            cardList = KKSingleton<KKUIDataMgr>.Instance.m_GoGameCard;
        }
        else
        {
            cardList = KKCharacterDataMgr.SharedInstance().GetPbCharacterList();
        }

        GameObject tempObj = (Resources.Load("Windows/KKItemIcon") as GameObject);
        // An inactive Select child means the card is not in the team, so the click adds it; an
        // active one means it is removed.
        if (!obj.transform.Find("Select").gameObject.active)
        {
            bool b = true;
            if (KKSingleton<KKUIDataMgr>.Instance.m_GoGametype == Formationtype.FORMATION_PVP3)
            {
                for (int j = 0; j < cardList.Count; j++)
                {
                    if (cardList[j].id == cardId)
                    {
                        LocalDataProto.KKLocalCharacterInfo tempInfo = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(cardList[j].cardId);
                        Protocal.KKCharacterAbility tAbilityEx = KKCharacterDataMgr.GetCharacterAbility(cardList[j], tempInfo);
                        float hpCurr = (float)cardList[j].hp / (float)tAbilityEx.m_hp;
                        // In PVP3 a card whose hp ratio is 0 or less is refused with
                        // ACTIVITY_TITLE_307; a card not found in the list is allowed.
                        if (hpCurr <= 0)
                        {
                            b = false;
                            KKPopupWindow.ShowPopupWindow(Localization.Get("ACTIVITY_TITLE_307"));
                        }
                        else
                        {
                            b = true;
                        }
                        break;
                    }
                }
            }
            if (b)
            {
                string[] goTeams;
                goTeams = m_GoTeam.Split(',');
                // Fills the first empty slot only; if all six slots are taken, the loop ends
                // without adding anything and m_GoTeam is rejoined unchanged.
                for (int i = 0; i < goTeams.Length; i++)
                {
                    if (goTeams[i] == "0")
                    {
                        // The team copy is a clone of the clicked list entry, placed under Pos(i +
                        // 1) and renamed to the card id so later name lookups match.
                        GameObject petObj = KKSingleton<KKUISystem>.Instance.InstantiateObject(obj, m_KKEnterGameUI.m_Tran[0].Find("Pos" + (i + 1).ToString()).transform);
                        petObj.name = obj.name;
                        goTeams[i] = obj.name;
                        obj.transform.Find("Select").gameObject.SetActive(true);
                        UIEventListener.Get(petObj).onClick = OnClickRemovePvpList;
                        for (int j = 0; j < cardList.Count; j++)
                        {
                            if (cardList[j].id == cardId)
                            {
                                KKLocalItemInfo tempItem = KKCharacterDataMgr.GetCardTakeExpendItemInfo(cardList[j]);
                                if (tempItem != null)
                                {
                                    // Adds the item icon for slot i under m_Obj[4 + i] and stores
                                    // it under key i + 1, as SetPetListYes does.
                                    GameObject tempObj2 = KKSingleton<KKUISystem>.Instance.InstantiateObject(tempObj, m_KKEnterGameUI.m_Obj[4 + i].transform).gameObject;
                                    tempObj2.transform.localPosition = Vector3.zero;
                                    tempObj2.transform.localScale = new Vector3(0.55f, 0.55f, 0.55f);
                                    KKRegnRun tItemParam = tempObj2.transform.GetComponent<KKRegnRun>();
                                    tItemParam.Create(tempItem.m_id);

                                    if (tempObj2.transform.Find("UIItemIconSet(Clone)"))
                                    {
                                        tempObj2.transform.Find("UIItemIconSet(Clone)/AmountLabel").gameObject.SetActive(false);
                                    }

                                    tempObj2.GetComponent<BoxCollider>().enabled = false;
                                    m_DicGetItem[i + 1] = tempObj2;
                                }
                                break;
                            }
                        }
                        m_DicAwardGoGame1[i] = petObj;
                        break;
                    }
                }
                // Rejoins the six entries; the slot array must still have six parts.
                m_GoTeam = goTeams[0] + "," + goTeams[1] + "," + goTeams[2] + "," + goTeams[3] + "," + goTeams[4] + "," + goTeams[5];
            }
        }
        else
        {
            //离开队伍
            foreach (var key in m_DicAwardGoGame1.Keys)
            {
                // Finds the team copy with the same name and removes it, which also clears this
                // entry's Select marker.
                if (m_DicAwardGoGame1[key] != null)
                {
                    if (m_DicAwardGoGame1[key].name == obj.name)
                    {
                        RemovePvpList(m_DicAwardGoGame1[key]);
                        break;
                    }
                }
            }
        }
    }

    // 离开队伍
    private void RemovePvpList(GameObject obj)
    {
        bool b = false;
        if (KKSingleton<KKUIDataMgr>.Instance.m_GoGameStyle == GoGameStyle.GOGAME_DEFEND)
        {
            int regnCount = 0;
            string[] goTeams;
            goTeams = m_GoTeam.Split(',');
            for (int i = 0; i < goTeams.Length; i++)
            {
                if (goTeams[i] != "0")
                {
                    regnCount++;
                }
            }
            // regnCount counts non-"0" slots; with one or none, removal is refused, so a defend
            // team can never be emptied here.
            if (regnCount <= 1)
            {
                b = false;
                KKPopupWindow.ShowPopupWindow(Localization.Get("ACTIVITY_TITLE_320"));
            }
            else
            {
                b = true;
            }

        }
        else
        {
            b = true;
        }
        if (b)
        {
            string[] goTeams;
            goTeams = m_GoTeam.Split(',');
            for (int i = 0; i < goTeams.Length; i++)
            {
                // Matches the slot by the object's name, which is the card id; only the first
                // matching slot is cleared.
                if (goTeams[i] == obj.name)
                {
                    goTeams[i] = "0";
                    m_KKEnterGameUI.m_Tran[0].Find("Pos" + (i + 1).ToString()).transform.Find("Blood").gameObject.SetActive(false);
                    // Destroys the icon stored under the 1-based key i + 1 and nulls the entry
                    // instead of removing it, keeping the key for later rebuilds.
                    foreach (var key in m_DicGetItem.Keys)
                    {
                        if (m_DicGetItem[key] != null)
                        {
                            if (key == (i + 1))
                            {
                                UnityEngine.Object.Destroy(m_DicGetItem[key]);
                                m_DicGetItem[key] = null;
                                break;
                            }
                        }
                    }
                    break;
                }
            }
            // Every list entry whose name matches loses its Select marker, so the card can be
            // added again.
            foreach (var key in m_DicAwardGoGame.Keys)
            {
                if (m_DicAwardGoGame[key].name == obj.name)
                {
                    m_DicAwardGoGame[key].transform.Find("Select").gameObject.SetActive(false);
                }
            }
            UnityEngine.Object.Destroy(obj);
            // The emptied slot stays in place; later adds fill the first "0", so the team is not
            // compacted until SetPetListYes runs again.
            m_GoTeam = goTeams[0] + "," + goTeams[1] + "," + goTeams[2] + "," + goTeams[3] + "," + goTeams[4] + "," + goTeams[5];
        }
    }

    /// <summary>
    /// 点击离开队伍
    /// </summary>
    /// <param name="obj">队伍精灵</param>
    private void OnClickRemovePvpList(GameObject obj)
    {
        RemovePvpList(obj);
    }

    /// <summary>
    /// 皮肤
    /// </summary>
    private void OnClickGetFruitBtn(GameObject obj)
    {
        // The button's "data" label holds its 1-based slot number; int.Parse throws if the text is
        // not a number.
        int tempNum = int.Parse(obj.transform.Find("data").GetComponent<UILabel>().text);
        string[] goTeams = m_GoTeam.Split(',');
        List<Card> cardList = KKCharacterDataMgr.SharedInstance().GetPbCharacterList();
        int tempIndex = 0;
        for (int i = 0; i < goTeams.Length; i++)
        {
            if (goTeams[i] != "0")
            {
                // Proceeds only when that slot holds a card; an empty slot falls through to the
                // ACTIVITY_TITLE_171 message.
                if (i == tempNum - 1)
                {
                    long cardID = long.Parse(goTeams[i]);
                    // Looks the id up in the full character list in every mode; if no card
                    // matches, tempIndex stays 0 and the message is shown.
                    for (int j = 0; j < cardList.Count; j++)
                    {
                        if (cardList[j].id == cardID)
                        {
                            Callback tempUpLevel = GetBack1;
                            Callback tempUpUpLevel = GetBack2;
                            // Remembers the slot so the later E_EQUIP_1411 response knows which
                            // icon to redraw.
                            m_GetItemIds = tempNum;
                            tempIndex = 1;
                            KKChooseEquipmentWindow.Create(KKChooseEquipmentWindow.EquipmentType.E_FRUIT, GetBack1, GetBack2, cardList[j], 1);
                        }
                    }
                    break;
                }
            }
        }
        if (tempIndex == 0)
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("ACTIVITY_TITLE_171"));
        }
    }

    private void GetBack1()
    {
    }

    //阻止穿戴皮肤中返回关闭面板
    private void GetBack2()
    {
    }

    /// <summary>
    /// 关闭面板
    /// </summary>
    private void OnClickCloseButton(GameObject obj)
    {
        CloseUI();
    }

    /// <summary>
    /// Removes the panel, then commits the team only in defend style: PVP sends a server update,
    /// PVP2 broadcasts and stores the string, PVP3 broadcasts. Attack style and other formation
    /// types commit nothing here.
    /// </summary>
    public void CloseUI()
    {
        KKSingleton<KKUISystem>.Instance.DelUI("KKEnterGameUI");
        if (KKSingleton<KKUIDataMgr>.Instance.m_GoGameStyle == GoGameStyle.GOGAME_DEFEND)
        {
            switch (KKSingleton<KKUIDataMgr>.Instance.m_GoGametype)
            {
                case Formationtype.FORMATION_PVP://PVP
                    {
                        UpdatePvPFormation();
                    }
                    break;
                case Formationtype.FORMATION_PVP2://PVP
                    {
                        Messenger.Broadcast<string>(KKMacro.CAST_GOGAME_FORMATION, m_GoTeam);
                        // Keeps the stored PVP2 formation in step with what was just broadcast.
                        KKSingleton<KKUIDataMgr>.Instance.m_FormationPVP2.m_FormationInfo = m_GoTeam;
                    }
                    break;
                case Formationtype.FORMATION_PVP3://PVP
                    {
                        Messenger.Broadcast<string>(KKMacro.CAST_GOGAME_VlANE_FORMATION, m_GoTeam);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// 设置服务器阵型信息
    /// </summary>
    void UpdatePvPFormation()
    {
        // Sends a request only when the team differs from the stored PVP formation, so closing
        // without changes costs no request.
        if (m_GoTeam != KKSingleton<KKUIDataMgr>.Instance.GetFormationPVP().m_FormationInfo)
        {
            //设置阵形信息
            UpdateFormationCS msg = new UpdateFormationCS();
            Formation gameFormation = new Formation();
            // The formation is sent with type 2 and usePVEFormation false, carrying the team
            // string unchanged.
            gameFormation.type = 2;
            gameFormation.info = m_GoTeam;

            msg.formations.Add(gameFormation);
            msg.usePVEFormation = false;
            // 发送
            HttpMgr.HttpCmdRequest<UpdateFormationCS>(ProtocolId.E_UPDATE_FORMATION_1502, msg, true);
        }

    }

    public override void Close()
    {
        // Must be called when the panel is torn down, or OnEnterGameUIResp keeps running against
        // destroyed widgets.
        Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, OnEnterGameUIResp);
    }

    private void OnEnterGameUIResp(KKProtocol.RspMsgCntx msgCntx)
    {
        // Responses are ignored while KKUISystem.m_bResp is false.
        if (!KKSingleton<KKUISystem>.Instance.m_bResp)
        {
            return;
        }
        switch (msgCntx.msgType)
        {
            case ProtocolId.E_EQUIP_1411:
                {
                    // Code 0 is success; any other code shows the server's error text through
                    // GetErrorMsg.
                    if (msgCntx.code == 0)
                    {
                        {
                            GameObject tempObj = (Resources.Load("Windows/KKItemIcon") as GameObject);
                            // A zero m_GetItemId means there is no item to show, and nothing is
                            // redrawn or reset.
                            if (KKSingleton<KKUIDataMgr>.Instance.m_GetItemId != 0)
                            {
                                // Slot n redraws under m_Obj[n + 3] and is stored under key n. For
                                // m_GetItemIds 3 the old icon at key 3 is destroyed and the new
                                // one goes under m_Obj[6]; any value outside 1..6 draws nothing.
                                switch (this.m_GetItemIds)
                                {
                                    case 1:
                                        foreach (var key in m_DicGetItem.Keys)
                                        {
                                            if (m_DicGetItem[key] != null)
                                            {
                                                if (key == 1)
                                                {
                                                    UnityEngine.Object.Destroy(m_DicGetItem[key]);
                                                    m_DicGetItem[key] = null;
                                                    // The loop breaks right after writing to the
                                                    // dictionary, so enumeration does not continue past
                                                    // the change.
                                                    break;
                                                }
                                            }
                                        }
                                        GameObject tempObj21 = KKSingleton<KKUISystem>.Instance.InstantiateObject(tempObj, m_KKEnterGameUI.m_Obj[4].transform).gameObject;
                                        tempObj21.transform.localPosition = Vector3.zero;
                                        tempObj21.transform.localScale = new Vector3(0.55f, 0.55f, 0.55f);
                                        KKRegnRun tItemParam1 = tempObj21.transform.GetComponent<KKRegnRun>();
                                        tItemParam1.Create(KKSingleton<KKUIDataMgr>.Instance.m_GetItemId);

                                        if (tempObj21.transform.Find("UIItemIconSet(Clone)"))
                                        {
                                            tempObj21.transform.Find("UIItemIconSet(Clone)/AmountLabel").gameObject.SetActive(false);
                                        }

                                        tempObj21.GetComponent<BoxCollider>().enabled = false;
                                        m_DicGetItem[1] = tempObj21;
                                        break;
                                    case 2:
                                        foreach (var key in m_DicGetItem.Keys)
                                        {
                                            if (m_DicGetItem[key] != null)
                                            {
                                                if (key == 2)
                                                {
                                                    UnityEngine.Object.Destroy(m_DicGetItem[key]);
                                                    m_DicGetItem[key] = null;
                                                    break;
                                                }
                                            }
                                        }
                                        GameObject tempObj22 = KKSingleton<KKUISystem>.Instance.InstantiateObject(tempObj, m_KKEnterGameUI.m_Obj[5].transform).gameObject;
                                        tempObj22.transform.localPosition = Vector3.zero;
                                        tempObj22.transform.localScale = new Vector3(0.55f, 0.55f, 0.55f);
                                        KKRegnRun tItemParam2 = tempObj22.transform.GetComponent<KKRegnRun>();
                                        tItemParam2.Create(KKSingleton<KKUIDataMgr>.Instance.m_GetItemId);

                                        if (tempObj22.transform.Find("UIItemIconSet(Clone)"))
                                        {
                                            tempObj22.transform.Find("UIItemIconSet(Clone)/AmountLabel").gameObject.SetActive(false);
                                        }

                                        tempObj22.GetComponent<BoxCollider>().enabled = false;
                                        m_DicGetItem[2] = tempObj22;
                                        break;
                                    case 3:
                                        foreach (var key in m_DicGetItem.Keys)
                                        {
                                            if (m_DicGetItem[key] != null)
                                            {
                                                if (key == 3)
                                                {
                                                    UnityEngine.Object.Destroy(m_DicGetItem[key]);
                                                    m_DicGetItem[key] = null;
                                                    break;
                                                }
                                            }
                                        }
                                        GameObject tempObj23 = KKSingleton<KKUISystem>.Instance.InstantiateObject(tempObj, m_KKEnterGameUI.m_Obj[6].transform).gameObject;
                                        tempObj23.transform.localPosition = Vector3.zero;
                                        tempObj23.transform.localScale = new Vector3(0.55f, 0.55f, 0.55f);
                                        KKRegnRun tItemParam3 = tempObj23.transform.GetComponent<KKRegnRun>();
                                        tItemParam3.Create(KKSingleton<KKUIDataMgr>.Instance.m_GetItemId);

                                        if (tempObj23.transform.Find("UIItemIconSet(Clone)"))
                                        {
                                            tempObj23.transform.Find("UIItemIconSet(Clone)/AmountLabel").gameObject.SetActive(false);
                                        }

                                        tempObj23.GetComponent<BoxCollider>().enabled = false;
                                        m_DicGetItem[3] = tempObj23;
                                        break;
                                    case 4:
                                        foreach (var key in m_DicGetItem.Keys)
                                        {
                                            if (m_DicGetItem[key] != null)
                                            {
                                                if (key == 4)
                                                {
                                                    UnityEngine.Object.Destroy(m_DicGetItem[key]);
                                                    m_DicGetItem[key] = null;
                                                    break;
                                                }
                                            }
                                        }
                                        GameObject tempObj24 = KKSingleton<KKUISystem>.Instance.InstantiateObject(tempObj, m_KKEnterGameUI.m_Obj[7].transform).gameObject;
                                        tempObj24.transform.localPosition = Vector3.zero;
                                        tempObj24.transform.localScale = new Vector3(0.55f, 0.55f, 0.55f);
                                        KKRegnRun tItemParam4 = tempObj24.transform.GetComponent<KKRegnRun>();
                                        tItemParam4.Create(KKSingleton<KKUIDataMgr>.Instance.m_GetItemId);

                                        if (tempObj24.transform.Find("UIItemIconSet(Clone)"))
                                        {
                                            tempObj24.transform.Find("UIItemIconSet(Clone)/AmountLabel").gameObject.SetActive(false);
                                        }

                                        tempObj24.GetComponent<BoxCollider>().enabled = false;
                                        m_DicGetItem[4] = tempObj24;
                                        break;
                                    case 5:
                                        foreach (var key in m_DicGetItem.Keys)
                                        {
                                            if (m_DicGetItem[key] != null)
                                            {
                                                if (key == 5)
                                                {
                                                    UnityEngine.Object.Destroy(m_DicGetItem[key]);
                                                    m_DicGetItem[key] = null;
                                                    break;
                                                }
                                            }
                                        }
                                        GameObject tempObj25 = KKSingleton<KKUISystem>.Instance.InstantiateObject(tempObj, m_KKEnterGameUI.m_Obj[8].transform).gameObject;
                                        tempObj25.transform.localPosition = Vector3.zero;
                                        tempObj25.transform.localScale = new Vector3(0.55f, 0.55f, 0.55f);
                                        KKRegnRun tItemParam5 = tempObj25.transform.GetComponent<KKRegnRun>();
                                        tItemParam5.Create(KKSingleton<KKUIDataMgr>.Instance.m_GetItemId);

                                        if (tempObj25.transform.Find("UIItemIconSet(Clone)"))
                                        {
                                            tempObj25.transform.Find("UIItemIconSet(Clone)/AmountLabel").gameObject.SetActive(false);
                                        }

                                        tempObj25.GetComponent<BoxCollider>().enabled = false;
                                        m_DicGetItem[5] = tempObj25;
                                        break;
                                    case 6:
                                        foreach (var key in m_DicGetItem.Keys)
                                        {
                                            if (m_DicGetItem[key] != null)
                                            {
                                                if (key == 6)
                                                {
                                                    UnityEngine.Object.Destroy(m_DicGetItem[key]);
                                                    m_DicGetItem[key] = null;
                                                    break;
                                                }
                                            }
                                        }
                                        GameObject tempObj26 = KKSingleton<KKUISystem>.Instance.InstantiateObject(tempObj, m_KKEnterGameUI.m_Obj[9].transform).gameObject;
                                        tempObj26.transform.localPosition = Vector3.zero;
                                        tempObj26.transform.localScale = new Vector3(0.55f, 0.55f, 0.55f);
                                        KKRegnRun tItemParam6 = tempObj26.transform.GetComponent<KKRegnRun>();
                                        tItemParam6.Create(KKSingleton<KKUIDataMgr>.Instance.m_GetItemId);

                                        if (tempObj26.transform.Find("UIItemIconSet(Clone)"))
                                        {
                                            tempObj26.transform.Find("UIItemIconSet(Clone)/AmountLabel").gameObject.SetActive(false);
                                        }

                                        tempObj26.GetComponent<BoxCollider>().enabled = false;
                                        m_DicGetItem[6] = tempObj26;
                                        break;
                                    default:
                                        break;
                                }
                                // Both ids are cleared after any case, including default, so one
                                // response cannot redraw a slot twice.
                                KKSingleton<KKUIDataMgr>.Instance.m_GetItemId = 0;
                                this.m_GetItemIds = 0;
                            }
                        }
                    }
                    else
                    {
                        // The error text comes from the response's cmd payload and is shown as a
                        // popup; the pending slot is not cleared on failure.
                        ErrSC msg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(msg.msg);
                    }
                }
                break;
            default:
                break;
        }
    }
}
