/*
 * Drives the field HUD: a row of six PvE team card slots, a column of right-side buttons and, in
 * some area types, a recovery button. Show rebuilds the slots from KKTeamsData whenever
 * CST_UPDATE_FIELD_STATE arrives, keeping m_pveCardList, m_cardItemList and m_haveCardItemList in
 * step. Clicking recovery sends E_PET_RECOVER_1422 directly while free uses remain, or after a
 * paid confirmation once they are spent. NetworkProc handles the reply by refreshing the cards,
 * broadcasting CST_RECOVER_FIELD and rereading the counters. The fold button slides slots and
 * buttons off screen and back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using protocol;

public class KKFieldStatePanel : MonoBehaviour
{
    /// <summary>
    /// Number of slots Show always draws; slots beyond the team size are drawn empty.
    /// </summary>
    const int m_pveMaxCards = 6;
    public List<Card> m_pveCardList = new List<Card>();
    public UIGrid m_cardItemNode;
    public Transform ButtomRoot;

    public GameObject ExitChampoinBtn;
    /// <summary>
    /// Horizontal spacing of slots: slot i sits at x = 110 × i, so the recovery button at 660
    /// follows the sixth slot.
    /// </summary>
    const float CST_ITEM_WIDTH = 110f;
    /// <summary>
    /// Holds every spawned slot plus the recovery button. ClearCardItem destroys all of them, and
    /// the fold animations move all of them.
    /// </summary>
    public List<GameObject> m_cardItemList = new List<GameObject>();
    
    public List<GameObject> m_haveCardItemList = new List<GameObject>(); //玩家拥有的精灵列表
    static KKFieldStatePanel m_self;
    private bool m_foldBtnIsOn = true;

    public bool FoldBtnIsOn
    {
        get { return m_foldBtnIsOn; }
        set { m_foldBtnIsOn = value; }
    }
    public GameObject m_backCityBtn;
    public GameObject m_eggBtn;
    public GameObject m_shopBtn;
    public GameObject m_spriteCenterBtn;
    public GameObject m_recoverBtn;
    public GameObject m_backPackBtn;
    public UILabel m_recoverLabel;
    /// <summary>
    /// Free recoveries allowed at the player's VIP level, paid recoveries from RefreshNum, and free
    /// ones left (never below 0). All three are set by SetRecoverLabel.
    /// </summary>
    int m_pmRecoverTimes;
    int m_pmExtraReciverTimes;
    int m_remainRecoverTimes;
    /// <summary>
    /// Crystal price of the current paid recovery. It is set in RecoverListen and compared against
    /// the player's crystals in SendRecoverPet.
    /// </summary>
    int expendCrystalCount;

    /// <summary>
    /// Right-side column, ordered top to bottom. Show removes the egg and backpack buttons outside
    /// area types 2, 4 and 6.
    /// </summary>
    List<GameObject> m_rightBtnsList = new List<GameObject>();

    public GameObject m_dragRoot;
    public GameObject m_showHideBtn;
    public UISprite m_showSprite;
    public Transform m_undragableItemsRoot;
    private LocalDataProto.KKLocalPMAreaInfo m_curAreaInfo;
    public static KKFieldStatePanel GetInstance()
    {
        return m_self;
    }
    void OnEnable()
    {
        // Added here and removed in OnDisable with the same handlers, so a disabled panel receives
        // neither updates nor network replies.
        Messenger.AddListener(KKMacro.CST_UPDATE_FIELD_STATE, Show);
        Messenger.AddListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
        Messenger.AddListener(KKMacro.CST_BATTLE_CLOSE_SCENE, DoCloseBattleSceneEvent);
    }
    void OnDisable()
    {
        Messenger.RemoveListener(KKMacro.CST_UPDATE_FIELD_STATE, Show);
        Messenger.RemoveListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
        Messenger.RemoveListener(KKMacro.CST_BATTLE_CLOSE_SCENE, DoCloseBattleSceneEvent);

        // Also flags the card grid to reposition its children.
        DelayCardNode();
    }
    void Awake()
    {
        m_backCityBtn.SetActive(false);

        m_rightBtnsList.Add(m_spriteCenterBtn);
        // m_curAreaInfo is only assigned in Show, so it is null at Awake and the egg and backpack
        // buttons are always added here. Show takes them out again for other area types.
        if (m_curAreaInfo == null || m_curAreaInfo.m_areaType != 5)
        {
            m_rightBtnsList.Add(m_eggBtn);
            m_rightBtnsList.Add(m_backPackBtn);
        }
        m_rightBtnsList.Add(m_shopBtn);

        for (int i = 0; i < m_rightBtnsList.Count; i++)
        {
            m_rightBtnsList[i].SetActive(true);
            // The i == 0 case gives the same value as the formula. With four buttons the heights
            // are 170, 290, 410 and 530.
            float y = 0;
            if (i == 0)
                y = 170;
            else
                y = 170 + 120 * i;
            m_rightBtnsList[i].transform.localPosition = new Vector3(1224, y, 0);
        }
    }
    void Start()
    {
        // m_self is set in Start rather than Awake, so GetInstance returns null until this panel's
        // first frame.
        m_self = this;
        UIEventListener.Get(m_backCityBtn).onClick = BackCityListen;//按钮监听
        UIEventListener.Get(m_eggBtn).onClick = EggBtnEvent;
        UIEventListener.Get(m_spriteCenterBtn).onClick = SpriteCenterListen;
        UIEventListener.Get(m_shopBtn).onClick = ShopBtnEvent;
        UIEventListener.Get(m_backPackBtn).onClick = BackPackListen;
        UIEventListener.Get(m_showHideBtn).onClick = FoldBtnOnClick;

    }
    void OnDestroy()
    {
        m_self = null;
    }
    void ClearCardItem()
    {
        // The recovery button is in m_cardItemList too, so it is destroyed here and recreated by
        // SetRecoverBtn on the next Show.
        KKUtils.DestroyGoList(m_cardItemList);
        m_cardItemList.Clear();
        m_haveCardItemList.Clear();
    }
    public void Show()
    {
        ClearCardItem();
        KKTeamsData.TeamInfo teamInfo = KKTeamsData.SharedInstance().GetPveTeamInfo();
        m_pveCardList.Clear();
        for (int i = 0; i < teamInfo.m_heroList.Count; i++)
        {
            // m_heroList is read at 1 through Count. Ids of zero or below mark empty positions,
            // and a repeated id is kept only once.
            long serId = teamInfo.m_heroList[i + 1];
            if (serId > 0 && !IsRepeatSerdId(serId, m_pveCardList))
                m_pveCardList.Add(KKCharacterDataMgr.SharedInstance().GetPbCharacter(serId));
        }
        // With a three-card team, slots 0 to 2 get cards and slots 3 to 5 are empty placeholders.
        for (int i = 0; i < m_pveMaxCards; i++)
        {
            if (i < m_pveCardList.Count)
                CreateCardItem(m_pveCardList[i], i);
            else
                CreateCardItem(null, i);
        }
        m_curAreaInfo = KKSceneDataMgr.SharedInstance().GetCurrentAreaInfo();
        // Only area types 2, 6 and 4 get a recovery button. Any other type hides the egg, backpack
        // and back-to-town buttons and drops the first two from the right column, so the fold
        // animation does not reactivate them. It also shifts the bottom row to x 104.
        if (m_curAreaInfo.m_areaType == 2
            || m_curAreaInfo.m_areaType == 6
			|| m_curAreaInfo.m_areaType == 4)
        {
            SetRecoverBtn();
        }
        else
        {
            m_eggBtn.SetActive(false);
            m_backPackBtn.SetActive(false);
            m_backCityBtn.SetActive(false);
            m_rightBtnsList.Remove(m_backPackBtn);
            m_rightBtnsList.Remove(m_eggBtn);
            ButtomRoot.localPosition = new Vector3(104, 0, 0);
        }
    }

    private void SetRecoverBtn()
    {
        // A new button is made on every Show that reaches this branch. Adding it to m_cardItemList
        // lets the next ClearCardItem remove it.
        m_recoverBtn = (GameObject)GameObject.Instantiate(Resources.Load("CityPrefab/RecoverButton"));
        m_recoverBtn.transform.parent = m_undragableItemsRoot;
        m_recoverBtn.transform.localPosition = new Vector3(660, 0, 0);
        m_recoverBtn.transform.localScale = Vector3.one;

        m_recoverBtn.SetActive(true);
        UIEventListener.Get(m_recoverBtn).onClick = RecoverListen;
        m_cardItemList.Add(m_recoverBtn);

        // If m_dragRoot was active, toggling it off and on re-runs OnDisable and OnEnable on the
        // active components beneath it.
        m_dragRoot.SetActive(false);
        m_dragRoot.SetActive(true);

        DelayCardNode();
        m_recoverLabel = m_recoverBtn.GetComponentInChildren<UILabel>();
        SetRecoverLabel();
    }

    bool IsRepeatSerdId(long serdId, List<Card> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (serdId == list[i].id)
                return true;
        }
        return false;
    }
    /// <summary>
    /// With sorting and smooth animation off, repositionNow makes the grid lay out its children on
    /// its next update.
    /// </summary>
    public void DelayCardNode()
    {
        m_cardItemNode.sorting = UIGrid.Sorting.None;
        m_cardItemNode.animateSmoothly = false;
        m_cardItemNode.repositionNow = true;
    }
    void DoCloseBattleSceneEvent()
    {
        KKTeamsData.TeamInfo teamInfo = KKTeamsData.SharedInstance().GetPveTeamInfo();
    }
    void CreateCardItem(Card card, int index)
    {
        // Filled slots go under the grid and empty ones under the non-draggable root; both start
        // at x = 110 × index.
        Transform parent = card != null ? m_cardItemNode.transform : m_undragableItemsRoot;
        bool isPet = card != null ? true : false;
        GameObject cardItem = (GameObject)GameObject.Instantiate(Resources.Load("Characters/Field/fieldCardItem"));
        cardItem.transform.parent = parent;
        cardItem.transform.localPosition = new Vector3(CST_ITEM_WIDTH * index, 0, 0);
        cardItem.transform.localScale = Vector3.one;
        KKFieldCardItem fieldCardItem = cardItem.GetComponent<KKFieldCardItem>();
        fieldCardItem.Show(card, isPet);
        m_cardItemList.Add(cardItem);
        if (card != null)
        {
            // Filled items are named "0", "1" and so on in creation order.
            cardItem.name = m_haveCardItemList.Count.ToString();
            m_haveCardItemList.Add(cardItem);
        }
    }
    //地图返回城镇
    private void BackCityListen(GameObject go)
    {
        KKSceneDataMgr.TransmitNearByTown();
    }
//冒险者商店
    private void ShopBtnEvent(GameObject go)
    {
        KKRiskerShopWindow.Create();
    }
//光之教堂
    private void EggBtnEvent(GameObject go)
    {
        KKSingleton<KKUISystem>.Instance.ShowUI("KKLightTemple");
    }
    private void SpriteCenterListen(GameObject go)
    {
        KKSingleton<KKUISystem>.Instance.ShowUI("ElfCenter");
    }
    private void RecoverListen(GameObject go)
    {
        //普通的回复
        if (m_pmRecoverTimes > KKCharacterRecoverData.GetInstance().m_useRecoverTimes && m_remainRecoverTimes > 0)
        {
            SendRecoverPet();
        }
        else if (m_remainRecoverTimes <= 0 && KKCharacterRecoverData.GetInstance().m_useRecoverTimes >= m_pmRecoverTimes
            && m_pmExtraReciverTimes > 0)
        {//付费回复
            // The price is looked up for the ordinal of this paid use. For example, with 3 free
            // uses and 4 already used, it asks for the 2nd paid price under id 13.
            expendCrystalCount = KKVipLocalDataMgr.GetInstance().VipExpendPrice((KKCharacterRecoverData.GetInstance().m_useRecoverTimes
                - m_pmRecoverTimes + 1), 13);
            // Confirming runs SendRecoverPet; the other button calls
            // KKSceneDataMgr.TransmitNearbyPmCenter through BackPetCenter.
            KKQueryWindow.ShowQueryWindow(Localization.Get("SPRITE_RECOVER"),
                string.Format(Localization.Get("EXPEND_RECOVER_PET"),
                expendCrystalCount), Localization.Get("SPRITE_RECOVER"),Localization.Get("BACK_TO_CITY"),
                SendRecoverPet,BackPetCenter,false);
        }
    }
    private void BackPackListen(GameObject go)
    {
          
        if (KKItemDataMgr.SharedInstance().IsBackPackHaveItem())
        {
            KKBackpackWindow.Create();
        }
        else
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("BACKPACK_NO_ITEM"));
        }
    }

    private void BackPetCenter()
    {
        KKSceneDataMgr.TransmitNearbyPmCenter();
    }
    private void SendRecoverPet()
    {
        // Without enough crystals the shop opens instead. When IsPveStateMax is true for the team,
        // only the PET_STATE_MAX popup is shown.
        if (KKPlayer.sharedInstance().GetCrystal() >= expendCrystalCount)
        {
            if (!KKCharacterDataMgr.SharedInstance().IsPveStateMax(m_pveCardList))
            {
                // The request lists the id of every card in m_pveCardList; with an empty team it
                // is sent with no ids.
                CardResumeCS c = new CardResumeCS();
                if (m_pveCardList.Count > 0)
                {
                    for (int i = 0; i < m_pveCardList.Count; i++)
                    {
                        c.cardId.Add(m_pveCardList[i].id);
                    }
                }
                HttpMgr.HttpCmdRequest(KKNetworkProtocol.ProtocolId.E_PET_RECOVER_1422, c);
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

    private void BuyVipJumpShop()
    {
        KKSingleton<KKUISystem>.Instance.m_isTopDiamond = true;
        KKSingleton<KKUISystem>.Instance.ShowUI("KKShop");
    }

    void SetRecoverLabel()
    {
        int curVipLv = KKPlayer.sharedInstance().GetVipLv();
        int lv = KKVipLocalDataMgr.GetInstance().VipPrivilegeId(curVipLv);
        m_pmRecoverTimes = KKVipLocalDataMgr.GetInstance().GetPmRecoveryTimes(curVipLv);
        m_pmExtraReciverTimes = KKVipLocalDataMgr.GetInstance().RefreshNum(lv, 13);
        // Example: 5 free uses with 2 spent shows 3/5, while 7 spent clamps the remainder to 0 and
        // shows 0/5.
        m_remainRecoverTimes = m_pmRecoverTimes - KKCharacterRecoverData.GetInstance().m_useRecoverTimes;
        if (m_remainRecoverTimes < 0)
            m_remainRecoverTimes = 0;
        m_recoverLabel.text = string.Format(Localization.Get("FREE"), m_remainRecoverTimes + "/" + m_pmRecoverTimes);
    }
    public GameObject GetPveCardItem(int posX)
    {
        for (int i = 0; i < m_haveCardItemList.Count; i++)
        {
            // The match uses exact x. Slots are placed at 110 × index, so 220 finds the third slot
            // unless something has moved it. Returns null when no owned slot matches.
            if (m_haveCardItemList[i].transform.localPosition.x == posX)
            {
                return m_haveCardItemList[i];
            }
        }
        return null;
    }
    public void FoldBtnOnClick(GameObject go)
    {
        // Each click flips the state and the sprite. Unfolding brings slots and buttons back, and
        // folding sends them off screen.
        if (!FoldBtnIsOn)
        {
            FoldBtnIsOn = true;
            ShowFoldBtnList();
            m_showSprite.spriteName = "hide_01";
            KKSoundMgr.PlayUiSeByAb(UISoundEffectType.E_COMMON_MENU_OPEN);
        }
        else
        {
            FoldBtnIsOn = false;
            HideFoldBtnList();
            m_showSprite.spriteName = "show_01";
            KKSoundMgr.PlayUiSeByAb(UISoundEffectType.E_COMMON_MENU_CLOSE);
        }
    }

    void ShowFoldBtnList()
    {
        for (int i = 0; i < m_cardItemList.Count; i++)
        {
            // Reactivated first, because the fold animation left each item inactive.
            m_cardItemList[i].SetActive(true);
            float x = CST_ITEM_WIDTH * i;
            // The second argument works out to 110 × Count for every slot, for example 770 with
            // six slots plus the recovery button. Each slot returns to y 0 at x = 110 × i.
            KKMoveTowards.Create(m_cardItemList[i], Mathf.Abs(x + (m_cardItemList.Count - i) * CST_ITEM_WIDTH),
                1000 * i, new Vector3(x, 0, 0), null, true);
        }
        for (int i = 0; i < m_rightBtnsList.Count; i++)
        {
            m_rightBtnsList[i].SetActive(true);
            float y = 0;
            if (i == 0)
                y = 170;
            else
                y = 170 + 120 * i;
            // Buttons return to x 1224 at the heights used in Awake; the second argument is six
            // times the height.
            KKMoveTowards.Create(m_rightBtnsList[i], y * 6, 0, new Vector3(1224, y, 0), null, true);
        }
    }
    void HideFoldBtnList()
    {
        for (int i = 0; i < m_cardItemList.Count; i++)
        {
            m_cardItemList[i].SetActive(true);
            // Slots drop to y −200 keeping their x, and buttons slide to x 1450 keeping their y.
            // HideFoldBtnFinished deactivates each one when its move ends.
            KKMoveTowards.Create(m_cardItemList[i], 2000f, 0, new Vector3(m_cardItemList[i].transform.localPosition.x,
                -200, 0), HideFoldBtnFinished, true);
        }
        for (int i = 0; i < m_rightBtnsList.Count; i++)
        {
            m_rightBtnsList[i].SetActive(true);
            KKMoveTowards.Create(m_rightBtnsList[i], 2000f, 0, new Vector3(1450, m_rightBtnsList[i].transform.localPosition.y, 0),
                HideFoldBtnFinished, true);
        }
    }
    void HideFoldBtnFinished(GameObject go)
    {
        go.SetActive(false);
    }


    private void DelayUpdateUseItem()
    {
        KKTeamsData.TeamInfo teamInfo = KKTeamsData.SharedInstance().GetPveTeamInfo();
        List<Card> pveCardList = new List<Card>();
        // Rebuilds the team list the same way as Show but keeps duplicate ids, then sends it to
        // CST_RECOVER_FIELD listeners.
        for (int i = 0; i < teamInfo.m_heroList.Count; i++)
        {
            long serId = teamInfo.m_heroList[i + 1];
            if (serId > 0)
                pveCardList.Add(KKCharacterDataMgr.SharedInstance().GetPbCharacter(serId));
        }
        Messenger.Broadcast(KKMacro.CST_RECOVER_FIELD, pveCardList);
    }
    void NetworkProc(KKNetworkProtocol.KKProtocol.RspMsgCntx msgCntx)
    {
        // Only replies 1422, 1502 and 1401 are handled. For each of them, an error code shows the
        // server's message instead.
        switch (msgCntx.msgType)
        {
            case KKNetworkProtocol.ProtocolId.E_PET_RECOVER_1422:
                if (msgCntx.code != KKNetworkProtocol.ErrorCode.SUCCESS)
                {
                    ErrSC errar = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errar.msg);
                }
                else
                {
                    CardResumeSC cardResumeSC = new CardResumeSC();
                    KKNetworkProtocol.KKProtocol.PBDeserialize(cardResumeSC, msgCntx.cmd);

                    //刷新当前队伍信息
                    for (int i = 0; i < m_pveCardList.Count; i++)
                    {
                        // Each card in the team list is marked recovered locally, and then the
                        // list is rebuilt from current data for the listeners.
                        KKCharacterDataMgr.SharedInstance().SetPbCardRecover(m_pveCardList[i]);
                    }

                    //发出刷新头像通知
                    KKTeamsData.TeamInfo teamInfo = KKTeamsData.SharedInstance().GetPveTeamInfo();
                    List<Card> pveCardList = new List<Card>();
                    for (int i = 0; i < teamInfo.m_heroList.Count; i++)
                    {
                        long serId = teamInfo.m_heroList[i + 1];
                        if (serId > 0)
                            pveCardList.Add(KKCharacterDataMgr.SharedInstance().GetPbCharacter(serId));
                    }
                    Messenger.Broadcast(KKMacro.CST_RECOVER_FIELD, pveCardList);
                    // Invoked by name after 0.01 s to reread the counters, so renaming
                    // SetRecoverLabel breaks it without any compile error.
                    Invoke("SetRecoverLabel", 0.01f);
                    KKSoundMgr.PlayUiSeByAb(UISoundEffectType.E_PM_RECOVER);

                    for (int j = 0; j < m_haveCardItemList.Count; j++)
                    {
                        GameObject eff = KKEffectProperty.CreateUiEffect(m_haveCardItemList[j].GetComponent<KKFieldCardItem>().m_petSlot.transform, "Effects/UI/PM_Eff_UIEff_PmUI_Recover_OutSide");
                        // Each recovery effect is destroyed after 2 seconds.
                        KKGOKillSelf.Create(eff, 2f);
                    }
                }
                break;
            case KKNetworkProtocol.ProtocolId.E_UPDATE_FORMATION_1502:
                if (msgCntx.code != KKNetworkProtocol.ErrorCode.SUCCESS)
                {
                    ErrSC errar = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errar.msg);
                }
                else
                {
                    UpdateFormationSC updateFormationSC = new UpdateFormationSC();
                    KKNetworkProtocol.KKProtocol.PBDeserialize(updateFormationSC, msgCntx.cmd);
                    KKTeamsData.SharedInstance().UpdateAllRealData();
                }
                break;
            case KKNetworkProtocol.ProtocolId.E_GET_CHARACTER_LIST_1401:
                if (msgCntx.code != KKNetworkProtocol.ErrorCode.SUCCESS)
                {
                    ErrSC errar = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errar.msg);
                }
                else
                {
                    GetCardsSC charactersSc = new GetCardsSC();
                    KKNetworkProtocol.KKProtocol.PBDeserialize(charactersSc, msgCntx.cmd);
                    // Invoked by name after 0.1 s, so renaming DelayUpdateUseItem breaks it
                    // without any compile error.
                    Invoke("DelayUpdateUseItem", 0.1f);
                }
                break;
            default: break;
        }
    }
}
