/*
 * Runs a multi-panel pet management window: a six-slot PvE formation beside the owned-card storage
 * list, an atlas of discovered pets, training slots where pets gain experience, and a reset panel
 * that previews and confirms card resets. Init builds the view, subscribes OnElfCenterResp to
 * network replies and calls SetUIData, which sends the atlas and training-list requests, wires the
 * buttons and opens the panel chosen by KKUIDataMgr.m_ElfState. Button handlers either edit local
 * state and widgets directly or send a protocol request through HttpMgr, and OnElfCenterResp then
 * updates KKUIDataMgr, card data and this class's fields and redraws. The panels share the
 * right-hand list dictionaries, which each list builder destroys and rebuilds, and widgets carry
 * card or slot ids as text in child "data" labels or in object names of the form "slot+id". Close
 * has to be called to remove the listener that Init adds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Every widget is reached by index into the view's m_Obj, m_Label, m_Toggle, m_Tran, m_Texture and
/// m_Camera arrays, so each index used below must match the layout of the ElfCenter view; changing
/// the prefab order breaks these lookups silently or with an index error.
/// </summary>
public class ElfCenterMgr : KKBaseUIMgr
{
    /// <summary>
    /// Created in Init; almost every method reads its arrays, so none of them may run before Init.
    /// </summary>
    private ElfCenter m_ElfCenter;
    /// <summary>
    /// Component taken from the "ElfCenter" child of the UI parent in Init; its Open and Close
    /// pairs are called after tab changes and server replies, usually closing first so an effect is
    /// restarted rather than stacked.
    /// </summary>
    private ElfCenterRun m_ElfCenterRun;
    /// <summary>
    /// Holds the root of the right-hand scroll list at key 0. The formation, atlas, training and
    /// reset panels all build into this same entry, and each builder destroys the previous root
    /// first, so only one panel's list exists at a time.
    /// </summary>
    private Dictionary<int, GameObject> m_DicObjIcon1 = new Dictionary<int, GameObject>();
    /// <summary>
    /// Cells of the current right-hand list keyed by zero-based position. In the formation panel
    /// key 200 also holds the locked cell that offers a storage expansion, which keeps it apart
    /// from the numbered cells.
    /// </summary>
    private Dictionary<int, GameObject> m_DicObjIcon2 = new Dictionary<int, GameObject>();
    /// <summary>
    /// In the formation panel keys 1 to 6 hold the card icons in the six formation slots and key 0
    /// the container placed under the centre avatar; in the atlas panel key 0 is the container
    /// under the left avatar.
    /// </summary>
    private Dictionary<int, GameObject> m_DicLeftObjIcon = new Dictionary<int, GameObject>();
    /// <summary>
    /// Cells picked in the storage list, keyed by card id; the lock, release and move-to-formation
    /// actions work on these. In the reset panel key 0 instead holds the copy of the card chosen
    /// for reset.
    /// </summary>
    private Dictionary<long, GameObject> m_DicCardIcon = new Dictionary<long, GameObject>();
    /// <summary>
    /// Formation slots the player has marked, keyed by the card id in each slot;
    /// OnClickUpComputerButton moves these back to storage.
    /// </summary>
    private Dictionary<long, GameObject> m_DicLeftCardIcon = new Dictionary<long, GameObject>();
    /// <summary>
    /// Key 0 is the avatar shown in the centre or atlas panel; OnClickDrag rotates it and the clear
    /// methods destroy it.
    /// </summary>
    private Dictionary<int, GameObject> m_DicPetObj = new Dictionary<int, GameObject>();
    /// <summary>
    /// In the training panel, slot objects keyed by the training item id; in the reset panel, key 0
    /// holds the storage cell currently selected for reset.
    /// </summary>
    private Dictionary<int, GameObject> m_DicObjOther = new Dictionary<int, GameObject>();
    /// <summary>
    /// Key 0 is the scroll view created by AddScrollView for either the training slots or the reset
    /// reward icons, depending on which panel drew last.
    /// </summary>
    private Dictionary<int, GameObject> m_DicObjOther2 = new Dictionary<int, GameObject>();
    /// <summary>
    /// Pet icons placed inside training slots, keyed by training item id: either a staged clone
    /// waiting for Start or the icon of a pet already training.
    /// </summary>
    private Dictionary<int, GameObject> m_DicObjOther3 = new Dictionary<int, GameObject>();
    private Dictionary<int, GameObject> m_DicObjOther4 = new Dictionary<int, GameObject>();
    /// <summary>
    /// Training slots whose pet is currently training, keyed by item id; filled when the training
    /// panel is drawn or a start succeeds, and the entry is removed when training ends.
    /// </summary>
    public Dictionary<int, GameObject> m_ElfCenterTraniningObj = new Dictionary<int, GameObject>();
    /// <summary>
    /// Key 0 is the scroll view of the release confirmation window, rebuilt each time the release
    /// preview opens.
    /// </summary>
    public Dictionary<int, GameObject> m_ElfCenterTipsObj = new Dictionary<int, GameObject>();
    /// <summary>
    /// Experience counter per training slot; set back to 0 whenever training starts or is finished
    /// early, and cleared when the training tab is entered.
    /// </summary>
    public Dictionary<int, long> m_ElfCenterTraniningExp = new Dictionary<int, long>();
    /// <summary>
    /// Level of the pet in each training slot at the time the slot was drawn or training started.
    /// </summary>
    public Dictionary<int, int> m_ElfCenterTraniningLv = new Dictionary<int, int>();
    /// <summary>
    /// Level label of each card in the training list keyed by card id; cleared and refilled
    /// whenever the training list is rebuilt.
    /// </summary>
    public Dictionary<long, UILabel> m_ElfUILabel = new Dictionary<long, UILabel>();

    /// <summary>
    /// Item id of the training slot being unlocked or upgraded; set before the purchase prompt,
    /// used by TraniningOpenLv for the request and by the 1683 reply to find the slot whose level
    /// goes up.
    /// </summary>
    private int TrainingId = 0;
    /// <summary>
    /// Cost parsed from the same button data as TrainingId.
    /// </summary>
    private int TrainingNum = 0;
    /// <summary>
    /// Ids of discovered pets from the 1660 reply, keyed by their position in that reply; only the
    /// values are searched.
    /// </summary>
    private Dictionary<int, int> m_PetFind = new Dictionary<int, int>();
    /// <summary>
    /// StarItemId, StarType and StarCardId record the last training request so SetOtherUIs knows
    /// what to redraw: type 1 start, 2 end, 3 finish one slot at once, 4 finish all slots.
    /// </summary>
    private int StarItemId = 0;
    private int StarType = 0;
    private long StarCardId = 0;
    /// <summary>
    /// Set to 1 when the training tab is opened and to 0 by the other tab buttons.
    /// </summary>
    private int m_IsTraining = 0;
    /// <summary>
    /// Storage size after a successful expansion, taken from the store table in the 7006 reply;
    /// when non-zero and different from the player's capacity it is used instead in
    /// SetMyComputerRightUI.
    /// </summary>
    private int m_NewPetPackNum = 0;
    /// <summary>
    /// Number of cards placed in the storage list, shown as "count/capacity" in label 12 and raised
    /// by one for each card moved out of the formation.
    /// </summary>
    private int m_NowPetNum = 0;
    private GameObject m_PetPackObj;
    private List<protocol.ItemMsg> m_ItemMsg = new List<protocol.ItemMsg>();
    /// <summary>
    /// Storage size used by the last storage list build, so the 7006 reply can look up the next
    /// larger size above it.
    /// </summary>
    private int m_OldPetPackNum = 0;
    /// <summary>
    /// Set to 1 by a successful expansion reply so that the next 7002 reply rebuilds the storage
    /// list, then reset to 0.
    /// </summary>
    private int m_PetPackNumType = 0;
    private bool m_TeXiaoComputer = true;

    /// <summary>
    /// Working copy of the PvE formation: six comma-separated card ids with "0" for an empty slot,
    /// for example "5,7,0,0,0,0". It is edited locally and pushed to the server by
    /// UpdatePvEFormation.
    /// </summary>
    private string m_PveChangeStr = string.Empty;

    /// <summary>
    /// Summed combat power of the PvE formation recorded on each successful 1682 reply; SetOtherUIs
    /// compares the new sum against it to decide whether to show the change window.
    /// </summary>
    private int m_OldVales = 0;
    private int m_AllHomePage = 0;
    /// <summary>
    /// One-based atlas number of the selected atlas entry, so recycled atlas cells can restore
    /// their toggle state.
    /// </summary>
    private int m_SelectNum = 1;
    /// <summary>
    /// False while a reset is only being previewed, true after it is confirmed; the 1429 reply uses
    /// it to either draw the reward preview or play the reset effect.
    /// </summary>
    private bool m_bResetStyles = false;

    /// <summary>
    /// Registers this manager in the UI system's manager table under the view's name.
    /// </summary>
    public ElfCenterMgr()
    {
        KKSingleton<KKUISystem>.Instance.uiMgrs.Add(ElfCenter.UIName, this);
    }

    /// <summary>
    /// Order matters: the view and run component must exist before SetUIData touches them, and the
    /// listener is added before SetUIData sends its first requests so their replies are handled.
    /// </summary>
    public override void Init()
    {
        m_ElfCenter = new ElfCenter();

        m_ElfCenterRun = KKSingleton<KKUISystem>.Instance.parentTran.Find("ElfCenter").GetComponent<ElfCenterRun>();

        Messenger.AddListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, OnElfCenterResp);

        SetUIData();
    }

    /// <summary>
    /// Resets the sort styles, requests the atlas and training data, fills the fixed label texts,
    /// wires every button and then opens the panel named by KKUIDataMgr.m_ElfState.
    /// </summary>
    private void SetUIData()
    {
        KKSingleton<KKUIDataMgr>.Instance.m_ElfHomeStyle = ElfHomeStyle.ELF_GO_XY;
        KKSingleton<KKUIDataMgr>.Instance.m_ElfTraningStyle = ElfTraningStyle.ELF_GO_XY;

        // Asks for the discovered pet list; the reply fills m_PetFind. The request is
        // asynchronous, so a panel drawn below uses whatever m_PetFind held before the reply.
        SetResp(1, 0, 0);

        // The three counters below are reset before the training list request, so a new opening of
        // the window starts without a pending expansion size.
        m_TeXiaoComputer = true;

        m_IsTraining = 0;
        m_NewPetPackNum = 0;
        m_OldPetPackNum = 0;

        // Asks for the training slot list; the reply replaces KKUIDataMgr.m_ElfCenterTraining.
        SetResp(2, 0, 0);

        m_ElfCenter.m_Label[0].text = Localization.Get("ACTIVITY_TITLE_39");
        m_ElfCenter.m_Label[1].text = Localization.Get("ACTIVITY_TITLE_40");
        m_ElfCenter.m_Label[5].text = Localization.Get("RARE_NONE");
        m_ElfCenter.m_Label[7].text = Localization.Get("ACTIVITY_TITLE_42");
        m_ElfCenter.m_Label[9].text = Localization.Get("ACTIVITY_TITLE_43");

        m_ElfCenter.m_Label[13].text = Localization.Get("ACTIVITY_TITLE_49");
        m_ElfCenter.m_Label[14].text = Localization.Get("ACTIVITY_TITLE_50");
        m_ElfCenter.m_Label[15].text = Localization.Get("ACTIVITY_TITLE_51");
        m_ElfCenter.m_Label[16].text = Localization.Get("ACTIVITY_TITLE_45");
        m_ElfCenter.m_Label[17].text = Localization.Get("ACTIVITY_TITLE_46");
        m_ElfCenter.m_Label[18].text = Localization.Get("ACTIVITY_TITLE_47");
        m_ElfCenter.m_Label[19].text = Localization.Get("ACTIVITY_TITLE_48");

        m_ElfCenter.m_Label[37].text = Localization.Get("ACTIVITY_TITLE_78");
        m_ElfCenter.m_Label[38].text = Localization.Get("ACTIVITY_TITLE_79");
        m_ElfCenter.m_Label[39].text = Localization.Get("ACTIVITY_TITLE_80");
        m_ElfCenter.m_Label[40].text = Localization.Get("ACTIVITY_TITLE_81");
        m_ElfCenter.m_Label[41].text = Localization.Get("ACTIVITY_TITLE_82");
        m_ElfCenter.m_Label[42].text = Localization.Get("ACTIVITY_TITLE_83");
        m_ElfCenter.m_Label[44].text = Localization.Get("ACTIVITY_TITLE_79");
        m_ElfCenter.m_Label[51].text = Localization.Get("ACTIVITY_TITLE_79");
        m_ElfCenter.m_Label[45].text = Localization.Get("CONFIRM");
        m_ElfCenter.m_Label[46].text = Localization.Get("CANCEL");
        m_ElfCenter.m_Label[47].text = Localization.Get("ACTIVITY_TITLE_83");
        m_ElfCenter.m_Label[48].text = Localization.Get("ACTIVITY_TITLE_57");

        m_ElfCenter.m_Obj[44].GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_103");
        m_ElfCenter.m_Obj[45].GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_104");
        m_ElfCenter.m_Obj[46].GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_105");
        m_ElfCenter.m_Obj[49].GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_106");

        m_ElfCenter.m_Obj[51].GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_103");
        m_ElfCenter.m_Obj[52].GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_104");
        m_ElfCenter.m_Obj[53].GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_105");
        m_ElfCenter.m_Obj[56].GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_106");

        m_ElfCenter.m_Obj[62].GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_103");
        m_ElfCenter.m_Obj[63].GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_104");
        m_ElfCenter.m_Obj[64].GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_105");
        m_ElfCenter.m_Obj[67].GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_106");


        // Writes each reset tier's return share from config, multiplied by 100 for display (0.5
        // shows as 50), into labels 52 to 54 by tier order. Only tier 1 sets the price label 55,
        // matching SetReseUI which starts at tier one; OnClickResetYesBtn later reads that label
        // as the price.
        foreach (int idxml in KKSingleton<KKUIDataMgr>.Instance.m_PmResetXml.Keys)
        {
            if (KKSingleton<KKUIDataMgr>.Instance.m_PmResetXml[idxml].m_PmResetOrder == 1)
            {
                m_ElfCenter.m_Label[52].text = string.Format(Localization.Get("ACTIVITY_TITLE_190"), KKSingleton<KKUIDataMgr>.Instance.m_PmResetXml[idxml].m_PmResetReturn * 100f);
                m_ElfCenter.m_Label[55].text = KKSingleton<KKUIDataMgr>.Instance.m_PmResetXml[idxml].m_PmResetPrice.ToString();
            }
            else if (KKSingleton<KKUIDataMgr>.Instance.m_PmResetXml[idxml].m_PmResetOrder == 2)
            {
                m_ElfCenter.m_Label[53].text = string.Format(Localization.Get("ACTIVITY_TITLE_190"), KKSingleton<KKUIDataMgr>.Instance.m_PmResetXml[idxml].m_PmResetReturn * 100f);
            }
            else if (KKSingleton<KKUIDataMgr>.Instance.m_PmResetXml[idxml].m_PmResetOrder == 3)
            {
                m_ElfCenter.m_Label[54].text = string.Format(Localization.Get("ACTIVITY_TITLE_190"), KKSingleton<KKUIDataMgr>.Instance.m_PmResetXml[idxml].m_PmResetReturn * 100f);
            }
        }

        m_ElfCenter.m_Label[45].text = Localization.Get("CONFIRM");
        m_ElfCenter.m_Label[46].text = Localization.Get("CANCEL");
        m_ElfCenter.m_Label[47].text = Localization.Get("ACTIVITY_TITLE_83");
        m_ElfCenter.m_Label[48].text = Localization.Get("ACTIVITY_TITLE_57");

        m_ElfCenter.m_Label[4].text = Localization.Get("ACTIVITY_TITLE_107");
        m_ElfCenter.m_Label[6].text = Localization.Get("ACTIVITY_TITLE_108");
        m_ElfCenter.m_Label[8].text = Localization.Get("ACTIVITY_TITLE_108");
        // The detail button starts grayed out.
        m_ElfCenter.m_Obj[30].transform.Find("Sprite").GetComponent<UISprite>().SetGray();

        // The tab buttons at 16 to 19 switch panels, 36 to 38 belong to the expansion purchase
        // panel, 43 to 49 to the storage sort menu, 50 to 56 to the training sort menu and 62 to
        // 73 to the reset panel.
        UIEventListener.Get(m_ElfCenter.m_CloseButton).onClick = OnClickCloseButton;
        UIEventListener.Get(m_ElfCenter.m_Obj[0]).onClick = OnClickElfLockButton;
        UIEventListener.Get(m_ElfCenter.m_Obj[1]).onClick = OnClickElfReleaseButton;
        UIEventListener.Get(m_ElfCenter.m_Obj[2]).onClick = OnClickPutInBackButton;
        UIEventListener.Get(m_ElfCenter.m_Obj[9]).onClick = OnClickUpComputerButton;
        UIEventListener.Get(m_ElfCenter.m_Obj[16]).onClick = OnClickMyComputerBtn;
        UIEventListener.Get(m_ElfCenter.m_Obj[17]).onClick = OnClickElfReleaseBtn;
        UIEventListener.Get(m_ElfCenter.m_Obj[18]).onClick = OnClickElfHomeBtn;
        UIEventListener.Get(m_ElfCenter.m_Obj[19]).onClick = OnClickElfTrainingBtn;

        // Both drag areas rotate whichever avatar is stored at key 0 of m_DicPetObj.
        UIEventListener.Get(m_ElfCenter.m_Obj[15]).onDrag = OnClickDrag;
        UIEventListener.Get(m_ElfCenter.m_Obj[31]).onDrag = OnClickDrag;

        UIEventListener.Get(m_ElfCenter.m_Obj[36]).onClick = OnClickElfPetPackGoldBtn;
        UIEventListener.Get(m_ElfCenter.m_Obj[37]).onClick = OnClickElfPetPackDiamondBtn;
        UIEventListener.Get(m_ElfCenter.m_Obj[38]).onClick = OnClickElfPetPackNoBtn;

        UIEventListener.Get(m_ElfCenter.m_Obj[43]).onClick = OnClickListBtn;
        UIEventListener.Get(m_ElfCenter.m_Obj[44]).onClick = OnClickPzBtn;
        UIEventListener.Get(m_ElfCenter.m_Obj[45]).onClick = OnClickLvBtn;
        UIEventListener.Get(m_ElfCenter.m_Obj[46]).onClick = OnClickStarBtn;
        UIEventListener.Get(m_ElfCenter.m_Obj[49]).onClick = OnClickPrBtn;
        UIEventListener.Get(m_ElfCenter.m_Obj[48]).onClick = OnClickCloseListBtn;

        UIEventListener.Get(m_ElfCenter.m_Obj[50]).onClick = OnClickTraningListBtn;
        UIEventListener.Get(m_ElfCenter.m_Obj[51]).onClick = OnClickTraningPzBtn;
        UIEventListener.Get(m_ElfCenter.m_Obj[52]).onClick = OnClickTraningLvBtn;
        UIEventListener.Get(m_ElfCenter.m_Obj[53]).onClick = OnClickTraningStarBtn;
        UIEventListener.Get(m_ElfCenter.m_Obj[56]).onClick = OnClickTraningPrBtn;
        UIEventListener.Get(m_ElfCenter.m_Obj[55]).onClick = OnClickTraningCloseListBtn;

        UIEventListener.Get(m_ElfCenter.m_Obj[57]).onClick = OnClickAllBillingBtn;
        UIEventListener.Get(m_ElfCenter.m_Obj[29]).onClick = OnClickWhereBtn;
        UIEventListener.Get(m_ElfCenter.m_Obj[30]).onClick = OnClickDetailBtn;

        UIEventListener.Get(m_ElfCenter.m_Obj[58]).onClick = OnClickTrainingNoBtn;
        UIEventListener.Get(m_ElfCenter.m_Obj[59]).onClick = OnClickResetBtn;

        UIEventListener.Get(m_ElfCenter.m_Obj[68]).onClick = OnClickResetListBtn;
        UIEventListener.Get(m_ElfCenter.m_Obj[62]).onClick = OnClickResetPzBtn;
        UIEventListener.Get(m_ElfCenter.m_Obj[63]).onClick = OnClickResetLvBtn;
        UIEventListener.Get(m_ElfCenter.m_Obj[64]).onClick = OnClickResetStarBtn;
        UIEventListener.Get(m_ElfCenter.m_Obj[67]).onClick = OnClickResetPrBtn;
        UIEventListener.Get(m_ElfCenter.m_Obj[66]).onClick = OnClickResetCloseListBtn;

        UIEventListener.Get(m_ElfCenter.m_Obj[69]).onClick = OnClickResetLv1Btn;
        UIEventListener.Get(m_ElfCenter.m_Obj[70]).onClick = OnClickResetLv2Btn;
        UIEventListener.Get(m_ElfCenter.m_Obj[71]).onClick = OnClickResetLv3Btn;
        UIEventListener.Get(m_ElfCenter.m_Obj[72]).onClick = OnClickResetYesBtn;
        UIEventListener.Get(m_ElfCenter.m_Obj[73]).onClick = OnClickResetNoBtn;

        UIEventListener.Get(m_ElfCenter.m_Obj[74]).onClick = OnClickResetRuleBtn;
        UIEventListener.Get(m_ElfCenter.m_Obj[76]).onClick = OnClickPYBtn;
        UIEventListener.Get(m_ElfCenter.m_Obj[79]).onClick = OnClickCloseResetRuleBtn;

        // Below the configured training level the training tab is replaced by button 58, which
        // only shows the required level.
        if (KKPlayer.sharedInstance().GetLv() < KKSingleton<KKUIDataMgr>.Instance.m_TraniningOpenLv)
        {
            m_ElfCenter.m_Obj[58].SetActive(true);
            m_ElfCenter.m_Obj[19].SetActive(false);
        }
        else
        {
            m_ElfCenter.m_Obj[58].SetActive(false);
            m_ElfCenter.m_Obj[19].SetActive(true);
        }
        // Sets the four tab toggles to match the starting state and draws that panel; the reset
        // panel cannot be the starting panel, and any other state leaves every panel as the prefab
        // had it.
        switch (KKSingleton<KKUIDataMgr>.Instance.m_ElfState)
        {
            case ElfState.ELF_GO_MyComputer:
                m_ElfCenter.m_Toggle[0].value = true;
                m_ElfCenter.m_Toggle[1].value = false;
                m_ElfCenter.m_Toggle[2].value = false;
                m_ElfCenter.m_Toggle[3].value = false;

                m_ElfCenter.m_Obj[20].SetActive(true);
                SetMyComputerUI();
                break;
            case ElfState.ELF_GO_Recovery:
                m_ElfCenter.m_Toggle[0].value = false;
                m_ElfCenter.m_Toggle[1].value = true;
                m_ElfCenter.m_Toggle[2].value = false;
                m_ElfCenter.m_Toggle[3].value = false;

                m_ElfCenter.m_Obj[21].SetActive(true);
                SetElfReleaserUI();
                break;
            case ElfState.ELF_GO_Home:
                m_ElfCenter.m_Toggle[0].value = false;
                m_ElfCenter.m_Toggle[1].value = false;
                m_ElfCenter.m_Toggle[2].value = true;
                m_ElfCenter.m_Toggle[3].value = false;

                m_ElfCenter.m_Obj[22].SetActive(true);
                SetElfHomeUI();
                break;
            case ElfState.ELF_GO_Training:
                m_ElfCenter.m_Toggle[0].value = false;
                m_ElfCenter.m_Toggle[1].value = false;
                m_ElfCenter.m_Toggle[2].value = false;
                m_ElfCenter.m_Toggle[3].value = true;

                m_ElfCenter.m_Obj[23].SetActive(true);
                SetElfTrainingUI();
                break;
            default:
                break;
        }
    }

    private void SetWebUIData()
    {

    }

    /// <summary>
    /// Reads the pet id that SetElfHomeLeftUI wrote into this button's data label; 0 means no pet
    /// is shown, otherwise the id is stored in KKUIDataMgr.m_ElfHomeFindid and panel 77 is opened.
    /// </summary>
    private void OnClickWhereBtn(GameObject obj)
    {
        int fom = int.Parse(obj.transform.Find("data").GetComponent<UILabel>().text);
        if (fom != 0)
        {
            KKSingleton<KKUIDataMgr>.Instance.m_ElfHomeFindid = fom;
            m_ElfCenter.m_Obj[77].SetActive(true);
        }
    }

    private void OnClickDetailBtn(GameObject obj)
    {

    }

    // 进入我的机器
    private void OnClickMyComputerBtn(GameObject obj)
    {
        m_ElfCenter.m_Label[4].text = Localization.Get("ACTIVITY_TITLE_107");
        m_ElfCenter.m_Label[6].text = Localization.Get("ACTIVITY_TITLE_108");
        m_ElfCenter.m_Label[8].text = Localization.Get("ACTIVITY_TITLE_108");
        // Each tab handler shows its own panel among objects 20 to 23 and hides the others and the
        // reset panel 60.
        m_ElfCenter.m_Obj[20].SetActive(true);
        m_ElfCenter.m_Obj[21].SetActive(false);
        m_ElfCenter.m_Obj[22].SetActive(false);
        m_ElfCenter.m_Obj[23].SetActive(false);
        m_ElfCenter.m_Obj[60].SetActive(false);
        m_TeXiaoComputer = true;
        m_IsTraining = 0;
        // The centre is cleared before rebuilding so the avatar of a previously inspected card is
        // destroyed and button 76's data goes back to "0".
        ClearMyComputerBetweenUI();
        SetMyComputerUI();
        m_ElfCenterRun.CloseElfCenterRune();
    }

    // 进入 精灵放生池
    private void OnClickElfReleaseBtn(GameObject obj)
    {
        m_ElfCenter.m_Obj[20].SetActive(false);
        m_ElfCenter.m_Obj[21].SetActive(true);
        m_ElfCenter.m_Obj[22].SetActive(false);
        m_ElfCenter.m_Obj[23].SetActive(false);
        m_ElfCenter.m_Obj[60].SetActive(false);
        m_IsTraining = 0;
        SetElfReleaserUI();
        m_ElfCenterRun.CloseElfCenterRune();
    }

    // 进入 精灵大自然
    private void OnClickElfHomeBtn(GameObject obj)
    {
        m_ElfCenter.m_Obj[20].SetActive(false);
        m_ElfCenter.m_Obj[21].SetActive(false);
        m_ElfCenter.m_Obj[22].SetActive(true);
        m_ElfCenter.m_Obj[23].SetActive(false);
        m_ElfCenter.m_Obj[60].SetActive(false);
        m_IsTraining = 0;
        SetElfHomeUI();
        m_ElfCenterRun.CloseElfCenterRune();
    }

    // 进入 精灵培训Elf Training Academy 
    private void OnClickElfTrainingBtn(GameObject obj)
    {
        m_ElfCenter.m_Obj[20].SetActive(false);
        m_ElfCenter.m_Obj[21].SetActive(false);
        m_ElfCenter.m_Obj[22].SetActive(false);
        m_ElfCenter.m_Obj[23].SetActive(true);
        m_ElfCenter.m_Obj[60].SetActive(false);
        m_IsTraining = 1;
        // Clears the experience counters so each slot's counter starts again from the data that
        // SetElfTrainingUI draws.
        m_ElfCenterTraniningExp.Clear();
        SetElfTrainingUI();
    }

    private void OnClickTrainingNoBtn(GameObject obj)
    {
        // Shows the required training level, filled into the localized text.
        KKPopupWindow.ShowPopupWindow(string.Format(Localization.Get("ACTIVITY_TITLE_181"), KKSingleton<KKUIDataMgr>.Instance.m_TraniningOpenLv));
    }

    // 重生池
    private void OnClickResetBtn(GameObject obj)
    {
        m_ElfCenter.m_Obj[20].SetActive(false);
        m_ElfCenter.m_Obj[21].SetActive(false);
        m_ElfCenter.m_Obj[22].SetActive(false);
        m_ElfCenter.m_Obj[23].SetActive(false);
        m_ElfCenter.m_Obj[60].SetActive(true);
        SetReseUI();
    }

    // 重生池UI
    private void SetReseUI()
    {
        // Forces level sort and the first reset tier, so a tier picked earlier is not kept across
        // openings of the panel.
        KKSingleton<KKUIDataMgr>.Instance.m_ElfReseStyle = ElfTraningStyle.ELF_GO_DJ;
        KKSingleton<KKUIDataMgr>.Instance.m_ResetStyle = ResetStyle.RESET_STYLE_ONE;
        SetReseLeftUI();
        SetReseRightUI();
    }

    // 精灵放生池
    private void SetElfReleaserUI()
    {
    }

    // 大自然
    private void SetElfHomeUI()
    {
        foreach (int res in m_DicObjIcon1.Keys)
        {
            if (m_DicObjIcon1[res] != null)
            {
                GameObject.Destroy(m_DicObjIcon1[res]);
            }
        }
        m_DicObjIcon1.Clear();

        foreach (int res in m_DicObjIcon2.Keys)
        {
            if (m_DicObjIcon2[res] != null)
            {
                GameObject.Destroy(m_DicObjIcon2[res]);
            }
        }
        m_DicObjIcon2.Clear();

        // A separate list is built so the sort below reorders only this copy and not the data
        // manager's list.
        List<LocalDataProto.KKLocalCharacterInfo> list = new List<LocalDataProto.KKLocalCharacterInfo>();
        for (int j = 0; j < KKCharacterDataMgr.SharedInstance().GetLocalCharacterList().Count; j++)
        {
            list.Add(KKCharacterDataMgr.SharedInstance().GetLocalCharacterList()[j]);
        }

        // prefabIcon is loaded but the cells come from the scroll prefab itself.
        GameObject prefabIcon = (GameObject)Resources.Load("Windows/ElfCenterMapIcon");
        GameObject prefabElfCenterMapScroll = (GameObject)Resources.Load("Windows/ElfCenterMapScroll_Home");

        GameObject objElfCenterMapScroll = KKSingleton<KKUISystem>.Instance.InstantiateObject(prefabElfCenterMapScroll, m_ElfCenter.m_Tran[1]);
        m_DicObjIcon1[0] = objElfCenterMapScroll;

        int no = 0;
        int find = 0;
        int poke = 0;
        // find is the number of discovered pets, shown in label 35.
        foreach (int x in m_PetFind.Keys)
        {
            find++;
        }

        LocalDataProto.KKLocalCharacterInfo temp = null;
        // Exchange sort, ascending by atlas number; for numbers [3,1,2] the first pass gives
        // [1,3,2] and the second [1,2,3].
        for (int i = 0; i < list.Count; i++)
        {
            for (int k = i + 1; k < list.Count; k++)
            {
                if (list[k].m_pokeIndexId < list[i].m_pokeIndexId)
                {
                    temp = list[k];
                    list[k] = list[i];
                    list[i] = temp;
                }
            }
        }
        // poke advances only when the next sorted entry has number poke + 1 and is marked as in
        // the atlas. Numbers 1,2,3,5 give poke = 3, because 5 never matches 4; an entry with the
        // flag 0 also stops the count.
        for (int i = 0; i < list.Count; i++)
        {
            if (poke + 1 == list[i].m_pokeIndexId && list[i].m_isInPokeindex == 1)
            {
                poke ++;
            }
        }
        m_AllHomePage = poke - 1;

        m_SelectNum = 1;
        UIWrapContent tempScrollView = m_DicObjIcon1[0].transform.Find("KKScrollViewY/Grid").GetComponent<UIWrapContent>();
        // The wrap content indexes downward: realIndex 0 is number 1 and realIndex -(poke - 1) is
        // number poke. With poke = 10, minIndex is -9, and OnElfHomeItem turns realIndex -9 back
        // into number 10.
        tempScrollView.minIndex = (poke - 1) * -1;
        tempScrollView.maxIndex = 0;
        tempScrollView.onInitializeItem = OnElfHomeItem;
        if (m_DicObjIcon1[0] != null)
        {
            // The first six cells are found by the names "1" to "6" under the grid, so the scroll
            // prefab must contain them; the loop stops after six filled cells.
            for (int i = 0; i < list.Count; i++)
            {
                if (no + 1 == list[i].m_pokeIndexId && list[i].m_isInPokeindex == 1)
                {
                    GameObject obj = m_DicObjIcon1[0].transform.Find("KKScrollViewY/Grid/" + (no + 1)).gameObject;

                    // A pet counts as discovered when its template id is among the values of
                    // m_PetFind.
                    bool isFind = false;
                    foreach (int use in m_PetFind.Keys)
                    {
                        if (m_PetFind[use] == list[i].m_id)
                        {
                            isFind = true;
                            break;
                        }
                    }

                    obj.transform.Find("Number").GetComponent<UILabel>().text = "NO." + (no + 1).ToString();
                    obj.transform.Find("data").GetComponent<UILabel>().text = list[i].m_id.ToString();
                    obj.transform.Find("data2").GetComponent<UILabel>().text = (no + 1).ToString();
                    // Discovered entries show the name and put the id into data1; undiscovered
                    // ones show a placeholder and data1 "0", which OnClickHomeListButton uses to
                    // choose the silhouette view. The data label always holds the id.
                    if (isFind)
                    {
                        obj.transform.Find("Name").GetComponent<UILabel>().text = list[i].m_name;
                        obj.transform.Find("data1").GetComponent<UILabel>().text = list[i].m_id.ToString();

                        // i == 0 holds only when the first sorted entry is number 1, so the left
                        // panel shows entry number 1 when the atlas opens.
                        if (i == 0)
                        {
                            SetElfHomeLeftUI(list[i].m_id, 0);
                        }
                    }
                    else
                    {
                        if (i == 0)
                        {
                            SetElfHomeLeftUI(0, list[i].m_id);
                        }
                        obj.transform.Find("Name").GetComponent<UILabel>().text = "？ ？ ？";
                        obj.transform.Find("data1").GetComponent<UILabel>().text = "0";
                    }
                    UIEventListener.Get(obj).onClick = OnClickHomeListButton;
                    no++;
                }

                if (no >= 6)
                {
                    break;
                }
            }
        }

        m_ElfCenter.m_Label[30].text = Localization.Get("ACTIVITY_TITLE_60");
        m_ElfCenter.m_Label[31].text = Localization.Get("ACTIVITY_TITLE_60");
        m_ElfCenter.m_Label[32].text = Localization.Get("ACTIVITY_TITLE_47");
        m_ElfCenter.m_Label[33].text = Localization.Get("ACTIVITY_TITLE_62");
        m_ElfCenter.m_Label[34].text = poke.ToString();
        m_ElfCenter.m_Label[35].text = find.ToString();
        m_ElfCenter.m_Label[36].text = Localization.Get("ACTIVITY_TITLE_63");

        // Enabled only after the index range and callback are set.
        tempScrollView.enabled = true;
    }

    /// <summary>
    /// Wrap-content callback for a recycled atlas cell: converts realIndex to the atlas number
    /// (realIndex -4 gives number 5), searches the unsorted character list for that number and
    /// rewrites the cell. Cells whose number is not found keep their previous contents.
    /// </summary>
    private void OnElfHomeItem(GameObject go, int index, int realIndex)
    {
        List<LocalDataProto.KKLocalCharacterInfo> list = new List<LocalDataProto.KKLocalCharacterInfo>();
        for (int j = 0; j < KKCharacterDataMgr.SharedInstance().GetLocalCharacterList().Count; j++)
        {
            list.Add(KKCharacterDataMgr.SharedInstance().GetLocalCharacterList()[j]);
        }

        int no = realIndex * -1 + 1;
        GameObject obj = go;
        if (m_DicObjIcon1[0] != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (no == list[i].m_pokeIndexId && list[i].m_isInPokeindex == 1)
                {
                    bool isFind = false;
                    foreach (int use in m_PetFind.Keys)
                    {
                        if (m_PetFind[use] == list[i].m_id)
                        {
                            isFind = true;
                            break;
                        }
                    }
                    obj.transform.Find("Number").GetComponent<UILabel>().text = "NO." + no.ToString();

                    // A recycled cell may still show the selection of the entry it held before, so
                    // every cell except the one matching m_SelectNum has its toggle and highlight
                    // reset.
                    if (no != m_SelectNum)
                    {
                        obj.GetComponent<UIToggle>().value = false;
                        obj.transform.Find("Select").gameObject.SetActive(false);
                        obj.transform.Find("Select1").gameObject.SetActive(true);
                    }
                    else
                    {
                        obj.GetComponent<UIToggle>().value = true;
                    }


                    obj.transform.Find("data").GetComponent<UILabel>().text = list[i].m_id.ToString();
                    obj.transform.Find("data2").GetComponent<UILabel>().text = no.ToString();

                    if (isFind)
                    {
                        obj.transform.Find("Name").GetComponent<UILabel>().text = list[i].m_name;
                        obj.transform.Find("data1").GetComponent<UILabel>().text = list[i].m_id.ToString();

                        // Here i is the position in the unsorted list, so this runs only when the
                        // first entry of the data manager's list is the number being drawn.
                        if (i == 0)
                        {
                            SetElfHomeLeftUI(list[i].m_id, 0);
                        }
                    }
                    else
                    {
                        if (i == 0)
                        {
                            SetElfHomeLeftUI(0, list[i].m_id);
                        }
                        obj.transform.Find("Name").GetComponent<UILabel>().text = "？ ？ ？";
                        obj.transform.Find("data1").GetComponent<UILabel>().text = "0";
                    }
                    UIEventListener.Get(obj).onClick = OnClickHomeListButton;
                    
                    break;
                }
            }
        }

    }

    // 重生池 左边
    private void SetReseLeftUI()
    {

    }

    /// <summary>
    /// Button 76's data label holds the card shown in the centre (written by
    /// SetMyComputerBetweenUI, "0" after clearing); with no card a popup is shown, otherwise the
    /// character window opens with that single card.
    /// </summary>
    private void OnClickPYBtn(GameObject obj)
    {
        long tempPetId = long.Parse(obj.transform.Find("data").GetComponent<UILabel>().text);
        if (tempPetId == 0)
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("ACTIVITY_TITLE_203"));
        }
        else
        {
            List<protocol.Card> cardList = new List<protocol.Card>();

            protocol.Card card = KKCharacterDataMgr.SharedInstance().GetPbCard(tempPetId);

            cardList.Add(card);
            KKCharacterWindow.Create(cardList, KKCharacterWindow.EnterType.E_SPRITE_CENTER);
        }
    }

    // 重生池 右边
    private void SetReseRightUI()
    {
        foreach (int res in m_DicObjIcon1.Keys)
        {
            if (m_DicObjIcon1[res] != null)
            {
                GameObject.Destroy(m_DicObjIcon1[res]);
            }
        }
        m_DicObjIcon1.Clear();

        foreach (int res in m_DicObjIcon2.Keys)
        {
            if (m_DicObjIcon2[res] != null)
            {
                GameObject.Destroy(m_DicObjIcon2[res]);
            }
        }
        m_DicObjIcon2.Clear();

        foreach (int res in m_DicCardIcon.Keys)
        {
            if (m_DicCardIcon[res] != null)
            {
                GameObject.Destroy(m_DicCardIcon[res]);
            }
        }
        m_DicCardIcon.Clear();

        // Only cleared: its entries are either list cells or training slots, and both sit under
        // roots destroyed here.
        m_DicObjOther.Clear();

        foreach (int res in m_DicObjOther2.Keys)
        {
            if (m_DicObjOther2[res] != null)
            {
                GameObject.Destroy(m_DicObjOther2[res]);
            }
        }
        m_DicObjOther2.Clear();

        List<protocol.Card> cardList = KKCharacterDataMgr.SharedInstance().GetPbCharacterList();
        List<protocol.Card> newList = new List<protocol.Card>();
        List<long> lockList = new List<long>();
        List<long> tempList = new List<long>();

        m_ElfCenter.m_Obj[75].SetActive(false);
        m_ElfCenter.m_Obj[61].transform.Find("Tip3").gameObject.SetActive(false);

        string[] tempFomer = KKSingleton<KKUIDataMgr>.Instance.GetFormationPVE().m_FormationInfo.Split(',');
        string[] tempFomer2 = KKSingleton<KKUIDataMgr>.Instance.GetFormationPVP().m_FormationInfo.Split(',');
        string[] tempFomer3 = KKSingleton<KKUIDataMgr>.Instance.GetFormationPVP2().m_FormationInfo.Split(',');

        // Every card placed in the PvE formation, either PvP formation or a training slot is
        // excluded from reset; "0" entries are empty slots.
        for (int i = 0; i < tempFomer.Length; i++)
        {
            if (tempFomer[i] != "0")
            {
                tempList.Add(int.Parse(tempFomer[i]));
            }
        }
        for (int i = 0; i < tempFomer2.Length; i++)
        {
            if (tempFomer2[i] != "0")
            {
                tempList.Add(int.Parse(tempFomer2[i]));
            }
        }

        for (int i = 0; i < tempFomer3.Length; i++)
        {
            if (tempFomer3[i] != "0")
            {
                tempList.Add(int.Parse(tempFomer3[i]));
            }
        }

        for (int i = 0; i < KKSingleton<KKUIDataMgr>.Instance.GetTrainingCards().Count; i++)
        {
            tempList.Add(KKSingleton<KKUIDataMgr>.Instance.GetTrainingCards()[i].id);
        }

        // lockList ends up holding the locked cards plus every card found in those formations or
        // training.
        for (int i = 0; i < cardList.Count; i++)
        {
            if (cardList[i].locked)
            {
                lockList.Add(cardList[i].id);
            }
            else
            {
                for ( int j = 0; j < tempList.Count; j ++)
                {
                    if (cardList[i].id == tempList[j])
                    {
                        lockList.Add(tempList[j]);
                        break;
                    }
                }
            }
        }

        // Each style loops its value from the top down and appends matching cards, giving a
        // descending order that keeps the original order among equal values. Levels 30, 50, 30
        // come out as 50, 30, 30; a card whose value falls outside the loop range (level 0 or
        // above 120, quality above 15, star above 10, rarity outside 1 to 6) is left out.
        switch (KKSingleton<KKUIDataMgr>.Instance.m_ElfReseStyle)
        {
            // Rarity comes from the card's local template, not from the card itself.
            case ElfTraningStyle.ELF_GO_XY:
                for (int j = 6; j > 0; j--)
                {
                    for (int i = 0; i < cardList.Count; i++)
                    {
                        if (KKCharacterDataMgr.IsImprMat(cardList[i]))
                        {
                            continue;
                        }
                        if (!lockList.Contains(cardList[i].id))
                        {
                            LocalDataProto.KKLocalCharacterInfo temp = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(cardList[i].cardId);
                            if (temp.m_rare == j)
                            {
                                newList.Add(cardList[i]);
                            }
                        }
                    }
                }
                break;
            case ElfTraningStyle.ELF_GO_PJ:
                for (int j = 15; j > 0; j--)
                {
                    for (int i = 0; i < cardList.Count; i++)
                    {
                        if (KKCharacterDataMgr.IsImprMat(cardList[i]))
                        {
                            continue;
                        }
                        if (cardList[i].quality == j && !lockList.Contains(cardList[i].id))
                        {
                            newList.Add(cardList[i]);
                        }
                    }
                }
                break;
            case ElfTraningStyle.ELF_GO_DJ:
                for (int j = 120; j > 0; j--)
                {
                    for (int i = 0; i < cardList.Count; i++)
                    {
                        if (KKCharacterDataMgr.IsImprMat(cardList[i]))
                        {
                            continue;
                        }
                        if (!lockList.Contains(cardList[i].id) && cardList[i].level == j)
                        {
                            newList.Add(cardList[i]);
                        }
                    }
                }
                break;
            case ElfTraningStyle.ELF_GO_XS:
                for (int j = 10; j > 0; j--)
                {
                    for (int i = 0; i < cardList.Count; i++)
                    {
                        if (KKCharacterDataMgr.IsImprMat(cardList[i]))
                        {
                            continue;
                        }
                        if (cardList[i].star == j && !lockList.Contains(cardList[i].id))
                        {
                            newList.Add(cardList[i]);
                        }
                    }
                }
                break;
        }

        GameObject prefabIcon = (GameObject)Resources.Load("Windows/ElfCenterTrainingIcon");
        GameObject prefabElfCenterMapScroll = (GameObject)Resources.Load("Windows/ElfCenterMapScroll");
        GameObject prefabCharacterIcon = (GameObject)Resources.Load("Windows/ElfCenterIcon");

        // The list is placed under the reset panel's "Right" child; the offsets and clip range
        // below fit that panel.
        GameObject objElfCenterMapScroll = KKSingleton<KKUISystem>.Instance.InstantiateObject(prefabElfCenterMapScroll, m_ElfCenter.m_Obj[60].transform.Find("Right"));
        objElfCenterMapScroll.transform.localPosition = new Vector3(0f, 12f, 0f);
        objElfCenterMapScroll.transform.Find("KKScrollViewY").localPosition = new Vector3(0f, -80f, 0f);
        objElfCenterMapScroll.transform.Find("KKScrollViewY").GetComponent<UIPanel>().clipRange = new Vector4(-6f, -8f, 412f, 478f);
        objElfCenterMapScroll.transform.Find("KKScrollViewY/Grid").localPosition = new Vector3(-10f, 185f, 0f);
        objElfCenterMapScroll.transform.Find("ScrollBar").localPosition = new Vector3(414f, 0f, 0f);

        UIGrid grid = objElfCenterMapScroll.transform.Find("KKScrollViewY/Grid").GetComponent<UIGrid>();
        grid.maxPerLine = 4;
        grid.cellHeight = 95f;
        m_DicObjIcon1[0] = objElfCenterMapScroll;

        // One cell per storage place plus six spare; with capacity 100 the grid has 106 cells,
        // named "1" to "106" and with data "0", which OnClickReseRightBtn treats as empty.
        int LineCount = KKPlayer.sharedInstance().GetCharacterCapacity() + 6;

        if (m_DicObjIcon1.ContainsKey(0))
        {
            for (int i = 0; i < LineCount; i++)
            {
                GameObject objIcon = KKSingleton<KKUISystem>.Instance.InstantiateObject(prefabCharacterIcon, m_DicObjIcon1[0].transform.Find("KKScrollViewY/Grid"));
                objIcon.name = (i + 1).ToString();
                objIcon.transform.Find("data").GetComponent<UILabel>().text = "0";
                m_DicObjIcon2[i] = objIcon;
                UIEventListener.Get(objIcon).onPress = OnPressTrainingRightBtn;
            }
        }

        // n is the next free cell and advances only when a card is placed, so the cards fill the
        // cells from the first one without gaps.
        int n = 0;
        for (int i = 0; i < newList.Count; i++)
        {
            if (KKCharacterDataMgr.IsImprMat(newList[i]))
            {
                continue;
            }
            if (m_DicObjIcon2.ContainsKey(i))
            {
                GameObject UICharacterSlot = KKUICharacterReviewSlot.CreateByCardInfo(newList[i], false);
                UICharacterSlot.transform.parent = m_DicObjIcon2[n].transform;
                UICharacterSlot.transform.localPosition = new Vector3(0f, -2f, 0f);
                UICharacterSlot.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);
                if (UICharacterSlot.transform.Find("UICharacterIconSet(Clone)"))
                {
                    UICharacterSlot.transform.Find("UICharacterIconSet(Clone)/NameLabel").gameObject.SetActive(false);
                }
                m_DicObjIcon2[n].name = (n + 1).ToString();
                // The slot's collider is turned off so clicks reach the cell underneath.
                UICharacterSlot.transform.GetComponent<BoxCollider>().enabled = false;
                if (newList[i].locked)
                {
                    m_DicObjIcon2[n].transform.Find("IconLock").gameObject.SetActive(true);
                }
                m_DicObjIcon2[n].transform.Find("data").GetComponent<UILabel>().text = newList[i].id.ToString();
                UIEventListener.Get(m_DicObjIcon2[n]).onClick = OnClickReseRightBtn;
                n++;
            }
        }
    }

    /// <summary>
    /// Selecting a card for reset: copies the cell into the left area, marks it selected, clears
    /// the highlight of the previous selection and sends a preview request at the current tier.
    /// Clicking a card that is already selected cancels instead, and empty cells ("0") are ignored.
    /// </summary>
    private void OnClickReseRightBtn(GameObject obj)
    {
        string temp = obj.transform.Find("data").GetComponent<UILabel>().text;

        int id = int.Parse(temp);
        if (temp != "0")
        {
            if (!obj.transform.Find("Select").gameObject.active)
            {
                foreach (int res in m_DicCardIcon.Keys)
                {
                    if (m_DicCardIcon[res] != null)
                    {
                        GameObject.Destroy(m_DicCardIcon[res]);
                    }
                }
                m_DicCardIcon.Clear();

                // The copy is a clone of the list cell, so it carries the same data label with the
                // card id that GoReset and the tier buttons read later.
                GameObject objAdd = KKSingleton<KKUISystem>.Instance.InstantiateObject(obj, m_ElfCenter.m_Obj[61].transform);
                m_DicCardIcon[0] = objAdd;
                obj.transform.Find("Select").gameObject.SetActive(true);
                // Clicking the copy cancels the selection like the cancel button.
                UIEventListener.Get(objAdd).onClick = OnClickResetNoBtn;

                foreach (int res in m_DicObjOther.Keys)
                {
                    if (m_DicObjOther[res] != null)
                    {
                        long tempId = long.Parse(m_DicObjOther[res].transform.Find("data").GetComponent<UILabel>().text);
                        long su_tempId = long.Parse(obj.transform.Find("data").GetComponent<UILabel>().text);

                        if (tempId != su_tempId)
                        {
                            m_DicObjOther[res].transform.Find("Select").gameObject.SetActive(false);
                        }
                    }
                }
                m_DicObjOther.Clear();
                m_DicObjOther[0] = obj;

                // confirm false asks only for the reward preview; with m_bResetStyles false the
                // reply draws those rewards through SetResetAwardUI(2).
                protocol.CardResetCS card_reset = new protocol.CardResetCS();
                card_reset.cardPId = id;
                card_reset.type = (int)KKSingleton<KKUIDataMgr>.Instance.m_ResetStyle;

                card_reset.confirm = false;
                m_bResetStyles = false;

                HttpMgr.HttpCmdRequest<protocol.CardResetCS>(KKNetworkProtocol.ProtocolId.E_ELF_CENTER_1429, card_reset);
            }
            else
            {
                ResetNo();
            }
        }
    }

    /// <summary>
    /// Style 2 draws m_ItemMsg as item icons, five per row, in a new scroll view under the reset
    /// panel's "Left" child, and shows either the confirm area 75 or the Tip3 message when there
    /// are no rewards. Any other style rebuilds the reset list instead.
    /// </summary>
    public void SetResetAwardUI(int Style)
    {
        foreach (int res in m_DicObjOther2.Keys)
        {
            if (m_DicObjOther2[res] != null)
            {
                GameObject.Destroy(m_DicObjOther2[res]);
            }
        }
        m_DicObjOther2.Clear();

        GameObject prefabIcon = (GameObject)Resources.Load("Windows/KKItemIcon");

        if (Style == 2)
        {
            Vector3 position = new Vector3(-230f, -84f, 0f);
            Vector4 clipRange = new Vector4(0f, 0f, 450f, 150f);
            Vector3 localPositionGrid = new Vector3(0f, 30f, 0);
            KKSingleton<KKUISystem>.Instance.AddScrollView(3, m_ElfCenter.m_Obj[60].transform.Find("Left"), position, clipRange, localPositionGrid, 5, 70, 70, m_DicObjOther2);

            Transform tran = m_DicObjOther2[0].transform.Find("Grid").transform;

            bool add = false;
            for (int i = 0; i < m_ItemMsg.Count; i++)
            {
                add = true;

                GameObject attGameobject = KKSingleton<KKUISystem>.Instance.InstantiateObject(prefabIcon, tran);
                // Icons are named by index, and OnClickResetYesBtn checks for an icon named "0" to
                // know rewards were drawn.
                attGameobject.name = i.ToString();
                attGameobject.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
                KKRegnRun attPrefab = attGameobject.transform.GetComponent<KKRegnRun>();
                attPrefab.Create(m_ItemMsg[i].itemId);

                if (attGameobject.transform.Find("UIItemIconSet(Clone)"))
                {
                    attGameobject.transform.Find("UIItemIconSet(Clone)/AmountLabel").GetComponent<UILabel>().text = m_ItemMsg[i].itemCount.ToString();
                }
            }

            if (!add)
            {
                m_ElfCenter.m_Obj[61].transform.Find("Tip3").gameObject.SetActive(true);
                m_ElfCenter.m_Obj[75].SetActive(false);
            }
            else
            {
                m_ElfCenter.m_Obj[61].transform.Find("Tip3").gameObject.SetActive(false);
                m_ElfCenter.m_Obj[75].SetActive(true);
            }
        }
        else
        {
            SetReseRightUI();
        }
    }

    /// <summary>
    /// Redraws the formation panel around the card in button 76's data label; nothing happens when
    /// that label is empty or "0".
    /// </summary>
    public void SetComputerUIData()
    {
        string temp = m_ElfCenter.m_Obj[76].transform.Find("data").GetComponent<UILabel>().text;
        if (temp != "0" && temp != string.Empty)
        {
            long id = long.Parse(temp);
            SetMyComputerBetweenUI(id);
            SetMyComputerLeftUI();
            SetMyComputerRightUI();
        }
    }

    private void OnClickResetNoBtn(GameObject obj)
    {
        ResetNo();
    }

    /// <summary>
    /// Cancels the reset selection: destroys the reward view, clears the highlight of the list cell
    /// whose id matches the copied card, destroys the copy and hides the confirm area and Tip3.
    /// m_DicObjOther keeps its entry.
    /// </summary>
    private void ResetNo()
    {
        foreach (int res in m_DicObjOther2.Keys)
        {
            if (m_DicObjOther2[res] != null)
            {
                GameObject.Destroy(m_DicObjOther2[res]);
            }
        }
        m_DicObjOther2.Clear();

        foreach (int i in m_DicCardIcon.Keys)
        {
            if (m_DicCardIcon[i] != null)
            {
                long tempId = long.Parse(m_DicCardIcon[i].transform.Find("data").GetComponent<UILabel>().text);

                foreach (int res in m_DicObjIcon2.Keys)
                {
                    // Every cell's data label is parsed, so each cell needs a numeric label; empty
                    // cells hold "0".
                    long su_tempId = long.Parse(m_DicObjIcon2[res].transform.Find("data").GetComponent<UILabel>().text);

                    if (tempId == su_tempId)
                    {
                        m_DicObjIcon2[res].transform.Find("Select").gameObject.SetActive(false);
                        break;
                    }
                }

                GameObject.Destroy(m_DicCardIcon[i]);
            }
        }
        m_DicCardIcon.Clear();

        m_ElfCenter.m_Obj[75].SetActive(false);
        m_ElfCenter.m_Obj[61].transform.Find("Tip3").gameObject.SetActive(false);
    }

    private void OnClickResetRuleBtn(GameObject obj)
    {
        m_ElfCenter.m_Obj[78].SetActive(true);
    }

    private void OnClickCloseResetRuleBtn(GameObject obj)
    {
        m_ElfCenter.m_Obj[78].SetActive(false);
    }

    /// <summary>
    /// Confirms a reset only when the reward preview holds at least one icon, a card copy exists
    /// and the price label is set; it then asks for confirmation showing the price and calls
    /// GoReset on OK. Any missing piece shows the same popup.
    /// </summary>
    private void OnClickResetYesBtn(GameObject obj)
    {
        bool isOk = false;

        bool isOk2 = false;
        foreach (int res in m_DicObjOther2.Keys)
        {
            if (m_DicObjOther2[res] != null)
            {
                if (m_DicObjOther2[res].transform.Find("Grid/0"))
                {
                    isOk2 = true;
                }
            }
        }

        if (isOk2)
        {
            foreach (int res in m_DicCardIcon.Keys)
            {
                if (m_DicCardIcon[res] != null)
                {
                    if (m_ElfCenter.m_Label[55].text != string.Empty)
                    {
                        isOk = true;
                        Callback btnOk = new Callback(GoReset);
                        // Label 55 holds the price written from the reset config by SetUIData or a
                        // tier button, so it parses as a whole number.
                        int money = int.Parse(m_ElfCenter.m_Label[55].text);
                        string text = string.Format(Localization.Get("ACTIVITY_TITLE_193"), money);
                        KKQueryWindow.ShowQueryWindow(Localization.Get("KKDRAGONCORRIDOR_TITLE_6"), text, Localization.Get("CONFIRM"), Localization.Get("CANCEL"), btnOk, null);
                    }
                }
            }

            if (!isOk)
            {
                KKPopupWindow.ShowPopupWindow(Localization.Get("ACTIVITY_TITLE_194"));
            }
        }
        else
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("ACTIVITY_TITLE_194"));
        }
    }

    /// <summary>
    /// Sends the confirmed reset for the copied card at the current tier; m_bResetStyles true makes
    /// the reply play the reset effect instead of redrawing the preview.
    /// </summary>
    private void GoReset()
    {
        foreach (int res in m_DicCardIcon.Keys)
        {
            if (m_DicCardIcon[res] != null)
            {
                long tempId = long.Parse(m_DicCardIcon[res].transform.Find("data").GetComponent<UILabel>().text);

                protocol.CardResetCS card_reset = new protocol.CardResetCS();
                card_reset.cardPId = tempId;
                card_reset.type = (int)KKSingleton<KKUIDataMgr>.Instance.m_ResetStyle;

                card_reset.confirm = true;
                m_bResetStyles = true;
                HttpMgr.HttpCmdRequest<protocol.CardResetCS>(KKNetworkProtocol.ProtocolId.E_ELF_CENTER_1429, card_reset);
            }
        }
    }

    /// <summary>
    /// Picks reset tier one, shows that tier's price from config and, when a card is selected, asks
    /// again for a preview at type 1 so the rewards shown match the new tier. Without a selected
    /// card only the tier and price change.
    /// </summary>
    private void OnClickResetLv1Btn(GameObject obj)
    {
        KKSingleton<KKUIDataMgr>.Instance.m_ResetStyle = ResetStyle.RESET_STYLE_ONE;
        foreach (int idxml in KKSingleton<KKUIDataMgr>.Instance.m_PmResetXml.Keys)
        {
            if (KKSingleton<KKUIDataMgr>.Instance.m_PmResetXml[idxml].m_PmResetOrder == 1)
            {
                m_ElfCenter.m_Label[55].text = KKSingleton<KKUIDataMgr>.Instance.m_PmResetXml[idxml].m_PmResetPrice.ToString();
                break;
            }
        }

        foreach (int i in m_DicCardIcon.Keys)
        {
            if (m_DicCardIcon[i] != null)
            {
                long tempId = long.Parse(m_DicCardIcon[i].transform.Find("data").GetComponent<UILabel>().text);
                protocol.CardResetCS card_reset = new protocol.CardResetCS();
                card_reset.cardPId = tempId;
                card_reset.type = 1;
                card_reset.confirm = false;
                m_bResetStyles = false;
                HttpMgr.HttpCmdRequest<protocol.CardResetCS>(KKNetworkProtocol.ProtocolId.E_ELF_CENTER_1429, card_reset);
            }
        }
    }
    /// <summary>
    /// Same as tier one, for config order 2 and request type 2.
    /// </summary>
    private void OnClickResetLv2Btn(GameObject obj)
    {
        KKSingleton<KKUIDataMgr>.Instance.m_ResetStyle = ResetStyle.RESET_STYLE_TWO;
        foreach (int idxml in KKSingleton<KKUIDataMgr>.Instance.m_PmResetXml.Keys)
        {
            if (KKSingleton<KKUIDataMgr>.Instance.m_PmResetXml[idxml].m_PmResetOrder == 2)
            {
                m_ElfCenter.m_Label[55].text = KKSingleton<KKUIDataMgr>.Instance.m_PmResetXml[idxml].m_PmResetPrice.ToString();
                break;
            }
        }
        foreach (int i in m_DicCardIcon.Keys)
        {
            if (m_DicCardIcon[i] != null)
            {
                long tempId = long.Parse(m_DicCardIcon[i].transform.Find("data").GetComponent<UILabel>().text);
                protocol.CardResetCS card_reset = new protocol.CardResetCS();
                card_reset.cardPId = tempId;
                card_reset.type = 2;
                card_reset.confirm = false;
                m_bResetStyles = false;
                HttpMgr.HttpCmdRequest<protocol.CardResetCS>(KKNetworkProtocol.ProtocolId.E_ELF_CENTER_1429, card_reset);
            }
        }
    }
    /// <summary>
    /// Same as tier one, for config order 3 and request type 3.
    /// </summary>
    private void OnClickResetLv3Btn(GameObject obj)
    {
        KKSingleton<KKUIDataMgr>.Instance.m_ResetStyle = ResetStyle.RESET_STYLE_THREE;

        foreach (int idxml in KKSingleton<KKUIDataMgr>.Instance.m_PmResetXml.Keys)
        {
            if (KKSingleton<KKUIDataMgr>.Instance.m_PmResetXml[idxml].m_PmResetOrder == 3)
            {
                m_ElfCenter.m_Label[55].text = KKSingleton<KKUIDataMgr>.Instance.m_PmResetXml[idxml].m_PmResetPrice.ToString();
                break;
            }
        }
        foreach (int i in m_DicCardIcon.Keys)
        {
            if (m_DicCardIcon[i] != null)
            {
                long tempId = long.Parse(m_DicCardIcon[i].transform.Find("data").GetComponent<UILabel>().text);
                protocol.CardResetCS card_reset = new protocol.CardResetCS();
                card_reset.cardPId = tempId;
                card_reset.type = 3;
                card_reset.confirm = false;
                m_bResetStyles = false;
                HttpMgr.HttpCmdRequest<protocol.CardResetCS>(KKNetworkProtocol.ProtocolId.E_ELF_CENTER_1429, card_reset);
            }
        }
    }

    private void OnonPressHomeListButton(GameObject obj, bool Pressed)
    {

    }

    /// <summary>
    /// data1 holds the pet id for discovered entries and "0" otherwise; data2 holds the atlas
    /// number, stored in m_SelectNum so recycled cells keep the right highlight.
    /// </summary>
    private void OnClickHomeListButton(GameObject obj)
    {
        int temp = int.Parse(obj.transform.Find("data1").GetComponent<UILabel>().text);
        m_SelectNum = int.Parse(obj.transform.Find("data2").GetComponent<UILabel>().text);

        obj.transform.Find("Select").gameObject.SetActive(true);
        obj.transform.Find("Select1").gameObject.SetActive(false);

        if (temp != 0)
        {
            SetElfHomeLeftUI(temp, 0);
        }
        else
        {
            int tempida2 = int.Parse(obj.transform.Find("data").GetComponent<UILabel>().text);
            SetElfHomeLeftUI(0, tempida2);
        }
    }
    // 大自然 左
    private void SetElfHomeLeftUI(int id, int id2)
    {
        ClearElfHomeLeftUUI();
        GameObject prefabMain = (GameObject)Resources.Load("Characters/UICharacterContainer");
        GameObject prefabElfPet = (GameObject)Resources.Load("Windows/ElfPet");
        if (id == 0)
        {
            GameObject avatar = KKAvatarMgr.SharedInstance().CreateBlackAvatar(id2);
            LocalDataProto.KKLocalCharacterInfo temp = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(id2);

            // For an undiscovered pet the find button is hidden and the grayed detail button shown
            // instead.
            m_ElfCenter.m_Obj[29].SetActive(false);
            m_ElfCenter.m_Obj[30].SetActive(true);

            if (avatar != null)
            {
                m_ElfCenter.m_Obj[28].gameObject.SetActive(false);
                m_ElfCenter.m_Obj[27].gameObject.SetActive(true);
                m_ElfCenter.m_Label[21].text = "? ? ?";
                m_ElfCenter.m_Label[23].text = "? ? ?";
                m_ElfCenter.m_Label[25].text = "? ? ?";

                avatar.transform.parent = m_ElfCenter.m_Obj[27].transform;

                // Pets with the flying element type sit 40 units lower than the others.
                if (temp.m_elementType1 == (int)ElementType.ELEMENT_TYPE_FLY || temp.m_elementType2 == (int)ElementType.ELEMENT_TYPE_FLY)
                {
                    avatar.transform.localPosition = new Vector3(0f, -177f, -338f);
                }
                else
                {
                    avatar.transform.localPosition = new Vector3(0f, -137f, -338f);
                }

                avatar.transform.localRotation = new Quaternion(0, 0, 0, 0);

                //j000智者核心使用KKPet缩放比 
                if (temp.m_id == 170100250)
                {
                    avatar.transform.localScale = new Vector3(130, 130, 130);
                }
                else
                {
                    avatar.transform.localScale = new Vector3(150, 150, 150);
                }

                // The container is scaled 0.008 under an avatar scaled 150, giving it an overall
                // scale of 1.2 (1.04 under the 130 scale).
                GameObject prefab = KKSingleton<KKUISystem>.Instance.InstantiateObject(prefabMain, avatar.transform);
                prefab.transform.localScale = new Vector3(0.008f, 0.008f, 0.008f);

                m_DicPetObj[0] = avatar;
                m_DicLeftObjIcon[0] = prefab;
            }
            KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.DelayShowTex(m_ElfCenter.m_Texture[1], m_ElfCenter.m_Camera[1], 426, 438);
        }
        else
        {
            LocalDataProto.KKLocalCharacterInfo temp = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(id);

            GameObject avatar = KKAvatarMgr.SharedInstance().CreateUiAvatarWithAnimation(temp.m_modelName, temp.m_isFlash);
            avatar.AddComponent<KKUIAvatarAnimation>();
            avatar.AddComponent<KKPetAnimationRecovery>();

            m_ElfCenter.m_Obj[29].SetActive(true);
            m_ElfCenter.m_Obj[30].SetActive(false);

            // The find button's data gets the pet id for OnClickWhereBtn.
            m_ElfCenter.m_Obj[29].transform.Find("data").GetComponent<UILabel>().text = id.ToString();

            if (avatar != null)
            {
                m_ElfCenter.m_Obj[28].gameObject.SetActive(false);
                m_ElfCenter.m_Obj[27].gameObject.SetActive(true);
                m_ElfCenter.m_Label[21].text = temp.m_name;
                m_ElfCenter.m_Label[23].text = temp.m_height.ToString() + "m";
                m_ElfCenter.m_Label[25].text = temp.m_weight.ToString() + "kg";

                // A negative element type means none. Two types fill sprites 24 and 25 with labels
                // 27 and 28; a single type fills sprite 26 and label 29. Sprite and text keys are
                // built from the type number, such as "element_type_3".
                if (temp.m_elementType1 >= 0)
                {
                    if (temp.m_elementType2 >= 0)
                    {
                        m_ElfCenter.m_Obj[24].gameObject.SetActive(true);
                        m_ElfCenter.m_Obj[25].gameObject.SetActive(true);
                        m_ElfCenter.m_Obj[24].GetComponent<UISprite>().spriteName = "element_type_" + temp.m_elementType1;
                        m_ElfCenter.m_Obj[25].GetComponent<UISprite>().spriteName = "element_type_" + temp.m_elementType2;

                        m_ElfCenter.m_Label[27].text = Localization.Get("ELEMENT_TYPE_EX_" + temp.m_elementType1);
                        m_ElfCenter.m_Label[28].text = Localization.Get("ELEMENT_TYPE_EX_" + temp.m_elementType2);
                    }
                    else
                    {
                        m_ElfCenter.m_Obj[26].gameObject.SetActive(true);
                        m_ElfCenter.m_Obj[26].GetComponent<UISprite>().spriteName = "element_type_" + temp.m_elementType1;
                        m_ElfCenter.m_Label[29].text = Localization.Get("ELEMENT_TYPE_EX_" + temp.m_elementType1);
                    }
                }

                avatar.transform.parent = m_ElfCenter.m_Obj[27].transform;

                if (temp.m_elementType1 == (int)ElementType.ELEMENT_TYPE_FLY || temp.m_elementType2 == (int)ElementType.ELEMENT_TYPE_FLY)
                {
                    avatar.transform.localPosition = new Vector3(0f, -177f, -338f);
                }
                else
                {
                    avatar.transform.localPosition = new Vector3(0f, -137f, -338f);
                }

                avatar.transform.localRotation = new Quaternion(0, 0, 0, 0);

                //j000智者核心使用KKPet缩放比 
                if (temp.m_id == 170100250)
                {
                    avatar.transform.localScale = new Vector3(130, 130, 130);
                }
                else
                {
                    avatar.transform.localScale = new Vector3(150, 150, 150);
                }

                GameObject prefab = KKSingleton<KKUISystem>.Instance.InstantiateObject(prefabMain, avatar.transform);
                prefab.transform.localScale = new Vector3(0.008f, 0.008f, 0.008f);

                m_DicPetObj[0] = avatar;
                m_DicLeftObjIcon[0] = prefab;
            }
            KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.DelayShowTex(m_ElfCenter.m_Texture[1], m_ElfCenter.m_Camera[1], 426, 438);
        }
    }

    /// <summary>
    /// Returns the atlas left panel to its empty state: hides the element sprites and avatar
    /// holder, shows placeholder 28, drops the rendered texture, destroys avatar and container,
    /// blanks labels 21 to 29 and then restores the captions at 22, 24 and 26.
    /// </summary>
    private void ClearElfHomeLeftUUI()
    {
        m_ElfCenter.m_Obj[24].gameObject.SetActive(false);
        m_ElfCenter.m_Obj[25].gameObject.SetActive(false);
        m_ElfCenter.m_Obj[26].gameObject.SetActive(false);
        m_ElfCenter.m_Obj[27].gameObject.SetActive(false);
        m_ElfCenter.m_Obj[28].gameObject.SetActive(true);
        m_ElfCenter.m_Texture[1].mainTexture = null;

        foreach (int res in m_DicPetObj.Keys)
        {
            if (m_DicPetObj[res] != null)
            {
                GameObject.Destroy(m_DicPetObj[res]);
            }
        }
        m_DicPetObj.Clear();

        foreach (int res in m_DicLeftObjIcon.Keys)
        {
            if (m_DicLeftObjIcon[res] != null)
            {
                GameObject.Destroy(m_DicLeftObjIcon[res]);
            }
        }
        m_DicLeftObjIcon.Clear();

        for (int i = 21; i < 30; i++)
        {
            m_ElfCenter.m_Label[i].text = string.Empty;
        }
        m_ElfCenter.m_Label[22].text = Localization.Get("ACTIVITY_TITLE_58");
        m_ElfCenter.m_Label[24].text = Localization.Get("ACTIVITY_TITLE_59");
        m_ElfCenter.m_Label[26].text = Localization.Get("ACTIVITY_TITLE_43");
    }

    /// <summary>
    /// Training always opens sorted by level, then draws the slots before the card list.
    /// </summary>
    private void SetElfTrainingUI()
    {
        KKSingleton<KKUIDataMgr>.Instance.m_ElfTraningStyle = ElfTraningStyle.ELF_GO_DJ;
        SetElfTrainingLeftUI();
        SetElfTrainingRightUI();
    }

    // 精灵培训 右边
    private void SetElfTrainingRightUI()
    {
        foreach (int res in m_DicObjIcon1.Keys)
        {
            if (m_DicObjIcon1[res] != null)
            {
                GameObject.Destroy(m_DicObjIcon1[res]);
            }
        }
        m_DicObjIcon1.Clear();

        foreach (int res in m_DicObjIcon2.Keys)
        {
            if (m_DicObjIcon2[res] != null)
            {
                GameObject.Destroy(m_DicObjIcon2[res]);
            }
        }
        m_DicObjIcon2.Clear();
        m_ElfUILabel.Clear();

        List<protocol.Card> cardList = KKCharacterDataMgr.SharedInstance().GetPbCharacterList();
        List<protocol.Card> newList = new List<protocol.Card>();

        switch (KKSingleton<KKUIDataMgr>.Instance.m_ElfTraningStyle)
        {
            case ElfTraningStyle.ELF_GO_XY:
                for (int j = 6; j > 0; j--)
                {
                    for (int i = 0; i < cardList.Count; i++)
                    {
                        if (KKCharacterDataMgr.IsImprMat(cardList[i]))
                        {
                            continue;
                        }
                        LocalDataProto.KKLocalCharacterInfo temp = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(cardList[i].cardId);
                        if (temp.m_rare == j)
                        {
                            newList.Add(cardList[i]);
                        }
                    }
                }
                break;
            case ElfTraningStyle.ELF_GO_PJ:
                for (int j = 15; j > 0; j--)
                {
                    for (int i = 0; i < cardList.Count; i++)
                    {
                        if (KKCharacterDataMgr.IsImprMat(cardList[i]))
                        {
                            continue;
                        }
                        if (cardList[i].quality == j)
                        {
                            newList.Add(cardList[i]);
                        }
                    }
                }
                break;
            case ElfTraningStyle.ELF_GO_DJ:
                for (int j = 120; j > 0; j--)
                {
                    for (int i = 0; i < cardList.Count; i++)
                    {
                        if (KKCharacterDataMgr.IsImprMat(cardList[i]))
                        {
                            continue;
                        }
                        if (cardList[i].level == j)
                        {
                            newList.Add(cardList[i]);
                        }
                    }
                }
                break;
            case ElfTraningStyle.ELF_GO_XS:
                for (int j = 10; j > 0; j--)
                {
                    for (int i = 0; i < cardList.Count; i++)
                    {
                        if (KKCharacterDataMgr.IsImprMat(cardList[i]))
                        {
                            continue;
                        }
                        if (cardList[i].star == j)
                        {
                            newList.Add(cardList[i]);
                        }
                    }
                }
                break;
        }

        GameObject prefabIcon = (GameObject)Resources.Load("Windows/ElfCenterTrainingIcon");
        GameObject prefabElfCenterMapScroll = (GameObject)Resources.Load("Windows/ElfCenterMapScroll");
        GameObject prefabCharacterIcon = (GameObject)Resources.Load("Windows/ElfCenterIcon");

        GameObject objElfCenterMapScroll = KKSingleton<KKUISystem>.Instance.InstantiateObject(prefabElfCenterMapScroll, m_ElfCenter.m_Obj[32].transform);
        objElfCenterMapScroll.transform.Find("KKScrollViewY").localPosition = new Vector3(0f, -80f, 0f);
        objElfCenterMapScroll.transform.Find("KKScrollViewY").GetComponent<UIPanel>().clipRange = new Vector4(-6f, 0f, 412f, 462f);
        objElfCenterMapScroll.transform.Find("KKScrollViewY/Grid").localPosition = new Vector3(-10f, 185f, 0f);
        objElfCenterMapScroll.transform.Find("ScrollBar").localPosition = new Vector3(414f, 0f, 0f);

        UIGrid grid = objElfCenterMapScroll.transform.Find("KKScrollViewY/Grid").GetComponent<UIGrid>();
        grid.maxPerLine = 4;
        grid.cellHeight = 95f;

        m_DicObjIcon1[0] = objElfCenterMapScroll;

        int LineCount = KKPlayer.sharedInstance().GetCharacterCapacity() + 6;

        if (m_DicObjIcon1.ContainsKey(0))
        {
            for (int i = 0; i < LineCount; i++)
            {
                GameObject objIcon = KKSingleton<KKUISystem>.Instance.InstantiateObject(prefabCharacterIcon, m_DicObjIcon1[0].transform.Find("KKScrollViewY/Grid"));
                // OnClickTrainingRightBtn reads the card id from the part after '+', so the empty
                // marker "+0" must stay in this form.
                objIcon.name = (i + 1).ToString() + "+" + "0";
                m_DicObjIcon2[i] = objIcon;
                UIEventListener.Get(objIcon).onPress = OnPressTrainingRightBtn;
            }
        }

        int n = 0;
        for (int i = 0; i < newList.Count; i++)
        {
            if (KKCharacterDataMgr.IsImprMat(newList[i]))
            {
                continue;
            }
            if (m_DicObjIcon2.ContainsKey(i))
            {
                GameObject UICharacterSlot = KKUICharacterReviewSlot.CreateByCardInfo(newList[i], false);
                UICharacterSlot.transform.parent = m_DicObjIcon2[n].transform;
                UICharacterSlot.transform.localPosition = new Vector3(0f, -2f, 0f);
                UICharacterSlot.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);
                if (UICharacterSlot.transform.Find("UICharacterIconSet(Clone)"))
                {
                    UICharacterSlot.transform.Find("UICharacterIconSet(Clone)/NameLabel").gameObject.SetActive(false);
                    m_ElfUILabel[newList[i].id] = UICharacterSlot.transform.Find("UICharacterIconSet(Clone)/LvLabel").GetComponent<UILabel>();
                }
                m_DicObjIcon2[n].name = (n + 1).ToString() + "+" + newList[i].id;
                UICharacterSlot.transform.GetComponent<BoxCollider>().enabled = false;
                if (newList[i].locked)
                {
                    m_DicObjIcon2[n].transform.Find("IconLock").gameObject.SetActive(true);
                }

                // Marks cards that already sit in a training slot.
                foreach (int item in KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterTraining.Keys)
                {
                    if (KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterTraining[item].petId == newList[i].id)
                    {
                        m_DicObjIcon2[n].transform.Find("Select").gameObject.SetActive(true);
                        break;
                    }
                }

                m_DicObjIcon2[n].transform.Find("data").GetComponent<UILabel>().text = newList[i].id.ToString();
                UIEventListener.Get(m_DicObjIcon2[n]).onClick = OnClickTrainingRightBtn;
                n++;
            }
        }
    }

    // 精灵培训 左边
    private void SetElfTrainingLeftUI()
    {
        // 精灵信息 精灵培训解锁等级 已培训数量
        foreach (int res in m_DicObjOther.Keys)
        {
            if (m_DicObjOther[res] != null)
            {
                GameObject.Destroy(m_DicObjOther[res]);
            }
        }
        m_DicObjOther.Clear();

        foreach (int res in m_DicObjOther2.Keys)
        {
            if (m_DicObjOther2[res] != null)
            {
                GameObject.Destroy(m_DicObjOther2[res]);
            }
        }
        m_DicObjOther2.Clear();

        // 创建3个训练位置
        foreach (int res in m_ElfCenterTraniningObj.Keys)
        {
            if (m_ElfCenterTraniningObj[res] != null)
            {
                GameObject.Destroy(m_ElfCenterTraniningObj[res]);
            }
        }
        m_ElfCenterTraniningObj.Clear();

        // 训练 拖出来宠物头像
        foreach (int res in m_DicObjOther3.Keys)
        {
            if (m_DicObjOther3[res] != null)
            {
                GameObject.Destroy(m_DicObjOther3[res]);
            }
        }
        m_DicObjOther3.Clear();

        Vector3 position = new Vector3(-22f, -75f, 0f);
        Vector4 clipRange = new Vector4(0f, 36f, 650f, 418f);
        Vector3 localPositionGrid = new Vector3(0f, 175f, 0);

        // The slot list is a single-column scroll view inside m_Obj[33], stored at key 0 of
        // m_DicObjOther2.
        KKSingleton<KKUISystem>.Instance.AddScrollView(1, m_ElfCenter.m_Obj[33].transform, position, clipRange, localPositionGrid, 1, 95, 130, m_DicObjOther2);
        GameObject prefabIcon = (GameObject)Resources.Load("Windows/ElfCenterTrainingIcon");

        if (m_DicObjOther2.ContainsKey(0))
        {
            foreach (int res in KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterTraining.Keys)
            {
                GameObject objTrainingPos = KKSingleton<KKUISystem>.Instance.InstantiateObject(prefabIcon, m_DicObjOther2[0].transform.Find("Grid"));
                protocol.TrainingItem training = KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterTraining[res];
                // 如果等级为0 没有开启此位置
                if (training.level == 0)
                {
                    objTrainingPos.transform.Find("Pos/Close/Sprite1").GetComponent<UISprite>().SetGray();
                    objTrainingPos.transform.Find("Tip1").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_65");
                    // 解锁 转换
                    objTrainingPos.transform.Find("Btn/Open/Label").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_71");

                    objTrainingPos.transform.Find("Btn/Open").gameObject.SetActive(true);
                    UIEventListener.Get(objTrainingPos.transform.Find("Btn/Open").gameObject).onClick = OnClickElfTraniningLvBtn;

                    objTrainingPos.transform.Find("Deplete/Label1").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_72");

                    // The unlock cost comes from the lock table entry whose unit id matches this
                    // slot's item id, and the button data becomes "itemId+cost" for
                    // OnClickElfTraniningLvBtn.
                    foreach (int idxml in KKSingleton<KKUIDataMgr>.Instance.m_TrainingLockXml.Keys)
                    {
                        if (KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterTraining[res].itemId == KKSingleton<KKUIDataMgr>.Instance.m_TrainingLockXml[idxml].m_TrainingUnitId)
                        {
                            objTrainingPos.transform.Find("Deplete/Num").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_TrainingLockXml[idxml].m_UnlockCost.ToString();
                            objTrainingPos.transform.Find("Btn/Open/data").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterTraining[res].itemId.ToString() + "+" + KKSingleton<KKUIDataMgr>.Instance.m_TrainingLockXml[idxml].m_UnlockCost.ToString();
                            break;
                        }
                    }
                    objTrainingPos.transform.Find("Deplete/Icon1").gameObject.SetActive(true);
                    objTrainingPos.transform.Find("Deplete").gameObject.SetActive(true);
                    objTrainingPos.transform.Find("Pos/Close").gameObject.SetActive(true);
                }
                else if (training.petId == 0)
                {
                    // num counts the rows of the training level table; a slot whose level has
                    // reached that count is treated as maximum. With 5 rows, level 5 shows the
                    // maximum text ACTIVITY_TITLE_73, which OnClickElfTraniningLvBtn checks to
                    // refuse further upgrades.
                    int num = 0;
                    foreach (int idxml in KKSingleton<KKUIDataMgr>.Instance.m_TrainingSysXml.Keys)
                    {
                        num++;
                    }
                    if (KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterTraining[res].level >= num)
                    {
                        objTrainingPos.transform.Find("Pos/Open_No").gameObject.SetActive(true);
                        objTrainingPos.transform.Find("Tip1").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_64");
                        foreach (int idxml in KKSingleton<KKUIDataMgr>.Instance.m_TrainingSysXml.Keys)
                        {
                            if (KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterTraining[res].level == KKSingleton<KKUIDataMgr>.Instance.m_TrainingSysXml[idxml].m_TrainingLv)
                            {
                                objTrainingPos.transform.Find("Tip2").GetComponent<UILabel>().text = string.Format(Localization.Get("ACTIVITY_TITLE_66"), KKSingleton<KKUIDataMgr>.Instance.m_TrainingSysXml[idxml].m_ExpPerSecond);
                                break;
                            }
                        }
                        // 升级 Upgrade
                        objTrainingPos.transform.Find("Btn/Lv/Label").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_73");
                        objTrainingPos.transform.Find("Btn/Lv").gameObject.SetActive(true);
                        UIEventListener.Get(objTrainingPos.transform.Find("Btn/Lv").gameObject).onClick = OnClickElfTraniningLvBtn;
                    }
                    else
                    {
                        objTrainingPos.transform.Find("Pos/Open_No").gameObject.SetActive(true);
                        objTrainingPos.transform.Find("Tip1").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_64");
                        // 开启方舟 Turn on the ark
                        objTrainingPos.transform.Find("Btn/Lv/Label").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_70");

                        objTrainingPos.transform.Find("Btn/Lv").gameObject.SetActive(true);
                        UIEventListener.Get(objTrainingPos.transform.Find("Btn/Lv").gameObject).onClick = OnClickElfTraniningLvBtn;
                        // The upgrade cost and experience rate come from the table row whose level
                        // equals the slot's level.
                        foreach (int idxml in KKSingleton<KKUIDataMgr>.Instance.m_TrainingSysXml.Keys)
                        {
                            if (KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterTraining[res].level == KKSingleton<KKUIDataMgr>.Instance.m_TrainingSysXml[idxml].m_TrainingLv)
                            {
                                objTrainingPos.transform.Find("Deplete/Num").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_TrainingSysXml[idxml].m_LevelUpCost.ToString();
                                objTrainingPos.transform.Find("Tip2").GetComponent<UILabel>().text = string.Format(Localization.Get("ACTIVITY_TITLE_66"), KKSingleton<KKUIDataMgr>.Instance.m_TrainingSysXml[idxml].m_ExpPerSecond);
                                objTrainingPos.transform.Find("Btn/Lv/data").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterTraining[res].itemId.ToString() + "+" + KKSingleton<KKUIDataMgr>.Instance.m_TrainingSysXml[idxml].m_LevelUpCost.ToString();
                                break;
                            }
                        }

                        objTrainingPos.transform.Find("Deplete/Label1").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_72");
                        objTrainingPos.transform.Find("Deplete/Icon1").gameObject.SetActive(true);
                        objTrainingPos.transform.Find("Deplete").gameObject.SetActive(true);
                    }
                }
                else
                {
                    // Slot with a pet in training. The keys of m_ElfCenterTraining are the item
                    // ids (the 1681 reply stores them that way), so res and itemId name the same
                    // slot here.
                    int itemId = KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterTraining[res].itemId;
                    protocol.Card pbCardTrain = KKCharacterDataMgr.SharedInstance().GetPbCard(KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterTraining[res].petId);
                    GameObject UICharacterSlot = KKUICharacterReviewSlot.CreateByCardInfo(pbCardTrain, false);
                    UICharacterSlot.transform.parent = objTrainingPos.transform.Find("Pos").transform;
                    UICharacterSlot.transform.localPosition = Vector3.zero;
                    UICharacterSlot.transform.localScale = new Vector3(0.96f, 0.96f, 0.96f);
                    if (UICharacterSlot.transform.Find("UICharacterIconSet(Clone)"))
                    {
                        UICharacterSlot.transform.Find("UICharacterIconSet(Clone)/NameLabel").gameObject.SetActive(false);
                        UICharacterSlot.transform.Find("UICharacterIconSet(Clone)/LvLabel").gameObject.SetActive(false);
                    }

                    UICharacterSlot.transform.GetComponent<BoxCollider>().enabled = false;
                    objTrainingPos.transform.Find("Exp").gameObject.SetActive(true);
                    objTrainingPos.transform.Find("Btn/Start").gameObject.SetActive(false);
                    //  取消 Cancel
                    objTrainingPos.transform.Find("Btn/Cancel/Label").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_69");
                    //  立即完成   Finish immediately
                    objTrainingPos.transform.Find("Btn/Cancel/Billing/Label").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_95");
                    // Both the cancel and the finish-now buttons carry "itemId+petId", which their
                    // handlers split on '+'.
                    objTrainingPos.transform.Find("Btn/Cancel/Billing/data").GetComponent<UILabel>().text = itemId.ToString() + "+" + KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterTraining[res].petId.ToString();

                    objTrainingPos.transform.Find("Btn/Cancel/data").GetComponent<UILabel>().text = itemId.ToString() + "+" + KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterTraining[res].petId.ToString();
                    objTrainingPos.transform.Find("Btn/Cancel").gameObject.SetActive(true);
                    UIEventListener.Get(objTrainingPos.transform.Find("Btn/Cancel").gameObject).onClick = OnClickOverTraniningBtn;
                    UIEventListener.Get(objTrainingPos.transform.Find("Btn/Cancel/Billing").gameObject).onClick = OnClickBillingTraniningBtn;
                    m_DicObjOther3[itemId] = UICharacterSlot;

                    objTrainingPos.transform.Find("PetNLv").GetComponent<UILabel>().text = "LV." + KKCharacterDataMgr.SharedInstance().GetPbCard(KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterTraining[res].petId).level.ToString();
                    if (KKCharacterDataMgr.SharedInstance().GetPbCard(KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterTraining[res].petId).name == string.Empty || KKCharacterDataMgr.SharedInstance().GetPbCard(KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterTraining[res].petId).name == " ")
                    {
                        // A blank name or a single space falls back to the template name.
                        objTrainingPos.transform.Find("PetName").GetComponent<UILabel>().text = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterTraining[res].petId).m_name;

                    }
                    else
                    {
                        objTrainingPos.transform.Find("PetName").GetComponent<UILabel>().text = KKCharacterDataMgr.SharedInstance().GetPbCard(KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterTraining[res].petId).name;
                    }
                    objTrainingPos.transform.Find("Tip2").GetComponent<UILabel>().text = string.Empty;
                    m_ElfCenterTraniningObj[itemId] = objTrainingPos;
                    m_ElfCenterTraniningExp[itemId] = 0;

                    m_ElfCenterTraniningLv[res] = KKCharacterDataMgr.SharedInstance().GetPbCard(KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterTraining[res].petId).level;
                    SetResp(2, 0, 0);
                }
                // Slot objects are named "itemId+0" and registered in m_DicObjOther under the same
                // key that other handlers look up by item id.
                objTrainingPos.name = res.ToString() + "+" + "0";
                m_DicObjOther[res] = objTrainingPos;
            }
        }
    }

    /// <summary>
    /// Handles the unlock and upgrade buttons. When the label shows the maximum-level text a popup
    /// is shown; otherwise the button data "itemId+cost" is parsed (for example "3+200" gives
    /// TrainingId 3 and cost 200), TraniningOpenLv is registered as the purchase callback and a
    /// diamond purchase prompt opens, worded for unlocking when the button is named "Open".
    /// </summary>
    private void OnClickElfTraniningLvBtn(GameObject obj)
    {
        if (obj.transform.Find("Label").GetComponent<UILabel>().text == Localization.Get("ACTIVITY_TITLE_73"))
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("ACTIVITY_TITLE_77"));
        }
        else
        {
            string strs = obj.transform.Find("data").GetComponent<UILabel>().text;
            string[] newString = strs.Split('+');
            string temp1 = newString[0];
            // When the data has no '+' part, the cost defaults to "1".
            string temp2 = newString.Length >= 2 ? newString[1] : "1";

            if (temp1 != string.Empty && temp1 != string.Empty)
            {
                int id = int.Parse(temp2);
                TrainingId = int.Parse(temp1);
                TrainingNum = id;

                // 截获金币钻石返回监听函数
                KKSingleton<KKUISystem>.Instance.m_BuyGetMoneyBack = TraniningOpenLv;

                if (obj.name == "Open")
                {
                    KKSingleton<KKUISystem>.Instance.GetBuyDiamond(id, string.Format(Localization.Get("ACTIVITY_TITLE_74"), id));
                }
                else
                {
                    KKSingleton<KKUISystem>.Instance.GetBuyDiamond(id, string.Format(Localization.Get("ACTIVITY_TITLE_75"), id));
                }
            }
        }
    }

    /// <summary>
    /// Asks the server to unlock or upgrade the slot in TrainingId; the 1683 reply raises the local
    /// level by one.
    /// </summary>
    private void TraniningOpenLv()
    {
        protocol.UpgradeTrainingCS up = new protocol.UpgradeTrainingCS();
        up.itemId = TrainingId;
        HttpMgr.HttpCmdRequest<protocol.UpgradeTrainingCS>(KKNetworkProtocol.ProtocolId.E_ELF_CENTER_1683, up);
    }

    /// <summary>
    /// Stages a card for training: finds the first slot that is unlocked, has no pet and still
    /// shows its idle "Open_No" state, hides the cost and upgrade button, shows Start carrying
    /// "itemId+cardId", and clones the card cell into the slot. Clicking an already highlighted
    /// card does nothing; an empty cell or no free slot shows a popup.
    /// </summary>
    private void OnClickTrainingRightBtn(GameObject obj)
    {
        string strs = obj.name;
        string[] newString = strs.Split('+');
        string IndexNum = newString[0];
        string temp = newString.Length >= 2 ? newString[1] : "1";

        long id = long.Parse(temp);
        bool isOk = false;

        if (temp != "0")
        {
            if (!obj.transform.Find("Select").gameObject.active)
            {
                foreach (int res in KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterTraining.Keys)
                {
                    int itemID = KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterTraining[res].itemId;
                    // Slot objects must exist for every entry in m_ElfCenterTraining, which
                    // SetElfTrainingLeftUI guarantees while the training panel is shown.
                    GameObject tempObj = m_DicObjOther[itemID].transform.Find("Pos/Open_No").gameObject;
                    if (KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterTraining[res].level > 0 && KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterTraining[res].petId == 0 && tempObj.active)
                    {
                        tempObj.SetActive(false);
                        m_DicObjOther[itemID].transform.Find("Deplete").gameObject.SetActive(false);
                        m_DicObjOther[itemID].transform.Find("Btn/Lv").gameObject.SetActive(false);
                        m_DicObjOther[itemID].transform.Find("Btn/Start/Label").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_68");
                        GameObject tempObj2 = m_DicObjOther[itemID].transform.Find("Btn/Start").gameObject;
                        tempObj2.SetActive(true);
                        tempObj2.transform.Find("data").GetComponent<UILabel>().text = itemID.ToString() + "+" + temp;
                        UIEventListener.Get(tempObj2).onClick = OnClickStartTraniningBtn;

                        // The clone is scaled to 1.2, and clicking it unstages the card through
                        // OnClickNoStartTraniningBtn.
                        GameObject UICharacterSlot = KKSingleton<KKUISystem>.Instance.InstantiateObject(obj, m_DicObjOther[itemID].transform.Find("Pos").transform);

                        if (UICharacterSlot.transform.Find("UICharacterReviewSlot(Clone)/UICharacterIconSet(Clone)"))
                        {
                            UICharacterSlot.transform.Find("UICharacterReviewSlot(Clone)/UICharacterIconSet(Clone)/LvLabel").gameObject.SetActive(false);
                        }

                        UICharacterSlot.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
                        UIEventListener.Get(UICharacterSlot).onClick = OnClickNoStartTraniningBtn;
                        isOk = true;
                        UICharacterSlot.name = itemID.ToString() + "+" + temp;

                        obj.transform.Find("Select").gameObject.SetActive(true);

                        m_DicObjOther3[itemID] = UICharacterSlot;

                        break;
                    }
                }
            }
            else
            {
                isOk = true;
            }
        }

        if (!isOk)
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("ACTIVITY_TITLE_76"));
        }
    }

    /// <summary>
    /// Unstages a card: the clone's name "itemId+cardId" gives the slot and card, the list
    /// highlight of that card is cleared, the slot's idle widgets come back and the clone is
    /// destroyed.
    /// </summary>
    private void OnClickNoStartTraniningBtn(GameObject obj)
    {
        string strs = obj.name;
        string[] newString = strs.Split('+');
        string temp1 = newString[0];
        string temp2 = newString.Length >= 2 ? newString[1] : "1";
        int itemID = int.Parse(temp1);

        foreach (int res in m_DicObjIcon2.Keys)
        {
            if (m_DicObjIcon2[res].transform.Find("data").GetComponent<UILabel>().text == temp2)
            {
                m_DicObjIcon2[res].transform.Find("Select").gameObject.SetActive(false);
                break;
            }
        }

        m_DicObjOther[itemID].transform.Find("Pos/Open_No").gameObject.SetActive(true);
        m_DicObjOther[itemID].transform.Find("Deplete").gameObject.SetActive(true);
        m_DicObjOther[itemID].transform.Find("Btn/Lv").gameObject.SetActive(true);
        m_DicObjOther[itemID].transform.Find("Btn/Start").gameObject.SetActive(false);

        if (m_DicObjOther3.ContainsKey(itemID))
        {
            GameObject.Destroy(m_DicObjOther3[itemID]);
        }
        m_DicObjOther3.Remove(itemID);
    }

    /// <summary>
    /// Starts training (type 1) for the staged card; the item and card ids are remembered so
    /// SetOtherUIs can turn the slot into its training state.
    /// </summary>
    private void OnClickStartTraniningBtn(GameObject obj)
    {
        string strs = obj.transform.Find("data").GetComponent<UILabel>().text;
        string[] newString = strs.Split('+');
        string temp1 = newString[0];
        string temp2 = newString.Length >= 2 ? newString[1] : "1";
        int itemId = int.Parse(temp1);
        long petId = long.Parse(temp2);

        StarItemId = itemId;
        StarCardId = petId;
        StarType = 1;

        protocol.StartTrainingPetCS start = new protocol.StartTrainingPetCS();
        start.type = 1;
        start.itemId = itemId;
        start.petId = petId;
        HttpMgr.HttpCmdRequest<protocol.StartTrainingPetCS>(KKNetworkProtocol.ProtocolId.E_ELF_CENTER_1682, start);
    }

    /// <summary>
    /// Ends training for a slot (type 2); SetOtherUIs then returns the slot to its idle state and
    /// updates the card's level label.
    /// </summary>
    private void OnClickOverTraniningBtn(GameObject obj)
    {
        string strs = obj.transform.Find("data").GetComponent<UILabel>().text;
        string[] newString = strs.Split('+');
        string temp1 = newString[0];
        string temp2 = newString.Length >= 2 ? newString[1] : "1";
        int itemId = int.Parse(temp1);
        long petId = long.Parse(temp2);

        StarItemId = itemId;
        StarCardId = petId;
        StarType = 2;

        protocol.StartTrainingPetCS start = new protocol.StartTrainingPetCS();
        start.type = 2;
        start.itemId = itemId;
        start.petId = petId;
        HttpMgr.HttpCmdRequest<protocol.StartTrainingPetCS>(KKNetworkProtocol.ProtocolId.E_ELF_CENTER_1682, start);
    }

    /// <summary>
    /// Finishes one slot at once (type 3); SetOtherUIs then resets its experience, shows the new
    /// level and checks for skill unlocks.
    /// </summary>
    private void OnClickBillingTraniningBtn(GameObject obj)
    {
        string strs = obj.transform.Find("data").GetComponent<UILabel>().text;
        string[] newString = strs.Split('+');
        string temp1 = newString[0];
        string temp2 = newString.Length >= 2 ? newString[1] : "1";
        int itemId = int.Parse(temp1);
        long petId = long.Parse(temp2);

        StarItemId = itemId;
        StarCardId = petId;
        StarType = 3;

        protocol.StartTrainingPetCS start = new protocol.StartTrainingPetCS();
        start.type = 3;
        start.itemId = itemId;
        start.petId = petId;
        HttpMgr.HttpCmdRequest<protocol.StartTrainingPetCS>(KKNetworkProtocol.ProtocolId.E_ELF_CENTER_1682, start);
    }

    /// <summary>
    /// The list scroll bar is visible only while a cell is held down.
    /// </summary>
    private void OnPressTrainingRightBtn(GameObject obj, bool Pressed)
    {
        if (Pressed)
        {
            m_DicObjIcon1[0].transform.Find("ScrollBar").gameObject.SetActive(true);
        }
        else
        {
            m_DicObjIcon1[0].transform.Find("ScrollBar").gameObject.SetActive(false);
        }
    }

    // 我的精灵机器
    private void SetMyComputerUI()
    {
        // Level sort is forced and the working formation string is reloaded from the data manager,
        // discarding local edits, before both sides are drawn.
        KKSingleton<KKUIDataMgr>.Instance.m_ElfHomeStyle = ElfHomeStyle.ELF_GO_DJ;
        m_PveChangeStr = KKSingleton<KKUIDataMgr>.Instance.GetFormationPVE().m_FormationInfo;
        SetMyComputerLeftUI();
        SetMyComputerRightUI();
    }

    // 我的精灵机器 左边
    private void SetMyComputerLeftUI()
    {
        foreach (int res in m_DicLeftObjIcon.Keys)
        {
            if (m_DicLeftObjIcon[res] != null)
            {
                GameObject.Destroy(m_DicLeftObjIcon[res]);
            }
        }
        m_DicLeftObjIcon.Clear();
        m_DicLeftCardIcon.Clear();

        for (int i = 3; i < 9; i++)
        {
            m_ElfCenter.m_Obj[i].name = "Pos" + (i - 2).ToString();
            m_ElfCenter.m_Obj[i].transform.Find("Up").gameObject.SetActive(false);
        }

        List<protocol.Card> cardList = KKCharacterDataMgr.SharedInstance().GetPbCharacterList();
        string[] tempFomer = m_PveChangeStr.Split(',');

        // Moves every non-zero id forward into the first empty entry. "0,5,0,7,0,0" becomes
        // "5,0,0,7,0,0" after the first step and "5,7,0,0,0,0" after the second.
        for (int i = 0; i < tempFomer.Length - 1; i++)
        {
            if (tempFomer[i] == "0")
            {
                for (int j = i + 1; j < tempFomer.Length; j++)
                {
                    if (tempFomer[j] != "0")
                    {
                        tempFomer[i] = tempFomer[j];
                        tempFomer[j] = "0";
                        break;
                    }
                }
            }
        }

        // The string is rebuilt from exactly six entries, so the formation string has to split
        // into at least six parts.
        m_PveChangeStr = tempFomer[0] + "," + tempFomer[1] + "," + tempFomer[2] + "," + tempFomer[3] + "," + tempFomer[4] + "," + tempFomer[5];

        UpdatePvEFormation();

        int n = 0;
        for (int x = 0; x < cardList.Count; x++)
        {
            if (KKCharacterDataMgr.IsImprMat(cardList[x]))
            {
                continue;
            }
            for (int i = 0; i < tempFomer.Length; i++)
            {
                if (cardList[x].id == int.Parse(tempFomer[i]))
                {
                    GameObject UICharacterSlot = KKUICharacterReviewSlot.CreateByCardInfo(cardList[x], false);
                    UICharacterSlot.transform.parent = m_ElfCenter.m_Obj[3 + i].transform;
                    UICharacterSlot.transform.Find("BgSprite1").GetComponent<UISprite>().depth = 2;
                    UICharacterSlot.transform.localPosition = new Vector3(0f, -2f, 0f);
                    UICharacterSlot.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);
                    if (UICharacterSlot.transform.Find("UICharacterIconSet(Clone)"))
                    {
                        UICharacterSlot.transform.Find("UICharacterIconSet(Clone)/IconSprite").GetComponent<UISprite>().depth = 3;
                        UICharacterSlot.transform.Find("UICharacterIconSet(Clone)/NameLabel").gameObject.SetActive(false);
                    }
                    // The slot name becomes "slotNumber+cardId", for example "2+57", which
                    // OnClickLeftIconButton and OnClickUpComputerButton split on '+'.
                    m_ElfCenter.m_Obj[3 + i].name = (i + 1).ToString() + "+" + cardList[x].id.ToString();
                    UICharacterSlot.transform.GetComponent<BoxCollider>().enabled = false;
                    if (cardList[x].locked)
                    {
                        m_ElfCenter.m_Obj[3 + i].transform.Find("ElfCenterIcon/IconLock").gameObject.SetActive(true);
                    }
                    UICharacterSlot.name = cardList[x].id.ToString();
                    // The icon is named after the card id so OnClickUpComputerButton can find it
                    // by that id.
                    m_DicLeftObjIcon[i + 1] = UICharacterSlot;

                    UIEventListener.Get(m_ElfCenter.m_Obj[3 + i]).onClick = OnClickLeftIconButton;
                    n++;
                }
            }
        }

        // Selection markers are cleared to match m_DicLeftCardIcon, which was emptied at the
        // start.
        for (int i = 3; i < 9; i ++ )
            m_ElfCenter.m_Obj[i].transform.Find("ElfCenterIcon/Select").gameObject.SetActive(false);
        m_TeXiaoComputer = false;
    }

    // 我的精灵机器中间
    private void SetMyComputerBetweenUI(long id)
    {
        ClearMyComputerBetweenUI();

        protocol.Card cardId = KKCharacterDataMgr.SharedInstance().GetPbCard(id);
        GameObject avatar = KKAvatarMgr.SharedInstance().CreateUiAvatarWithAnimation(id);
        GameObject prefab = (GameObject)Resources.Load("Characters/UICharacterContainer");

        string str = string.Empty;
        LocalDataProto.KKLocalCharacterInfo temp = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(id);

        for (int i = 0; i < cardId.star; i++)
        {
            str += "1";
        }

        if (avatar != null && cardId != null)
        {
            m_ElfCenter.m_Obj[11].gameObject.SetActive(false);
            m_ElfCenter.m_Obj[10].gameObject.SetActive(true);
            m_ElfCenter.m_Label[2].text = "Lv." + cardId.level.ToString();
            m_ElfCenter.m_Obj[76].transform.Find("data").GetComponent<UILabel>().text = cardId.id.ToString();
            m_ElfCenter.m_Label[3].text = str;
            // 计算战斗
            m_ElfCenter.m_Label[49].text = KKCharacterDataMgr.GetCombatPowerValue(cardId.id).ToString();
            m_ElfCenter.m_Label[4].text = string.Empty;
            // A blank name or a single space falls back to the template name.
            if (cardId.name == string.Empty || cardId.name == " ")
            {
                // White quality writes the plain name into label 4; other qualities are drawn into
                // label 50 by SetNameByQuality while label 4 stays empty.
                if (cardId.quality == (int)KKColorType.KKWHITE)
                {
                    m_ElfCenter.m_Label[4].text = temp.m_name;
                }
                else
                {
                    KKCharacterDataMgr.SetNameByQuality(temp.m_name, cardId.quality, m_ElfCenter.m_Label[50]);
                }
            }
            else
            {
                if (cardId.quality == (int)KKColorType.KKWHITE)
                {
                    m_ElfCenter.m_Label[4].text = cardId.name;
                }
                else
                {
                    KKCharacterDataMgr.SetNameByQuality(cardId.name, cardId.quality, m_ElfCenter.m_Label[50]);
                }
                
            }

            KKCharacterDataMgr.SetPetRareLabel(cardId, m_ElfCenter.m_Label[6]);
            m_ElfCenter.m_Label[8].text = Localization.Get("ELFPOKEINDEX_TYPE_" + cardId.personalityId);

            if (temp.m_elementType1 >= 0)
            {
                if (temp.m_elementType2 >= 0)
                {
                    m_ElfCenter.m_Obj[12].gameObject.SetActive(true);
                    m_ElfCenter.m_Obj[13].gameObject.SetActive(true);
                    m_ElfCenter.m_Obj[12].GetComponent<UISprite>().spriteName = "element_type_" + temp.m_elementType1;
                    m_ElfCenter.m_Obj[13].GetComponent<UISprite>().spriteName = "element_type_" + temp.m_elementType2;

                    m_ElfCenter.m_Label[10].text = Localization.Get("ELEMENT_TYPE_EX_" + temp.m_elementType1);
                    m_ElfCenter.m_Label[11].text = Localization.Get("ELEMENT_TYPE_EX_" + temp.m_elementType2);
                }
                else
                {
                    m_ElfCenter.m_Obj[14].gameObject.SetActive(true);
                    m_ElfCenter.m_Obj[14].GetComponent<UISprite>().spriteName = "element_type_" + temp.m_elementType1;
                    m_ElfCenter.m_Label[20].text = Localization.Get("ELEMENT_TYPE_EX_" + temp.m_elementType1);
                }
            }

            avatar.transform.parent = m_ElfCenter.m_Obj[10].transform;

            if (temp.m_elementType1 == (int)ElementType.ELEMENT_TYPE_FLY || temp.m_elementType2 == (int)ElementType.ELEMENT_TYPE_FLY)
            {
                avatar.transform.localPosition = new Vector3(0f, -177f, -338f);
            }
            else
            {
                avatar.transform.localPosition = new Vector3(0f, -137f, -338f);
            }

            avatar.transform.localRotation = new Quaternion(0, 0, 0, 0);

            //j000智者核心使用KKPet缩放比 
            if (cardId.cardId == 170100250)
            {
                avatar.transform.localScale = new Vector3(130, 130, 130);
            }
            else
            {
                avatar.transform.localScale = new Vector3(150, 150, 150);
            }

            GameObject prefab2 = KKSingleton<KKUISystem>.Instance.InstantiateObject(prefab, avatar.transform);
            prefab2.transform.localScale = new Vector3(0.008f, 0.008f, 0.008f);

            // Key 0 is free here because formation icons use keys 1 to 6.
            m_DicLeftObjIcon[0] = prefab2;

            m_DicPetObj[0] = avatar;
        }
        KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.DelayShowTex(m_ElfCenter.m_Texture[0], m_ElfCenter.m_Camera[0], 426, 438);
    }

    /// <summary>
    /// Returns the centre to its empty state and destroys the avatar; the container stored under it
    /// is a child of the avatar and goes with it. Labels 2 to 11 are blanked and their captions
    /// restored, and button 76's data is set to "0".
    /// </summary>
    private void ClearMyComputerBetweenUI()
    {
        m_ElfCenter.m_Obj[11].gameObject.SetActive(true);
        m_ElfCenter.m_Obj[10].gameObject.SetActive(false);
        m_ElfCenter.m_Obj[12].gameObject.SetActive(false);
        m_ElfCenter.m_Obj[13].gameObject.SetActive(false);
        m_ElfCenter.m_Obj[14].gameObject.SetActive(false);

        m_ElfCenter.m_Texture[0].mainTexture = null;

        foreach (int res in m_DicPetObj.Keys)
        {
            if (m_DicPetObj[res] != null)
            {
                GameObject.Destroy(m_DicPetObj[res]);
            }
        }

        for (int i = 2; i < 12; i++)
        {
            m_ElfCenter.m_Label[i].text = string.Empty;
        }
        m_ElfCenter.m_Label[5].text = Localization.Get("RARE_NONE");
        m_ElfCenter.m_Label[7].text = Localization.Get("ACTIVITY_TITLE_42");
        m_ElfCenter.m_Label[9].text = Localization.Get("ACTIVITY_TITLE_43");
        m_ElfCenter.m_Label[20].text = string.Empty;

        m_ElfCenter.m_Label[4].text = Localization.Get("ACTIVITY_TITLE_107");
        m_ElfCenter.m_Label[6].text = Localization.Get("ACTIVITY_TITLE_108");
        m_ElfCenter.m_Label[8].text = Localization.Get("ACTIVITY_TITLE_108");

        m_ElfCenter.m_Label[49].text = string.Empty;
        m_ElfCenter.m_Label[50].text = string.Empty;

        m_ElfCenter.m_Obj[76].transform.Find("data").GetComponent<UILabel>().text = "0";
    }

    /// <summary>
    /// Turns the avatar about its y axis by the horizontal drag and turns the container under it by
    /// the same amount the opposite way in its local frame.
    /// </summary>
    private void OnClickDrag(GameObject go, Vector2 delta)
    {
        if (m_DicPetObj.ContainsKey(0))
        {
            if (m_DicPetObj[0] != null)
            {
                m_DicPetObj[0].transform.localEulerAngles = new Vector3(m_DicPetObj[0].transform.localEulerAngles.x, m_DicPetObj[0].transform.localEulerAngles.y - delta.x, m_DicPetObj[0].transform.localEulerAngles.z);
            }
        }

        if (m_DicLeftObjIcon.ContainsKey(0))
        {
            if (m_DicLeftObjIcon[0] != null)
            {
                m_DicLeftObjIcon[0].transform.localEulerAngles = new Vector3(m_DicLeftObjIcon[0].transform.localEulerAngles.x, m_DicLeftObjIcon[0].transform.localEulerAngles.y + delta.x, m_DicLeftObjIcon[0].transform.localEulerAngles.z);
            }
        }
    }

    private void OnClickTraningCloseListBtn(GameObject obj)
    {
        if (m_ElfCenter.m_Obj[54].active)
        {
            m_ElfCenter.m_Obj[54].SetActive(false);
        }
    }

    /// <summary>
    /// Opens the training sort menu with a scale tween from zero height to full size over 0.2
    /// seconds; the reset and storage menus below open the same way.
    /// </summary>
    private void OnClickTraningListBtn(GameObject obj)
    {
        if (!m_ElfCenter.m_Obj[54].active)
        {
            m_ElfCenter.m_Obj[54].SetActive(true);
            KKSingleton<KKUISystem>.Instance.AddTweenSprintNew(m_ElfCenter.m_Obj[54], 0.2f, new Vector3(1f, 0f, 1f), new Vector3(1f, 1f, 1f));
        }
    }

    private void OnClickResetListBtn(GameObject obj)
    {
        if (!m_ElfCenter.m_Obj[65].active)
        {
            m_ElfCenter.m_Obj[65].SetActive(true);
            KKSingleton<KKUISystem>.Instance.AddTweenSprintNew(m_ElfCenter.m_Obj[65], 0.2f, new Vector3(1f, 0f, 1f), new Vector3(1f, 1f, 1f));
        }
    }

    /// <summary>
    /// The sort buttons of each menu set rarity (XY), quality (PJ), level (DJ) or star (XS) order,
    /// rebuild only that panel's card list and close the menu.
    /// </summary>
    private void OnClickTraningPrBtn(GameObject obj)
    {
        KKSingleton<KKUIDataMgr>.Instance.m_ElfTraningStyle = ElfTraningStyle.ELF_GO_XY;
        SetElfTrainingRightUI();
        if (m_ElfCenter.m_Obj[54].active)
        {
            m_ElfCenter.m_Obj[54].SetActive(false);
        }
    }

    private void OnClickTraningPzBtn(GameObject obj)
    {
        KKSingleton<KKUIDataMgr>.Instance.m_ElfTraningStyle = ElfTraningStyle.ELF_GO_PJ;
        SetElfTrainingRightUI();
        if (m_ElfCenter.m_Obj[54].active)
        {
            m_ElfCenter.m_Obj[54].SetActive(false);
        }
    }

    private void OnClickTraningLvBtn(GameObject obj)
    {
        KKSingleton<KKUIDataMgr>.Instance.m_ElfTraningStyle = ElfTraningStyle.ELF_GO_DJ;
        SetElfTrainingRightUI();
        if (m_ElfCenter.m_Obj[54].active)
        {
            m_ElfCenter.m_Obj[54].SetActive(false);
        }
    }

    private void OnClickTraningStarBtn(GameObject obj)
    {
        KKSingleton<KKUIDataMgr>.Instance.m_ElfTraningStyle = ElfTraningStyle.ELF_GO_XS;
        SetElfTrainingRightUI();
        if (m_ElfCenter.m_Obj[54].active)
        {
            m_ElfCenter.m_Obj[54].SetActive(false);
        }
    }

    private void OnClickResetCloseListBtn(GameObject obj)
    {
        if (m_ElfCenter.m_Obj[65].active)
        {
            m_ElfCenter.m_Obj[65].SetActive(false);
        }
    }

    private void OnClickResetPrBtn(GameObject obj)
    {
        KKSingleton<KKUIDataMgr>.Instance.m_ElfReseStyle = ElfTraningStyle.ELF_GO_XY;
        SetReseRightUI();
        if (m_ElfCenter.m_Obj[65].active)
        {
            m_ElfCenter.m_Obj[65].SetActive(false);
        }
    }

    private void OnClickResetPzBtn(GameObject obj)
    {
        KKSingleton<KKUIDataMgr>.Instance.m_ElfReseStyle = ElfTraningStyle.ELF_GO_PJ;
        SetReseRightUI();
        if (m_ElfCenter.m_Obj[65].active)
        {
            m_ElfCenter.m_Obj[65].SetActive(false);
        }
    }

    private void OnClickResetLvBtn(GameObject obj)
    {
        KKSingleton<KKUIDataMgr>.Instance.m_ElfReseStyle = ElfTraningStyle.ELF_GO_DJ;
        SetReseRightUI();
        if (m_ElfCenter.m_Obj[65].active)
        {
            m_ElfCenter.m_Obj[65].SetActive(false);
        }
    }

    private void OnClickResetStarBtn(GameObject obj)
    {
        KKSingleton<KKUIDataMgr>.Instance.m_ElfReseStyle = ElfTraningStyle.ELF_GO_XS;
        SetReseRightUI();
        if (m_ElfCenter.m_Obj[65].active)
        {
            m_ElfCenter.m_Obj[65].SetActive(false);
        }
    }


    private void OnClickCloseListBtn(GameObject obj)
    {
        if (m_ElfCenter.m_Obj[47].active)
        {
            m_ElfCenter.m_Obj[47].SetActive(false);
        }
    }

    private void OnClickListBtn(GameObject obj)
    {
        if (!m_ElfCenter.m_Obj[47].active)
        {
            m_ElfCenter.m_Obj[47].SetActive(true);
            KKSingleton<KKUISystem>.Instance.AddTweenSprintNew(m_ElfCenter.m_Obj[47], 0.2f, new Vector3(1f, 0f, 1f), new Vector3(1f, 1f, 1f));
        }
    }

    private void OnClickPrBtn(GameObject obj)
    {
        KKSingleton<KKUIDataMgr>.Instance.m_ElfHomeStyle = ElfHomeStyle.ELF_GO_XY;
        SetMyComputerRightUI();
        if (m_ElfCenter.m_Obj[47].active)
        {
            m_ElfCenter.m_Obj[47].SetActive(false);
        }
    }

    private void OnClickPzBtn(GameObject obj)
    {
        KKSingleton<KKUIDataMgr>.Instance.m_ElfHomeStyle = ElfHomeStyle.ELF_GO_PJ;
        SetMyComputerRightUI();
        if (m_ElfCenter.m_Obj[47].active)
        {
            m_ElfCenter.m_Obj[47].SetActive(false);
        }
    }

    private void OnClickLvBtn(GameObject obj)
    {
        KKSingleton<KKUIDataMgr>.Instance.m_ElfHomeStyle = ElfHomeStyle.ELF_GO_DJ;
        SetMyComputerRightUI();
        if (m_ElfCenter.m_Obj[47].active)
        {
            m_ElfCenter.m_Obj[47].SetActive(false);
        }
    }

    private void OnClickStarBtn(GameObject obj)
    {
        KKSingleton<KKUIDataMgr>.Instance.m_ElfHomeStyle = ElfHomeStyle.ELF_GO_XS;
        SetMyComputerRightUI();
        if (m_ElfCenter.m_Obj[47].active)
        {
            m_ElfCenter.m_Obj[47].SetActive(false);
        }
    }

    // 我的精灵机器 右边
    private void SetMyComputerRightUI()
    {
        foreach (int res in m_DicObjIcon1.Keys)
        {
            if (m_DicObjIcon1[res] != null)
            {
                GameObject.Destroy(m_DicObjIcon1[res]);
            }
        }
        m_DicObjIcon1.Clear();

        foreach (int res in m_DicObjIcon2.Keys)
        {
            if (m_DicObjIcon2[res] != null)
            {
                GameObject.Destroy(m_DicObjIcon2[res]);
            }
        }
        m_DicObjIcon2.Clear();

        foreach (long res in m_DicCardIcon.Keys)
        {
            if (m_DicCardIcon[res] != null)
            {
                GameObject.Destroy(m_DicCardIcon[res]);
            }
        }
        m_DicCardIcon.Clear();

        Vector3 position = new Vector3(0f, -35f, 0f);
        Vector4 clipRange = new Vector4(0f, 0f, 400f, 390f);
        Vector3 localPositionGrid = new Vector3(0f, 142f, 0);

        // Four cells per row at 95 by 95, stored at key 0 of m_DicObjIcon1.
        KKSingleton<KKUISystem>.Instance.AddScrollView(3, m_ElfCenter.m_Tran[0], position, clipRange, localPositionGrid, 4, 95, 95, m_DicObjIcon1);

        GameObject prefabIcon = (GameObject)Resources.Load("Windows/ElfCenterIcon");
        List<protocol.Card> cardList = KKCharacterDataMgr.SharedInstance().GetPbCharacterList();
        string[] tempFomer = m_PveChangeStr.Split(',');
        int n = 0;
        int backValue = 0;
        int NewValue = 0;
        int backCrystalValue = 0;
        bool isOk = true;
        int numNow = KKPlayer.sharedInstance().GetCharacterCapacity();
        // A known expanded size that differs from the player's reported capacity is used instead.
        if (m_NewPetPackNum != 0 && m_NewPetPackNum != numNow)
        {
            numNow = m_NewPetPackNum;
        }

        m_OldPetPackNum = numNow;

        // Takes the first store entry larger than the current size. With entries 50, 60, 70 and a
        // size of 50, the next size is 60 with that entry's gold and crystal costs; when no entry
        // is larger, no expansion cell is added.
        for (int i = 0; i < KKSingleton<KKUIDataMgr>.Instance.m_PmStoreXml.Count; i++)
        {
            if (KKSingleton<KKUIDataMgr>.Instance.m_PmStoreXml[i].m_StoreContent > numNow)
            {
                NewValue = KKSingleton<KKUIDataMgr>.Instance.m_PmStoreXml[i].m_StoreContent;
                backValue = KKSingleton<KKUIDataMgr>.Instance.m_PmStoreXml[i].m_UnlockGoldCost;
                backCrystalValue = KKSingleton<KKUIDataMgr>.Instance.m_PmStoreXml[i].m_UnlockCrystalCost;
                isOk = false;
                break;
            }
        }

        if (m_DicObjIcon1.ContainsKey(0))
        {
            Transform tran = m_DicObjIcon1[0].transform.Find("Grid").transform;

            for (int i = 0; i < numNow; i++)
            {
                GameObject objIcon = KKSingleton<KKUISystem>.Instance.InstantiateObject(prefabIcon, tran);
                objIcon.name = (i + 1).ToString();
                // data1 "0" marks an empty cell; OnClickRightIconButton ignores such cells and
                // OnClickUpComputerButton fills the first one.
                objIcon.transform.Find("data1").GetComponent<UILabel>().text = "0";
                m_DicObjIcon2[i] = objIcon;
                UIEventListener.Get(objIcon).onClick = OnClickRightIconButton;
            }

            if (!isOk)
            {
                m_PetPackObj = null;
                GameObject objIcon = KKSingleton<KKUISystem>.Instance.InstantiateObject(prefabIcon, tran);
                objIcon.transform.Find("Bg").GetComponent<UISprite>().SetGray();
                objIcon.transform.Find("Lock").gameObject.SetActive(true);
                // The gold and crystal costs go into the purchase buttons' data labels, which
                // their handlers parse.
                m_ElfCenter.m_Obj[36].transform.Find("data").GetComponent<UILabel>().text = backValue.ToString();
                m_ElfCenter.m_Obj[37].transform.Find("data").GetComponent<UILabel>().text = backCrystalValue.ToString();
                m_ElfCenter.m_Label[43].text = string.Format(Localization.Get("ACTIVITY_TITLE_84"), backValue, backCrystalValue, NewValue);
                m_DicObjIcon2[200] = objIcon;
                UIEventListener.Get(objIcon).onClick = OnClickLvPetPackBtn;
                m_PetPackObj = objIcon;
            }
        }

        List<protocol.Card> newList = new List<protocol.Card>();
        switch (KKSingleton<KKUIDataMgr>.Instance.m_ElfHomeStyle)
        {
            case ElfHomeStyle.ELF_GO_XY:
                for (int j = 6; j > 0; j--)
                {
                    for (int i = 0; i < cardList.Count; i++)
                    {
                        if (KKCharacterDataMgr.IsImprMat(cardList[i]))
                        {
                            continue;
                        }
                        LocalDataProto.KKLocalCharacterInfo temp = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(cardList[i].cardId);
                        if (temp.m_rare == j)
                        {
                            newList.Add(cardList[i]);
                        }
                    }
                }
                break;
            case ElfHomeStyle.ELF_GO_PJ:
                for (int j = 15; j > 0; j--)
                {
                    for (int i = 0; i < cardList.Count; i++)
                    {
                        if (KKCharacterDataMgr.IsImprMat(cardList[i]))
                        {
                            continue;
                        }
                        if (cardList[i].quality == j)
                        {
                            newList.Add(cardList[i]);
                        }
                    }
                }
                break;
            case ElfHomeStyle.ELF_GO_DJ:
                for (int j = 120; j > 0; j--)
                {
                    for (int i = 0; i < cardList.Count; i++)
                    {
                        if (KKCharacterDataMgr.IsImprMat(cardList[i]))
                        {
                            continue;
                        }
                        if (cardList[i].level == j)
                        {
                            newList.Add(cardList[i]);
                        }
                    }
                }
                break;
            case ElfHomeStyle.ELF_GO_XS:
                for (int j = 10; j > 0; j--)
                {
                    for (int i = 0; i < cardList.Count; i++)
                    {
                        if (KKCharacterDataMgr.IsImprMat(cardList[i]))
                        {
                            continue;
                        }
                        if (cardList[i].star == j)
                        {
                            newList.Add(cardList[i]);
                        }
                    }
                }
                break;
        }

        for (int i = 0; i < newList.Count; i++)
        {
            if (KKCharacterDataMgr.IsImprMat(newList[i]))
            {
                continue;
            }
            bool isCreate = false;

            // Cards in the working formation are left out of the storage list.
            for (int j = 0; j < tempFomer.Length; j++)
            {
                if (newList[i].id == int.Parse(tempFomer[j]))
                {
                    isCreate = true;
                }
            }

            if (!isCreate)
            {
                // Placement stops once n passes the last numbered cell, so cards beyond the
                // capacity are not shown.
                if (m_DicObjIcon2.ContainsKey(n))
                {
                    GameObject UICharacterSlot = KKUICharacterReviewSlot.CreateByCardInfo(newList[i], false);
                    UICharacterSlot.transform.parent = m_DicObjIcon2[n].transform;
                    UICharacterSlot.transform.localPosition = new Vector3(0f, -2f, 0f);
                    UICharacterSlot.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);
                    if (UICharacterSlot.transform.Find("UICharacterIconSet(Clone)"))
                    {
                        UICharacterSlot.transform.Find("UICharacterIconSet(Clone)/NameLabel").gameObject.SetActive(false);
                    }
                    m_DicObjIcon2[n].transform.Find("data1").GetComponent<UILabel>().text = newList[i].id.ToString();
                    UICharacterSlot.transform.GetComponent<BoxCollider>().enabled = false;
                    if (newList[i].locked)
                    {
                        m_DicObjIcon2[n].transform.Find("IconLock").gameObject.SetActive(true);
                    }
                    n++;
                    m_NowPetNum = n;
                }
            }
            m_ElfCenter.m_Label[12].text = Localization.Get("ACTIVITY_TITLE_44") + " " + n.ToString() + "/" + numNow.ToString();
        }
    }

    private void OnClickLvPetPackBtn(GameObject obj)
    {
        m_ElfCenter.m_Obj[34].SetActive(true);
        KKSingleton<KKUISystem>.Instance.AddTweenSprint("TweenScale", m_ElfCenter.m_Obj[35], 0.2f);
    }

    /// <summary>
    /// Closes the purchase panel and, when the gold check in OpenRechargeGold passes for the cost
    /// in the data label, sends the expansion request with cost type 1.
    /// </summary>
    private void OnClickElfPetPackGoldBtn(GameObject obj)
    {
        m_ElfCenter.m_Obj[34].SetActive(false);
        string temp = obj.transform.Find("data").GetComponent<UILabel>().text;
        if (temp != string.Empty)
        {
            int value = int.Parse(temp);

            if (KKSingleton<KKUISystem>.Instance.OpenRechargeGold(value))
            {
                Debug.LogError("sddddddddddd==" + value);
                protocol.ExtendBakcsackCS elfPet = new protocol.ExtendBakcsackCS();

                elfPet.type = 1;
                elfPet.costType = 1;
                HttpMgr.HttpCmdRequest<protocol.ExtendBakcsackCS>(KKNetworkProtocol.ProtocolId.E_ELF_CENTER_7006, elfPet);
            }
        }
    }

    /// <summary>
    /// Same as the gold button, checked with OpenRechargeDiamond and sent with cost type 2.
    /// </summary>
    private void OnClickElfPetPackDiamondBtn(GameObject obj)
    {
        m_ElfCenter.m_Obj[34].SetActive(false);
        string temp = obj.transform.Find("data").GetComponent<UILabel>().text;
        if (temp != string.Empty)
        {
            int value = int.Parse(temp);
            if (KKSingleton<KKUISystem>.Instance.OpenRechargeDiamond(value))
            {
                protocol.ExtendBakcsackCS elfPet = new protocol.ExtendBakcsackCS();
                elfPet.type = 1;
                elfPet.costType = 2;
                HttpMgr.HttpCmdRequest<protocol.ExtendBakcsackCS>(KKNetworkProtocol.ProtocolId.E_ELF_CENTER_7006, elfPet);
            }
        }
    }

    private void OnClickElfPetPackNoBtn(GameObject obj)
    {
        m_ElfCenter.m_Obj[34].SetActive(false);
    }

    /// <summary>
    /// Empty slots are named "Pos1" to "Pos6" and ignored; a filled slot named "slot+cardId"
    /// toggles its selection, and selecting also shows the card in the centre.
    /// </summary>
    private void OnClickLeftIconButton(GameObject obj)
    {
        bool isOk = false;
        for (int i = 1; i < 7; i++)
        {
            if (obj.name == "Pos" + i.ToString())
            {
                isOk = true;
                break;
            }
        }

        if (!isOk)
        {
            string strs = obj.name;
            string[] newString = strs.Split('+');
            string temp1 = newString[0];
            string temp2 = newString.Length >= 2 ? newString[1] : "1";

            long id = long.Parse(temp2);

            if (obj.transform.Find("ElfCenterIcon/Select").gameObject.active)
            {
                RemoveComputerLeftSelect(id);
                obj.transform.Find("ElfCenterIcon/Select").gameObject.SetActive(false);
            }
            else
            {
                AddComputerLeftSelect(id, obj);
                obj.transform.Find("ElfCenterIcon/Select").gameObject.SetActive(true);
            }
        }
    }

    private void AddComputerLeftSelect(long key, GameObject obj)
    {
        m_DicLeftCardIcon[key] = obj;
        SetMyComputerBetweenUI(key);
    }

    private void RemoveComputerLeftSelect(long key)
    {
        if (m_DicLeftCardIcon.ContainsKey(key))
        {
            m_DicLeftCardIcon.Remove(key);
        }
    }

    /// <summary>
    /// data1 holds the card id or "0" for an empty cell; selecting adds the cell to m_DicCardIcon
    /// and shows the card in the centre, clicking again removes it.
    /// </summary>
    private void OnClickRightIconButton(GameObject obj)
    {
        string strs = obj.transform.Find("data1").GetComponent<UILabel>().text;
        long id = long.Parse(strs);

        if (strs != "0")
        {
            if (obj.transform.Find("Select").gameObject.active)
            {
                RemoveComputerRightSelect(id);
                obj.transform.Find("Select").gameObject.SetActive(false);
            }
            else
            {
                AddComputerRightSelect(id, obj);
                obj.transform.Find("Select").gameObject.SetActive(true);
            }
        }
    }

    private void AddComputerRightSelect(long key, GameObject obj)
    {
        m_DicCardIcon[key] = obj;
        SetMyComputerBetweenUI(key);
    }

    private void RemoveComputerRightSelect(long key)
    {
        if (m_DicCardIcon.ContainsKey(key))
        {
            m_DicCardIcon.Remove(key);
        }
    }

    // 精灵锁定 ELF to lock 精灵解锁
    private void OnClickElfLockButton(GameObject obj)
    {
        // lockNum counts selected cards that are not yet locked. With nothing selected a popup is
        // shown; when all selected cards are already locked, all of them are sent and the 1421
        // reply treats that case as unlocking; otherwise only the unlocked ones are sent and the
        // reply marks them locked.
        int lockNum = 0;
        int allNum = 0;

        foreach (long item in m_DicCardIcon.Keys)
        {
            allNum++;

            if (!m_DicCardIcon[item].transform.Find("IconLock").gameObject.active)
            {
                lockNum++;
            }
        }

        if (allNum == 0)
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("ACTIVITY_TITLE_52"));
        }
        else if (lockNum == 0)
        {
            protocol.CardLockCS card_lock = new protocol.CardLockCS();
            foreach (long item in m_DicCardIcon.Keys)
            {
                card_lock.cardId.Add(item);
            }
            HttpMgr.HttpCmdRequest<protocol.CardLockCS>(KKNetworkProtocol.ProtocolId.E_ELF_CENTER_1421, card_lock);
        }
        else
        {
            protocol.CardLockCS card_lock = new protocol.CardLockCS();
            foreach (long item in m_DicCardIcon.Keys)
            {
                if (!m_DicCardIcon[item].transform.Find("IconLock").gameObject.active)
                {
                    card_lock.cardId.Add(item);
                }
            }
            HttpMgr.HttpCmdRequest<protocol.CardLockCS>(KKNetworkProtocol.ProtocolId.E_ELF_CENTER_1421, card_lock);
        }
    }

    /// <summary>
    /// Release preview for the selected, unlocked cards. Nothing selected or only locked cards
    /// shows a popup, and a card that sits in a training slot blocks the release; otherwise a
    /// window lists the cards and the summed release drops, and its confirm button calls
    /// GoToElfRelease.
    /// </summary>
    private void OnClickElfReleaseButton(GameObject obj)
    {
        int lockNum = 0;
        int allNum = 0;

        foreach (long item in m_DicCardIcon.Keys)
        {
            allNum++;

            if (!m_DicCardIcon[item].transform.Find("IconLock").gameObject.active)
            {
                lockNum++;
            }
        }

        if (allNum == 0)
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("ACTIVITY_TITLE_52"));
        }
        else if (lockNum == 0)
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("ACTIVITY_TITLE_55"));
        }
        else
        {
            int Num = 0;
            int ferData = 0;
            // Num counts releasable cards, and the loop stops at the first one found in a training
            // slot.
            foreach (long item in m_DicCardIcon.Keys)
            {
                if (!m_DicCardIcon[item].transform.Find("IconLock").gameObject.active)
                {
                    foreach (int res in KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterTraining.Keys)
                    {
                        if (KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterTraining[res].petId == item)
                        {
                            ferData = 1;
                            break;
                        }
                    }

                    Num++;
                }


                if (ferData == 1)
                {
                    break;
                }
            }

            if (ferData == 1)
            {
                KKPopupWindow.ShowPopupWindow(Localization.Get("ACTIVITY_TITLE_111"));
            }
            else
            {
                foreach (int res in m_ElfCenterTipsObj.Keys)
                {
                    if (m_ElfCenterTipsObj[res] != null)
                    {
                        GameObject.Destroy(m_ElfCenterTipsObj[res]);
                    }
                }
                m_ElfCenterTipsObj.Clear();

                foreach (int res in m_DicObjOther4.Keys)
                {
                    if (m_DicObjOther4[res] != null)
                    {
                        GameObject.Destroy(m_DicObjOther4[res]);
                    }
                }
                m_DicObjOther4.Clear();

                Dictionary<int, int> itemInt = new Dictionary<int, int>();

                GameObject prefabItemIcon = (GameObject)Resources.Load("Windows/KKItemIcon");

                Vector3 position = new Vector3(0f, -10f, 0f); ;

                Vector4 clipRange = new Vector4(0f, -4f, 700f, 220f);
                Vector3 localPositionGrid = new Vector3(0f, 45f, 0);
                // Five cards fit in one row, so the grid starts at 45 when there are more than
                // five cards and at 15 otherwise.
                if (Num > 5)
                {
                    localPositionGrid = new Vector3(0f, 45f, 0);
                }
                else
                {
                    localPositionGrid = new Vector3(0f, 15f, 0);
                }

                KKSingleton<KKUISystem>.Instance.AddScrollView(1, m_ElfCenter.m_Obj[40].transform, position, clipRange, localPositionGrid, 5, 115, 110, m_ElfCenterTipsObj);

                m_ElfCenter.m_Obj[39].SetActive(true);
                KKSingleton<KKUISystem>.Instance.AddTweenSprint("TweenScale", m_ElfCenter.m_Obj[40], 0.2f);
                UIEventListener.Get(m_ElfCenter.m_Obj[41]).onClick = OnClickReleaseYesButton;
                UIEventListener.Get(m_ElfCenter.m_Obj[42]).onClick = OnClickReleaseNoButton;

                m_ElfCenterTipsObj[0].GetComponent<UIPanel>().depth = 135;

                foreach (long item in m_DicCardIcon.Keys)
                {
                    if (!m_DicCardIcon[item].transform.Find("IconLock").gameObject.active)
                    {
                        GameObject UICharacterSlot = KKUICharacterReviewSlot.CreateByCardInfo(KKCharacterDataMgr.SharedInstance().GetPbCard(item), false);
                        LocalDataProto.KKLocalCharacterInfo tempcharacterInfo = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(item);
                        // Each card's release drop table is read from its template's
                        // m_ReleaseDropId.
                        LocalDataProto.KKLocalItemDrop dropInfo = KKItemDataMgr.SharedInstance().GetDropInfo(tempcharacterInfo.m_ReleaseDropId);
                        if (dropInfo != null)
                        {
                            for (int i = 0; i < dropInfo.m_dropInfoList.Count; i++)
                            {
                                // Amounts are summed per item id; two cards that each drop 10 of
                                // the same item give 20.
                                if (itemInt.ContainsKey(dropInfo.m_dropInfoList[i].m_itemId))
                                {
                                    itemInt[dropInfo.m_dropInfoList[i].m_itemId] += dropInfo.m_dropInfoList[i].m_amount;
                                }
                                else
                                {
                                    itemInt[dropInfo.m_dropInfoList[i].m_itemId] = dropInfo.m_dropInfoList[i].m_amount;
                                }
                            }
                        }

                        UICharacterSlot.AddComponent<UIDragScrollView>();
                        UICharacterSlot.transform.parent = m_ElfCenterTipsObj[0].transform.Find("Grid").transform;
                        UICharacterSlot.transform.localPosition = new Vector3(0f, -2f, 0f);
                        UICharacterSlot.transform.localScale = new Vector3(0.95f, 0.95f, 0.95f);
                        if (UICharacterSlot.transform.Find("UICharacterIconSet(Clone)"))
                        {
                            UICharacterSlot.transform.Find("UICharacterIconSet(Clone)/NameLabel").gameObject.SetActive(false);
                        }
                    }
                }

                int ShowNum = 0;
                // Only two item ids are shown, in labels 57 and 56; when one of them has no total
                // its label keeps the text it had.
                foreach (int res in itemInt.Keys)
                {
                    if (res == 100000001)
                    {
                        m_ElfCenter.m_Label[57].text = itemInt[res].ToString();
                    }
                    else if (res == 100000015)
                    {
                        m_ElfCenter.m_Label[56].text = itemInt[res].ToString();
                    }
                }
            }
        }
    }

    private void OnClickReleaseYesButton(GameObject obj)
    {
        GoToElfRelease();
    }

    private void OnClickReleaseNoButton(GameObject obj)
    {
        m_ElfCenter.m_Obj[39].SetActive(false);
    }

    /// <summary>
    /// Sends the release with every selected, unlocked card; the 1406 reply removes those cards
    /// from local data and rebuilds the storage list.
    /// </summary>
    private void GoToElfRelease()
    {
        m_ElfCenter.m_Obj[39].SetActive(false);

        protocol.CardDecomposeCS resMsg = new protocol.CardDecomposeCS();
        foreach (long item in m_DicCardIcon.Keys)
        {
            if (!m_DicCardIcon[item].transform.Find("IconLock").gameObject.active)
            {
                resMsg.usingCardIds.Add(item);
            }
        }

        HttpMgr.HttpCmdRequest<protocol.CardDecomposeCS>(KKNetworkProtocol.ProtocolId.E_RECHARGE_LIGHTTEMPLE_MSG_1406, resMsg);
    }

    /// <summary>
    /// Moves the marked formation cards back into storage. It refuses when storage is full, when
    /// nothing is marked, or when the move would leave the formation with no card; otherwise each
    /// marked card is cleared from the formation string, its icon is cloned into the first empty
    /// storage cell, the formation is redrawn and pushed, and the list scrolls to the last filled
    /// cell.
    /// </summary>
    private void OnClickUpComputerButton(GameObject obj)
    {
        bool isCreatButton = true;
        int allValue = KKPlayer.sharedInstance().GetCharacterCapacity();
        for (int i = 0; i < KKSingleton<KKUIDataMgr>.Instance.m_PmStoreXml.Count; i++)
        {
            if (KKSingleton<KKUIDataMgr>.Instance.m_PmStoreXml[i].m_StoreContent > allValue)
            {
                isCreatButton = false;
                break;
            }
        }

        int NullLeftNum = 0;
        int AllLeftNum = 0;
        int AllNum = 0;
        int LeftNum = 0;
        int temp = 0;

        // AllNum counts storage cells whose data1 is not "0".
        foreach (int res in m_DicObjIcon2.Keys)
        {
            string str1 = m_DicObjIcon2[res].transform.Find("data1").GetComponent<UILabel>().text;
            if (str1 != "0")
            {
                AllNum++;
            }
        }

        // One is taken off when the store table still offers a larger size, which is when
        // SetMyComputerRightUI adds the locked expansion cell.
        if (!isCreatButton)
        {
            AllNum--;
        }

        if (AllNum >= KKPlayer.sharedInstance().GetCharacterCapacity())
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("ACTIVITY_TITLE_102"));
        }
        else
        {
            foreach (long item in m_DicLeftCardIcon.Keys)
            {
                NullLeftNum++;
            }

            if (NullLeftNum == 0)
            {
                KKPopupWindow.ShowPopupWindow(Localization.Get("ACTIVITY_TITLE_53"));
            }
            else
            {
                int isLockedNum = 0;
                int leftFomerNum = 0;

                string[] tempFomer = m_PveChangeStr.Split(',');

                // isLockedNum counts the filled formation entries; the formation must keep at
                // least one card, so moving out every card, or any card from a formation of one,
                // is refused.
                for (int j = 0; j < tempFomer.Length; j++)
                {
                    if (tempFomer[j] != "0")
                    {
                        isLockedNum++;
                    }
                }

                foreach (long item in m_DicLeftCardIcon.Keys)
                {
                    leftFomerNum++;
                }


                if (isLockedNum <= 1 || isLockedNum == leftFomerNum)
                {
                    KKPopupWindow.ShowPopupWindow(Localization.Get("ACTIVITY_TITLE_56"));
                }
                else
                {
                    foreach (long item in m_DicLeftCardIcon.Keys)
                    {
                        string strs = m_DicLeftCardIcon[item].name;
                        string[] newString = strs.Split('+');
                        string temp1 = newString[0];
                        string temp2 = newString.Length >= 2 ? newString[1] : "1";

                        // The slot number from the name gives the formation entry to clear; "3+57"
                        // clears the third entry.
                        int temp3 = int.Parse(temp1);
                        tempFomer[temp3 - 1] = "0";

                        GameObject tempObj = null;
                        int idJISU = 0;
                        foreach (int res in m_DicLeftObjIcon.Keys)
                        {
                            if (m_DicLeftObjIcon[res].name == temp2)
                            {
                                tempObj = m_DicLeftObjIcon[res];
                                idJISU = res;
                                break;
                            }
                        }

                        foreach (int res in m_DicObjIcon2.Keys)
                        {
                            string topNum = m_DicObjIcon2[res].transform.Find("data1").GetComponent<UILabel>().text;
                            int rightId = int.Parse(m_DicObjIcon2[res].name);
                            if (topNum == "0")
                            {
                                GameObject UICharacterSlot = KKSingleton<KKUISystem>.Instance.InstantiateObject(tempObj, m_DicObjIcon2[res].transform);
                                UICharacterSlot.transform.localPosition = new Vector3(0f, -2f, 0f);
                                UICharacterSlot.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);
                                m_DicObjIcon2[res].transform.Find("data1").GetComponent<UILabel>().text = temp2;

                                if (m_DicLeftCardIcon[item].transform.Find("ElfCenterIcon/IconLock").gameObject.active)
                                {
                                    m_DicObjIcon2[res].transform.Find("IconLock").gameObject.SetActive(true);
                                }

                                int ok = KKPlayer.sharedInstance().GetCharacterCapacity();

                                m_NowPetNum++;
                                m_ElfCenter.m_Label[12].text = Localization.Get("ACTIVITY_TITLE_44") + " " + m_NowPetNum.ToString() + "/" + ok.ToString();

                                // Switching "Down" off and on activates it again even if it was
                                // already active.
                                m_DicObjIcon2[res].transform.Find("Down").gameObject.SetActive(false);
                                m_DicObjIcon2[res].transform.Find("Down").gameObject.SetActive(true);
                                // temp keeps the number of the last storage cell filled, used
                                // below to scroll to it.
                                temp = rightId;
                                break;
                            }
                        }

                        GameObject.Destroy(tempObj);
                        m_DicLeftObjIcon.Remove(idJISU);

                        m_DicLeftCardIcon[item].transform.Find("ElfCenterIcon/IconLock").gameObject.SetActive(false);
                        m_DicLeftCardIcon[item].transform.Find("ElfCenterIcon/Select").gameObject.SetActive(false);
                        m_DicLeftCardIcon[item].name = "Pos" + temp1;

                        // == 极限制
                        if (m_NowPetNum >= KKPlayer.sharedInstance().GetCharacterCapacity())
                        {
                            break;
                        }
                    }

                    m_PveChangeStr = tempFomer[0] + "," + tempFomer[1] + "," + tempFomer[2] + "," + tempFomer[3] + "," + tempFomer[4] + "," + tempFomer[5];

                    m_DicLeftCardIcon.Clear();

                    // With four cells per row of height 95, cells beyond 16 lie below the visible
                    // area. For cell 25, (25 - 16) / 4 = 2, so the panel moves up (2 + 1) * 95 =
                    // 285 units and its clip offset moves the same amount down; otherwise it
                    // returns to the starting position -35 used when the list was built.
                    if (temp - 16 > 0)
                    {
                        int mobanJS = (temp - 16) / 4;

                        foreach (int res in m_DicObjIcon1.Keys)
                        {
                            if (m_DicObjIcon1[res] != null)
                            {
                                m_DicObjIcon1[res].transform.localPosition = new Vector3(0f, -35f + (mobanJS + 1) * 95, 0f);
                                m_DicObjIcon1[res].GetComponent<UIPanel>().clipOffset = new Vector2(0f, 0f - (mobanJS + 1) * 95);
                            }
                        }
                    }
                    else
                    {
                        foreach (int res in m_DicObjIcon1.Keys)
                        {
                            if (m_DicObjIcon1[res] != null)
                            {
                                m_DicObjIcon1[res].transform.localPosition = new Vector3(0f, -35f, 0f);
                                m_DicObjIcon1[res].GetComponent<UIPanel>().clipOffset = new Vector2(0f, 0f);
                            }
                        }
                    }

                    // Redrawing the left side compacts the formation and sends it to the server
                    // through UpdatePvEFormation.
                    SetMyComputerLeftUI();
                    ClearMyComputerBetweenUI();
                }
            }
        }
    }

    /// <summary>
    /// Moves the selected storage cards into the first empty formation entries, placing each icon
    /// through SetComputerLeft and replaying the slot's "Up" effect. With a full formation a popup
    /// is shown; selected cards beyond the free entries stay in storage. The selection is then
    /// dropped and the storage list rebuilt, which leaves out the new formation members.
    /// </summary>
    private void OnClickPutInBackButton(GameObject obj)
    {
        int haveNum = 0;
        int NullNum = 0;

        foreach (long item in m_DicCardIcon.Keys)
        {
            haveNum++;
        }

        if (haveNum == 0)
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("ACTIVITY_TITLE_52"));
        }
        else
        {
            string[] tempFomer = m_PveChangeStr.Split(',');
            foreach (long item in m_DicCardIcon.Keys)
            {
                for (int i = 0; i < tempFomer.Length; i++)
                {
                    if (tempFomer[i] == "0")
                    {
                        tempFomer[i] = item.ToString();
                        SetComputerLeft(i + 1, item);
                        NullNum++;
                        m_ElfCenter.m_Obj[3 + i].transform.Find("Up").gameObject.SetActive(false);
                        m_ElfCenter.m_Obj[3 + i].transform.Find("Up").gameObject.SetActive(true);
                        break;
                    }
                }
            }

            if (NullNum != 0)
            {
                m_PveChangeStr = tempFomer[0] + "," + tempFomer[1] + "," + tempFomer[2] + "," + tempFomer[3] + "," + tempFomer[4] + "," + tempFomer[5];
                UpdatePvEFormation();
            }
            else
            {
                KKPopupWindow.ShowPopupWindow(Localization.Get("ACTIVITY_TITLE_54"));
            }

            m_DicCardIcon.Clear();
            SetMyComputerRightUI();
        }
    }

    /// <summary>
    /// posType 1 to 6 maps to slot objects m_Obj[3] to m_Obj[8], the same slots SetMyComputerLeftUI
    /// addresses as 3 + i.
    /// </summary>
    private void SetComputerLeft(int posType, long CardId)
    {
        List<protocol.Card> cardList = KKCharacterDataMgr.SharedInstance().GetPbCharacterList();

        for (int x = 0; x < cardList.Count; x++)
        {
            if (KKCharacterDataMgr.IsImprMat(cardList[x]))
            {
                continue;
            }
            if (cardList[x].id == CardId)
            {
                GameObject UICharacterSlot = KKUICharacterReviewSlot.CreateByCardInfo(cardList[x], false);
                UICharacterSlot.transform.parent = m_ElfCenter.m_Obj[2 + posType].transform;
                UICharacterSlot.transform.Find("BgSprite1").GetComponent<UISprite>().depth = 2;
                UICharacterSlot.transform.localPosition = new Vector3(0f, -2f, 0f);
                UICharacterSlot.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);
                if (UICharacterSlot.transform.Find("UICharacterIconSet(Clone)"))
                {
                    UICharacterSlot.transform.Find("UICharacterIconSet(Clone)/IconSprite").GetComponent<UISprite>().depth = 3;
                    UICharacterSlot.transform.Find("UICharacterIconSet(Clone)/NameLabel").gameObject.SetActive(false);
                }
                m_ElfCenter.m_Obj[2 + posType].name = posType.ToString() + "+" + cardList[x].id.ToString();
                UICharacterSlot.transform.GetComponent<BoxCollider>().enabled = false;
                if (cardList[x].locked)
                {
                    m_ElfCenter.m_Obj[2 + posType].transform.Find("ElfCenterIcon/IconLock").gameObject.SetActive(true);
                }

                UIEventListener.Get(m_ElfCenter.m_Obj[2 + posType]).onClick = OnClickLeftIconButton;
                UICharacterSlot.name = cardList[x].id.ToString();
                m_DicLeftObjIcon[posType] = UICharacterSlot;
            }
        }
    }

    /// <summary>
    /// Closes the window and broadcasts two update messages.
    /// </summary>
    private void OnClickCloseButton(GameObject obj)
    {
        CloseUI();
        Messenger.Broadcast(KKMacro.CST_UPDATE_FIELD_STATE);
        Messenger.Broadcast(KKMacro.CST_UPDATE_SPRITE_BTN_RED);
    }

    /// <summary>
    /// When any slot has a pet in training, sends a single finish-all request (type 4, no item or
    /// pet id); otherwise shows a popup.
    /// </summary>
    private void OnClickAllBillingBtn(GameObject obj)
    {
        int idex = 0;
        foreach (int res in KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterTraining.Keys)
        {
            if (KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterTraining[res].petId != 0)
            {
                idex++;

                protocol.StartTrainingPetCS start = new protocol.StartTrainingPetCS();
                start.type = 4;
                start.itemId = 0;
                start.petId = 0;

                StarType = 4;
                HttpMgr.HttpCmdRequest<protocol.StartTrainingPetCS>(KKNetworkProtocol.ProtocolId.E_ELF_CENTER_1682, start);
                break;
            }
        }

        if (idex <= 0)
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("ACTIVITY_TITLE_110"));
        }
    }

    public void CloseUI()
    {
        KKSingleton<KKUISystem>.Instance.DelUI("ElfCenter");
    }

    /// <summary>
    /// Applies the result of the last training request by StarType: 1 turns the staged slot into a
    /// training slot, 3 and 4 reset experience, show new levels and check skill unlocks for one or
    /// all training slots, and 2 empties the slot and shows its upgrade state. It then requests the
    /// training list, restarts the effects and shows a combat power change window if the PvE total
    /// differs from m_OldVales.
    /// </summary>
    public void SetOtherUIs()
    {
        m_ElfCenterRun.CloseElfCenterRune();
        if (StarType == 1)
        {
            foreach (int res in m_DicObjOther.Keys)
            {
                if (res == StarItemId)
                {
                    m_DicObjOther[res].transform.Find("Exp").gameObject.SetActive(true);
                    m_DicObjOther[res].transform.Find("Btn/Start").gameObject.SetActive(false);
                    m_DicObjOther[res].transform.Find("Tip1").GetComponent<UILabel>().text = string.Empty;
                    m_DicObjOther[res].transform.Find("Btn/Cancel/Label").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_69");
                    m_DicObjOther[res].transform.Find("Btn/Cancel/Billing/Label").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_95");
                    m_DicObjOther[res].transform.Find("Btn/Cancel/Billing/data").GetComponent<UILabel>().text = StarItemId.ToString() + "+" + StarCardId.ToString();
                    m_DicObjOther[res].transform.Find("Btn/Cancel/data").GetComponent<UILabel>().text = StarItemId.ToString() + "+" + StarCardId.ToString();
                    m_DicObjOther[res].transform.Find("Btn/Cancel").gameObject.SetActive(true);
                    UIEventListener.Get(m_DicObjOther[res].transform.Find("Btn/Cancel").gameObject).onClick = OnClickOverTraniningBtn;
                    UIEventListener.Get(m_DicObjOther[res].transform.Find("Btn/Cancel/Billing").gameObject).onClick = OnClickBillingTraniningBtn;
                    // The staged clone loses its collider, so it can no longer be clicked to
                    // unstage the card.
                    m_DicObjOther3[res].GetComponent<BoxCollider>().enabled = false;
                    m_DicObjOther[res].transform.Find("PetNLv").GetComponent<UILabel>().text = "LV." + KKCharacterDataMgr.SharedInstance().GetPbCard(StarCardId).level.ToString();

                    if (KKCharacterDataMgr.SharedInstance().GetPbCard(StarCardId).name == string.Empty || KKCharacterDataMgr.SharedInstance().GetPbCard(StarCardId).name == " ")
                    {
                        m_DicObjOther[res].transform.Find("PetName").GetComponent<UILabel>().text = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(StarCardId).m_name;
                    }
                    else
                    {
                        m_DicObjOther[res].transform.Find("PetName").GetComponent<UILabel>().text = KKCharacterDataMgr.SharedInstance().GetPbCard(StarCardId).name;
                    }

                    m_DicObjOther[res].transform.Find("Tip2").GetComponent<UILabel>().text = string.Empty;

                    if (m_DicObjOther3[res].transform.Find("UICharacterIconSet(Clone)"))
                    {
                        m_DicObjOther3[res].transform.Find("UICharacterIconSet(Clone)/NameLabel").gameObject.SetActive(false);
                        m_DicObjOther3[res].transform.Find("UICharacterIconSet(Clone)/LvLabel").gameObject.SetActive(false);
                    }
                    m_ElfCenterTraniningObj[res] = m_DicObjOther[res];
                    m_ElfCenterTraniningExp[res] = 0;
                    m_ElfCenterTraniningLv[res] = KKCharacterDataMgr.SharedInstance().GetPbCard(StarCardId).level;
                }
            }
        }
        else if (StarType == 3)
        {
            Messenger.Broadcast(KKMacro.CST_UPDATE_TEAM_FORMATION);

            m_ElfCenterRun.CloseElfCenterRune1();
            foreach (int res in m_DicObjOther.Keys)
            {
                if (res == StarItemId)
                {
                    m_ElfCenterTraniningExp[res] = 0;
                    KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterTraining[res].exp = 0;
                    string strs = m_DicObjOther[res].transform.Find("PetNLv").GetComponent<UILabel>().text;
                    // The old level is read back from the slot label: "LV.12" splits into "LV" and
                    // "12", giving 12, which the skill check compares with the new level.
                    string[] newString = strs.Split('.');

                    int value = int.Parse(newString[1]);

                    m_DicObjOther[res].transform.Find("PetNLv").GetComponent<UILabel>().text = "LV." + KKCharacterDataMgr.SharedInstance().GetPbCard(StarCardId).level.ToString();

                    m_ElfCenterRun.CloseElfCenterRune1();
                    m_ElfCenterRun.OpenElfCenterRun1(m_DicObjOther[res].transform.Find("Exp").GetComponent<UIProgressBar>());

                    List<KKCharacterLevelUpUnlockSkill.CharacterInfo> levelUpCharacterList = new List<KKCharacterLevelUpUnlockSkill.CharacterInfo>();
                    KKCharacterLevelUpUnlockSkill.CharacterInfo levelUpCharacter = new KKCharacterLevelUpUnlockSkill.CharacterInfo();
                    levelUpCharacter.m_oldLv = value;
                    levelUpCharacter.m_cardInfo = KKCharacterDataMgr.SharedInstance().GetPbCard(StarCardId);
                    levelUpCharacterList.Add(levelUpCharacter);
                    KKCharacterLevelUpUnlockSkill.CheckAndDoReplaceSkill(levelUpCharacterList);

                    break;
                }
            }

            foreach (int res in m_DicObjIcon2.Keys)
            {
                if (m_DicObjIcon2[res].transform.Find("data").GetComponent<UILabel>().text == StarCardId.ToString())
                {
                    if (m_DicObjIcon2[res].transform.Find("UICharacterReviewSlot(Clone)/UICharacterIconSet(Clone)"))
                    {
                        m_DicObjIcon2[res].transform.Find("UICharacterReviewSlot(Clone)/UICharacterIconSet(Clone)/LvLabel").GetComponent<UILabel>().text = "Lv." + KKCharacterDataMgr.SharedInstance().GetPbCard(StarCardId).level.ToString();
                    }
                    break;
                }
            }
        }
        else if (StarType == 4)
        {
            Messenger.Broadcast(KKMacro.CST_UPDATE_TEAM_FORMATION);

            m_ElfCenterRun.CloseElfCenterRune1();
            List<KKCharacterLevelUpUnlockSkill.CharacterInfo> levelUpCharacterList = new List<KKCharacterLevelUpUnlockSkill.CharacterInfo>();

            foreach (int res in m_DicObjOther.Keys)
            {
                // A visible cancel button marks a slot with a pet in training; its data
                // "itemId+petId" gives the pet id.
                if (m_DicObjOther[res].transform.Find("Btn/Cancel").gameObject.active)
                {
                    string str = m_DicObjOther[res].transform.Find("Btn/Cancel/data").GetComponent<UILabel>().text;

                    int id = 0;
                    if (str != string.Empty)
                    {
                        string[] newString = str.Split('+');
                        id = int.Parse(newString[1]);
                    }

                    m_ElfCenterTraniningExp[res] = 0;
                    KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterTraining[res].exp = 0;

                    m_DicObjOther[res].transform.Find("PetNLv").GetComponent<UILabel>().text = "LV." + KKCharacterDataMgr.SharedInstance().GetPbCard(id).level.ToString();

                    m_ElfCenterRun.CloseElfCenterRune1();
                    m_ElfCenterRun.OpenElfCenterRun1(m_DicObjOther[res].transform.Find("Exp").GetComponent<UIProgressBar>());

                    foreach (int res2 in m_DicObjIcon2.Keys)
                    {
                        if (m_DicObjIcon2[res2].transform.Find("data").GetComponent<UILabel>().text == id.ToString())
                        {
                            int oldLv = 0;
                            if (m_DicObjIcon2[res2].transform.Find("UICharacterReviewSlot(Clone)/UICharacterIconSet(Clone)"))
                            {
                                UILabel lvLabel = m_DicObjIcon2[res2].transform.Find("UICharacterReviewSlot(Clone)/UICharacterIconSet(Clone)/LvLabel").GetComponent<UILabel>();

                                // List level labels read "Lv.N", so the part after '.' is the old
                                // level.
                                string[] newString = lvLabel.text.Split('.');
                                oldLv = int.Parse(newString[1]);

                                lvLabel.text = "Lv." + KKCharacterDataMgr.SharedInstance().GetPbCard(id).level.ToString();
                            }

                            KKCharacterLevelUpUnlockSkill.CharacterInfo levelUpCharacter = new KKCharacterLevelUpUnlockSkill.CharacterInfo();
                            levelUpCharacter.m_oldLv = oldLv;
                            levelUpCharacter.m_cardInfo = KKCharacterDataMgr.SharedInstance().GetPbCard(id);
                            levelUpCharacterList.Add(levelUpCharacter);
                            break;
                        }
                    }
                }
            }

            KKCharacterLevelUpUnlockSkill.CheckAndDoReplaceSkill(levelUpCharacterList);

        }
        else if (StarType == 2)
        {
            Messenger.Broadcast(KKMacro.CST_UPDATE_TEAM_FORMATION);

            foreach (int res in m_DicObjIcon2.Keys)
            {
                if (m_DicObjIcon2[res].transform.Find("data").GetComponent<UILabel>().text == StarCardId.ToString())
                {
                    m_DicObjIcon2[res].transform.Find("Select").gameObject.SetActive(false);
                    int oldLv = 0;

                    if (m_DicObjIcon2[res].transform.Find("UICharacterReviewSlot(Clone)/UICharacterIconSet(Clone)"))
                    {
                        UILabel lvLabel = m_DicObjIcon2[res].transform.Find("UICharacterReviewSlot(Clone)/UICharacterIconSet(Clone)/LvLabel").GetComponent<UILabel>();

                        string[] newString = lvLabel.text.Split('.');
                        oldLv = int.Parse(newString[1]);

                        lvLabel.text = "Lv." + KKCharacterDataMgr.SharedInstance().GetPbCard(StarCardId).level.ToString();
                    }

                    List<KKCharacterLevelUpUnlockSkill.CharacterInfo> levelUpCharacterList = new List<KKCharacterLevelUpUnlockSkill.CharacterInfo>();
                    KKCharacterLevelUpUnlockSkill.CharacterInfo levelUpCharacter = new KKCharacterLevelUpUnlockSkill.CharacterInfo();
                    levelUpCharacter.m_oldLv = oldLv;
                    levelUpCharacter.m_cardInfo = KKCharacterDataMgr.SharedInstance().GetPbCard(StarCardId);
                    levelUpCharacterList.Add(levelUpCharacter);
                    KKCharacterLevelUpUnlockSkill.CheckAndDoReplaceSkill(levelUpCharacterList);
                    break;
                }
            }

            foreach (int res in m_DicObjOther.Keys)
            {
                if (res == StarItemId)
                {
                    if (m_ElfCenterTraniningObj.ContainsKey(res))
                    {
                        // The slot object itself stays in m_DicObjOther and is reused for the idle
                        // state below.
                        m_ElfCenterTraniningObj.Remove(res);
                    }

                    if (m_DicObjOther3.ContainsKey(res))
                    {
                        GameObject.Destroy(m_DicObjOther3[res]);
                        m_DicObjOther3.Remove(res);
                    }

                    m_DicObjOther[res].transform.Find("Btn/Cancel").gameObject.SetActive(false);
                    m_DicObjOther[res].transform.Find("Exp").gameObject.SetActive(false);
                    m_DicObjOther[res].transform.Find("PetName").GetComponent<UILabel>().text = string.Empty;
                    m_DicObjOther[res].transform.Find("PetNLv").GetComponent<UILabel>().text = string.Empty;

                    GameObject tempPos = m_DicObjOther[res];

                    int objNum = 0;
                    foreach (int i in KKSingleton<KKUIDataMgr>.Instance.m_TrainingSysXml.Keys)
                    {
                        objNum ++;
                    }
                    // Same maximum-level rule as SetElfTrainingLeftUI: a level at or above the
                    // number of level table rows shows the maximum text.
                    if (KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterTraining[res].level >= objNum)
                    {
                        tempPos.transform.Find("Pos/Open_No").gameObject.SetActive(true);
                        tempPos.transform.Find("Tip1").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_64");
                        foreach (int idxml in KKSingleton<KKUIDataMgr>.Instance.m_TrainingSysXml.Keys)
                        {
                            if (KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterTraining[res].level == KKSingleton<KKUIDataMgr>.Instance.m_TrainingSysXml[idxml].m_TrainingLv)
                            {
                                tempPos.transform.Find("Tip2").GetComponent<UILabel>().text = string.Format(Localization.Get("ACTIVITY_TITLE_66"), KKSingleton<KKUIDataMgr>.Instance.m_TrainingSysXml[idxml].m_ExpPerSecond);
                                break;
                            }
                        }
                        // 升级 Upgrade
                        tempPos.transform.Find("Btn/Lv/Label").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_73");
                        tempPos.transform.Find("Btn/Lv").gameObject.SetActive(true);
                        tempPos.transform.Find("Deplete").gameObject.SetActive(false);
                        UIEventListener.Get(tempPos.transform.Find("Btn/Lv").gameObject).onClick = OnClickElfTraniningLvBtn;
                    }
                    else
                    {
                        tempPos.transform.Find("Pos/Open_No").gameObject.SetActive(true);
                        tempPos.transform.Find("Tip1").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_64");
                        // 开启方舟 Turn on the ark
                        tempPos.transform.Find("Btn/Lv/Label").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_70");

                        tempPos.transform.Find("Btn/Lv").gameObject.SetActive(true);
                        UIEventListener.Get(tempPos.transform.Find("Btn/Lv").gameObject).onClick = OnClickElfTraniningLvBtn;
                        foreach (int idxml in KKSingleton<KKUIDataMgr>.Instance.m_TrainingSysXml.Keys)
                        {
                            if (KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterTraining[res].level == KKSingleton<KKUIDataMgr>.Instance.m_TrainingSysXml[idxml].m_TrainingLv)
                            {
                                tempPos.transform.Find("Deplete/Num").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_TrainingSysXml[idxml].m_LevelUpCost.ToString();
                                tempPos.transform.Find("Tip2").GetComponent<UILabel>().text = string.Format(Localization.Get("ACTIVITY_TITLE_66"), KKSingleton<KKUIDataMgr>.Instance.m_TrainingSysXml[idxml].m_ExpPerSecond);
                                tempPos.transform.Find("Btn/Lv/data").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterTraining[res].itemId.ToString() + "+" + KKSingleton<KKUIDataMgr>.Instance.m_TrainingSysXml[idxml].m_LevelUpCost.ToString();
                                break;
                            }
                        }

                        tempPos.transform.Find("Deplete/Label1").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_72");
                        tempPos.transform.Find("Deplete/Icon1").gameObject.SetActive(true);
                        tempPos.transform.Find("Deplete").gameObject.SetActive(true);
                    }

                    break;
                }
            }
        }

        // The training list is requested again so KKUIDataMgr matches the server after any of
        // these actions.
        SetResp(2, 0, 0);
        m_ElfCenterRun.CloseElfCenterRune2();
        m_ElfCenterRun.CloseElfCenterRune();
        m_ElfCenterRun.OpenElfCenterRun();


        // 战斗

        int newValue = 0;
        // The new PvE combat power total is compared with the total recorded when the 1682 reply
        // arrived.
        string[] PvE = KKSingleton<KKUIDataMgr>.Instance.GetFormationPVE().m_FormationInfo.Split(',');

        for (int i = 0; i < PvE.Length; i++)
        {
            if (PvE[i] != "0")
            {
                newValue += KKCharacterDataMgr.GetCombatPowerValue(int.Parse(PvE[i]));
            }
        }

        if (m_OldVales != newValue)
        {
            KKCombatPowerUpdateWindow.Create(m_OldVales, newValue);
        }
    }

    /// <summary>
    /// Removes the network listener added in Init, so no reply reaches this manager after closing.
    /// </summary>
    public override void Close()
    {
        Messenger.RemoveListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, OnElfCenterResp);
    }


    // 更新PvE阵形
    private void UpdatePvEFormation()
    {
        if (m_PveChangeStr != KKSingleton<KKUIDataMgr>.Instance.GetFormationPVE().m_FormationInfo)
        {
            int fomNum = 0;
            int fomNum2 = 0;
            string[] str = KKSingleton<KKUIDataMgr>.Instance.GetFormationPVE().m_FormationInfo.Split(',');
            string[] str2 = m_PveChangeStr.Split(',');

            for (int i = 0; i < str.Length; i++)
            {
                if (str[i] != "0")
                {
                    fomNum += KKCharacterDataMgr.GetCombatPowerValue(int.Parse(str[i]));
                }
            }
            for (int i = 0; i < str2.Length; i++)
            {
                if (str2[i] != "0")
                {
                    fomNum2 += KKCharacterDataMgr.GetCombatPowerValue(int.Parse(str2[i]));
                }
            }
            protocol.UpdateFormationCS update = new protocol.UpdateFormationCS();
            protocol.Formation updateFomer = new protocol.Formation();
            updateFomer.type = 1;
            updateFomer.info = m_PveChangeStr;
            update.formations.Add(updateFomer);
            update.usePVEFormation = false;
            HttpMgr.HttpCmdRequest<protocol.UpdateFormationCS>(KKNetworkProtocol.ProtocolId.E_UPDATE_FORMATION_1502, update);

            KKCombatPowerUpdateWindow.Create(fomNum, fomNum2);
        }
    }

    /// <summary>
    /// id 1 requests the discovered pet list and id 2 the training slots; other ids send nothing.
    /// </summary>
    public void SetResp(int id, int date_1, int date_2)
    {
        switch (id)
        {
            case 1:
                protocol.GetPetIllustrationsCS getPetIllustrations = new protocol.GetPetIllustrationsCS();
                HttpMgr.HttpCmdRequest<protocol.GetPetIllustrationsCS>(KKNetworkProtocol.ProtocolId.E_ELF_CENTER_1660, getPetIllustrations);
                break;
            case 2:
                protocol.GetTrainingsCS get = new protocol.GetTrainingsCS();
                HttpMgr.HttpCmdRequest<protocol.GetTrainingsCS>(KKNetworkProtocol.ProtocolId.E_ELF_CENTER_1681, get);
                break;
        }
    }

    // 定义响应函数
    private void OnElfCenterResp(KKNetworkProtocol.KKProtocol.RspMsgCntx msgCntx)
    {
        if (!KKSingleton<KKUISystem>.Instance.m_bResp)
        {
            return;
        }
        switch (msgCntx.msgType)
        {
            // 精灵锁按钮
            case KKNetworkProtocol.ProtocolId.E_ELF_CENTER_1421:
                if (msgCntx.code != 0)
                {
                    protocol.ErrSC errMsg = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errMsg.msg);
                }
                else
                {
                    protocol.CardLockSC wra = new protocol.CardLockSC();
                    KKNetworkProtocol.KKProtocol.PBDeserialize<protocol.CardLockSC>(wra, msgCntx.cmd);
                    // Which case was sent is worked out again from the current selection: if every
                    // selected card was locked they are marked unlocked locally, otherwise the
                    // unlocked ones are marked locked. The local card data and lock icons both
                    // change, and the selection is emptied.
                    List<protocol.Card> cardList = KKCharacterDataMgr.SharedInstance().GetPbCharacterList();
                    int lockNum = 0;
                    foreach (long item in m_DicCardIcon.Keys)
                    {
                        if (!m_DicCardIcon[item].transform.Find("IconLock").gameObject.active)
                        {
                            lockNum++;
                        }
                    }

                    if (lockNum == 0)
                    {
                        foreach (long item in m_DicCardIcon.Keys)
                        {
                            for (int i = 0; i < cardList.Count; i++)
                            {
                                if (cardList[i].id == item)
                                {
                                    cardList[i].locked = false;
                                    m_DicCardIcon[item].transform.Find("IconLock").gameObject.SetActive(false);
                                }
                            }
                            m_DicCardIcon[item].transform.Find("Select").gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        foreach (long item in m_DicCardIcon.Keys)
                        {
                            if (!m_DicCardIcon[item].transform.Find("IconLock").gameObject.active)
                            {
                                for (int i = 0; i < cardList.Count; i++)
                                {
                                    if (cardList[i].id == item)
                                    {
                                        cardList[i].locked = true;
                                        m_DicCardIcon[item].transform.Find("IconLock").gameObject.SetActive(true);
                                    }
                                }
                            }
                            m_DicCardIcon[item].transform.Find("Select").gameObject.SetActive(false);
                        }
                    }

                    m_DicCardIcon.Clear();
                }
                break;

            // 卡牌分解
            case KKNetworkProtocol.ProtocolId.E_RECHARGE_LIGHTTEMPLE_MSG_1406:
                if (msgCntx.code != 0)
                {
                    protocol.ErrSC errMsg = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errMsg.msg);
                }
                else
                {
                    // Removes the released cards from local data and rebuilds the storage list.
                    ClearMyComputerBetweenUI();

                    foreach (long item in m_DicCardIcon.Keys)
                    {
                        if (!m_DicCardIcon[item].transform.Find("IconLock").gameObject.active)
                        {
                            KKCharacterDataMgr.SharedInstance().RemovePbCard(item);
                        }
                    }
                    m_DicCardIcon.Clear();
                    SetMyComputerRightUI();
                }
                break;

            // 精灵图鉴 Elf Atlas
            case KKNetworkProtocol.ProtocolId.E_ELF_CENTER_1660:
                if (msgCntx.code != 0)
                {
                    protocol.ErrSC errMsg = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errMsg.msg);
                }
                else
                {
                    protocol.GetPetIllustrationsSC wra = new protocol.GetPetIllustrationsSC();
                    KKNetworkProtocol.KKProtocol.PBDeserialize<protocol.GetPetIllustrationsSC>(wra, msgCntx.cmd);
                    // Pet ids arrive as strings and are parsed to int.
                    m_PetFind.Clear();
                    for (int i = 0; i < wra.petIds.Count; i++)
                    {
                        m_PetFind[i] = int.Parse(wra.petIds[i]);
                    }
                }
                break;

            // 获取培训 Get training
            case KKNetworkProtocol.ProtocolId.E_ELF_CENTER_1681:
                if (msgCntx.code != 0)
                {
                    protocol.ErrSC errMsg = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errMsg.msg);
                }
                else
                {
                    protocol.GetTrainingsSC wra = new protocol.GetTrainingsSC();
                    KKNetworkProtocol.KKProtocol.PBDeserialize<protocol.GetTrainingsSC>(wra, msgCntx.cmd);
                    m_ElfCenterRun.CloseElfCenterRune();
                    // Replaces the local training data, keyed by item id, and restarts the effect
                    // only while the training panel is visible.
                    KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterTraining.Clear();
                    for (int i = 0; i < wra.items.Count; i++)
                    {
                        KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterTraining[wra.items[i].itemId] = wra.items[i];
                    }

                    if (m_ElfCenter.m_Obj[23].active)
                    {
                        m_ElfCenterRun.CloseElfCenterRune();
                        m_ElfCenterRun.OpenElfCenterRun();
                    }
                }
                break;

            // 开启或结束训练 Starting or ending training
            case KKNetworkProtocol.ProtocolId.E_ELF_CENTER_1682:
                if (msgCntx.code != 0)
                {
                    protocol.ErrSC errMsg = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errMsg.msg);
                }
                else
                {
                    protocol.GetTrainingsSC wra = new protocol.GetTrainingsSC();
                    KKNetworkProtocol.KKProtocol.PBDeserialize<protocol.GetTrainingsSC>(wra, msgCntx.cmd);
                    KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterTraining.Clear();
                    for (int i = 0; i < wra.items.Count; i++)
                    {
                        KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterTraining[wra.items[i].itemId] = wra.items[i];
                    }
                    m_ElfCenterRun.CloseElfCenterRune2();
                    m_ElfCenterRun.OpenElfCenterRun2();

                   // 战斗
                    m_OldVales = 0;
                    string[] PvE = KKSingleton<KKUIDataMgr>.Instance.GetFormationPVE().m_FormationInfo.Split(',');

                    for (int i = 0; i < PvE.Length; i++)
                    {
                        if (PvE[i] != "0")
                        {
                            m_OldVales += KKCharacterDataMgr.GetCombatPowerValue(int.Parse(PvE[i]));
                        }
                    }
                }
                break;

            // 升级训练 Upgrade training
            case KKNetworkProtocol.ProtocolId.E_ELF_CENTER_1683:
                if (msgCntx.code != 0)
                {
                    protocol.ErrSC errMsg = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errMsg.msg);
                }
                else
                {
                    // Raises the local level of the slot in TrainingId by one and redraws that
                    // slot with the same maximum-level rule as SetElfTrainingLeftUI; below the
                    // maximum it also hides the lock cover and unlock button, so a slot unlocked
                    // from level 0 to 1 shows its idle state.
                    int NewLevel = 0; ;
                    int NewNum = 0;
                    foreach (int idxml in KKSingleton<KKUIDataMgr>.Instance.m_TrainingSysXml.Keys)
                    {
                        NewNum++;
                    }

                    foreach (int res in KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterTraining.Keys)
                    {
                        if (TrainingId == res)
                        {
                            KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterTraining[res].level++;
                            NewLevel = KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterTraining[res].level;
                            break;
                        }
                    }

                    foreach (int res in m_DicObjOther.Keys)
                    {
                        if (TrainingId == res)
                        {
                            GameObject tempObj = m_DicObjOther[res];
                            if (NewLevel >= NewNum)
                            {
                                tempObj.transform.Find("Pos/Open_No").gameObject.SetActive(true);
                                tempObj.transform.Find("Tip1").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_64");
                                foreach (int idxml in KKSingleton<KKUIDataMgr>.Instance.m_TrainingSysXml.Keys)
                                {
                                    if (NewLevel == KKSingleton<KKUIDataMgr>.Instance.m_TrainingSysXml[idxml].m_TrainingLv)
                                    {
                                        tempObj.transform.Find("Tip2").GetComponent<UILabel>().text = string.Format(Localization.Get("ACTIVITY_TITLE_66"), KKSingleton<KKUIDataMgr>.Instance.m_TrainingSysXml[idxml].m_ExpPerSecond);
                                        break;
                                    }
                                }
                                // 升级 Upgrade
                                tempObj.transform.Find("Btn/Lv/Label").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_73");
                                tempObj.transform.Find("Btn/Lv").gameObject.SetActive(true);
                                tempObj.transform.Find("Deplete").gameObject.SetActive(false);
                            }
                            else
                            {
                                tempObj.transform.Find("Pos/Open_No").gameObject.SetActive(true);
                                tempObj.transform.Find("Pos/Close").gameObject.SetActive(false);
                                tempObj.transform.Find("Tip1").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_64");
                                tempObj.transform.Find("Btn/Open").gameObject.SetActive(false);
                                // 开启方舟 Turn on the ark
                                tempObj.transform.Find("Btn/Lv/Label").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_70");

                                tempObj.transform.Find("Btn/Lv").gameObject.SetActive(true);
                                UIEventListener.Get(tempObj.transform.Find("Btn/Lv").gameObject).onClick = OnClickElfTraniningLvBtn;
                                foreach (int idxml in KKSingleton<KKUIDataMgr>.Instance.m_TrainingSysXml.Keys)
                                {
                                    if (NewLevel == KKSingleton<KKUIDataMgr>.Instance.m_TrainingSysXml[idxml].m_TrainingLv)
                                    {
                                        tempObj.transform.Find("Deplete/Num").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_TrainingSysXml[idxml].m_LevelUpCost.ToString();
                                        tempObj.transform.Find("Tip2").GetComponent<UILabel>().text = string.Format(Localization.Get("ACTIVITY_TITLE_66"), KKSingleton<KKUIDataMgr>.Instance.m_TrainingSysXml[idxml].m_ExpPerSecond);
                                        tempObj.transform.Find("Btn/Lv/data").GetComponent<UILabel>().text = TrainingId.ToString() + "+" + KKSingleton<KKUIDataMgr>.Instance.m_TrainingSysXml[idxml].m_LevelUpCost.ToString();
                                        break;
                                    }
                                }

                                tempObj.transform.Find("Deplete/Label1").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_72");
                                tempObj.transform.Find("Deplete/Icon1").gameObject.SetActive(true);
                                tempObj.transform.Find("Deplete").gameObject.SetActive(true);
                            }
                            break;
                        }
                    }
                }
                break;

            // 扩展精灵背包
            case KKNetworkProtocol.ProtocolId.E_ELF_CENTER_7006:
                if (msgCntx.code != 0)
                {
                    protocol.ErrSC errMsg = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errMsg.msg);
                }
                else
                {
                    // Finds the first store size above the size used by the last storage list
                    // build and sets the flag that lets the next 7002 reply rebuild the list.
                    for (int i = 0; i < KKSingleton<KKUIDataMgr>.Instance.m_PmStoreXml.Count; i++)
                    {
                        if (KKSingleton<KKUIDataMgr>.Instance.m_PmStoreXml[i].m_StoreContent > m_OldPetPackNum)
                        {
                            m_NewPetPackNum = KKSingleton<KKUIDataMgr>.Instance.m_PmStoreXml[i].m_StoreContent;
                            break;
                        }
                    }

                    m_PetPackNumType = 1;
                }
                break;

            // 增加背包
            case KKNetworkProtocol.ProtocolId.E_UPDATE_BACKPACK_7002:
                if (msgCntx.code != 0)
                {
                    protocol.ErrSC errMsg = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errMsg.msg);
                }
                else
                {
                    if (m_PetPackNumType == 1)
                    {
                        m_DicCardIcon.Clear();
                        SetMyComputerRightUI();
                        m_PetPackNumType = 0;
                    }
                }
                break;

            // 重生
            case KKNetworkProtocol.ProtocolId.E_ELF_CENTER_1429:
                if (msgCntx.code != 0)
                {
                    protocol.ErrSC errMsg = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errMsg.msg);
                }
                else
                {
                    protocol.CardResetSC resctSC = new protocol.CardResetSC();
                    KKNetworkProtocol.KKProtocol.PBDeserialize<protocol.CardResetSC>(resctSC, msgCntx.cmd);

                    // Keeps the reset rewards; a confirmed reset plays the reset effect, while a
                    // preview draws the reward icons.
                    m_ItemMsg.Clear();
                    for (int i = 0; i < resctSC.reward.Count; i++)
                    {
                        m_ItemMsg.Add(resctSC.reward[i]);
                    }

                    // 洗练
                    if (m_bResetStyles)
                    {
                        m_ElfCenterRun.CloseElfCenterRune3();
                        m_ElfCenterRun.OpenElfCenterRun3();
                    }
                    else
                    {
                        SetResetAwardUI(2);
                    }
                }
                break;
            default:
                break;
        }
    }


}
