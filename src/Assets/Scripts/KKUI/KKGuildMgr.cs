/*
 * Drives the guild window by wiring the view's buttons, sending guild requests through HttpMgr and
 * rebuilding the view from the responses that OnGuildResp receives on the KKMacro.CST_NETWORK_CMD
 * channel. When the player's allianceId is 0 it shows a paged list of alliances that can be joined
 * or searched; otherwise it shows the player's own alliance and its members, and which member
 * actions are offered depends on the player's position value. Each response is first copied into
 * the shared KKUIDataMgr state, and the Set…Data builders then read that state rather than the
 * response itself. Popups for creating, searching, member actions, icon, notice and logs share the
 * single slot in m_DicObjIcon3, and every opener clears that slot first, so at most one popup
 * exists at a time.
 */
using KKNetworkProtocol;
using protocol;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Registered with KKUISystem under KKGuild.UIName when it is constructed. Init must run before any
/// handler, because every handler reaches the widgets through m_KKGuild.
/// </summary>
public class KKGuildMgr : KKBaseUIMgr
{
    /// <summary>
    /// View created in Init. Its m_Obj, m_Label, m_Sprite, m_Tran and m_UIProgressBar arrays are
    /// addressed by fixed index throughout this class, so the widget order inside KKGuild has to
    /// stay in step with these indices.
    /// </summary>
    private KKGuild m_KKGuild;
    /// <summary>
    /// Id of the alliance row currently selected in the join list. Both the apply request (9005)
    /// and the cancel request (9014) send it as allianceId.
    /// </summary>
    public int m_ClickGHid;
    /// <summary>
    /// Required player level and creation cost. Both are copied from the last entry of
    /// m_EstablishGuildist in SetUIData, and an empty list leaves them at 0.
    /// </summary>
    private int m_MakeLv;
    private int m_MakeNum;
    /// <summary>
    /// Cap on outstanding applications, compared with hasApply in OnClickAddButton. With an empty
    /// config list it stays 0, and every apply is then refused.
    /// </summary>
    private int m_MaxApply;
    /// <summary>
    /// Member id that the next transfer, promote, demote or kick request targets. It is overwritten
    /// on every member-row click, even when that click opens no popup.
    /// </summary>
    private int m_GhPlayerId;
    /// <summary>
    /// Count of position-1 members from the latest 9002 response. OnClickUpButton compares it with
    /// the per-level limit before offering a promotion.
    /// </summary>
    private int m_FuHzNums;
    /// <summary>
    /// Receives the scroll view that AddScrollView creates. Both list builders read its key 0 to
    /// reach the Grid, and both destroy and clear the dictionary before building again.
    /// </summary>
    private Dictionary<int, GameObject> m_DicObjIcon1 = new Dictionary<int, GameObject>();
    private Dictionary<int, GameObject> m_DicObjIcon2 = new Dictionary<int, GameObject>();
    /// <summary>
    /// Single popup slot, always keyed 0. CloseGuildTransferUI destroys whatever is stored here and
    /// clears it.
    /// </summary>
    private Dictionary<int, GameObject> m_DicObjIcon3 = new Dictionary<int, GameObject>();
    /// <summary>
    /// 1-based join-list page. The arrow handlers keep NowPage inside 1..AllPage, and AllPage is
    /// refreshed from maxPage on every 9003 response.
    /// </summary>
    public int NowPage = 1;
    public int AllPage = 1;
    /// <summary>
    /// 1-based index of the selected join row, parsed from the row's GameObject name.
    /// </summary>
    public int m_Click = 1;
    /// <summary>
    /// Operation code of the most recently confirmed member operation: 1 transfer, 2 up, 3 leave, 4
    /// down, 5 out. The 9008 handler branches on it, so a response is read against whichever
    /// operation was confirmed last.
    /// </summary>
    public int GhPlayerStyle = 1;
    /// <summary>
    /// Name inserted into the confirmation texts. It is only updated when the clicked member is
    /// found in memberList; otherwise it keeps its previous value.
    /// </summary>
    private string m_GhPlayerName = "XXX";
    /// <summary>
    /// Replaced in SetWebUI1Data by the component that is added to the join list's Grid.
    /// </summary>
    public UICenterOnChild m_UICenterOnChild = new UICenterOnChild();
    
    /// <summary>
    /// Inputs inside the create and search popups. When a popup is destroyed these references are
    /// not reset, but Unity's overloaded == null also reports true once the object has been
    /// destroyed.
    /// </summary>
    private UIInput m_GuildMakeNameInput;
    private UIInput m_GuildFindNameInput;
    private bool m_IsClick;
    /// <summary>
    /// Set to true only when the last remaining member confirms leaving while at position 2. The
    /// 9008 handler clears it again after a successful leave.
    /// </summary>
    private bool m_isGuildLast;
    /// <summary>
    /// Join row clicked last. The apply and cancel responses show or hide its IsAdd marker.
    /// </summary>
    private GameObject m_SelectObj;

    public KKGuildMgr()
    {
        // Registers this manager under the view's UI name so that KKUISystem can find it by that
        // name.
        KKSingleton<KKUISystem>.Instance.uiMgrs.Add(KKGuild.UIName, this);
    }

    public override void Init()
    {
        // The view must exist before SetUIData, because SetUIData attaches handlers to its objects
        // and then sends the first requests.
        this.m_KKGuild = new KKGuild();
        this.SetUIData();
    }

    public void AddWebListener()
    {
        // Responses to every request sent here reach OnGuildResp only while this listener is
        // registered. Close and RemoveWebListener both detach it.
        Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, this.OnGuildResp);
    }

    public void RemoveWebListener()
    {
        Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, this.OnGuildResp);
    }

    private void SetUIData()
    {
        // Chained assignment that resets the page, the selected row index and the selected
        // alliance id to 1 before the first list request.
        this.NowPage = (this.m_Click = (this.m_ClickGHid = 1));
        this.m_FuHzNums = 0;
        // Binds the fixed m_Obj slots to their handlers. Indices 0 and 1 page the list, 2 and 10
        // open the ranking, 3 opens create, 6 and 15 apply or cancel, 22 and 23 open or close
        // search.
        UIEventListener.Get(this.m_KKGuild.m_CloseButton).onClick = new UIEventListener.VoidDelegate(this.OnClickCloseButton);
        UIEventListener.Get(this.m_KKGuild.m_Obj[0]).onClick = new UIEventListener.VoidDelegate(this.OnClickLeftButton);
        UIEventListener.Get(this.m_KKGuild.m_Obj[1]).onClick = new UIEventListener.VoidDelegate(this.OnClickRightButton);
        UIEventListener.Get(this.m_KKGuild.m_Obj[2]).onClick = new UIEventListener.VoidDelegate(this.OnClickRankButton);
        UIEventListener.Get(this.m_KKGuild.m_Obj[3]).onClick = new UIEventListener.VoidDelegate(this.OnClickMakeButton);
        UIEventListener.Get(this.m_KKGuild.m_Obj[6]).onClick = new UIEventListener.VoidDelegate(this.OnClickAddButton);
        UIEventListener.Get(this.m_KKGuild.m_Obj[10]).onClick = new UIEventListener.VoidDelegate(this.OnClickRankButton);
        UIEventListener.Get(this.m_KKGuild.m_Obj[11]).onClick = new UIEventListener.VoidDelegate(this.OnClickAddListButton);
        UIEventListener.Get(this.m_KKGuild.m_Obj[12]).onClick = new UIEventListener.VoidDelegate(this.OnClickDailyButton);
        UIEventListener.Get(this.m_KKGuild.m_Obj[13]).onClick = new UIEventListener.VoidDelegate(this.OnClickExitButton);
        UIEventListener.Get(this.m_KKGuild.m_Obj[8]).onClick = new UIEventListener.VoidDelegate(this.OnClickIconChangeButton);
        UIEventListener.Get(this.m_KKGuild.m_Obj[9]).onClick = new UIEventListener.VoidDelegate(this.OnClickGGChangeButton);
        UIEventListener.Get(this.m_KKGuild.m_Obj[15]).onClick = new UIEventListener.VoidDelegate(this.OnClickAddNoButton);
        UIEventListener.Get(this.m_KKGuild.m_Obj[16]).onClick = new UIEventListener.VoidDelegate(this.OnClickNoRuleButton);
        UIEventListener.Get(this.m_KKGuild.m_Obj[18]).onClick = new UIEventListener.VoidDelegate(this.OnClickCloseNoRuleButton);
        UIEventListener.Get(this.m_KKGuild.m_Obj[19]).onClick = new UIEventListener.VoidDelegate(this.OnClickYesRuleButton);
        UIEventListener.Get(this.m_KKGuild.m_Obj[21]).onClick = new UIEventListener.VoidDelegate(this.OnClickCloseYesRuleButton);
        UIEventListener.Get(this.m_KKGuild.m_Obj[22]).onClick = new UIEventListener.VoidDelegate(this.OnClickFindButton);
        UIEventListener.Get(this.m_KKGuild.m_Obj[23]).onClick = new UIEventListener.VoidDelegate(this.OnClickCloseFindButton);
        // Each iteration overwrites the three fields, so only the values from the last entry in
        // m_EstablishGuildist remain.
        for (int i = 0; i < KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterInfo.m_EstablishGuildist.Count; i++)
        {
            this.m_MakeLv = KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterInfo.m_EstablishGuildist[i].m_playerLv;
            this.m_MakeNum = KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterInfo.m_EstablishGuildist[i].m_costNumber;
            this.m_MaxApply = KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterInfo.m_EstablishGuildist[i].m_applyGuild;
        }
        // An allianceId of 0 means no alliance, so the join list for page 1 is requested.
        // Otherwise the alliance info (9002) and the pending application list (9007) are
        // requested.
        if (KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfo.allianceId == 0)
        {
            AllianceJoinListCS allianceJoinListCS = new AllianceJoinListCS();
            allianceJoinListCS.reqPage = this.NowPage;
            HttpMgr.HttpCmdRequest<AllianceJoinListCS>(ProtocolId.E_RECHARGE_GUILD_MSG_9003, allianceJoinListCS, true);
        }
        else
        {
            AllianceInfoCS allianceInfoCS = new AllianceInfoCS();
            HttpMgr.HttpCmdRequest<AllianceInfoCS>(ProtocolId.E_RECHARGE_GUILD_MSG_9002, allianceInfoCS, true);
            ApplyForAllianceListCS applyForAllianceListCS = new ApplyForAllianceListCS();
            HttpMgr.HttpCmdRequest<ApplyForAllianceListCS>(ProtocolId.E_RECHARGE_GUILD_MSG_9007, applyForAllianceListCS, true);
        }
    }

    /// <summary>
    /// Builds the join view from KKUIDataMgr.m_AllianceJoinListSC. The 9003 page response and the
    /// 9015 search response both call it after filling that list.
    /// </summary>
    private void SetWebUI1Data()
    {
        // Slot 4 holds the join view and slot 5 the member view. Slot 14, the empty-list hint, is
        // hidden here and shown again only if no row gets built.
        this.m_KKGuild.m_Obj[4].SetActive(true);
        this.m_KKGuild.m_Obj[5].SetActive(false);
        this.m_KKGuild.m_Obj[14].SetActive(false);

        // Destroys the previous scroll view before rebuilding. Unity's Destroy takes effect at the
        // end of the frame, and the dictionaries are cleared right after so that stale references
        // are not reused.
        foreach (int current in this.m_DicObjIcon1.Keys)
        {
            if (this.m_DicObjIcon1[current] != null)
            {
                UnityEngine.Object.Destroy(this.m_DicObjIcon1[current]);
            }
        }
        
        this.m_DicObjIcon1.Clear();
        foreach (int current2 in this.m_DicObjIcon2.Keys)
        {
            if (this.m_DicObjIcon2[current2] != null)
            {
                UnityEngine.Object.Destroy(this.m_DicObjIcon2[current2]);
            }
        }
        this.m_DicObjIcon2.Clear();
        Vector3 gOLocalPos = new Vector3(-184f, -58f, 0f);
        Vector4 scrollArea = new Vector4(19f, 0f, 754f, 450f);
        Vector3 grid_SpacingForWeapon = new Vector3(19f, 0f, 0f);
        // Creates a fresh scroll view under m_Tran[0] and stores it in m_DicObjIcon1. The next
        // lines expect it to be stored at key 0 with a child named Grid.
        KKSingleton<KKUISystem>.Instance.AddScrollView(2, this.m_KKGuild.m_Tran[0], gOLocalPos, scrollArea, grid_SpacingForWeapon, 1, 700, 95, this.m_DicObjIcon1);
        GameObject original = Resources.Load("Windows/KKGuildScrollIcon") as GameObject;
        GameObject original2 = Resources.Load("Windows/KKGuildIcon") as GameObject;
        GameObject gameObject = this.m_DicObjIcon1[0].transform.Find("Grid").gameObject;
        // Adds a UICenterOnChild to the Grid and keeps a reference to it in m_UICenterOnChild.
        gameObject.AddComponent<UICenterOnChild>();
        this.m_UICenterOnChild = gameObject.GetComponent<UICenterOnChild>();
        int num = 0;
        // Creates a single page container named "1", and every alliance of the current page goes
        // inside it.
        for (int i = 0; i < 1; i++)
        {
            GameObject gameObject2 = KKSingleton<KKUISystem>.Instance.InstantiateObject(original, gameObject.transform);
            gameObject2.name = (i + 1).ToString();
            // Builds one row per alliance. Each row is named by its 1-based position, which
            // OnClickAllianceJoinButton later parses as m_Click.
            for (int j = 0; j < KKSingleton<KKUIDataMgr>.Instance.m_AllianceJoinListSC.alliances.Count; j++)
            {
                GameObject gameObject3 = KKSingleton<KKUISystem>.Instance.InstantiateObject(original2, gameObject2.transform);
                gameObject3.name = (j + 1).ToString();
                gameObject3.transform.Find("Name1").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_AllianceJoinListSC.alliances[j].name;
                gameObject3.transform.Find("Name2").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_AllianceJoinListSC.alliances[j].handName;
                gameObject3.transform.Find("LV").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_AllianceJoinListSC.alliances[j].level.ToString();
                // Shows current population against the cap for the alliance's level. For example,
                // currnetPop 12 at level 3 reads "12/" followed by GetGuildMaxNum(3).
                gameObject3.transform.Find("Num").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_AllianceJoinListSC.alliances[j].currnetPop.ToString() + "/" + KKSingleton<KKUIDataMgr>.Instance.GetGuildMaxNum(KKSingleton<KKUIDataMgr>.Instance.m_AllianceJoinListSC.alliances[j].level).ToString();
                // The hidden data1/data2/data3 labels carry the id, applyLimit and notice, so the
                // click handler can read them back from the row without a lookup.
                gameObject3.transform.Find("data1").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_AllianceJoinListSC.alliances[j].id.ToString();
                gameObject3.transform.Find("data2").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_AllianceJoinListSC.alliances[j].applyLimit.ToString();
                gameObject3.transform.Find("data3").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_AllianceJoinListSC.alliances[j].notice;
                // The first row's level and notice fill the detail panel even before the user
                // clicks anything.
                if (j == 0)
                {
                    this.SetGoGuild(KKSingleton<KKUIDataMgr>.Instance.m_AllianceJoinListSC.alliances[j].applyLimit, KKSingleton<KKUIDataMgr>.Instance.m_AllianceJoinListSC.alliances[j].notice);
                }
                gameObject3.transform.Find("Icon").GetComponent<UISprite>().spriteName = KKSingleton<KKUIDataMgr>.Instance.m_AllianceJoinListSC.alliances[j].iconId.ToString();
                gameObject3.transform.Find("Icon").GetComponent<UISprite>().MakePixelPerfect();
                // Rows are stacked 110 units apart, starting at y 163. Row 0 sits at 163, row 1 at
                // 53 and row 2 at -57.
                gameObject3.transform.localPosition = new Vector3(0f, 163f - (float)j * 110f, 0f);
                // Marks rows the player has already applied to. This runs before the automatic
                // click on row 0, so that click sees the correct IsAdd state when it chooses
                // between the apply and cancel buttons.
                if (KKSingleton<KKUIDataMgr>.Instance.m_AllianceJoinListSC.alliances[j].applyed)
                {
                    gameObject3.transform.Find("IsAdd").gameObject.SetActive(true);
                }
                // Selects the first row automatically, so m_ClickGHid, m_SelectObj and the
                // apply/cancel buttons always refer to a visible row.
                if (j == 0)
                {
                    this.m_Click = 1;
                    this.m_ClickGHid = KKSingleton<KKUIDataMgr>.Instance.m_AllianceJoinListSC.alliances[j].id;
                    this.OnClickAllianceJoinButton(gameObject3);
                }
                // Clicking any row reselects it through the same handler used for the automatic
                // first selection.
                UIEventListener.Get(gameObject3).onClick = new UIEventListener.VoidDelegate(this.OnClickAllianceJoinButton);
                num++;
            }
        }
        this.m_IsClick = false;
        // Shows how many applications the player currently has outstanding.
        this.m_KKGuild.m_Label[2].text = string.Format(Localization.Get("ACTIVITY_TITLE_233"), KKSingleton<KKUIDataMgr>.Instance.m_AllianceJoinListSC.hasApply);
        this.SetPageUI();
        // No rows were built (an empty page or an empty search result), so the empty-list hint in
        // slot 14 is shown.
        if (num == 0)
        {
            this.m_KKGuild.m_Obj[14].SetActive(true);
        }
    }

    /// <summary>
    /// Builds the member view from KKUIDataMgr.m_AllianceInfoSC. It is called from the 9002 handler
    /// after memberList has been refilled in position order.
    /// </summary>
    private void SetWebUI2Data()
    {
        this.m_KKGuild.m_Obj[4].SetActive(false);
        this.m_KKGuild.m_Obj[5].SetActive(true);
        foreach (int current in this.m_DicObjIcon1.Keys)
        {
            if (this.m_DicObjIcon1[current] != null)
            {
                UnityEngine.Object.Destroy(this.m_DicObjIcon1[current]);
            }
        }
        this.m_DicObjIcon1.Clear();
        foreach (int current2 in this.m_DicObjIcon2.Keys)
        {
            if (this.m_DicObjIcon2[current2] != null)
            {
                UnityEngine.Object.Destroy(this.m_DicObjIcon2[current2]);
            }
        }
        this.m_DicObjIcon2.Clear();
        // Header labels combine a localized caption with the alliance name, level, population
        // against the level cap, and id.
        this.m_KKGuild.m_Label[4].text = Localization.Get("ACTIVITY_TITLE_240") + ": " + KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.name;
        this.m_KKGuild.m_Label[5].text = Localization.Get("ACTIVITY_TITLE_230") + ": " + KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.level;
        this.m_KKGuild.m_Label[6].text = Localization.Get("ACTIVITY_TITLE_231") + ": " + KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.currentPop.ToString() + "/" + KKSingleton<KKUIDataMgr>.Instance.GetGuildMaxNum(KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.level);
        this.m_KKGuild.m_Label[10].text = "ID: " + KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.id.ToString();
        // The alliance icon sprite is named by its numeric iconId.
        this.m_KKGuild.m_Sprite[0].spriteName = KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.iconId + "";
        this.m_KKGuild.m_Label[3].text = KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.annoucement;
        // Integer percent first, then scaled to 0..1, so the fraction is truncated to whole
        // percent. For example, exp 250 of 1000 gives 25000/1000 = 25, shown as 0.25, and exp 999
        // of 1000 gives 0.99.
        this.m_KKGuild.m_UIProgressBar[0].value = (float)(KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.exp * 100 / KKSingleton<KKUIDataMgr>.Instance.GetGuildMaxExp(KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.level)) * 0.01f;
        this.m_KKGuild.m_Label[7].text = string.Concat(new object[]
        {
            KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.exp,
            "/",
            KKSingleton<KKUIDataMgr>.Instance.GetGuildMaxExp(KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.level)
        });
        // Greys out the icon button (slot 8) and the notice button (slot 9) for positions 0 and 1.
        // Position 0 also gets the application-list button's sprite greyed. These match the
        // position checks in the matching click handlers.
        if (KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfo.postion == 0)
        {
            this.m_KKGuild.m_Obj[8].GetComponent<UISprite>().SetGray();
            this.m_KKGuild.m_Obj[9].GetComponent<UISprite>().SetGray();
            this.m_KKGuild.m_Obj[11].transform.Find("Sprite").gameObject.GetComponent<UISprite>().SetGray();
        }
        else if (KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfo.postion == 1)
        {
            this.m_KKGuild.m_Obj[8].GetComponent<UISprite>().SetGray();
            this.m_KKGuild.m_Obj[9].GetComponent<UISprite>().SetGray();
        }
        Vector3 gOLocalPos = new Vector3(-184f, -118f, 0f);
        Vector4 scrollArea = new Vector4(18f, 0f, 736f, 390f);
        Vector3 grid_SpacingForWeapon = new Vector3(0f, 130f, 0f);
        // Vertical scroll list with 130-unit row spacing, stored in m_DicObjIcon1 at key 0 just
        // like the join list.
        KKSingleton<KKUISystem>.Instance.AddScrollView(1, this.m_KKGuild.m_Tran[1], gOLocalPos, scrollArea, grid_SpacingForWeapon, 1, 100, 130, this.m_DicObjIcon1);
        GameObject original = Resources.Load("Windows/KKGuildIcon1") as GameObject;
        GameObject gameObject = this.m_DicObjIcon1[0].transform.Find("Grid").gameObject;
        // memberList is already ordered by position 2, then 1, then 0, so the rows appear in that
        // order.
        for (int i = 0; i < KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.memberList.Count; i++)
        {
            GameObject gameObject2 = KKSingleton<KKUISystem>.Instance.InstantiateObject(original, gameObject.transform);
            gameObject2.name = (i + 1).ToString();
            gameObject2.transform.Find("Lv").GetComponent<UILabel>().text = "Lv." + KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.memberList[i].level.ToString();
            gameObject2.transform.Find("Name").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.memberList[i].name;
            gameObject2.transform.Find("Finghting").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.memberList[i].fightingCapacity.ToString();
            gameObject2.transform.Find("Hstory").GetComponent<UILabel>().text = string.Format(Localization.Get("ACTIVITY_TITLE_250"), KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.memberList[i].contribution);
            // The badge sprite name is "0" followed by 24 minus the position. Position 2 gives
            // "022", 1 gives "023" and 0 gives "024".
            gameObject2.transform.Find("Who").GetComponent<UISprite>().spriteName = "0" + (24 - KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.memberList[i].postion);
            gameObject2.transform.Find("Who").GetComponent<UISprite>().MakePixelPerfect();
            gameObject2.transform.Find("Icon/Sprite").GetComponent<UISprite>().spriteName = KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.memberList[i].iconUrl;
            gameObject2.transform.Find("Icon/Sprite").GetComponent<UISprite>().MakePixelPerfect();
            // The hidden data2 label carries the member's position and data1 carries the member's
            // id. OnClickGongHuiCYButton parses both of them back.
            gameObject2.transform.Find("data2").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.memberList[i].postion.ToString();
            gameObject2.transform.Find("data1").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.memberList[i].id.ToString();
            gameObject2.transform.Find("Vip/Label").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.memberList[i].vipLv.ToString();
            gameObject2.transform.Find("LeaguePoints").GetComponent<UILabel>().text = string.Format(Localization.Get("ACTIVITY_TITLE_328"), KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.memberList[i].pvpScore);
            gameObject2.transform.Find("ArenaPoints").GetComponent<UILabel>().text = string.Format(Localization.Get("ACTIVITY_TITLE_327"), KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.memberList[i].arenaScore);
            // Members whose GetDays result is under 1 show an empty label; from 1 upward, the
            // localized day count is shown.
            int days = KKSingleton<KKUIDataMgr>.Instance.GetDays(KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.memberList[i].lastOnlineTime);
            if (days >= 1)
            {
                gameObject2.transform.Find("LastDay").GetComponent<UILabel>().text = string.Format(Localization.Get("ACTIVITY_TITLE_299"), days);
            }
            else
            {
                gameObject2.transform.Find("LastDay").GetComponent<UILabel>().text = string.Empty;
            }
            UIEventListener.Get(gameObject2).onClick = new UIEventListener.VoidDelegate(this.OnClickGongHuiCYButton);
        }
        // Adds the red point to the application-list button only for positions above 0, and only
        // while KKUISystem.m_guildRed is set. The 9007 handler clears that flag once no
        // applications remain.
        if (KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfo.postion > 0 && KKSingleton<KKUISystem>.Instance.m_guildRed)
        {
            KKSetRedPoint.GetInstance().SetCityRedPoint(RenPointStyle.E_REDPOINT_GUILDBTN, this.m_KKGuild.m_Obj[11].transform, new Vector3(60f, 20f, 0f));
        }
    }

    /// <summary>
    /// Fills the join-view detail panel: the level requirement as a plain number, the same value in
    /// a formatted sentence, and the notice text.
    /// </summary>
    private void SetGoGuild(int Lv, string Str)
    {
        this.m_KKGuild.m_Label[8].text = Lv.ToString();
        this.m_KKGuild.m_Label[9].text = string.Format(Localization.Get("ACTIVITY_TITLE_226"), Lv);
        this.m_KKGuild.m_Label[0].text = Str;
    }

    /// <summary>
    /// Opens the member-action popup for a clicked member row. Which buttons appear depends on the
    /// player's own position and the clicked member's position.
    /// </summary>
    private void OnClickGongHuiCYButton(GameObject obj)
    {
        // num is the clicked member's position and num2 is their id. Both are read from the hidden
        // labels filled in SetWebUI2Data, and m_GhPlayerId is set before any permission check.
        int num = int.Parse(obj.transform.Find("data2").GetComponent<UILabel>().text);
        int num2 = int.Parse(obj.transform.Find("data1").GetComponent<UILabel>().text);
        this.m_GhPlayerId = num2;
        // At position 1 the player can act only on members with position 0, and the only action
        // offered is kick (OutBtnFu). Any other target returns without opening a popup.
        if (KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfo.postion == 1)
        {
            if (num != 0)
            {
                return;
            }
            this.CloseGuildTransferUI();
            GameObject original = Resources.Load("Windows/KKGuildTransfer") as GameObject;
            GameObject gameObject = KKSingleton<KKUISystem>.Instance.InstantiateObject(original, this.m_KKGuild.m_Tran[1]);
            gameObject.name = "KKGuildTransfer";
            for (int i = 0; i < KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.memberList.Count; i++)
            {
                if (KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.memberList[i].id == num2)
                {
                    gameObject.transform.Find("Body/NoGuild/Tip/Lable1").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.memberList[i].name;
                    this.m_GhPlayerName = KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.memberList[i].name;
                    // Builds the position caption key by appending 69 plus the position to
                    // "ACTIVITY_TITLE_2". Position 0 gives ACTIVITY_TITLE_269 and position 1 gives
                    // ACTIVITY_TITLE_270.
                    gameObject.transform.Find("Body/NoGuild/Tip/Lable2").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_2" + (69 + KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.memberList[i].postion));
                    gameObject.transform.Find("Body/NoGuild/Icon/Sprite").GetComponent<UISprite>().spriteName = KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.memberList[i].iconUrl;
                    gameObject.transform.Find("Body/NoGuild/Icon/Sprite").GetComponent<UISprite>().MakePixelPerfect();
                    break;
                }
            }
            gameObject.transform.Find("Body/NoGuild/Button/OutBtnFu").gameObject.SetActive(true);
            UIEventListener.Get(gameObject.transform.Find("Body/NoGuild/Button/OutBtnFu").gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickOutButton);
            UIEventListener.Get(gameObject.transform.Find("Body/NoGuild/Button/CloseButton").gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickGHCYCloseButton);
            // Stored in the single popup slot so that the close button, or any later popup,
            // destroys it.
            this.m_DicObjIcon3[0] = gameObject;
        }
        else if (KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfo.postion == 2)
        {
            switch (num)
            {
            case 0:
                {
                    this.CloseGuildTransferUI();
                    GameObject original2 = Resources.Load("Windows/KKGuildTransfer") as GameObject;
                    GameObject gameObject2 = KKSingleton<KKUISystem>.Instance.InstantiateObject(original2, this.m_KKGuild.m_Tran[1]);
                    gameObject2.name = "KKGuildTransfer";
                    for (int i = 0; i < KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.memberList.Count; i++)
                    {
                        if (KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.memberList[i].id == num2)
                        {
                            gameObject2.transform.Find("Body/NoGuild/Tip/Lable1").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.memberList[i].name;
                            this.m_GhPlayerName = KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.memberList[i].name;
                            gameObject2.transform.Find("Body/NoGuild/Tip/Lable2").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_2" + (69 + KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.memberList[i].postion));
                            gameObject2.transform.Find("Body/NoGuild/Icon/Sprite").GetComponent<UISprite>().spriteName = KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.memberList[i].iconUrl;
                            gameObject2.transform.Find("Body/NoGuild/Icon/Sprite").GetComponent<UISprite>().MakePixelPerfect();
                            break;
                        }
                    }
                    gameObject2.transform.Find("Body/NoGuild/Button/TransferBtn").gameObject.SetActive(true);
                    gameObject2.transform.Find("Body/NoGuild/Button/UpBtn").gameObject.SetActive(true);
                    gameObject2.transform.Find("Body/NoGuild/Button/OutBtn").gameObject.SetActive(true);
                    UIEventListener.Get(gameObject2.transform.Find("Body/NoGuild/Button/TransferBtn").gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickTransferButton);
                    UIEventListener.Get(gameObject2.transform.Find("Body/NoGuild/Button/UpBtn").gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickUpButton);
                    UIEventListener.Get(gameObject2.transform.Find("Body/NoGuild/Button/OutBtn").gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickOutButton);
                    UIEventListener.Get(gameObject2.transform.Find("Body/NoGuild/Button/CloseButton").gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickGHCYCloseButton);
                    this.m_DicObjIcon3[0] = gameObject2;
                    break;
                }
            case 1:
                {
                    this.CloseGuildTransferUI();
                    GameObject original3 = Resources.Load("Windows/KKGuildTransfer") as GameObject;
                    GameObject gameObject3 = KKSingleton<KKUISystem>.Instance.InstantiateObject(original3, this.m_KKGuild.m_Tran[1]);
                    gameObject3.name = "KKGuildTransfer";
                    for (int i = 0; i < KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.memberList.Count; i++)
                    {
                        if (KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.memberList[i].id == num2)
                        {
                            gameObject3.transform.Find("Body/NoGuild/Tip/Lable1").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.memberList[i].name;
                            this.m_GhPlayerName = KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.memberList[i].name;
                            gameObject3.transform.Find("Body/NoGuild/Tip/Lable2").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_2" + (69 + KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.memberList[i].postion));
                            gameObject3.transform.Find("Body/NoGuild/Icon/Sprite").GetComponent<UISprite>().spriteName = KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.memberList[i].iconUrl;
                            gameObject3.transform.Find("Body/NoGuild/Icon/Sprite").GetComponent<UISprite>().MakePixelPerfect();
                            break;
                        }
                    }
                    // Same as the promote branch above, except that DownBtn replaces UpBtn because
                    // the target is already at position 1.
                    gameObject3.transform.Find("Body/NoGuild/Button/TransferBtn").gameObject.SetActive(true);
                    gameObject3.transform.Find("Body/NoGuild/Button/DownBtn").gameObject.SetActive(true);
                    gameObject3.transform.Find("Body/NoGuild/Button/OutBtn").gameObject.SetActive(true);
                    UIEventListener.Get(gameObject3.transform.Find("Body/NoGuild/Button/TransferBtn").gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickTransferButton);
                    UIEventListener.Get(gameObject3.transform.Find("Body/NoGuild/Button/DownBtn").gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickDownButton);
                    UIEventListener.Get(gameObject3.transform.Find("Body/NoGuild/Button/OutBtn").gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickOutButton);
                    UIEventListener.Get(gameObject3.transform.Find("Body/NoGuild/Button/CloseButton").gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickGHCYCloseButton);
                    this.m_DicObjIcon3[0] = gameObject3;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Asks for confirmation and only sends the transfer request (operType 1) through GetTransfer
    /// if the user confirms.
    /// </summary>
    private void OnClickTransferButton(GameObject obj)
    {
        Callback okCallback = new Callback(this.GetTransfer);
        string str = string.Format(Localization.Get("ACTIVITY_TITLE_272"), this.m_GhPlayerName);
        KKQueryWindow.ShowQueryWindow(Localization.Get("KKDRAGONCORRIDOR_TITLE_6"), str, Localization.Get("CONFIRM"), Localization.Get("CANCEL"), okCallback, null, false);
    }

    /// <summary>
    /// Finds the limit for the alliance's current level in m_Guildist. If no grade matches, the
    /// limit stays 0 and any promotion is refused.
    /// </summary>
    private void OnClickUpButton(GameObject obj)
    {
        int num = 0;
        for (int i = 0; i < KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterInfo.m_Guildist.Count; i++)
        {
            if (KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterInfo.m_Guildist[i].m_guildGrade == KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.level)
            {
                num = KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterInfo.m_Guildist[i].m_vicePresidentNumber;
                break;
            }
        }
        // Refuses once the count reaches the limit. For example, a limit of 2 with m_FuHzNums at 2
        // shows the popup, and with 1 the confirmation opens.
        if (this.m_FuHzNums >= num)
        {
            KKPopupWindow.ShowPopupWindow(string.Format(Localization.Get("ACTIVITY_TITLE_280"), num));
            return;
        }
        Callback okCallback = new Callback(this.GetUp);
        string str = string.Format(Localization.Get("ACTIVITY_TITLE_273"), this.m_GhPlayerName);
        KKQueryWindow.ShowQueryWindow(Localization.Get("KKDRAGONCORRIDOR_TITLE_6"), str, Localization.Get("CONFIRM"), Localization.Get("CANCEL"), okCallback, null, false);
    }

    private void OnClickDownButton(GameObject obj)
    {
        Callback okCallback = new Callback(this.GetDown);
        string str = string.Format(Localization.Get("ACTIVITY_TITLE_274"), this.m_GhPlayerName);
        KKQueryWindow.ShowQueryWindow(Localization.Get("KKDRAGONCORRIDOR_TITLE_6"), str, Localization.Get("CONFIRM"), Localization.Get("CANCEL"), okCallback, null, false);
    }

    /// <summary>
    /// Shared by the kick buttons in both popup variants; confirming calls GetOut with operType 5.
    /// </summary>
    private void OnClickOutButton(GameObject obj)
    {
        Callback okCallback = new Callback(this.GetOut);
        string str = string.Format(Localization.Get("ACTIVITY_TITLE_275"), this.m_GhPlayerName);
        KKQueryWindow.ShowQueryWindow(Localization.Get("KKDRAGONCORRIDOR_TITLE_6"), str, Localization.Get("CONFIRM"), Localization.Get("CANCEL"), okCallback, null, false);
    }

    /// <summary>
    /// GhPlayerStyle records the operation just before the request is sent, because the 9008
    /// response carries no operation type of its own and is read against this field.
    /// </summary>
    private void GetTransfer()
    {
        AllianceOperationCS allianceOperationCS = new AllianceOperationCS();
        allianceOperationCS.operType = 1;
        this.GhPlayerStyle = 1;
        allianceOperationCS.targetId = this.m_GhPlayerId;
        HttpMgr.HttpCmdRequest<AllianceOperationCS>(ProtocolId.E_RECHARGE_GUILD_MSG_9008, allianceOperationCS, true);
    }

    /// <summary>
    /// Promote, operType 2. The 9008 response then refreshes the alliance info and closes the
    /// popup.
    /// </summary>
    private void GetUp()
    {
        AllianceOperationCS allianceOperationCS = new AllianceOperationCS();
        allianceOperationCS.operType = 2;
        this.GhPlayerStyle = 2;
        allianceOperationCS.targetId = this.m_GhPlayerId;
        HttpMgr.HttpCmdRequest<AllianceOperationCS>(ProtocolId.E_RECHARGE_GUILD_MSG_9008, allianceOperationCS, true);
    }

    /// <summary>
    /// Demote, operType 4, handled the same way as promote when the response arrives.
    /// </summary>
    private void GetDown()
    {
        AllianceOperationCS allianceOperationCS = new AllianceOperationCS();
        allianceOperationCS.operType = 4;
        this.GhPlayerStyle = 4;
        allianceOperationCS.targetId = this.m_GhPlayerId;
        HttpMgr.HttpCmdRequest<AllianceOperationCS>(ProtocolId.E_RECHARGE_GUILD_MSG_9008, allianceOperationCS, true);
    }

    /// <summary>
    /// Kick, operType 5, targeting the member stored in m_GhPlayerId.
    /// </summary>
    private void GetOut()
    {
        AllianceOperationCS allianceOperationCS = new AllianceOperationCS();
        allianceOperationCS.operType = 5;
        this.GhPlayerStyle = 5;
        allianceOperationCS.targetId = this.m_GhPlayerId;
        HttpMgr.HttpCmdRequest<AllianceOperationCS>(ProtocolId.E_RECHARGE_GUILD_MSG_9008, allianceOperationCS, true);
    }

    private void OnClickGHCYCloseButton(GameObject obj)
    {
        this.CloseGuildTransferUI();
    }

    /// <summary>
    /// Empties the popup slot. Every popup opener calls this first, so opening a new popup replaces
    /// the old one instead of stacking on top of it.
    /// </summary>
    public void CloseGuildTransferUI()
    {
        foreach (int current in this.m_DicObjIcon3.Keys)
        {
            if (this.m_DicObjIcon3[current] != null)
            {
                UnityEngine.Object.Destroy(this.m_DicObjIcon3[current]);
            }
        }
        this.m_DicObjIcon3.Clear();
    }

    /// <summary>
    /// Stays on page 1. Otherwise it decrements first and then requests that page, so with NowPage
    /// 3 it requests page 2. The view is only rebuilt when the 9003 response arrives.
    /// </summary>
    private void OnClickLeftButton(GameObject obj)
    {
        if (this.NowPage <= 1)
        {
            return;
        }
        this.NowPage--;
        AllianceJoinListCS allianceJoinListCS = new AllianceJoinListCS();
        allianceJoinListCS.reqPage = this.NowPage;
        HttpMgr.HttpCmdRequest<AllianceJoinListCS>(ProtocolId.E_RECHARGE_GUILD_MSG_9003, allianceJoinListCS, true);
    }

    /// <summary>
    /// Stops at AllPage. With NowPage 2 and AllPage 3 it requests page 3, and a further click does
    /// nothing.
    /// </summary>
    private void OnClickRightButton(GameObject obj)
    {
        if (this.NowPage >= this.AllPage)
        {
            return;
        }
        this.NowPage++;
        AllianceJoinListCS allianceJoinListCS = new AllianceJoinListCS();
        allianceJoinListCS.reqPage = this.NowPage;
        HttpMgr.HttpCmdRequest<AllianceJoinListCS>(ProtocolId.E_RECHARGE_GUILD_MSG_9003, allianceJoinListCS, true);
    }

    /// <summary>
    /// Reads the selection back from the row's name and hidden labels, updates the detail panel,
    /// and remembers the row so the apply and cancel responses can update it.
    /// </summary>
    private void OnClickAllianceJoinButton(GameObject obj)
    {
        this.m_Click = int.Parse(obj.name);
        this.m_ClickGHid = int.Parse(obj.transform.Find("data1").GetComponent<UILabel>().text);
        int Lv = int.Parse(obj.transform.Find("data2").GetComponent<UILabel>().text);
        this.SetGoGuild(Lv, obj.transform.Find("data3").GetComponent<UILabel>().text);
        // A row already applied to shows the cancel button (slot 15) instead of the apply button
        // (slot 6).
        if (obj.transform.Find("IsAdd").gameObject.active)
        {
            this.m_KKGuild.m_Obj[6].SetActive(false);
            this.m_KKGuild.m_Obj[15].SetActive(true);
        }
        else
        {
            this.m_KKGuild.m_Obj[6].SetActive(true);
            this.m_KKGuild.m_Obj[15].SetActive(false);
        }
        this.m_SelectObj = obj;
    }

    /// <summary>
    /// Slots 17 and 20 are two info panels, each with its own open and close buttons.
    /// </summary>
    private void OnClickNoRuleButton(GameObject obj)
    {
        this.m_KKGuild.m_Obj[17].SetActive(true);
    }

    private void OnClickCloseNoRuleButton(GameObject obj)
    {
        this.m_KKGuild.m_Obj[17].SetActive(false);
    }

    private void OnClickYesRuleButton(GameObject obj)
    {
        this.m_KKGuild.m_Obj[20].SetActive(true);
    }

    private void OnClickCloseYesRuleButton(GameObject obj)
    {
        this.m_KKGuild.m_Obj[20].SetActive(false);
    }

    /// <summary>
    /// Shows the ranking window before requesting the data. The 9012 handler refreshes that window
    /// only if it finds it under parentTran.
    /// </summary>
    private void OnClickRankButton(GameObject obj)
    {
        KKSingleton<KKUISystem>.Instance.ShowUI("KKGuildRank");
        AllianceRankingCS allianceRankingCS = new AllianceRankingCS();
        HttpMgr.HttpCmdRequest<AllianceRankingCS>(ProtocolId.E_RECHARGE_GUILD_MSG_9012, allianceRankingCS, false);
    }

    /// <summary>
    /// Only positions above 0 may open the application list. Position 0 gets a popup instead.
    /// </summary>
    private void OnClickAddListButton(GameObject obj)
    {
        if (KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfo.postion > 0)
        {
            KKSingleton<KKUISystem>.Instance.ShowUI("KKGuildApplication");
            return;
        }
        KKPopupWindow.ShowPopupWindow(Localization.Get("ACTIVITY_TITLE_268"));
    }

    /// <summary>
    /// Leaves search mode by restoring the find buttons and re-requesting the page the player was
    /// on before searching.
    /// </summary>
    private void OnClickCloseFindButton(GameObject obj)
    {
        this.m_KKGuild.m_Obj[22].SetActive(true);
        this.m_KKGuild.m_Obj[23].SetActive(false);
        AllianceJoinListCS allianceJoinListCS = new AllianceJoinListCS();
        allianceJoinListCS.reqPage = this.NowPage;
        HttpMgr.HttpCmdRequest<AllianceJoinListCS>(ProtocolId.E_RECHARGE_GUILD_MSG_9003, allianceJoinListCS, true);
    }

    /// <summary>
    /// Opens the search popup under the join view. The search itself is sent only from its confirm
    /// button.
    /// </summary>
    private void OnClickFindButton(GameObject obj)
    {
        this.CloseGuildTransferUI();
        GameObject original = Resources.Load("Windows/KKGuildFind") as GameObject;
        GameObject gameObject = KKSingleton<KKUISystem>.Instance.InstantiateObject(original, this.m_KKGuild.m_Tran[0]);
        gameObject.name = "KKGuildFind";
        this.m_GuildFindNameInput = gameObject.transform.Find("Body/NoGuild/Name").GetComponent<UIInput>();
        UIEventListener.Get(gameObject.transform.Find("Body/NoGuild/Button/CloseButton").gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickFindCloseButton);
        UIEventListener.Get(gameObject.transform.Find("Body/NoGuild/Button/YesBtn").gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickFindYesButton);
        this.m_DicObjIcon3[0] = gameObject;
    }

    private void OnClickFindCloseButton(GameObject obj)
    {
        this.CloseGuildTransferUI();
    }

    /// <summary>
    /// An empty keyword is refused with a popup. The popup stays open until the 9015 response
    /// closes it.
    /// </summary>
    private void OnClickFindYesButton(GameObject obj)
    {
        if (this.m_GuildFindNameInput != null)
        {
            if (string.IsNullOrEmpty(this.m_GuildFindNameInput.value))
            {
                KKPopupWindow.ShowPopupWindow(Localization.Get("ACTIVITY_TITLE_286"));
                return;
            }
            AllianceSearchCS allianceSearchCS = new AllianceSearchCS();
            allianceSearchCS.keyWord = this.m_GuildFindNameInput.value;
            HttpMgr.HttpCmdRequest<AllianceSearchCS>(ProtocolId.E_RECHARGE_GUILD_MSG_9015, allianceSearchCS, true);
        }
    }

    /// <summary>
    /// The log popup is not opened here; the 9013 handler builds it once the log list has arrived.
    /// </summary>
    private void OnClickDailyButton(GameObject obj)
    {
        AllianceLogListCS allianceLogListCS = new AllianceLogListCS();
        HttpMgr.HttpCmdRequest<AllianceLogListCS>(ProtocolId.E_RECHARGE_GUILD_MSG_9013, allianceLogListCS, true);
    }


    /// <summary>
    /// At position 2 the player may leave only as the last member, because memberList.Count is
    /// counted into num. With more than one member a popup refuses, and otherwise the confirmation
    /// is marked with m_isGuildLast.
    /// </summary>
    private void OnClickExitButton(GameObject obj)
    {
        int num = 0;
        if (KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfo.postion == 2)
        {
            for (int i = 0; i < KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.memberList.Count; i++)
            {
                num++;
            }
            if (num > 1)
            {
                KKPopupWindow.ShowPopupWindow(Localization.Get("ACTIVITY_TITLE_278"));
                return;
            }
            Callback okCallback = new Callback(this.ExitGuild);
            this.m_isGuildLast = true;
            string context = Localization.Get("ACTIVITY_TITLE_279");
            KKQueryWindow.ShowQueryWindow(Localization.Get("KKDRAGONCORRIDOR_TITLE_6"), context, Localization.Get("CONFIRM"), Localization.Get("CANCEL"), okCallback, null, false);
        }
        else
        {
            Callback okCallback2 = new Callback(this.ExitGuild);
            string context2 = Localization.Get("ACTIVITY_TITLE_281");
            KKQueryWindow.ShowQueryWindow(Localization.Get("KKDRAGONCORRIDOR_TITLE_6"), context2, Localization.Get("CONFIRM"), Localization.Get("CANCEL"), okCallback2, null, false);
        }
    }

    /// <summary>
    /// Leave request, operType 3, with targetId 0 because it targets the player. The 9008 handler
    /// then resets allianceId and falls back to page 1 of the join list.
    /// </summary>
    private void ExitGuild()
    {
        AllianceOperationCS allianceOperationCS = new AllianceOperationCS();
        allianceOperationCS.operType = 3;
        this.GhPlayerStyle = 3;
        allianceOperationCS.targetId = 0;
        HttpMgr.HttpCmdRequest<AllianceOperationCS>(ProtocolId.E_RECHARGE_GUILD_MSG_9008, allianceOperationCS, true);
    }

    /// <summary>
    /// Only position 2 may open the icon popup. Its close button reuses OnClickMakeCloseButton,
    /// which simply empties the popup slot.
    /// </summary>
    private void OnClickIconChangeButton(GameObject obj)
    {
        if (KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfo.postion == 2)
        {
            this.CloseGuildTransferUI();
            GameObject original = Resources.Load("Windows/KKGuildHeadPortrait") as GameObject;
            GameObject gameObject = KKSingleton<KKUISystem>.Instance.InstantiateObject(original, this.m_KKGuild.m_Tran[1]);
            gameObject.name = "KKGuildHeadPortrait";
            UIEventListener.Get(gameObject.transform.Find("Body/NoGuild/Button/CloseButton").gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickMakeCloseButton);
            this.m_DicObjIcon3[0] = gameObject;
            return;
        }
        KKPopupWindow.ShowPopupWindow(Localization.Get("ACTIVITY_TITLE_268"));
    }

    /// <summary>
    /// Opens the notice editor prefilled with the current announcement, for position 2 only. Its
    /// YesBtn submits the text rather than just closing the popup.
    /// </summary>
    private void OnClickGGChangeButton(GameObject obj)
    {
        if (KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfo.postion == 2)
        {
            this.CloseGuildTransferUI();
            GameObject original = Resources.Load("Windows/KKGuildChangXY") as GameObject;
            GameObject gameObject = KKSingleton<KKUISystem>.Instance.InstantiateObject(original, this.m_KKGuild.m_Tran[1]);
            gameObject.name = "KKGuildChangXY";
            UIEventListener.Get(gameObject.transform.Find("Body/NoGuild/Button/YesBtn").gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickGGChangeCloseButton);
            gameObject.transform.Find("Body/NoGuild/Name").GetComponent<UIInput>().value = KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.annoucement;
            this.m_DicObjIcon3[0] = gameObject;
            return;
        }
        KKPopupWindow.ShowPopupWindow(Localization.Get("ACTIVITY_TITLE_268"));
    }

    /// <summary>
    /// Validates and submits the edited notice. The popup stays open if validation fails, and
    /// closes right after sending without waiting for the 9010 response.
    /// </summary>
    private void OnClickGGChangeCloseButton(GameObject obj)
    {
        bool flag = false;
        foreach (int current in this.m_DicObjIcon3.Keys)
        {
            if (this.m_DicObjIcon3[current] != null)
            {
                UIInput component = this.m_DicObjIcon3[current].transform.Find("Body/NoGuild/Name").GetComponent<UIInput>();
                // Weighted length: GetHanNumFromString counts double and GetABCNumFromString
                // counts single, with 100 as the maximum. For example, 40 and 20 give 100 and
                // pass, while 40 and 21 give 101 and are refused.
                if (KKSingleton<KKUISystem>.Instance.GetHanNumFromString(component.value) * 2 + KKSingleton<KKUISystem>.Instance.GetABCNumFromString(component.value) > 100)
                {
                    KKPopupWindow.ShowPopupWindow(Localization.Get("ACTIVITY_TITLE_285"));
                    return;
                }
                if (string.IsNullOrEmpty(component.value))
                {
                    KKPopupWindow.ShowPopupWindow(Localization.Get("ACTIVITY_TITLE_287"));
                }
                else
                {
                    flag = true;
                    SetAllianceNoticeCS setAllianceNoticeCS = new SetAllianceNoticeCS();
                    setAllianceNoticeCS.notice = component.value;
                    HttpMgr.HttpCmdRequest<SetAllianceNoticeCS>(ProtocolId.E_RECHARGE_GUILD_MSG_9010, setAllianceNoticeCS, true);
                }
            }
        }
        // flag is set only after a request has been sent, so an empty notice leaves the editor
        // open.
        if (flag)
        {
            this.CloseGuildTransferUI();
        }
    }

    /// <summary>
    /// The required level comes from a "data" label under the clicked button itself, not from the
    /// selected row, and int.Parse throws if that label is not numeric.
    /// </summary>
    private void OnClickAddButton(GameObject obj)
    {
        int num = int.Parse(obj.transform.Find("data").GetComponent<UILabel>().text);
        // The application cap is checked before the level.
        if (KKSingleton<KKUIDataMgr>.Instance.m_AllianceJoinListSC.hasApply >= this.m_MaxApply)
        {
            KKPopupWindow.ShowPopupWindow(string.Format(Localization.Get("ACTIVITY_TITLE_267"), this.m_MaxApply));
            return;
        }
        if (KKPlayer.sharedInstance().GetLv() >= num)
        {
            ApplyForAllianceCS applyForAllianceCS = new ApplyForAllianceCS();
            applyForAllianceCS.allianceId = this.m_ClickGHid;
            HttpMgr.HttpCmdRequest<ApplyForAllianceCS>(ProtocolId.E_RECHARGE_GUILD_MSG_9005, applyForAllianceCS, true);
            return;
        }
        KKPopupWindow.ShowPopupWindow(string.Format(Localization.Get("ACTIVITY_TITLE_282"), num));
    }

    /// <summary>
    /// Cancelling an application needs confirmation first; AddNoSQ then sends 9014.
    /// </summary>
    private void OnClickAddNoButton(GameObject obj)
    {
        Callback okCallback = new Callback(this.AddNoSQ);
        string context = Localization.Get("ACTIVITY_TITLE_301");
        KKQueryWindow.ShowQueryWindow(Localization.Get("KKDRAGONCORRIDOR_TITLE_6"), context, Localization.Get("CONFIRM"), Localization.Get("CANCEL"), okCallback, null, false);
    }

    /// <summary>
    /// Switches back to the apply button before the request is sent. The 9014 response sets the
    /// same state again and clears the row's IsAdd marker.
    /// </summary>
    private void AddNoSQ()
    {
        this.m_KKGuild.m_Obj[6].SetActive(true);
        this.m_KKGuild.m_Obj[15].SetActive(false);
        ApplyForAllianceCS applyForAllianceCS = new ApplyForAllianceCS();
        applyForAllianceCS.allianceId = this.m_ClickGHid;
        HttpMgr.HttpCmdRequest<ApplyForAllianceCS>(ProtocolId.E_RECHARGE_GUILD_MSG_9014, applyForAllianceCS, true);
    }

    /// <summary>
    /// Opens the create popup under the join view, with a tip built from the level and cost that
    /// SetUIData loaded.
    /// </summary>
    private void OnClickMakeButton(GameObject obj)
    {
        this.CloseGuildTransferUI();
        GameObject original = Resources.Load("Windows/KKGuildMake") as GameObject;
        GameObject gameObject = KKSingleton<KKUISystem>.Instance.InstantiateObject(original, this.m_KKGuild.m_Tran[0]);
        gameObject.name = "KKGuildMake";
        gameObject.transform.Find("Body/NoGuild/Tip/Tip1").GetComponent<UILabel>().text = string.Format(Localization.Get("ACTIVITY_TITLE_243"), this.m_MakeLv, this.m_MakeNum);
        this.m_GuildMakeNameInput = gameObject.transform.Find("Body/NoGuild/Name").GetComponent<UIInput>();
        UIEventListener.Get(gameObject.transform.Find("Body/NoGuild/Button/NoBtn").gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickMakeCloseButton);
        UIEventListener.Get(gameObject.transform.Find("Body/NoGuild/Button/YesBtn").gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickMakeYesButton);
        this.m_DicObjIcon3[0] = gameObject;
    }

    private void OnClickMakeCloseButton(GameObject obj)
    {
        this.CloseGuildTransferUI();
    }

    /// <summary>
    /// Checks run in this order: level, then OpenRechargeDiamond with the cost (its false result
    /// aborts), then name length, then empty name. Only if all pass is 9001 sent.
    /// </summary>
    private void OnClickMakeYesButton(GameObject obj)
    {
        if (this.m_GuildMakeNameInput != null)
        {
            if (KKPlayer.sharedInstance().GetLv() < this.m_MakeLv)
            {
                KKPopupWindow.ShowPopupWindow(string.Format(Localization.Get("ACTIVITY_TITLE_266"), this.m_MakeLv));
                return;
            }
            if (!KKSingleton<KKUISystem>.Instance.OpenRechargeDiamond(this.m_MakeNum))
            {
                return;
            }
            // Same weighting as the notice check but with a limit of 12. Six counted by
            // GetHanNumFromString gives 12 and passes, while five of those plus three letters
            // gives 13 and is refused.
            if (KKSingleton<KKUISystem>.Instance.GetHanNumFromString(this.m_GuildMakeNameInput.value) * 2 + KKSingleton<KKUISystem>.Instance.GetABCNumFromString(this.m_GuildMakeNameInput.value) > 12)
            {
                KKPopupWindow.ShowPopupWindow(Localization.Get("ACTIVITY_TITLE_265"));
                return;
            }
            if (string.IsNullOrEmpty(this.m_GuildMakeNameInput.value))
            {
                KKPopupWindow.ShowPopupWindow(Localization.Get("ACTIVITY_TITLE_286"));
                return;
            }
            CreateAllianceCS createAllianceCS = new CreateAllianceCS();
            createAllianceCS.name = this.m_GuildMakeNameInput.value;
            HttpMgr.HttpCmdRequest<CreateAllianceCS>(ProtocolId.E_RECHARGE_GUILD_MSG_9001, createAllianceCS, true);
        }
    }

    /// <summary>
    /// Shows the page indicator as "NowPage/AllPage", for example "2/5".
    /// </summary>
    public void SetPageUI()
    {
        this.m_KKGuild.m_Label[1].text = this.NowPage + "/" + this.AllPage;
    }

    private void OnClickCloseButton(GameObject obj)
    {
        this.CloseUI();
    }

    public void CloseUI()
    {
        // Removes the window by its registered name "KKGuild".
        KKSingleton<KKUISystem>.Instance.DelUI("KKGuild");
    }
    
    public override void Close()
    {
        // Detaches the response handler so a closed window no longer reacts to guild responses.
        Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, this.OnGuildResp);
    }

    /// <summary>
    /// Every case shows the server's error text and stops when code is non-zero. Otherwise it
    /// deserializes the matching message, updates KKUIDataMgr, and refreshes the view or sends
    /// follow-up requests.
    /// </summary>
    private void OnGuildResp(KKProtocol.RspMsgCntx msgCntx)
    {
        switch (msgCntx.msgType)
        {
            case ProtocolId.E_RECHARGE_GUILD_MSG_9001:
                if (msgCntx.code != 0)
                {
                    ErrSC errorMsg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errorMsg.msg);
                    break;
                }

                // Creation succeeded: the new AllianceInfo replaces both the shared copy and the
                // player's guild info, and the create popup is closed.
                AllianceInfo allianceInfo = new AllianceInfo();
                KKProtocol.PBDeserialize<AllianceInfo>(allianceInfo, msgCntx.cmd);
                KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfo = allianceInfo;
                KKPlayer.sharedInstance().SetGuildInfo(allianceInfo);
                this.CloseGuildTransferUI();
                break;

            case ProtocolId.E_RECHARGE_GUILD_MSG_9002:
                if (msgCntx.code != 0)
                {
                    ErrSC errorMsg2 = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errorMsg2.msg);
                }
                else
                {
                    AllianceInfoSC allianceInfoSC = new AllianceInfoSC();
                    KKProtocol.PBDeserialize<AllianceInfoSC>(allianceInfoSC, msgCntx.cmd);
                    // Rebuilds the shared member list in position order 2, then 1, then 0. Members
                    // with any other position value are not kept.
                    KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.memberList.Clear();
                    for (int i = 0; i < allianceInfoSC.memberList.Count; i++)
                    {
                        if (allianceInfoSC.memberList[i].postion == 2)
                        {
                            KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.memberList.Add(allianceInfoSC.memberList[i]);
                        }
                    }
                    // Counts position-1 members while copying them, which is the count that
                    // OnClickUpButton checks.
                    this.m_FuHzNums = 0;
                    for (int i = 0; i < allianceInfoSC.memberList.Count; i++)
                    {
                        if (allianceInfoSC.memberList[i].postion == 1)
                        {
                            KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.memberList.Add(allianceInfoSC.memberList[i]);
                            this.m_FuHzNums++;
                        }
                    }
                    for (int i = 0; i < allianceInfoSC.memberList.Count; i++)
                    {
                        if (allianceInfoSC.memberList[i].postion == 0)
                        {
                            KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.memberList.Add(allianceInfoSC.memberList[i]);
                        }
                    }
                    // Copies the remaining fields one by one into the existing shared object
                    // instead of replacing it, so its memberList instance stays the same one that
                    // was just refilled.
                    KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.annoucement = allianceInfoSC.annoucement;
                    KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.currentPop = allianceInfoSC.currentPop;
                    KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.id = allianceInfoSC.id;
                    KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.level = allianceInfoSC.level;
                    KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.name = allianceInfoSC.name;
                    KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.iconId = allianceInfoSC.iconId;
                    KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.iconNum = allianceInfoSC.iconNum;
                    KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.applyLimit = allianceInfoSC.applyLimit;
                    KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.exp = allianceInfoSC.exp;
                    this.SetWebUI2Data();
                }
                break;

            // A fresh page response resets the search buttons to their non-search state and
            // replaces the shared alliance list and page data.
            case ProtocolId.E_RECHARGE_GUILD_MSG_9003:
                if (msgCntx.code != 0)
                {
                    ErrSC errorMsg3 = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errorMsg3.msg);
                    break;
                }
                AllianceJoinListSC allianceJoinListSC = new AllianceJoinListSC();
                KKProtocol.PBDeserialize<AllianceJoinListSC>(allianceJoinListSC, msgCntx.cmd);
                this.m_KKGuild.m_Obj[22].SetActive(true);
                this.m_KKGuild.m_Obj[23].SetActive(false);
                KKSingleton<KKUIDataMgr>.Instance.m_AllianceJoinListSC.alliances.Clear();
                for (int i = 0; i < allianceJoinListSC.alliances.Count; i++)
                {
                    KKSingleton<KKUIDataMgr>.Instance.m_AllianceJoinListSC.alliances.Add(allianceJoinListSC.alliances[i]);
                }
                KKSingleton<KKUIDataMgr>.Instance.m_AllianceJoinListSC.curPage = allianceJoinListSC.curPage;
                KKSingleton<KKUIDataMgr>.Instance.m_AllianceJoinListSC.hasApply = allianceJoinListSC.hasApply;
                KKSingleton<KKUIDataMgr>.Instance.m_AllianceJoinListSC.maxPage = allianceJoinListSC.maxPage;
                // AllPage follows the server's maxPage, which bounds OnClickRightButton.
                this.AllPage = allianceJoinListSC.maxPage;
                this.SetWebUI1Data();
                break;

            // Refreshes the shared member list with the same position ordering as 9002, but does
            // not rebuild the view.
            case ProtocolId.E_RECHARGE_GUILD_MSG_9004:
                if (msgCntx.code != 0)
                {
                    ErrSC errorMsg4 = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errorMsg4.msg);
                    break;
                }
                AllianceMemberSC allianceMemberSC = new AllianceMemberSC();
                KKProtocol.PBDeserialize<AllianceMemberSC>(allianceMemberSC, msgCntx.cmd);
                KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.memberList.Clear();
                for (int i = 0; i < allianceMemberSC.memberList.Count; i++)
                {
                    if (allianceMemberSC.memberList[i].postion == 2)
                    {
                        KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.memberList.Add(allianceMemberSC.memberList[i]);
                    }
                }
                for (int i = 0; i < allianceMemberSC.memberList.Count; i++)
                {
                    if (allianceMemberSC.memberList[i].postion == 1)
                    {
                        KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.memberList.Add(allianceMemberSC.memberList[i]);
                    }
                }
                for (int i = 0; i < allianceMemberSC.memberList.Count; i++)
                {
                    if (allianceMemberSC.memberList[i].postion == 0)
                    {
                        KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.memberList.Add(allianceMemberSC.memberList[i]);
                    }
                }
                break;

            case ProtocolId.E_RECHARGE_GUILD_MSG_9005:
                if (msgCntx.code != 0)
                {
                    ErrSC errorMsg5 = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errorMsg5.msg);
                    break;
                }

                ApplyForAllianceSC applyForAllianceSC = new ApplyForAllianceSC();
                KKProtocol.PBDeserialize<ApplyForAllianceSC>(applyForAllianceSC, msgCntx.cmd);
                // Updates the applyed flag of the alliance the server reports as changed, matched
                // by id; if the id is not found, nothing changes.
                for (int i = 0; i < KKSingleton<KKUIDataMgr>.Instance.m_AllianceJoinListSC.alliances.Count; i++)
                {
                    if (KKSingleton<KKUIDataMgr>.Instance.m_AllianceJoinListSC.alliances[i].id == applyForAllianceSC.changeItem.id)
                    {
                        KKSingleton<KKUIDataMgr>.Instance.m_AllianceJoinListSC.alliances[i].applyed = applyForAllianceSC.changeItem.applyed;
                        break;
                    }
                }
                KKSingleton<KKUIDataMgr>.Instance.m_AllianceJoinListSC.hasApply = applyForAllianceSC.hasApply;
                this.m_IsClick = true;
                // Marks the selected row as applied and switches to the cancel button, matching
                // what OnClickAllianceJoinButton would show for that row.
                if (this.m_SelectObj != null)
                {
                    this.m_SelectObj.transform.Find("IsAdd").gameObject.SetActive(true);
                }
                this.m_KKGuild.m_Label[2].text = string.Format(Localization.Get("ACTIVITY_TITLE_233"), KKSingleton<KKUIDataMgr>.Instance.m_AllianceJoinListSC.hasApply);
                this.m_KKGuild.m_Obj[6].SetActive(false);
                this.m_KKGuild.m_Obj[15].SetActive(true);
                break;
            
            // The parsed result is not read. Instead the application list and the alliance info
            // are both requested again.
            case ProtocolId.E_RECHARGE_GUILD_MSG_9006:
                if (msgCntx.code != 0)
                {
                    ErrSC errorMsg7 = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errorMsg7.msg);
                    break;
                }

                ApplyForAllianceRetSC applyForAllianceRetSC = new ApplyForAllianceRetSC();
                KKProtocol.PBDeserialize<ApplyForAllianceRetSC>(applyForAllianceRetSC, msgCntx.cmd);
                ApplyForAllianceListCS applyForAllianceListCS = new ApplyForAllianceListCS();
                HttpMgr.HttpCmdRequest<ApplyForAllianceListCS>(ProtocolId.E_RECHARGE_GUILD_MSG_9007, applyForAllianceListCS, true);
                AllianceInfoCS allianceInfoCS = new AllianceInfoCS();
                HttpMgr.HttpCmdRequest<AllianceInfoCS>(ProtocolId.E_RECHARGE_GUILD_MSG_9002, allianceInfoCS, true);
                break;

            case ProtocolId.E_RECHARGE_GUILD_MSG_9007:
                if (msgCntx.code != 0)
                {
                    ErrSC errorMsg8 = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errorMsg8.msg);
                    break;
                }

                ApplyForAllianceListSC applyForAllianceListSC = new ApplyForAllianceListSC();
                KKProtocol.PBDeserialize<ApplyForAllianceListSC>(applyForAllianceListSC, msgCntx.cmd);
                KKSingleton<KKUIDataMgr>.Instance.m_ApplyForAllianceListSC.items.Clear();
                // num becomes 1 if at least one application exists. It decides below whether the
                // guild red points are cleared.
                int num = 0;
                for (int i = 0; i < applyForAllianceListSC.items.Count; i++)
                {
                    KKSingleton<KKUIDataMgr>.Instance.m_ApplyForAllianceListSC.items.Add(applyForAllianceListSC.items[i]);
                    num = 1;
                }
                // Refreshes the application window only if it is currently open under parentTran,
                // relying on Unity's implicit bool conversion of the Transform.
                if (KKSingleton<KKUISystem>.Instance.parentTran.Find("KKGuildApplication"))
                {
                    KKSingleton<KKUISystem>.Instance.m_KKGuildApplicationMgr.SetWebUIData();
                }
                // No pending applications remain, so both guild red points are closed and
                // m_guildRed is cleared, which also stops SetWebUI2Data from adding one again.
                if (num == 0)
                {
                    KKSetRedPoint.GetInstance().CloseCityRedPoint(RenPointStyle.E_REDPOINT_GUILD);
                    KKSetRedPoint.GetInstance().CloseCityRedPoint(RenPointStyle.E_REDPOINT_GUILDBTN);
                    KKSingleton<KKUISystem>.Instance.m_guildRed = false;
                }
                break;

            case ProtocolId.E_RECHARGE_GUILD_MSG_9008:
                if (msgCntx.code != 0)
                {
                    ErrSC errorMsg10 = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errorMsg10.msg);
                }
                else
                {
                    // After a transfer, the player's local position is set to 0 before the info
                    // refresh, so the rebuilt view greys out the buttons accordingly.
                    if (this.GhPlayerStyle == 1)
                    {
                        KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfo.postion = 0;
                        AllianceInfoCS allianceInfoCS2 = new AllianceInfoCS();
                        HttpMgr.HttpCmdRequest<AllianceInfoCS>(ProtocolId.E_RECHARGE_GUILD_MSG_9002, allianceInfoCS2, true);
                        this.CloseGuildTransferUI();
                    }
                    else if (this.GhPlayerStyle == 3)
                    {
                        // After leaving, the player is without an alliance, so the join list is
                        // requested from page 1 and its response switches the window to the join
                        // view.
                        KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfo.allianceId = 0;
                        if (this.m_isGuildLast)
                        {
                            this.m_isGuildLast = false;
                        }
                        this.NowPage = 1;
                        AllianceJoinListCS allianceJoinListCS2 = new AllianceJoinListCS();
                        allianceJoinListCS2.reqPage = this.NowPage;
                        HttpMgr.HttpCmdRequest<AllianceJoinListCS>(ProtocolId.E_RECHARGE_GUILD_MSG_9003, allianceJoinListCS2, true);
                    }
                    else
                    {
                        // For promote, demote and kick, the alliance info is requested again to
                        // rebuild the member list, and the action popup is closed.
                        AllianceInfoCS allianceInfoCS3 = new AllianceInfoCS();
                        HttpMgr.HttpCmdRequest<AllianceInfoCS>(ProtocolId.E_RECHARGE_GUILD_MSG_9002, allianceInfoCS3, true);
                        this.CloseGuildTransferUI();
                    }
                }
                break;

            case ProtocolId.E_RECHARGE_GUILD_MSG_9009:
                if (msgCntx.code != 0)
                {
                    ErrSC errorMsg11 = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errorMsg11.msg);
                    break;
                }

                // Only iconId is taken from the response and applied to the header sprite.
                AllianceInfoSC allianceInfoSC5 = new AllianceInfoSC();
                KKProtocol.PBDeserialize<AllianceInfoSC>(allianceInfoSC5, msgCntx.cmd);
                KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.iconId = allianceInfoSC5.iconId;
                this.m_KKGuild.m_Sprite[0].spriteName = allianceInfoSC5.iconId.ToString();
                break;

            case ProtocolId.E_RECHARGE_GUILD_MSG_9010:
                if (msgCntx.code != 0)
                {
                    ErrSC errorMsg9 = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errorMsg9.msg);
                    break;
                }

                // Stores the new announcement and shows it in the member view. The notice editor
                // was already closed when the request was sent.
                AllianceInfoSC allianceInfoSC3 = new AllianceInfoSC();
                KKProtocol.PBDeserialize<AllianceInfoSC>(allianceInfoSC3, msgCntx.cmd);
                KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.annoucement = allianceInfoSC3.annoucement;
                this.m_KKGuild.m_Label[3].text = allianceInfoSC3.annoucement;
                break;

            case ProtocolId.E_RECHARGE_GUILD_MSG_9011:
                if (msgCntx.code != 0)
                {
                    ErrSC errorMsg10 = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errorMsg10.msg);
                    break;
                }

                // Only applyLimit is copied into the shared alliance info.
                AllianceInfoSC allianceInfoSC2 = new AllianceInfoSC();
                KKProtocol.PBDeserialize<AllianceInfoSC>(allianceInfoSC2, msgCntx.cmd);
                KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.applyLimit = allianceInfoSC2.applyLimit;
                break;

            case ProtocolId.E_RECHARGE_GUILD_MSG_9012:
                {
                    if (msgCntx.code != 0)
                    {
                        ErrSC errorMsg11 = KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(errorMsg11.msg);
                        break;
                    }

                    // Replaces the shared ranking list and refreshes the rank window if it is
                    // currently open.
                    AllianceRankingSC allianceRankingSC = new AllianceRankingSC();
                    KKProtocol.PBDeserialize<AllianceRankingSC>(allianceRankingSC, msgCntx.cmd);
                    KKSingleton<KKUIDataMgr>.Instance.m_AllianceRankingInfo.Clear();
                    for (int i = 0; i < allianceRankingSC.items.Count; i++)
                    {
                        KKSingleton<KKUIDataMgr>.Instance.m_AllianceRankingInfo.Add(allianceRankingSC.items[i]);
                    }
                    if (KKSingleton<KKUISystem>.Instance.parentTran.Find("KKGuildRank"))
                    {
                        KKSingleton<KKUISystem>.Instance.m_KKGuildRankMgr.SetWebUIData();
                    }
                    break;
                }

            case ProtocolId.E_RECHARGE_GUILD_MSG_9013:
                {
                    if (msgCntx.code != 0)
                    {
                        ErrSC errorMsg12 = KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(errorMsg12.msg);
                        break;
                    }

                    AllianceLogListSC allianceLogListSC = new AllianceLogListSC();
                    KKProtocol.PBDeserialize<AllianceLogListSC>(allianceLogListSC, msgCntx.cmd);
                    KKSingleton<KKUIDataMgr>.Instance.m_AllianceLogListSC.logMsgs.Clear();
                    for (int i = 0; i < allianceLogListSC.logMsgs.Count; i++)
                    {
                        KKSingleton<KKUIDataMgr>.Instance.m_AllianceLogListSC.logMsgs.Add(allianceLogListSC.logMsgs[i]);
                    }
                    // Opens the log popup only after the logs have been stored, so it can read
                    // them when it is built. Both of its buttons simply close it.
                    this.CloseGuildTransferUI();
                    GameObject original = Resources.Load("Windows/KKGuildLogs") as GameObject;
                    GameObject gameObject = KKSingleton<KKUISystem>.Instance.InstantiateObject(original, this.m_KKGuild.m_Tran[1]);
                    gameObject.name = "KKGuildLogs";
                    UIEventListener.Get(gameObject.transform.Find("Body/NoGuild/Button/CloseButton").gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickMakeCloseButton);
                    UIEventListener.Get(gameObject.transform.Find("Body/NoGuild/Button/YesBtn").gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickMakeCloseButton);
                    this.m_DicObjIcon3[0] = gameObject;
                    break;
                }

            case ProtocolId.E_RECHARGE_GUILD_MSG_9014:
                    {
                        if (msgCntx.code != 0)
                        {
                            ErrSC errorMsg13 = KKProtocol.GetErrorMsg(msgCntx.cmd);
                            KKPopupWindow.ShowPopupWindow(errorMsg13.msg);
                            break;
                        }

                        // Mirror image of the 9005 case: it updates the changed alliance's flag
                        // and hasApply, hides the IsAdd marker, and switches back to the apply
                        // button.
                        ApplyForAllianceSC applyForAllianceSC2 = new ApplyForAllianceSC();
                        KKProtocol.PBDeserialize<ApplyForAllianceSC>(applyForAllianceSC2, msgCntx.cmd);
                        for (int i = 0; i < KKSingleton<KKUIDataMgr>.Instance.m_AllianceJoinListSC.alliances.Count; i++)
                        {
                            if (KKSingleton<KKUIDataMgr>.Instance.m_AllianceJoinListSC.alliances[i].id == applyForAllianceSC2.changeItem.id)
                            {
                                KKSingleton<KKUIDataMgr>.Instance.m_AllianceJoinListSC.alliances[i].applyed = applyForAllianceSC2.changeItem.applyed;
                                break;
                            }
                        }
                        KKSingleton<KKUIDataMgr>.Instance.m_AllianceJoinListSC.hasApply = applyForAllianceSC2.hasApply;
                        this.m_IsClick = true;
                        if (this.m_SelectObj != null)
                        {
                            this.m_SelectObj.transform.Find("IsAdd").gameObject.SetActive(false);
                        }
                        this.m_KKGuild.m_Label[2].text = string.Format(Localization.Get("ACTIVITY_TITLE_233"), KKSingleton<KKUIDataMgr>.Instance.m_AllianceJoinListSC.hasApply);
                        this.m_KKGuild.m_Obj[6].SetActive(true);
                        this.m_KKGuild.m_Obj[15].SetActive(false);
                        break;
                    }

            case ProtocolId.E_RECHARGE_GUILD_MSG_9015:      //名称搜索公会
                {
                    if (msgCntx.code != 0)
                    {
                        ErrSC errorMsg14 = KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(errorMsg14.msg);
                        break;
                    }

                    // Search results replace the alliance list, but curPage, maxPage and AllPage
                    // keep their values. Slot 23 (close search) becomes visible and slot 22 is
                    // hidden until OnClickCloseFindButton restores them.
                    AllianceJoinListSC allianceJoinListSC2 = new AllianceJoinListSC();
                    KKProtocol.PBDeserialize<AllianceJoinListSC>(allianceJoinListSC2, msgCntx.cmd);
                    KKSingleton<KKUIDataMgr>.Instance.m_AllianceJoinListSC.alliances.Clear();
                    for (int i = 0; i < allianceJoinListSC2.alliances.Count; i++)
                    {
                        KKSingleton<KKUIDataMgr>.Instance.m_AllianceJoinListSC.alliances.Add(allianceJoinListSC2.alliances[i]);
                    }
                    this.m_KKGuild.m_Obj[22].SetActive(false);
                    this.m_KKGuild.m_Obj[23].SetActive(true);
                    this.CloseGuildTransferUI();
                    // Rebuilds the join view from the search results. If the search matched
                    // nothing, the empty-list hint is shown.
                    this.SetWebUI1Data();
                    break;
                }
        }
    }
}
