/*
 * Builds and runs an arena leaderboard window. Init subscribes OnArenaChartResp to the shared
 * network message channel, creates the KKArenaChart view, wires its buttons and asks the server
 * for rankings. Each ranking type in the reply is copied into its own ArenaChartData dictionary,
 * and SetChartSub then rebuilds the display for one style: the entry at index 0 gets its own row,
 * entries 1 to 3 fill fixed podium slots with 3D models, and indexes up to 50 become rows in a
 * cloned scroll view. Clicks on rows, podium buttons and the city sub-window send more requests
 * whose replies come back through the same handler. Created GameObjects are tracked in
 * dictionaries so each rebuild can destroy them, and CloseArenaUI must run to unhook the listener
 * before the view reference is dropped.
 */
using UnityEngine;
using LocalDataProto;
using System;
using System.Collections.Generic;
using KKNetworkProtocol;

/// <summary>
/// 竞技场排行榜管理类
/// 负责管理竞技场排行榜的显示和事件处理
/// </summary>
public class KKArenaChartMgr : KKBaseUIMgr
{   
    /// <summary>
    /// 竞技场排行榜窗口类实例
    /// </summary>
    private KKArenaChart m_KKArenaChart;

    /// <summary>
    /// Counts how many known ranking types the latest rankings reply contained. OnArenaChartResp
    /// sets it to 0 for each reply and adds 1 for every type 1, 2, 3, 4 or 8 block. A value of at
    /// least 1 triggers SetChartSub(0). ClearDictionaryDate also resets it to 0.
    /// </summary>
    private int m_bChartData_1 = 0;

    /// <summary>
    /// 累加物品Icon字典
    /// </summary>
    private Dictionary<int, GameObject> m_DicAwardIcon = new Dictionary<int, GameObject>();

    /// <summary>
    /// 累加物品Drag字典
    /// </summary>
    private Dictionary<int, GameObject> m_DicAwardDrag = new Dictionary<int, GameObject>();

    /// <summary>
    /// Entries for style 0, filled from ranking type 1 blocks. Keys are the 0-based position j in
    /// the server's item list, so key 0 is the first item received. Each value carries the ranking,
    /// player id, name, level, arena score (XnlDate_5), icon, model name, followed id and love
    /// count.
    /// </summary>
    private Dictionary<int, ArenaChartData> m_ArenaChartData_1 = new Dictionary<int, ArenaChartData>();
    /// <summary>
    /// Entries read by style 1 in SetChartSub, keyed by list position like the other chart
    /// dictionaries; that style shows XnlDate_7 as its score.
    /// </summary>
    private Dictionary<int, ArenaChartData> m_ArenaChartData_2 = new Dictionary<int, ArenaChartData>();
    /// <summary>
    /// Filled from ranking type 2 blocks and read by style 2. Besides the common fields, each entry
    /// holds pinfo.fightingCapacity in XnlDate_6, which is the value that style displays.
    /// </summary>
    private Dictionary<int, ArenaChartData> m_ArenaChartData_3 = new Dictionary<int, ArenaChartData>();
    /// <summary>
    /// Filled from ranking type 3 blocks and read by style 3. Each entry also holds petsGetCount in
    /// XnlDate_9 and allCardsTotal in XnlDate_11, which the list shows as "a/b".
    /// </summary>
    private Dictionary<int, ArenaChartData> m_ArenaChartData_4 = new Dictionary<int, ArenaChartData>();
    /// <summary>
    /// Filled from ranking type 4 blocks and read by style 4. That style displays XnlDate_4, the
    /// level, as its score value.
    /// </summary>
    private Dictionary<int, ArenaChartData> m_ArenaChartData_5 = new Dictionary<int, ArenaChartData>();
    /// <summary>
    /// Entries read by style 5, which displays XnlDate_13 as its score value.
    /// </summary>
    private Dictionary<int, ArenaChartData> m_ArenaChartData_6 = new Dictionary<int, ArenaChartData>();
    /// <summary>
    /// Filled from ranking type 8 blocks and read by style 8. For these entries XnlDate_5 holds
    /// pvpScore rather than arenaScore.
    /// </summary>
    private Dictionary<int, ArenaChartData> m_ArenaChartData_8 = new Dictionary<int, ArenaChartData>();
    /// <summary>
    /// When true, OnClickCloseButton reopens the "KKArena" UI after this window closes and then
    /// sets the flag back to false. This class only clears it.
    /// </summary>
    public bool m_ArenaOpen;
    /// <summary>
    /// Holds the separately placed index-0 row (the one under m_Tran[0]) at key 0, so SetChartSub
    /// can destroy it before the next rebuild.
    /// </summary>
    private Dictionary<int, GameObject> m_ArenaOwnData = new Dictionary<int, GameObject>();
    /// <summary>
    /// Holds the podium 3D objects. The appearance models for entries 1 to 3 are at keys 1 to 3,
    /// and their avatar models are at keys 4 to 6. SetChartSub destroys all of them on every
    /// rebuild.
    /// </summary>
    private Dictionary<int, GameObject> m_ArenaOwnData1 = new Dictionary<int, GameObject>();

    private List<protocol.Building> m_Building = new List<protocol.Building>();
    private List<protocol.Card> m_Card = new List<protocol.Card>();
    private protocol.Formation m_Formation = new protocol.Formation();

    /// <summary>
    /// 构造函数
    /// </summary>
    public KKArenaChartMgr():base()
    {
        // Registers this manager in the UI system's uiMgrs under the window's UIName as soon as
        // the object is constructed, before Init runs.
        KKSingleton<KKUISystem>.Instance.uiMgrs.Add(KKArenaChart.UIName, this);
    }

    /// <summary>
    /// 初始化竞技场排行榜窗口的管理类
    /// </summary>
    public override void Init()
    {
        // Subscribes before the rankings request a few lines below, so the reply reaches
        // OnArenaChartResp. CloseArenaUI removes the same delegate. Without that pairing, the
        // handler would keep receiving messages after m_KKArenaChart is set to null.
        Messenger.AddListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, this.OnArenaChartResp);
        // A new view object is created on every Init. Every later method indexes its m_ArenaObj,
        // m_ArenaLabel, m_Texture, m_Camera and m_Tran arrays, so Init must run before any click
        // handler or the response handler touches the view.
        m_KKArenaChart = new KKArenaChart();
        // Destroys leftover list objects and empties the chart data dictionaries, so a reopened
        // window starts without entries from an earlier session.
        ClearDictionaryDate();

        // Button 14 starts hidden. OnArenaChartResp turns it on only when the server's openings
        // list contains "6". Its activeSelf state is also what keeps that branch from requesting
        // the rankings more than once.
        m_KKArenaChart.m_ArenaObj[14].SetActive(false);
        // Sends the rankings request as protocol 1607. The id 1 branch of SetResp does not read
        // the second and third arguments.
        SetResp(1,1,0);
        // Wires the buttons and fixed texts of the newly created view.
        InitData();
        // Sets the player id used by the city-view and add-friend buttons (OnClickCloseLookBtn,
        // OnClickAddBtn) to 0 for each new window.
        m_ChartNum = 0;
    }

    /// <summary>
    /// 初始化竞技场排行榜窗口的数据
    /// </summary>
    private void InitData()
    {
        //关闭按钮
        UIEventListener.Get(m_KKArenaChart.m_ArenaObj[0]).onClick = OnClickCloseButton;
        // Clears the default click sound of the close button, because OnClickCloseButton plays the
        // window-close sound itself.
        UIEventListener.Get(m_KKArenaChart.m_ArenaObj[0]).onClickPlaySound = null;

        // Tab buttons 1, 2, 3, 12, 13, 14 and 21 share OnClickChartButton. Each tab passes the
        // chart style to build through the integer text of its "Mark" child label. SetChartSub has
        // branches for 0 to 5 and 8; any other value still creates the scroll view but adds no
        // rows.
        UIEventListener.Get(m_KKArenaChart.m_ArenaObj[1]).onClick = OnClickChartButton;
        UIEventListener.Get(m_KKArenaChart.m_ArenaObj[2]).onClick = OnClickChartButton;
        UIEventListener.Get(m_KKArenaChart.m_ArenaObj[3]).onClick = OnClickChartButton;
        UIEventListener.Get(m_KKArenaChart.m_ArenaObj[12]).onClick = OnClickChartButton;
        UIEventListener.Get(m_KKArenaChart.m_ArenaObj[13]).onClick = OnClickChartButton;
        UIEventListener.Get(m_KKArenaChart.m_ArenaObj[14]).onClick = OnClickChartButton;
        UIEventListener.Get(m_KKArenaChart.m_ArenaObj[21]).onClick = OnClickChartButton;

        //赠送鲜花
        UIEventListener.Get(m_KKArenaChart.m_ArenaObj[16]).onClick = OnClickMoreBtn;
        // Buttons 17, 18 and 19 are the flower buttons for podium entries 1, 2 and 3. SetChartSub
        // writes each entry's player id into that button's "data2" child label, and OnClickLoveBtn
        // reads it back from there.
        UIEventListener.Get(m_KKArenaChart.m_ArenaObj[17]).onClick = OnClickLoveBtn;
        UIEventListener.Get(m_KKArenaChart.m_ArenaObj[18]).onClick = OnClickLoveBtn;
        UIEventListener.Get(m_KKArenaChart.m_ArenaObj[19]).onClick = OnClickLoveBtn;

        //查看对手
        UIEventListener.Get(m_KKArenaChart.m_ArenaObj[22]).onClick = OnClickLookDataBtn;
        // Buttons 22 to 24 open player info for a podium entry. Their "data3" child label holds 1,
        // 2 or 3, which OnClickLookDataBtn maps to button 17, 18 or 19 to find the player id.
        UIEventListener.Get(m_KKArenaChart.m_ArenaObj[23]).onClick = OnClickLookDataBtn;
        UIEventListener.Get(m_KKArenaChart.m_ArenaObj[24]).onClick = OnClickLookDataBtn;

        // Sets the localized title text on the third label of m_ArenaLabel_2.
        m_KKArenaChart.m_ArenaLabel_2[2].text = Localization.Get("ARENA_TITLE_57");

        // Passes the window's first texture and first camera to the UI system's DelayShowTex,
        // together with the values 920 and 360.
        KKSingleton<KKUISystem>.Instance.DelayShowTex(m_KKArenaChart.m_Texture[0], m_KKArenaChart.m_Camera[0], 920, 360);

        // Object 20 ends at (0, 4991, -4000), because the next line overwrites this position.
        m_KKArenaChart.m_ArenaObj[20].transform.localPosition = new Vector3(0, 4991, 0);
        m_KKArenaChart.m_ArenaObj[20].transform.localPosition = new Vector3(0, 4991, -4000);
    }
    private void InitDateHttp() { }

    /// <summary>
    /// 增加查看更多的鲜花显示
    /// </summary>
    /// <param name="obj">Object.</param>
    private void OnClickMoreBtn(GameObject obj)
    {
        // Switches between object 15 and the scroll view stored at key 0 of m_DicAwardIcon. If 15
        // is shown, it is hidden and the list is shown; otherwise the reverse. SetChartSub ends
        // with 15 shown and the list hidden, so the first click after a rebuild reveals the list.
        // The ContainsKey checks skip the list part when no scroll view is stored, for example
        // right after ClearDictionaryDate.
        if (m_KKArenaChart.m_ArenaObj[15].active == true)
        {
            m_KKArenaChart.m_ArenaObj[15].SetActive(false);
            if (m_DicAwardIcon.ContainsKey(0))
            {
                m_DicAwardIcon[0].SetActive(true);
            }
        }
        else
        {
            if (m_DicAwardIcon.ContainsKey(0))
            {
                m_DicAwardIcon[0].SetActive(false);
            }
            m_KKArenaChart.m_ArenaObj[15].SetActive(true);
        }
    }

    /// <summary>
    /// Player id of the last flower request, or 0 when the pressed button held id 0 and nothing was
    /// sent.
    /// </summary>
    private int m_PlayId;
    /// <summary>
    /// Value parsed from the pressed flower button's "data1" label; it is only stored here.
    /// </summary>
    private int m_PlayNum;
    /// <summary>
    /// 增加鲜花
    /// </summary>
    /// <param name="obj">Object.</param>
    private void OnClickLoveBtn(GameObject obj)
    {
        // Both child labels must hold integer text. int.Parse throws a FormatException on empty or
        // non-numeric text, so "data1" and "data2" need a number before the button is clicked.
        int a = int.Parse(obj.transform.Find("data1").GetComponent<UILabel>().text);
        int b = int.Parse(obj.transform.Find("data2").GetComponent<UILabel>().text);
        m_PlayId = 0;
        m_PlayNum = a;
        // An id of 0 sends nothing and leaves m_PlayId at 0. Any other id is sent as the target of
        // the flower request.
        if (b != 0)
        {
            m_PlayId = b;
            protocol.FallInLoveWithCS req = new protocol.FallInLoveWithCS();
            req.playerId = b;
            // Maps the current chart style to the rank type sent to the server. Style 0 and style
            // 1 both send rankType 1, and any other style is sent unchanged; for example, style 2
            // sends 2 and style 8 sends 8.
            if (m_Style == 0)
            {
                req.rankType = (int)m_Style + 1;
            }
            else
            {
                req.rankType = (int)m_Style;
            }
            // The reply arrives in OnArenaChartResp as protocol 1626. That handler shows either
            // the server's error text or a localized success popup.
            HttpMgr.HttpCmdRequest<protocol.FallInLoveWithCS>(KKNetworkProtocol.ProtocolId.E_RECHARGE_ARENAS_MSG_1626, req);
        }
    }

    /// <summary>
    /// 查看对手
    /// </summary>
    /// <param name="obj">Object.</param>
    private void OnClickLookDataBtn(GameObject obj)
    {
        // Expects 1, 2 or 3 in "data3", which selects podium flower button 17, 18 or 19. The
        // player id is then read from that button's "data2" label, the same value SetChartSub
        // wrote there.
        int a = int.Parse(obj.transform.Find("data3").GetComponent<UILabel>().text);
        GameObject obj1 = null;
        switch (a)
        {
            case 1:
                obj1 = m_KKArenaChart.m_ArenaObj[17];
                break;
            case 2:
                obj1 = m_KKArenaChart.m_ArenaObj[18];
                break;
            case 3:
                obj1 = m_KKArenaChart.m_ArenaObj[19];
                break;
        }
        int num = int.Parse(obj1.transform.Find("data1").GetComponent<UILabel>().text);
        // The player id SetChartSub stored for that podium entry. An id of 0 sends no request.
        int b = int.Parse(obj1.transform.Find("data2").GetComponent<UILabel>().text);
        if (b != 0)
        {
            protocol.SeeOtherPlayerInfoCS req = new protocol.SeeOtherPlayerInfoCS();
            req.playerId = b;
            // The reply arrives as protocol 8100. On success, OnArenaChartResp opens a player info
            // panel built from resp.playerInfo.
            HttpMgr.HttpCmdRequest<protocol.SeeOtherPlayerInfoCS>(KKNetworkProtocol.ProtocolId.E_PLAYER_INFO_8100, req);//查看玩家信息
        }
    }

    /// <summary>
    /// Rebuilds the whole chart display for one style. First it destroys every object tracked in
    /// the four GameObject dictionaries and records the style in m_Style, which OnClickLoveBtn
    /// reads later. It then loads the row and scroll-view prefabs from Resources, places a new
    /// scroll view under the open window and picks the data dictionary for the style. Each entry is
    /// routed by its key: 0 gets its own row, 1 to 3 fill podium slots, and every key below 51 also
    /// becomes a list row.
    /// </summary>
    private void SetChartSub(int Style)
    {     
        // Unity's Object.Destroy takes effect later in the frame, and these loops only read the
        // key collections, so the enumeration stays valid. The dictionaries are emptied separately
        // after all four loops.
        foreach (int key in m_DicAwardIcon.Keys)
        {
            if (m_DicAwardIcon[key] != null) UnityEngine.Object.Destroy(m_DicAwardIcon[key]);
        }
        foreach (int key in m_DicAwardDrag.Keys)
        {
            if (m_DicAwardDrag[key] != null) UnityEngine.Object.Destroy(m_DicAwardDrag[key]);
        }
        foreach (int key in m_ArenaOwnData.Keys)
        {
            if (m_ArenaOwnData[key] != null) UnityEngine.Object.Destroy(m_ArenaOwnData[key]);
        }
        foreach (int key in m_ArenaOwnData1.Keys)
        {
            if (m_ArenaOwnData1[key] != null) UnityEngine.Object.Destroy(m_ArenaOwnData1[key]);
        }
        // Recorded before the build, so a flower request sent afterwards uses the rank type of the
        // chart currently on screen.
        m_Style = Style;
        m_DicAwardIcon.Clear();
        m_DicAwardDrag.Clear();
        m_ArenaOwnData.Clear();
        m_ArenaOwnData1.Clear();
        // Both prefabs come from Resources.Load, which returns null when no asset is found at the
        // path. In that case the whole build block below is skipped.
        GameObject subobj = Resources.Load("Windows/KKArenaChartSub") as GameObject;  //克隆一个子集
        GameObject objPrefab = Resources.Load("Windows/KKScrollViewVertical") as GameObject;
        if (subobj != null && objPrefab != null)
        {
            // The scroll view is parented to the child named "KKArenaChart" of the UI system's
            // parent transform, at local position (90, -80, 0).
            GameObject clone = KKSingleton<KKUISystem>.Instance.InstantiateObject(objPrefab, KKSingleton<KKUISystem>.Instance.parentTran.Find("KKArenaChart").transform);
            clone.transform.localPosition = new Vector3(90, -80, 0);
            // Sets the clip range of the scroll panel to (0, 14, 920, 496). For an NGUI UIPanel,
            // these are the clip centre x and y followed by the width and height.
            clone.transform.GetComponent<UIPanel>().clipRange = new Vector4(0, 14, 920, 496);
            // After a successful load, key 0 of m_DicAwardIcon holds this scroll view.
            // OnClickMoreBtn and the final SetActive call after the switch both rely on this.
            m_DicAwardIcon.Add(0, clone);
            // Each style reads one dictionary: 0 reads m_ArenaChartData_1, 1 reads _2, 2 reads _3,
            // 3 reads _4, 4 reads _5, 5 reads _6 and 8 reads _8. The branches differ in which
            // score field and localized caption they show, and style 3 also swaps the score label
            // for a different one.
            switch (Style)
            {
                case 0:
                    // Row positions are computed from the key inside SetChartData, not from the
                    // enumeration order. The layout therefore does not depend on the order in
                    // which the dictionary yields its keys.
                    foreach (int key in m_ArenaChartData_1.Keys)
                    {
                        // objdata receives the podium appearance model for keys 1 to 3 and stays
                        // null for every other key. It gets its animation component at the end of
                        // the iteration.
                        GameObject objdata = null;
                        if (key == 0)
                        {
                            // Key 0 gets an extra row under m_Tran[0], outside the scroll list. In
                            // that row SetChartData turns on the "MyChat" child and shows the
                            // plain rank number. The same entry is also added as a list row
                            // further down, because 0 is less than 51.
                            GameObject objClone = KKSingleton<KKUISystem>.Instance.InstantiateObject(subobj, m_KKArenaChart.m_Tran[0]);
                            SetChartData(objClone, m_ArenaChartData_1[key], key);

                            // Style 0 shows XnlDate_5, which is copied from arenaScore for type 1
                            // entries, with the ARENA_TITLE_46 caption.
                            objClone.transform.Find("Fighting").GetComponent<UILabel>().text = m_ArenaChartData_1[key].XnlDate_5.ToString();
                            objClone.transform.Find("Fighting/Name").GetComponent<UILabel>().text = Localization.Get("ARENA_TITLE_46");
                            m_ArenaOwnData[0] = objClone;
                        }
                        else if (key == 1)
                        {
                            // Podium slot 1 uses label 13 for the love count (formatted through
                            // ACTIVITY_TITLE_166), 14 for "Lv." plus the level, 15 for the name,
                            // and 22 and 23 for the caption and score. Slots 2 and 3 follow the
                            // same pattern with labels 16 to 18 plus 24 and 25, and 19 to 21 plus
                            // 26 and 27.
                            m_KKArenaChart.m_ArenaLabel[13].text = string.Format(Localization.Get("ACTIVITY_TITLE_166"), m_ArenaChartData_1[key].XnlDate_16);
                            m_KKArenaChart.m_ArenaLabel[14].text = "Lv." + m_ArenaChartData_1[key].XnlDate_4.ToString();
                            m_KKArenaChart.m_ArenaLabel[15].text = m_ArenaChartData_1[key].XnlDate_3;
                            m_KKArenaChart.m_ArenaLabel[22].text = Localization.Get("ARENA_TITLE_46");
                            m_KKArenaChart.m_ArenaLabel[23].text = m_ArenaChartData_1[key].XnlDate_5.ToString();
                            // Stores the entry's player id in the "data2" child of flower button
                            // 17. OnClickLoveBtn and OnClickLookDataBtn read it back from there.
                            m_KKArenaChart.m_ArenaObj[17].transform.Find("data2").GetComponent<UILabel>().text = m_ArenaChartData_1[key].XnlDate_2.ToString();
                            
                            // A model name of "0" or an empty string falls back to a fixed default
                            // appearance name, so CreateAppearence never receives an empty name
                            // for a podium slot.
                            if (m_ArenaChartData_1[key].XnlDate_14 == "0" || m_ArenaChartData_1[key].XnlDate_14 == string.Empty)
                            {
                                objdata = KKEntityAppearence.CreateAppearence("PM_Hero_Calem").gameObject;
                            }
                            else
                            {
                                objdata = KKEntityAppearence.CreateAppearence(m_ArenaChartData_1[key].XnlDate_14).gameObject;
                            }
                          
                            // Parents the model to slot transform m_Tran[1], then resets it to
                            // zero position and unit scale so it sits exactly on that transform.
                            objdata.transform.parent = m_KKArenaChart.m_Tran[1];
                            objdata.transform.localPosition = UnityEngine.Vector3.zero;
                            objdata.transform.localScale = UnityEngine.Vector3.one;
                            // Uses indexer assignment rather than Add, so a later write to the
                            // same slot key replaces the reference instead of throwing.
                            m_ArenaOwnData1[1] = objdata;

                            // A followed id (XnlDate_15) of 0 skips the avatar. Otherwise, the
                            // local character data for that id supplies the model name, the flash
                            // flag and the scale.
                            if (m_ArenaChartData_1[key].XnlDate_15 != 0)
                            {
                                KKLocalCharacterInfo character = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(m_ArenaChartData_1[key].XnlDate_15);
                                UnityEngine.GameObject avatarObj = KKAvatarMgr.SharedInstance().CreateUiAvatar(character.m_modelName, character.m_isFlash);
                                // When CreateUiAvatar gives back null, nothing is placed and key 4
                                // of m_ArenaOwnData1 stays unset.
                                if (avatarObj != null)
                                {
                                    avatarObj.transform.parent = m_KKArenaChart.m_Tran[2];
                                    avatarObj.AddComponent<KKUIAvatarAnimation>();
                                    avatarObj.transform.localPosition = UnityEngine.Vector3.zero;
                                    // The scale is uniform and taken from m_cityModelScale; for
                                    // example, 1.5 gives (1.5, 1.5, 1.5).
                                    avatarObj.transform.localScale = new UnityEngine.Vector3(character.m_cityModelScale, character.m_cityModelScale, character.m_cityModelScale);
                                    // Avatars for podium slots 1, 2 and 3 are stored at keys 4, 5
                                    // and 6, so they never overwrite the model entries at keys 1
                                    // to 3.
                                    m_ArenaOwnData1[4] = avatarObj;
                                }
                            }
                        }
                        else if (key == 2)
                        {
                            // Slot 2 repeats the slot 1 steps with labels 16 to 18 plus 24 and 25
                            // and flower button 18. Its model goes under m_Tran[3] (key 2) and its
                            // avatar under m_Tran[4] (key 5).
                            m_KKArenaChart.m_ArenaLabel[16].text = string.Format(Localization.Get("ACTIVITY_TITLE_166"), m_ArenaChartData_1[key].XnlDate_16);
                            m_KKArenaChart.m_ArenaLabel[17].text = "Lv." + m_ArenaChartData_1[key].XnlDate_4.ToString();
                            m_KKArenaChart.m_ArenaLabel[18].text = m_ArenaChartData_1[key].XnlDate_3;
                            m_KKArenaChart.m_ArenaLabel[24].text = Localization.Get("ARENA_TITLE_46");
                            m_KKArenaChart.m_ArenaLabel[25].text = m_ArenaChartData_1[key].XnlDate_5.ToString();
                            m_KKArenaChart.m_ArenaObj[18].transform.Find("data2").GetComponent<UILabel>().text = m_ArenaChartData_1[key].XnlDate_2.ToString();

                            if (m_ArenaChartData_1[key].XnlDate_14 == "0" || m_ArenaChartData_1[key].XnlDate_14 == string.Empty)
                            {
                                objdata = KKEntityAppearence.CreateAppearence("PM_Hero_Calem").gameObject;
                            }
                            else
                            {
                                objdata = KKEntityAppearence.CreateAppearence(m_ArenaChartData_1[key].XnlDate_14).gameObject;
                            }

                            objdata.transform.parent = m_KKArenaChart.m_Tran[3];
                            objdata.transform.localPosition = UnityEngine.Vector3.zero;
                            objdata.transform.localScale = UnityEngine.Vector3.one;
                            m_ArenaOwnData1[2] = objdata;

                            if (m_ArenaChartData_1[key].XnlDate_15 != 0)
                            {
                                KKLocalCharacterInfo character = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(m_ArenaChartData_1[key].XnlDate_15);
                                UnityEngine.GameObject avatarObj = KKAvatarMgr.SharedInstance().CreateUiAvatar(character.m_modelName, character.m_isFlash);
                                if (avatarObj != null)
                                {
                                    avatarObj.transform.parent = m_KKArenaChart.m_Tran[4];
                                    avatarObj.AddComponent<KKUIAvatarAnimation>();
                                    avatarObj.transform.localPosition = UnityEngine.Vector3.zero;
                                    avatarObj.transform.localScale = new UnityEngine.Vector3(character.m_cityModelScale, character.m_cityModelScale, character.m_cityModelScale);
                                    m_ArenaOwnData1[5] = avatarObj;
                                }
                            }
                        }
                        else if (key == 3)
                        {
                            // Slot 3 repeats the steps with labels 19 to 21 plus 26 and 27 and
                            // flower button 19. Its model goes under m_Tran[5] (key 3) and its
                            // avatar under m_Tran[6] (key 6).
                            m_KKArenaChart.m_ArenaLabel[19].text = string.Format(Localization.Get("ACTIVITY_TITLE_166"), m_ArenaChartData_1[key].XnlDate_16);
                            m_KKArenaChart.m_ArenaLabel[20].text = "Lv." + m_ArenaChartData_1[key].XnlDate_4.ToString();
                            m_KKArenaChart.m_ArenaLabel[21].text = m_ArenaChartData_1[key].XnlDate_3;
                            m_KKArenaChart.m_ArenaLabel[26].text = Localization.Get("ARENA_TITLE_46");
                            m_KKArenaChart.m_ArenaLabel[27].text = m_ArenaChartData_1[key].XnlDate_5.ToString();
                            m_KKArenaChart.m_ArenaObj[19].transform.Find("data2").GetComponent<UILabel>().text = m_ArenaChartData_1[key].XnlDate_2.ToString();

                            if (m_ArenaChartData_1[key].XnlDate_14 == "0" || m_ArenaChartData_1[key].XnlDate_14 == string.Empty)
                            {
                                objdata = KKEntityAppearence.CreateAppearence("PM_Hero_Calem").gameObject;
                            }
                            else
                            {
                                objdata = KKEntityAppearence.CreateAppearence(m_ArenaChartData_1[key].XnlDate_14).gameObject;
                            }

                            objdata.transform.parent = m_KKArenaChart.m_Tran[5];
                            objdata.transform.localPosition = UnityEngine.Vector3.zero;
                            objdata.transform.localScale = UnityEngine.Vector3.one;
                            m_ArenaOwnData1[3] = objdata;

                            if (m_ArenaChartData_1[key].XnlDate_15 != 0)
                            {
                                KKLocalCharacterInfo character = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(m_ArenaChartData_1[key].XnlDate_15);
                                UnityEngine.GameObject avatarObj = KKAvatarMgr.SharedInstance().CreateUiAvatar(character.m_modelName, character.m_isFlash);
                                if (avatarObj != null)
                                {
                                    avatarObj.transform.parent = m_KKArenaChart.m_Tran[6];
                                    avatarObj.AddComponent<KKUIAvatarAnimation>();
                                    avatarObj.transform.localPosition = UnityEngine.Vector3.zero;
                                    avatarObj.transform.localScale = new UnityEngine.Vector3(character.m_cityModelScale, character.m_cityModelScale, character.m_cityModelScale);
                                    m_ArenaOwnData1[6] = avatarObj;
                                }
                            }
                        }
                        // Every key from 0 to 50 becomes a list row under the scroll view's "Grid"
                        // child. A list of 60 entries therefore shows keys 0 to 50 and leaves out
                        // 51 to 59. Keys 1 to 3 appear both on the podium and in the list.
                        if (key < 51)
                        {
                            GameObject objClone1 = KKSingleton<KKUISystem>.Instance.InstantiateObject(subobj, clone.transform.Find("Grid").transform);
                            SetChartData(objClone1, m_ArenaChartData_1[key], key);
                            objClone1.transform.Find("Fighting").GetComponent<UILabel>().text = m_ArenaChartData_1[key].XnlDate_5.ToString();
                            objClone1.transform.Find("Fighting/Name").GetComponent<UILabel>().text = Localization.Get("ARENA_TITLE_46");
                            // Add throws on a duplicate key. That cannot happen within one pass,
                            // because the keys come from a single dictionary and m_DicAwardDrag
                            // was cleared at the top.
                            m_DicAwardDrag.Add(key, objClone1);
                        }
                        // The appearance model gets KKUIAvatarAnimation only after its parent,
                        // position and scale are set. Avatar models receive the same component
                        // right after parenting.
                        if (objdata != null) objdata.AddComponent<KKUIAvatarAnimation>();
                    }
                    break;
                // Style 1 reads m_ArenaChartData_2 and shows XnlDate_7 with the ARENA_TITLE_45
                // caption. The key routing is the same as for style 0.
                case 1:
                    foreach (int key in m_ArenaChartData_2.Keys)
                    {
                        GameObject objdata = null;
                        if (key == 0)
                        {
                            GameObject objClone = KKSingleton<KKUISystem>.Instance.InstantiateObject(subobj, m_KKArenaChart.m_Tran[0]);
                            SetChartData(objClone, m_ArenaChartData_2[key], key);

                            objClone.transform.Find("Fighting").GetComponent<UILabel>().text = m_ArenaChartData_2[key].XnlDate_7.ToString();
                            objClone.transform.Find("Fighting/Name").GetComponent<UILabel>().text = Localization.Get("ARENA_TITLE_45");
                            m_ArenaOwnData[0] = objClone;
                        }
                        else if (key == 1)
                        {
                            m_KKArenaChart.m_ArenaLabel[13].text = string.Format(Localization.Get("ACTIVITY_TITLE_166"), m_ArenaChartData_2[key].XnlDate_16);
                            m_KKArenaChart.m_ArenaLabel[14].text = "Lv." + m_ArenaChartData_2[key].XnlDate_4.ToString();
                            m_KKArenaChart.m_ArenaLabel[15].text = m_ArenaChartData_2[key].XnlDate_3;
                            m_KKArenaChart.m_ArenaLabel[22].text = Localization.Get("ARENA_TITLE_45");
                            m_KKArenaChart.m_ArenaLabel[23].text = m_ArenaChartData_2[key].XnlDate_7.ToString();
                            m_KKArenaChart.m_ArenaObj[17].transform.Find("data2").GetComponent<UILabel>().text = m_ArenaChartData_2[key].XnlDate_2.ToString();

                            if (m_ArenaChartData_2[key].XnlDate_14 == "0" || m_ArenaChartData_2[key].XnlDate_14 == string.Empty)
                            {
                                objdata = KKEntityAppearence.CreateAppearence("PM_Hero_Calem").gameObject;
                            }
                            else
                            {
                                objdata = KKEntityAppearence.CreateAppearence(m_ArenaChartData_2[key].XnlDate_14).gameObject;
                            }

                            objdata.transform.parent = m_KKArenaChart.m_Tran[1];
                            objdata.transform.localPosition = UnityEngine.Vector3.zero;
                            objdata.transform.localScale = UnityEngine.Vector3.one;
                            m_ArenaOwnData1[1] = objdata;

                            if (m_ArenaChartData_2[key].XnlDate_15 != 0)
                            {
                                KKLocalCharacterInfo character = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(m_ArenaChartData_2[key].XnlDate_15);
                                UnityEngine.GameObject avatarObj = KKAvatarMgr.SharedInstance().CreateUiAvatar(character.m_modelName, character.m_isFlash);
                                if (avatarObj != null)
                                {
                                    avatarObj.transform.parent = m_KKArenaChart.m_Tran[2];
                                    avatarObj.AddComponent<KKUIAvatarAnimation>();
                                    avatarObj.transform.localPosition = UnityEngine.Vector3.zero;
                                    avatarObj.transform.localScale = new UnityEngine.Vector3(character.m_cityModelScale, character.m_cityModelScale, character.m_cityModelScale);
                                    m_ArenaOwnData1[4] = avatarObj;
                                }
                            }
                        }
                        else if (key == 2)
                        {
                            m_KKArenaChart.m_ArenaLabel[16].text = string.Format(Localization.Get("ACTIVITY_TITLE_166"), m_ArenaChartData_2[key].XnlDate_16);
                            m_KKArenaChart.m_ArenaLabel[17].text = "Lv." + m_ArenaChartData_2[key].XnlDate_4.ToString();
                            m_KKArenaChart.m_ArenaLabel[18].text = m_ArenaChartData_2[key].XnlDate_3;
                            m_KKArenaChart.m_ArenaLabel[24].text = Localization.Get("ARENA_TITLE_45");
                            m_KKArenaChart.m_ArenaLabel[25].text = m_ArenaChartData_2[key].XnlDate_7.ToString();
                            m_KKArenaChart.m_ArenaObj[18].transform.Find("data2").GetComponent<UILabel>().text = m_ArenaChartData_2[key].XnlDate_2.ToString();

                            if (m_ArenaChartData_2[key].XnlDate_14 == "0" || m_ArenaChartData_2[key].XnlDate_14 == string.Empty)
                            {
                                objdata = KKEntityAppearence.CreateAppearence("PM_Hero_Calem").gameObject;
                            }
                            else
                            {
                                objdata = KKEntityAppearence.CreateAppearence(m_ArenaChartData_2[key].XnlDate_14).gameObject;
                            }

                            objdata.transform.parent = m_KKArenaChart.m_Tran[3];
                            objdata.transform.localPosition = UnityEngine.Vector3.zero;
                            objdata.transform.localScale = UnityEngine.Vector3.one;
                            m_ArenaOwnData1[2] = objdata;

                            if (m_ArenaChartData_2[key].XnlDate_15 != 0)
                            {
                                KKLocalCharacterInfo character = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(m_ArenaChartData_2[key].XnlDate_15);
                                UnityEngine.GameObject avatarObj = KKAvatarMgr.SharedInstance().CreateUiAvatar(character.m_modelName, character.m_isFlash);
                                if (avatarObj != null)
                                {
                                    avatarObj.transform.parent = m_KKArenaChart.m_Tran[4];
                                    avatarObj.AddComponent<KKUIAvatarAnimation>();
                                    avatarObj.transform.localPosition = UnityEngine.Vector3.zero;
                                    avatarObj.transform.localScale = new UnityEngine.Vector3(character.m_cityModelScale, character.m_cityModelScale, character.m_cityModelScale);
                                    m_ArenaOwnData1[5] = avatarObj;
                                }
                            }
                        }
                        else if (key == 3)
                        {
                            m_KKArenaChart.m_ArenaLabel[19].text = string.Format(Localization.Get("ACTIVITY_TITLE_166"), m_ArenaChartData_2[key].XnlDate_16);
                            m_KKArenaChart.m_ArenaLabel[20].text = "Lv." + m_ArenaChartData_2[key].XnlDate_4.ToString();
                            m_KKArenaChart.m_ArenaLabel[21].text = m_ArenaChartData_2[key].XnlDate_3;
                            m_KKArenaChart.m_ArenaLabel[26].text = Localization.Get("ARENA_TITLE_45");
                            m_KKArenaChart.m_ArenaLabel[27].text = m_ArenaChartData_2[key].XnlDate_7.ToString();
                            m_KKArenaChart.m_ArenaObj[19].transform.Find("data2").GetComponent<UILabel>().text = m_ArenaChartData_2[key].XnlDate_2.ToString();

                            if (m_ArenaChartData_2[key].XnlDate_14 == "0" || m_ArenaChartData_2[key].XnlDate_14 == string.Empty)
                            {
                                objdata = KKEntityAppearence.CreateAppearence("PM_Hero_Calem").gameObject;
                            }
                            else
                            {
                                objdata = KKEntityAppearence.CreateAppearence(m_ArenaChartData_2[key].XnlDate_14).gameObject;
                            }

                            objdata.transform.parent = m_KKArenaChart.m_Tran[5];
                            objdata.transform.localPosition = UnityEngine.Vector3.zero;
                            objdata.transform.localScale = UnityEngine.Vector3.one;
                            m_ArenaOwnData1[3] = objdata;

                            if (m_ArenaChartData_2[key].XnlDate_15 != 0)
                            {
                                KKLocalCharacterInfo character = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(m_ArenaChartData_2[key].XnlDate_15);
                                UnityEngine.GameObject avatarObj = KKAvatarMgr.SharedInstance().CreateUiAvatar(character.m_modelName, character.m_isFlash);
                                if (avatarObj != null)
                                {
                                    avatarObj.transform.parent = m_KKArenaChart.m_Tran[6];
                                    avatarObj.AddComponent<KKUIAvatarAnimation>();
                                    avatarObj.transform.localPosition = UnityEngine.Vector3.zero;
                                    avatarObj.transform.localScale = new UnityEngine.Vector3(character.m_cityModelScale, character.m_cityModelScale, character.m_cityModelScale);
                                    m_ArenaOwnData1[6] = avatarObj;
                                }
                            }
                        }
                        if (key < 51)
                        {
                            // List rows in this style carry the same XnlDate_7 value and caption
                            // as the key 0 row, so all rows of one tab show one metric.
                            GameObject objClone1 = KKSingleton<KKUISystem>.Instance.InstantiateObject(subobj, clone.transform.Find("Grid").transform);
                            SetChartData(objClone1, m_ArenaChartData_2[key], key);
                            objClone1.transform.Find("Fighting").GetComponent<UILabel>().text = m_ArenaChartData_2[key].XnlDate_7.ToString();
                            objClone1.transform.Find("Fighting/Name").GetComponent<UILabel>().text = Localization.Get("ARENA_TITLE_45");
                            m_DicAwardDrag.Add(key, objClone1);
                        }
                        if (objdata != null) objdata.AddComponent<KKUIAvatarAnimation>();
                    }
                    break;
                // Style 2 reads m_ArenaChartData_3 (ranking type 2) and shows XnlDate_6, the
                // copied fightingCapacity, under the ARENA_TITLE_34 caption.
                case 2:
                    foreach (int key in m_ArenaChartData_3.Keys)
                    {
                        GameObject objdata = null;
                        if (key == 0)
                        {
                            GameObject objClone = KKSingleton<KKUISystem>.Instance.InstantiateObject(subobj, m_KKArenaChart.m_Tran[0]);
                            SetChartData(objClone, m_ArenaChartData_3[key], key);

                            objClone.transform.Find("Fighting").GetComponent<UILabel>().text = m_ArenaChartData_3[key].XnlDate_6.ToString();
                            objClone.transform.Find("Fighting/Name").GetComponent<UILabel>().text = Localization.Get("ARENA_TITLE_34");
                            m_ArenaOwnData[0] = objClone;
                        }
                        else if (key == 1)
                        {
                            m_KKArenaChart.m_ArenaLabel[13].text = string.Format(Localization.Get("ACTIVITY_TITLE_166"), m_ArenaChartData_3[key].XnlDate_16);
                            m_KKArenaChart.m_ArenaLabel[14].text = "Lv." + m_ArenaChartData_3[key].XnlDate_4.ToString();
                            m_KKArenaChart.m_ArenaLabel[15].text = m_ArenaChartData_3[key].XnlDate_3;
                            m_KKArenaChart.m_ArenaLabel[22].text = Localization.Get("ARENA_TITLE_34");
                            m_KKArenaChart.m_ArenaLabel[23].text = m_ArenaChartData_3[key].XnlDate_6.ToString();
                            m_KKArenaChart.m_ArenaObj[17].transform.Find("data2").GetComponent<UILabel>().text = m_ArenaChartData_3[key].XnlDate_2.ToString();

                            if (m_ArenaChartData_3[key].XnlDate_14 == "0" || m_ArenaChartData_3[key].XnlDate_14 == string.Empty)
                            {
                                objdata = KKEntityAppearence.CreateAppearence("PM_Hero_Calem").gameObject;
                            }
                            else
                            {
                                objdata = KKEntityAppearence.CreateAppearence(m_ArenaChartData_3[key].XnlDate_14).gameObject;
                            }

                            objdata.transform.parent = m_KKArenaChart.m_Tran[1];
                            objdata.transform.localPosition = UnityEngine.Vector3.zero;
                            objdata.transform.localScale = UnityEngine.Vector3.one;
                            m_ArenaOwnData1[1] = objdata;

                            if (m_ArenaChartData_3[key].XnlDate_15 != 0)
                            {
                                KKLocalCharacterInfo character = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(m_ArenaChartData_3[key].XnlDate_15);
                                UnityEngine.GameObject avatarObj = KKAvatarMgr.SharedInstance().CreateUiAvatar(character.m_modelName, character.m_isFlash);
                                if (avatarObj != null)
                                {
                                    avatarObj.transform.parent = m_KKArenaChart.m_Tran[2];
                                    avatarObj.AddComponent<KKUIAvatarAnimation>();
                                    avatarObj.transform.localPosition = UnityEngine.Vector3.zero;
                                    avatarObj.transform.localScale = new UnityEngine.Vector3(character.m_cityModelScale, character.m_cityModelScale, character.m_cityModelScale);
                                    m_ArenaOwnData1[4] = avatarObj;
                                }
                            }
                        }
                        else if (key == 2)
                        {
                            m_KKArenaChart.m_ArenaLabel[16].text = string.Format(Localization.Get("ACTIVITY_TITLE_166"), m_ArenaChartData_3[key].XnlDate_16);
                            m_KKArenaChart.m_ArenaLabel[17].text = "Lv." + m_ArenaChartData_3[key].XnlDate_4.ToString();
                            m_KKArenaChart.m_ArenaLabel[18].text = m_ArenaChartData_3[key].XnlDate_3;
                            m_KKArenaChart.m_ArenaLabel[24].text = Localization.Get("ARENA_TITLE_34");
                            m_KKArenaChart.m_ArenaLabel[25].text = m_ArenaChartData_3[key].XnlDate_6.ToString();
                            m_KKArenaChart.m_ArenaObj[18].transform.Find("data2").GetComponent<UILabel>().text = m_ArenaChartData_3[key].XnlDate_2.ToString();

                            if (m_ArenaChartData_3[key].XnlDate_14 == "0" || m_ArenaChartData_3[key].XnlDate_14 == string.Empty)
                            {
                                objdata = KKEntityAppearence.CreateAppearence("PM_Hero_Calem").gameObject;
                            }
                            else
                            {
                                objdata = KKEntityAppearence.CreateAppearence(m_ArenaChartData_3[key].XnlDate_14).gameObject;
                            }

                            objdata.transform.parent = m_KKArenaChart.m_Tran[3];
                            objdata.transform.localPosition = UnityEngine.Vector3.zero;
                            objdata.transform.localScale = UnityEngine.Vector3.one;
                            m_ArenaOwnData1[2] = objdata;

                            if (m_ArenaChartData_3[key].XnlDate_15 != 0)
                            {
                                KKLocalCharacterInfo character = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(m_ArenaChartData_3[key].XnlDate_15);
                                UnityEngine.GameObject avatarObj = KKAvatarMgr.SharedInstance().CreateUiAvatar(character.m_modelName, character.m_isFlash);
                                if (avatarObj != null)
                                {
                                    avatarObj.transform.parent = m_KKArenaChart.m_Tran[4];
                                    avatarObj.AddComponent<KKUIAvatarAnimation>();
                                    avatarObj.transform.localPosition = UnityEngine.Vector3.zero;
                                    avatarObj.transform.localScale = new UnityEngine.Vector3(character.m_cityModelScale, character.m_cityModelScale, character.m_cityModelScale);
                                    m_ArenaOwnData1[5] = avatarObj;
                                }
                            }
                        }
                        else if (key == 3)
                        {
                            m_KKArenaChart.m_ArenaLabel[19].text = string.Format(Localization.Get("ACTIVITY_TITLE_166"), m_ArenaChartData_3[key].XnlDate_16);
                            m_KKArenaChart.m_ArenaLabel[20].text = "Lv." + m_ArenaChartData_3[key].XnlDate_4.ToString();
                            m_KKArenaChart.m_ArenaLabel[21].text = m_ArenaChartData_3[key].XnlDate_3;
                            m_KKArenaChart.m_ArenaLabel[26].text = Localization.Get("ARENA_TITLE_34");
                            m_KKArenaChart.m_ArenaLabel[27].text = m_ArenaChartData_3[key].XnlDate_6.ToString();
                            m_KKArenaChart.m_ArenaObj[19].transform.Find("data2").GetComponent<UILabel>().text = m_ArenaChartData_3[key].XnlDate_2.ToString();

                            if (m_ArenaChartData_3[key].XnlDate_14 == "0" || m_ArenaChartData_3[key].XnlDate_14 == string.Empty)
                            {
                                objdata = KKEntityAppearence.CreateAppearence("PM_Hero_Calem").gameObject;
                            }
                            else
                            {
                                objdata = KKEntityAppearence.CreateAppearence(m_ArenaChartData_3[key].XnlDate_14).gameObject;
                            }

                            objdata.transform.parent = m_KKArenaChart.m_Tran[5];
                            objdata.transform.localPosition = UnityEngine.Vector3.zero;
                            objdata.transform.localScale = UnityEngine.Vector3.one;
                            m_ArenaOwnData1[3] = objdata;

                            if (m_ArenaChartData_3[key].XnlDate_15 != 0)
                            {
                                KKLocalCharacterInfo character = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(m_ArenaChartData_3[key].XnlDate_15);
                                UnityEngine.GameObject avatarObj = KKAvatarMgr.SharedInstance().CreateUiAvatar(character.m_modelName, character.m_isFlash);
                                if (avatarObj != null)
                                {
                                    avatarObj.transform.parent = m_KKArenaChart.m_Tran[6];
                                    avatarObj.AddComponent<KKUIAvatarAnimation>();
                                    avatarObj.transform.localPosition = UnityEngine.Vector3.zero;
                                    avatarObj.transform.localScale = new UnityEngine.Vector3(character.m_cityModelScale, character.m_cityModelScale, character.m_cityModelScale);
                                    m_ArenaOwnData1[6] = avatarObj;
                                }
                            }
                        }
                        if (key < 51)
                        {
                            // Style 2 list rows show fightingCapacity under the same caption as
                            // the key 0 row and the podium labels.
                            GameObject objClone1 = KKSingleton<KKUISystem>.Instance.InstantiateObject(subobj, clone.transform.Find("Grid").transform);
                            SetChartData(objClone1, m_ArenaChartData_3[key], key);
                            objClone1.transform.Find("Fighting").GetComponent<UILabel>().text = m_ArenaChartData_3[key].XnlDate_6.ToString();
                            objClone1.transform.Find("Fighting/Name").GetComponent<UILabel>().text = Localization.Get("ARENA_TITLE_34");
                            m_DicAwardDrag.Add(key, objClone1);
                        }
                        if (objdata != null) objdata.AddComponent<KKUIAvatarAnimation>();
                    }
                    break;
                // Style 3 reads m_ArenaChartData_4 (ranking type 3). In its rows the "Fighting"
                // label is replaced by the "GetCards" label.
                case 3:
                    foreach (int key in m_ArenaChartData_4.Keys)
                    {
                        GameObject objdata = null;
                        if (key == 0)
                        {
                            GameObject objClone = KKSingleton<KKUISystem>.Instance.InstantiateObject(subobj, m_KKArenaChart.m_Tran[0]);
                            SetChartData(objClone, m_ArenaChartData_4[key], key);

                            // Hides the score label and shows "GetCards" instead, whose text is
                            // XnlDate_9 and XnlDate_11 joined by a slash. For example,
                            // petsGetCount 12 and allCardsTotal 80 give "12/80".
                            objClone.transform.Find("Fighting").gameObject.SetActive(false);
                            objClone.transform.Find("GetCards").gameObject.SetActive(true);
                            string str = m_ArenaChartData_4[key].XnlDate_9.ToString() + "/" + m_ArenaChartData_4[key].XnlDate_11.ToString();
                            objClone.transform.Find("GetCards").GetComponent<UILabel>().text = str;
                            objClone.transform.Find("GetCards/Name").GetComponent<UILabel>().text = Localization.Get("ARENA_TITLE_59");
                            m_ArenaOwnData[0] = objClone;
                        }
                        else if (key == 1)
                        {
                            m_KKArenaChart.m_ArenaLabel[13].text = string.Format(Localization.Get("ACTIVITY_TITLE_166"), m_ArenaChartData_4[key].XnlDate_16);
                            m_KKArenaChart.m_ArenaLabel[14].text = "Lv." + m_ArenaChartData_4[key].XnlDate_4.ToString();
                            m_KKArenaChart.m_ArenaLabel[15].text = m_ArenaChartData_4[key].XnlDate_3;
                            m_KKArenaChart.m_ArenaLabel[22].text = Localization.Get("ARENA_TITLE_59");
                            // The podium labels for this style show only XnlDate_9 (petsGetCount),
                            // without the total.
                            m_KKArenaChart.m_ArenaLabel[23].text = m_ArenaChartData_4[key].XnlDate_9.ToString();
                            m_KKArenaChart.m_ArenaObj[17].transform.Find("data2").GetComponent<UILabel>().text = m_ArenaChartData_4[key].XnlDate_2.ToString();
                            
                            if (m_ArenaChartData_4[key].XnlDate_14 == "0" || m_ArenaChartData_4[key].XnlDate_14 == string.Empty)
                            {
                                objdata = KKEntityAppearence.CreateAppearence("PM_Hero_Calem").gameObject;
                            }
                            else
                            {
                                objdata = KKEntityAppearence.CreateAppearence(m_ArenaChartData_4[key].XnlDate_14).gameObject;
                            }

                            objdata.transform.parent = m_KKArenaChart.m_Tran[1];
                            objdata.transform.localPosition = UnityEngine.Vector3.zero;
                            objdata.transform.localScale = UnityEngine.Vector3.one;
                            m_ArenaOwnData1[1] = objdata;

                            if (m_ArenaChartData_4[key].XnlDate_15 != 0)
                            {
                                KKLocalCharacterInfo character = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(m_ArenaChartData_4[key].XnlDate_15);
                                UnityEngine.GameObject avatarObj = KKAvatarMgr.SharedInstance().CreateUiAvatar(character.m_modelName, character.m_isFlash);
                                if (avatarObj != null)
                                {
                                    avatarObj.transform.parent = m_KKArenaChart.m_Tran[2];
                                    avatarObj.AddComponent<KKUIAvatarAnimation>();
                                    avatarObj.transform.localPosition = UnityEngine.Vector3.zero;
                                    avatarObj.transform.localScale = new UnityEngine.Vector3(character.m_cityModelScale, character.m_cityModelScale, character.m_cityModelScale);
                                    m_ArenaOwnData1[4] = avatarObj;
                                }
                            }
                        }
                        else if (key == 2)
                        {
                            m_KKArenaChart.m_ArenaLabel[16].text = string.Format(Localization.Get("ACTIVITY_TITLE_166"), m_ArenaChartData_4[key].XnlDate_16);
                            m_KKArenaChart.m_ArenaLabel[17].text = "Lv." + m_ArenaChartData_4[key].XnlDate_4.ToString();
                            m_KKArenaChart.m_ArenaLabel[18].text = m_ArenaChartData_4[key].XnlDate_3;
                            m_KKArenaChart.m_ArenaLabel[24].text = Localization.Get("ARENA_TITLE_59");
                            m_KKArenaChart.m_ArenaLabel[25].text = m_ArenaChartData_4[key].XnlDate_9.ToString();
                            m_KKArenaChart.m_ArenaObj[18].transform.Find("data2").GetComponent<UILabel>().text = m_ArenaChartData_4[key].XnlDate_2.ToString();

                            if (m_ArenaChartData_4[key].XnlDate_14 == "0" || m_ArenaChartData_4[key].XnlDate_14 == string.Empty)
                            {
                                objdata = KKEntityAppearence.CreateAppearence("PM_Hero_Calem").gameObject;
                            }
                            else
                            {
                                objdata = KKEntityAppearence.CreateAppearence(m_ArenaChartData_4[key].XnlDate_14).gameObject;
                            }

                            objdata.transform.parent = m_KKArenaChart.m_Tran[3];
                            objdata.transform.localPosition = UnityEngine.Vector3.zero;
                            objdata.transform.localScale = UnityEngine.Vector3.one;
                            m_ArenaOwnData1[2] = objdata;

                            if (m_ArenaChartData_4[key].XnlDate_15 != 0)
                            {
                                KKLocalCharacterInfo character = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(m_ArenaChartData_4[key].XnlDate_15);
                                UnityEngine.GameObject avatarObj = KKAvatarMgr.SharedInstance().CreateUiAvatar(character.m_modelName, character.m_isFlash);
                                if (avatarObj != null)
                                {
                                    avatarObj.transform.parent = m_KKArenaChart.m_Tran[4];
                                    avatarObj.AddComponent<KKUIAvatarAnimation>();
                                    avatarObj.transform.localPosition = UnityEngine.Vector3.zero;
                                    avatarObj.transform.localScale = new UnityEngine.Vector3(character.m_cityModelScale, character.m_cityModelScale, character.m_cityModelScale);
                                    m_ArenaOwnData1[5] = avatarObj;
                                }
                            }
                        }
                        else if (key == 3)
                        {
                            m_KKArenaChart.m_ArenaLabel[19].text = string.Format(Localization.Get("ACTIVITY_TITLE_166"), m_ArenaChartData_4[key].XnlDate_16);
                            m_KKArenaChart.m_ArenaLabel[20].text = "Lv." + m_ArenaChartData_4[key].XnlDate_4.ToString();
                            m_KKArenaChart.m_ArenaLabel[21].text = m_ArenaChartData_4[key].XnlDate_3;
                            m_KKArenaChart.m_ArenaLabel[26].text = Localization.Get("ARENA_TITLE_59");
                            m_KKArenaChart.m_ArenaLabel[27].text = m_ArenaChartData_4[key].XnlDate_9.ToString();
                            m_KKArenaChart.m_ArenaObj[19].transform.Find("data2").GetComponent<UILabel>().text = m_ArenaChartData_4[key].XnlDate_2.ToString();

                            if (m_ArenaChartData_4[key].XnlDate_14 == "0" || m_ArenaChartData_4[key].XnlDate_14 == string.Empty)
                            {
                                objdata = KKEntityAppearence.CreateAppearence("PM_Hero_Calem").gameObject;
                            }
                            else
                            {
                                objdata = KKEntityAppearence.CreateAppearence(m_ArenaChartData_4[key].XnlDate_14).gameObject;
                            }

                            objdata.transform.parent = m_KKArenaChart.m_Tran[5];
                            objdata.transform.localPosition = UnityEngine.Vector3.zero;
                            objdata.transform.localScale = UnityEngine.Vector3.one;
                            m_ArenaOwnData1[3] = objdata;

                            if (m_ArenaChartData_4[key].XnlDate_15 != 0)
                            {
                                KKLocalCharacterInfo character = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(m_ArenaChartData_4[key].XnlDate_15);
                                UnityEngine.GameObject avatarObj = KKAvatarMgr.SharedInstance().CreateUiAvatar(character.m_modelName, character.m_isFlash);
                                if (avatarObj != null)
                                {
                                    avatarObj.transform.parent = m_KKArenaChart.m_Tran[6];
                                    avatarObj.AddComponent<KKUIAvatarAnimation>();
                                    avatarObj.transform.localPosition = UnityEngine.Vector3.zero;
                                    avatarObj.transform.localScale = new UnityEngine.Vector3(character.m_cityModelScale, character.m_cityModelScale, character.m_cityModelScale);
                                    m_ArenaOwnData1[6] = avatarObj;
                                }
                            }
                        }
                        if (key < 51)
                        {
                            GameObject objClone1 = KKSingleton<KKUISystem>.Instance.InstantiateObject(subobj, clone.transform.Find("Grid").transform);
                            SetChartData(objClone1, m_ArenaChartData_4[key], key);
                            // List rows switch from "Fighting" to "GetCards" in the same way as
                            // the key 0 row, showing the same "a/b" text.
                            objClone1.transform.Find("Fighting").gameObject.SetActive(false);
                            objClone1.transform.Find("GetCards").gameObject.SetActive(true);
                            string str = m_ArenaChartData_4[key].XnlDate_9.ToString() + "/" + m_ArenaChartData_4[key].XnlDate_11.ToString();
                            objClone1.transform.Find("GetCards").GetComponent<UILabel>().text = str;
                            objClone1.transform.Find("GetCards/Name").GetComponent<UILabel>().text = Localization.Get("ARENA_TITLE_59");
                            m_DicAwardDrag.Add(key, objClone1);
                        }

                        if (objdata != null) objdata.AddComponent<KKUIAvatarAnimation>();
                    }
                    break;
                // Style 4 reads m_ArenaChartData_5 (ranking type 4) and shows XnlDate_4, the
                // level, under the ARENA_TITLE_60 caption. The same number therefore also appears
                // in the "Lv." labels.
                case 4:
                    foreach (int key in m_ArenaChartData_5.Keys)
                    {
                        GameObject objdata = null;
                        if (key == 0)
                        {
                            GameObject objClone = KKSingleton<KKUISystem>.Instance.InstantiateObject(subobj, m_KKArenaChart.m_Tran[0]);
                            SetChartData(objClone, m_ArenaChartData_5[key], key);

                            objClone.transform.Find("Fighting").GetComponent<UILabel>().text = m_ArenaChartData_5[key].XnlDate_4.ToString();
                            objClone.transform.Find("Fighting/Name").GetComponent<UILabel>().text = Localization.Get("ARENA_TITLE_60");
                            m_ArenaOwnData[0] = objClone;
                        }
                        else if (key == 1)
                        {
                            m_KKArenaChart.m_ArenaLabel[13].text = string.Format(Localization.Get("ACTIVITY_TITLE_166"), m_ArenaChartData_5[key].XnlDate_16);
                            m_KKArenaChart.m_ArenaLabel[14].text = "Lv." + m_ArenaChartData_5[key].XnlDate_4.ToString();
                            m_KKArenaChart.m_ArenaLabel[15].text = m_ArenaChartData_5[key].XnlDate_3;
                            m_KKArenaChart.m_ArenaLabel[22].text = Localization.Get("ARENA_TITLE_60");
                            m_KKArenaChart.m_ArenaLabel[23].text = m_ArenaChartData_5[key].XnlDate_4.ToString();
                            m_KKArenaChart.m_ArenaObj[17].transform.Find("data2").GetComponent<UILabel>().text = m_ArenaChartData_5[key].XnlDate_2.ToString();
                            
                            if (m_ArenaChartData_5[key].XnlDate_14 == "0" || m_ArenaChartData_5[key].XnlDate_14 == string.Empty)
                            {
                                objdata = KKEntityAppearence.CreateAppearence("PM_Hero_Calem").gameObject;
                            }
                            else
                            {
                                objdata = KKEntityAppearence.CreateAppearence(m_ArenaChartData_5[key].XnlDate_14).gameObject;
                            }

                            objdata.transform.parent = m_KKArenaChart.m_Tran[1];
                            objdata.transform.localPosition = UnityEngine.Vector3.zero;
                            objdata.transform.localScale = UnityEngine.Vector3.one;
                            m_ArenaOwnData1[1] = objdata;

                            if (m_ArenaChartData_5[key].XnlDate_15 != 0)
                            {
                                KKLocalCharacterInfo character = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(m_ArenaChartData_5[key].XnlDate_15);
                                UnityEngine.GameObject avatarObj = KKAvatarMgr.SharedInstance().CreateUiAvatar(character.m_modelName, character.m_isFlash);
                                if (avatarObj != null)
                                {
                                    avatarObj.transform.parent = m_KKArenaChart.m_Tran[2];
                                    avatarObj.AddComponent<KKUIAvatarAnimation>();
                                    avatarObj.transform.localPosition = UnityEngine.Vector3.zero;
                                    avatarObj.transform.localScale = new UnityEngine.Vector3(character.m_cityModelScale, character.m_cityModelScale, character.m_cityModelScale);
                                    m_ArenaOwnData1[4] = avatarObj;
                                }
                            }
                        }
                        else if (key == 2)
                        {
                            m_KKArenaChart.m_ArenaLabel[16].text = string.Format(Localization.Get("ACTIVITY_TITLE_166"), m_ArenaChartData_5[key].XnlDate_16);
                            m_KKArenaChart.m_ArenaLabel[17].text = "Lv." + m_ArenaChartData_5[key].XnlDate_4.ToString();
                            m_KKArenaChart.m_ArenaLabel[18].text = m_ArenaChartData_5[key].XnlDate_3;
                            m_KKArenaChart.m_ArenaLabel[24].text = Localization.Get("ARENA_TITLE_60");
                            m_KKArenaChart.m_ArenaLabel[25].text = m_ArenaChartData_5[key].XnlDate_4.ToString();
                            m_KKArenaChart.m_ArenaObj[18].transform.Find("data2").GetComponent<UILabel>().text = m_ArenaChartData_5[key].XnlDate_2.ToString();

                            if (m_ArenaChartData_5[key].XnlDate_14 == "0" || m_ArenaChartData_5[key].XnlDate_14 == string.Empty)
                            {
                                objdata = KKEntityAppearence.CreateAppearence("PM_Hero_Calem").gameObject;
                            }
                            else
                            {
                                objdata = KKEntityAppearence.CreateAppearence(m_ArenaChartData_5[key].XnlDate_14).gameObject;
                            }

                            objdata.transform.parent = m_KKArenaChart.m_Tran[3];
                            objdata.transform.localPosition = UnityEngine.Vector3.zero;
                            objdata.transform.localScale = UnityEngine.Vector3.one;
                            m_ArenaOwnData1[2] = objdata;

                            if (m_ArenaChartData_5[key].XnlDate_15 != 0)
                            {
                                KKLocalCharacterInfo character = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(m_ArenaChartData_5[key].XnlDate_15);
                                UnityEngine.GameObject avatarObj = KKAvatarMgr.SharedInstance().CreateUiAvatar(character.m_modelName, character.m_isFlash);
                                if (avatarObj != null)
                                {
                                    avatarObj.transform.parent = m_KKArenaChart.m_Tran[4];
                                    avatarObj.AddComponent<KKUIAvatarAnimation>();
                                    avatarObj.transform.localPosition = UnityEngine.Vector3.zero;
                                    avatarObj.transform.localScale = new UnityEngine.Vector3(character.m_cityModelScale, character.m_cityModelScale, character.m_cityModelScale);
                                    m_ArenaOwnData1[5] = avatarObj;
                                }
                            }
                        }
                        else if (key == 3)
                        {
                            m_KKArenaChart.m_ArenaLabel[19].text = string.Format(Localization.Get("ACTIVITY_TITLE_166"), m_ArenaChartData_5[key].XnlDate_16);
                            m_KKArenaChart.m_ArenaLabel[20].text = "Lv." + m_ArenaChartData_5[key].XnlDate_4.ToString();
                            m_KKArenaChart.m_ArenaLabel[21].text = m_ArenaChartData_5[key].XnlDate_3;
                            m_KKArenaChart.m_ArenaLabel[26].text = Localization.Get("ARENA_TITLE_60");
                            m_KKArenaChart.m_ArenaLabel[27].text = m_ArenaChartData_5[key].XnlDate_4.ToString();
                            m_KKArenaChart.m_ArenaObj[19].transform.Find("data2").GetComponent<UILabel>().text = m_ArenaChartData_5[key].XnlDate_2.ToString();

                            if (m_ArenaChartData_5[key].XnlDate_14 == "0" || m_ArenaChartData_5[key].XnlDate_14 == string.Empty)
                            {
                                objdata = KKEntityAppearence.CreateAppearence("PM_Hero_Calem").gameObject;
                            }
                            else
                            {
                                objdata = KKEntityAppearence.CreateAppearence(m_ArenaChartData_5[key].XnlDate_14).gameObject;
                            }

                            objdata.transform.parent = m_KKArenaChart.m_Tran[5];
                            objdata.transform.localPosition = UnityEngine.Vector3.zero;
                            objdata.transform.localScale = UnityEngine.Vector3.one;
                            m_ArenaOwnData1[3] = objdata;

                            if (m_ArenaChartData_5[key].XnlDate_15 != 0)
                            {
                                // Same type as KKLocalCharacterInfo in the other branches, written
                                // with its namespace, which the using directive for LocalDataProto
                                // already imports.
                                LocalDataProto.KKLocalCharacterInfo character = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(m_ArenaChartData_5[key].XnlDate_15);
                                UnityEngine.GameObject avatarObj = KKAvatarMgr.SharedInstance().CreateUiAvatar(character.m_modelName, character.m_isFlash);
                                if (avatarObj != null)
                                {
                                    avatarObj.transform.parent = m_KKArenaChart.m_Tran[6];
                                    avatarObj.AddComponent<KKUIAvatarAnimation>();
                                    avatarObj.transform.localPosition = UnityEngine.Vector3.zero;
                                    avatarObj.transform.localScale = new UnityEngine.Vector3(character.m_cityModelScale, character.m_cityModelScale, character.m_cityModelScale);
                                    m_ArenaOwnData1[6] = avatarObj;
                                }
                            }
                        }
                        if (key < 51)
                        {
                            // Style 4 list rows put the level in the "Fighting" label.
                            GameObject objClone1 = KKSingleton<KKUISystem>.Instance.InstantiateObject(subobj, clone.transform.Find("Grid").transform);
                            SetChartData(objClone1, m_ArenaChartData_5[key], key);
                            objClone1.transform.Find("Fighting").GetComponent<UILabel>().text = m_ArenaChartData_5[key].XnlDate_4.ToString();
                            objClone1.transform.Find("Fighting/Name").GetComponent<UILabel>().text = Localization.Get("ARENA_TITLE_60");
                            m_DicAwardDrag.Add(key, objClone1);
                        }
                        if (objdata != null) objdata.AddComponent<KKUIAvatarAnimation>();
                    }
                    break;
                // Style 5 reads m_ArenaChartData_6 and shows XnlDate_13 under the ARENA_TITLE_61
                // caption.
                case 5:
                    foreach (int key in m_ArenaChartData_6.Keys)
                    {
                        GameObject objdata = null;
                        if (key == 0)
                        {
                            GameObject objClone = KKSingleton<KKUISystem>.Instance.InstantiateObject(subobj, m_KKArenaChart.m_Tran[0]);
                            SetChartData(objClone, m_ArenaChartData_6[key], key);

                            objClone.transform.Find("Fighting").GetComponent<UILabel>().text = m_ArenaChartData_6[key].XnlDate_13.ToString();
                            objClone.transform.Find("Fighting/Name").GetComponent<UILabel>().text = Localization.Get("ARENA_TITLE_61");
                            m_ArenaOwnData[0] = objClone;
                        }
                        else if (key == 1)
                        {
                            m_KKArenaChart.m_ArenaLabel[13].text = string.Format(Localization.Get("ACTIVITY_TITLE_166"), m_ArenaChartData_6[key].XnlDate_16);
                            m_KKArenaChart.m_ArenaLabel[14].text = "Lv." + m_ArenaChartData_6[key].XnlDate_4.ToString();
                            m_KKArenaChart.m_ArenaLabel[15].text = m_ArenaChartData_6[key].XnlDate_3;
                            m_KKArenaChart.m_ArenaLabel[22].text = Localization.Get("ARENA_TITLE_61");
                            m_KKArenaChart.m_ArenaLabel[23].text = m_ArenaChartData_6[key].XnlDate_13.ToString();
                            m_KKArenaChart.m_ArenaObj[17].transform.Find("data2").GetComponent<UILabel>().text = m_ArenaChartData_6[key].XnlDate_2.ToString();
                            
                            if (m_ArenaChartData_6[key].XnlDate_14 == "0" || m_ArenaChartData_6[key].XnlDate_14 == string.Empty)
                            {
                                objdata = KKEntityAppearence.CreateAppearence("PM_Hero_Calem").gameObject;
                            }
                            else
                            {
                                objdata = KKEntityAppearence.CreateAppearence(m_ArenaChartData_6[key].XnlDate_14).gameObject;
                            }

                            objdata.transform.parent = m_KKArenaChart.m_Tran[1];
                            objdata.transform.localPosition = UnityEngine.Vector3.zero;
                            objdata.transform.localScale = UnityEngine.Vector3.one;
                            m_ArenaOwnData1[1] = objdata;

                            if (m_ArenaChartData_6[key].XnlDate_15 != 0)
                            {
                                KKLocalCharacterInfo character = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(m_ArenaChartData_6[key].XnlDate_15);
                                UnityEngine.GameObject avatarObj = KKAvatarMgr.SharedInstance().CreateUiAvatar(character.m_modelName, character.m_isFlash);
                                if (avatarObj != null)
                                {
                                    avatarObj.transform.parent = m_KKArenaChart.m_Tran[2];
                                    avatarObj.AddComponent<KKUIAvatarAnimation>();
                                    avatarObj.transform.localPosition = UnityEngine.Vector3.zero;
                                    avatarObj.transform.localScale = new UnityEngine.Vector3(character.m_cityModelScale, character.m_cityModelScale, character.m_cityModelScale);
                                    m_ArenaOwnData1[4] = avatarObj;
                                }
                            }
                        }
                        else if (key == 2)
                        {
                            m_KKArenaChart.m_ArenaLabel[16].text = string.Format(Localization.Get("ACTIVITY_TITLE_166"), m_ArenaChartData_6[key].XnlDate_16);
                            m_KKArenaChart.m_ArenaLabel[17].text = "Lv." + m_ArenaChartData_6[key].XnlDate_4.ToString();
                            m_KKArenaChart.m_ArenaLabel[18].text = m_ArenaChartData_6[key].XnlDate_3;
                            m_KKArenaChart.m_ArenaLabel[24].text = Localization.Get("ARENA_TITLE_61");
                            m_KKArenaChart.m_ArenaLabel[25].text = m_ArenaChartData_6[key].XnlDate_13.ToString();
                            m_KKArenaChart.m_ArenaObj[18].transform.Find("data2").GetComponent<UILabel>().text = m_ArenaChartData_6[key].XnlDate_2.ToString();

                            if (m_ArenaChartData_6[key].XnlDate_14 == "0" || m_ArenaChartData_6[key].XnlDate_14 == string.Empty)
                            {
                                objdata = KKEntityAppearence.CreateAppearence("PM_Hero_Calem").gameObject;
                            }
                            else
                            {
                                objdata = KKEntityAppearence.CreateAppearence(m_ArenaChartData_6[key].XnlDate_14).gameObject;
                            }

                            objdata.transform.parent = m_KKArenaChart.m_Tran[3];
                            objdata.transform.localPosition = UnityEngine.Vector3.zero;
                            objdata.transform.localScale = UnityEngine.Vector3.one;
                            m_ArenaOwnData1[2] = objdata;

                            if (m_ArenaChartData_6[key].XnlDate_15 != 0)
                            {
                                KKLocalCharacterInfo character = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(m_ArenaChartData_6[key].XnlDate_15);
                                UnityEngine.GameObject avatarObj = KKAvatarMgr.SharedInstance().CreateUiAvatar(character.m_modelName, character.m_isFlash);
                                if (avatarObj != null)
                                {
                                    avatarObj.transform.parent = m_KKArenaChart.m_Tran[4];
                                    avatarObj.AddComponent<KKUIAvatarAnimation>();
                                    avatarObj.transform.localPosition = UnityEngine.Vector3.zero;
                                    avatarObj.transform.localScale = new UnityEngine.Vector3(character.m_cityModelScale, character.m_cityModelScale, character.m_cityModelScale);
                                    m_ArenaOwnData1[5] = avatarObj;
                                }
                            }
                        }
                        else if (key == 3)
                        {
                            m_KKArenaChart.m_ArenaLabel[19].text = string.Format(Localization.Get("ACTIVITY_TITLE_166"), m_ArenaChartData_6[key].XnlDate_16);
                            m_KKArenaChart.m_ArenaLabel[20].text = "Lv." + m_ArenaChartData_6[key].XnlDate_4.ToString();
                            m_KKArenaChart.m_ArenaLabel[21].text = m_ArenaChartData_6[key].XnlDate_3;
                            m_KKArenaChart.m_ArenaLabel[26].text = Localization.Get("ARENA_TITLE_61");
                            m_KKArenaChart.m_ArenaLabel[27].text = m_ArenaChartData_6[key].XnlDate_13.ToString();
                            m_KKArenaChart.m_ArenaObj[19].transform.Find("data2").GetComponent<UILabel>().text = m_ArenaChartData_6[key].XnlDate_2.ToString();

                            if (m_ArenaChartData_6[key].XnlDate_14 == "0" || m_ArenaChartData_6[key].XnlDate_14 == string.Empty)
                            {
                                objdata = KKEntityAppearence.CreateAppearence("PM_Hero_Calem").gameObject;
                            }
                            else
                            {
                                objdata = KKEntityAppearence.CreateAppearence(m_ArenaChartData_6[key].XnlDate_14).gameObject;
                            }

                            objdata.transform.parent = m_KKArenaChart.m_Tran[5];
                            objdata.transform.localPosition = UnityEngine.Vector3.zero;
                            objdata.transform.localScale = UnityEngine.Vector3.one;
                            m_ArenaOwnData1[3] = objdata;

                            if (m_ArenaChartData_6[key].XnlDate_15 != 0)
                            {
                                KKLocalCharacterInfo character = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(m_ArenaChartData_6[key].XnlDate_15);
                                UnityEngine.GameObject avatarObj = KKAvatarMgr.SharedInstance().CreateUiAvatar(character.m_modelName, character.m_isFlash);
                                if (avatarObj != null)
                                {
                                    avatarObj.transform.parent = m_KKArenaChart.m_Tran[6];
                                    avatarObj.AddComponent<KKUIAvatarAnimation>();
                                    avatarObj.transform.localPosition = UnityEngine.Vector3.zero;
                                    avatarObj.transform.localScale = new UnityEngine.Vector3(character.m_cityModelScale, character.m_cityModelScale, character.m_cityModelScale);
                                    m_ArenaOwnData1[6] = avatarObj;
                                }
                            }
                        }
                        if (key < 51)
                        {
                            // Style 5 list rows show XnlDate_13 with the same caption as the key 0
                            // row.
                            GameObject objClone1 = KKSingleton<KKUISystem>.Instance.InstantiateObject(subobj, clone.transform.Find("Grid").transform);
                            SetChartData(objClone1, m_ArenaChartData_6[key], key);
                            objClone1.transform.Find("Fighting").GetComponent<UILabel>().text = m_ArenaChartData_6[key].XnlDate_13.ToString();
                            objClone1.transform.Find("Fighting/Name").GetComponent<UILabel>().text = Localization.Get("ARENA_TITLE_61");
                            m_DicAwardDrag.Add(key, objClone1);
                        }
                        if (objdata != null) objdata.AddComponent<KKUIAvatarAnimation>();
                    }
                    break;
                // Style 8 reads m_ArenaChartData_8 (ranking type 8) and shows XnlDate_5, which
                // holds pvpScore for these entries, under the same ARENA_TITLE_46 caption as style
                // 0.
                case 8:
                    foreach (int key in m_ArenaChartData_8.Keys)
                    {
                        GameObject objdata = null;
                        if (key == 0)
                        {
                            GameObject objClone = KKSingleton<KKUISystem>.Instance.InstantiateObject(subobj, m_KKArenaChart.m_Tran[0]);
                            SetChartData(objClone, m_ArenaChartData_8[key], key);

                            objClone.transform.Find("Fighting").GetComponent<UILabel>().text = m_ArenaChartData_8[key].XnlDate_5.ToString();
                            objClone.transform.Find("Fighting/Name").GetComponent<UILabel>().text = Localization.Get("ARENA_TITLE_46");
                            m_ArenaOwnData[0] = objClone;
                        }
                        else if (key == 1)
                        {
                            m_KKArenaChart.m_ArenaLabel[13].text = string.Format(Localization.Get("ACTIVITY_TITLE_166"), m_ArenaChartData_8[key].XnlDate_16);
                            m_KKArenaChart.m_ArenaLabel[14].text = "Lv." + m_ArenaChartData_8[key].XnlDate_4.ToString();
                            m_KKArenaChart.m_ArenaLabel[15].text = m_ArenaChartData_8[key].XnlDate_3;
                            m_KKArenaChart.m_ArenaLabel[22].text = Localization.Get("ARENA_TITLE_46");
                            m_KKArenaChart.m_ArenaLabel[23].text = m_ArenaChartData_8[key].XnlDate_5.ToString();
                            m_KKArenaChart.m_ArenaObj[17].transform.Find("data2").GetComponent<UILabel>().text = m_ArenaChartData_8[key].XnlDate_2.ToString();
                            
                            if (m_ArenaChartData_8[key].XnlDate_14 == "0" || m_ArenaChartData_8[key].XnlDate_14 == string.Empty)
                            {
                                objdata = KKEntityAppearence.CreateAppearence("PM_Hero_Calem").gameObject;
                            }
                            else
                            {
                                objdata = KKEntityAppearence.CreateAppearence(m_ArenaChartData_8[key].XnlDate_14).gameObject;
                            }

                            objdata.transform.parent = m_KKArenaChart.m_Tran[1];
                            objdata.transform.localPosition = UnityEngine.Vector3.zero;
                            objdata.transform.localScale = UnityEngine.Vector3.one;
                            m_ArenaOwnData1[1] = objdata;

                            if (m_ArenaChartData_8[key].XnlDate_15 != 0)
                            {
                                KKLocalCharacterInfo character = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(m_ArenaChartData_8[key].XnlDate_15);
                                UnityEngine.GameObject avatarObj = KKAvatarMgr.SharedInstance().CreateUiAvatar(character.m_modelName, character.m_isFlash);
                                if (avatarObj != null)
                                {
                                    avatarObj.transform.parent = m_KKArenaChart.m_Tran[2];
                                    avatarObj.AddComponent<KKUIAvatarAnimation>();
                                    avatarObj.transform.localPosition = UnityEngine.Vector3.zero;
                                    avatarObj.transform.localScale = new UnityEngine.Vector3(character.m_cityModelScale, character.m_cityModelScale, character.m_cityModelScale);
                                    m_ArenaOwnData1[4] = avatarObj;
                                }
                            }
                        }
                        else if (key == 2)
                        {
                            m_KKArenaChart.m_ArenaLabel[16].text = string.Format(Localization.Get("ACTIVITY_TITLE_166"), m_ArenaChartData_8[key].XnlDate_16);
                            m_KKArenaChart.m_ArenaLabel[17].text = "Lv." + m_ArenaChartData_8[key].XnlDate_4.ToString();
                            m_KKArenaChart.m_ArenaLabel[18].text = m_ArenaChartData_8[key].XnlDate_3;
                            m_KKArenaChart.m_ArenaLabel[24].text = Localization.Get("ARENA_TITLE_46");
                            m_KKArenaChart.m_ArenaLabel[25].text = m_ArenaChartData_8[key].XnlDate_5.ToString();
                            m_KKArenaChart.m_ArenaObj[18].transform.Find("data2").GetComponent<UILabel>().text = m_ArenaChartData_8[key].XnlDate_2.ToString();

                            if (m_ArenaChartData_8[key].XnlDate_14 == "0" || m_ArenaChartData_8[key].XnlDate_14 == string.Empty)
                            {
                                objdata = KKEntityAppearence.CreateAppearence("PM_Hero_Calem").gameObject;
                            }
                            else
                            {
                                objdata = KKEntityAppearence.CreateAppearence(m_ArenaChartData_8[key].XnlDate_14).gameObject;
                            }

                            objdata.transform.parent = m_KKArenaChart.m_Tran[3];
                            objdata.transform.localPosition = UnityEngine.Vector3.zero;
                            objdata.transform.localScale = UnityEngine.Vector3.one;
                            m_ArenaOwnData1[2] = objdata;

                            if (m_ArenaChartData_8[key].XnlDate_15 != 0)
                            {
                                KKLocalCharacterInfo character = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(m_ArenaChartData_8[key].XnlDate_15);
                                UnityEngine.GameObject avatarObj = KKAvatarMgr.SharedInstance().CreateUiAvatar(character.m_modelName, character.m_isFlash);
                                if (avatarObj != null)
                                {
                                    avatarObj.transform.parent = m_KKArenaChart.m_Tran[4];
                                    avatarObj.AddComponent<KKUIAvatarAnimation>();
                                    avatarObj.transform.localPosition = UnityEngine.Vector3.zero;
                                    avatarObj.transform.localScale = new UnityEngine.Vector3(character.m_cityModelScale, character.m_cityModelScale, character.m_cityModelScale);
                                    m_ArenaOwnData1[5] = avatarObj;
                                }
                            }
                        }
                        else if (key == 3)
                        {
                            m_KKArenaChart.m_ArenaLabel[19].text = string.Format(Localization.Get("ACTIVITY_TITLE_166"), m_ArenaChartData_8[key].XnlDate_16);
                            m_KKArenaChart.m_ArenaLabel[20].text = "Lv." + m_ArenaChartData_8[key].XnlDate_4.ToString();
                            m_KKArenaChart.m_ArenaLabel[21].text = m_ArenaChartData_8[key].XnlDate_3;
                            m_KKArenaChart.m_ArenaLabel[26].text = Localization.Get("ARENA_TITLE_46");
                            m_KKArenaChart.m_ArenaLabel[27].text = m_ArenaChartData_8[key].XnlDate_5.ToString();
                            m_KKArenaChart.m_ArenaObj[19].transform.Find("data2").GetComponent<UILabel>().text = m_ArenaChartData_8[key].XnlDate_2.ToString();

                            if (m_ArenaChartData_8[key].XnlDate_14 == "0" || m_ArenaChartData_8[key].XnlDate_14 == string.Empty)
                            {
                                objdata = KKEntityAppearence.CreateAppearence("PM_Hero_Calem").gameObject;
                            }
                            else
                            {
                                objdata = KKEntityAppearence.CreateAppearence(m_ArenaChartData_8[key].XnlDate_14).gameObject;
                            }

                            objdata.transform.parent = m_KKArenaChart.m_Tran[5];
                            objdata.transform.localPosition = UnityEngine.Vector3.zero;
                            objdata.transform.localScale = UnityEngine.Vector3.one;
                            m_ArenaOwnData1[3] = objdata;

                            if (m_ArenaChartData_8[key].XnlDate_15 != 0)
                            {
                                KKLocalCharacterInfo character = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(m_ArenaChartData_8[key].XnlDate_15);
                                UnityEngine.GameObject avatarObj = KKAvatarMgr.SharedInstance().CreateUiAvatar(character.m_modelName, character.m_isFlash);
                                if (avatarObj != null)
                                {
                                    avatarObj.transform.parent = m_KKArenaChart.m_Tran[6];
                                    avatarObj.AddComponent<KKUIAvatarAnimation>();
                                    avatarObj.transform.localPosition = UnityEngine.Vector3.zero;
                                    avatarObj.transform.localScale = new UnityEngine.Vector3(character.m_cityModelScale, character.m_cityModelScale, character.m_cityModelScale);
                                    m_ArenaOwnData1[6] = avatarObj;
                                }
                            }
                        }
                        if (key < 51)
                        {
                            // Style 8 list rows show the pvpScore copied into XnlDate_5.
                            GameObject objClone1 = KKSingleton<KKUISystem>.Instance.InstantiateObject(subobj, clone.transform.Find("Grid").transform);
                            SetChartData(objClone1, m_ArenaChartData_8[key], key);
                            objClone1.transform.Find("Fighting").GetComponent<UILabel>().text = m_ArenaChartData_8[key].XnlDate_5.ToString();
                            objClone1.transform.Find("Fighting/Name").GetComponent<UILabel>().text = Localization.Get("ARENA_TITLE_46");
                            m_DicAwardDrag.Add(key, objClone1);
                        }
                        if (objdata != null) objdata.AddComponent<KKUIAvatarAnimation>();
                    }
                    break;
            }
        }

        // After every build, the list is hidden and object 15 is shown, so each tab switch starts
        // on the object 15 view until OnClickMoreBtn switches to the list.
        m_DicAwardIcon[0].SetActive(false);
        m_KKArenaChart.m_ArenaObj[15].SetActive(true);
    }

    /// <summary>
    ///设置排行榜信息
    /// </summary>
    /// <param name="obj">Object.</param>
    /// <param name="chartdata">Chartdata.</param>
    /// <param name="key">Key.</param>
    private void SetChartData(GameObject obj, ArenaChartData chartdata, int key)
    {
        // The row GameObject is renamed to the player id. OnClickAwardsButton parses the name back
        // with int.Parse, so the name must stay numeric.
        obj.name = chartdata.XnlDate_2.ToString();
        // Objects 8 and 9 carry a player id and name in their GameObject names for the chat
        // button. Each call overwrites them, so they hold the values of the last entry
        // SetChartData processed.
        m_KKArenaChart.m_ArenaObj[8].name = chartdata.XnlDate_2.ToString();
        m_KKArenaChart.m_ArenaObj[9].name = chartdata.XnlDate_3;
        // Clicking any list row, or the separate key 0 row, requests that player's info. The click
        // sound is cleared here.
        UIEventListener.Get(obj).onClick = OnClickAwardsButton;//查看对手信息
        UIEventListener.Get(obj).onClickPlaySound = null;
        // Rows are stacked 140 units apart starting at y = 175. Key 0 sits at 175, key 1 at 35,
        // key 2 at -105 and key 50 at 175 - 7000 = -6825.
        obj.transform.localPosition = new Vector3(-2, 175 - key * 140, 0);
        // Ranks 1, 2 and 3 activate the "Icon1" sprite and each get their own pair of sprite
        // names. Any other rank writes its number into "Ranking" and sets "Sprite1" to sprite
        // "53".
        if (chartdata.XnlDate_1 == 1)
        {
            obj.transform.Find("Icon1").gameObject.SetActive(true);
            obj.transform.Find("Icon1").GetComponent<UISprite>().spriteName = "40";
            obj.transform.Find("Sprite1").GetComponent<UISprite>().spriteName = "37";
        }
        else if (chartdata.XnlDate_1 == 2)
        {
            obj.transform.Find("Icon1").gameObject.SetActive(true);
            obj.transform.Find("Icon1").GetComponent<UISprite>().spriteName = "41";
            obj.transform.Find("Sprite1").GetComponent<UISprite>().spriteName = "38";
        }
        else if (chartdata.XnlDate_1 == 3)
        {
            obj.transform.Find("Icon1").gameObject.SetActive(true);
            obj.transform.Find("Icon1").GetComponent<UISprite>().spriteName = "42";
            obj.transform.Find("Sprite1").GetComponent<UISprite>().spriteName = "39";
        }
        else
        {
            obj.transform.Find("Ranking").GetComponent<UILabel>().text = chartdata.XnlDate_1.ToString();
            obj.transform.Find("Sprite1").GetComponent<UISprite>().spriteName = "53";
        }
        // The key 0 row overrides the rank display: "MyChat" is shown, "Ranking" is moved to
        // (-356, -15, 0) and filled, and "Icon1" is hidden. For example, rank 2 at key 0 first
        // activates Icon1 above, then hides it here and shows "2".
        if (key == 0)
        {
            obj.transform.Find("MyChat").gameObject.SetActive(true);
            obj.transform.Find("Ranking").transform.localPosition = new Vector3(-356, -15, 0);
            obj.transform.Find("Icon1").gameObject.SetActive(false);
            obj.transform.Find("Ranking").GetComponent<UILabel>().text = chartdata.XnlDate_1.ToString();
        }

        // The level label and the name label are filled the same way for every rank and key.
        obj.transform.Find("Icon/LV").GetComponent<UILabel>().text = "Lv." + chartdata.XnlDate_4.ToString();     
        obj.transform.Find("Name").GetComponent<UILabel>().text = chartdata.XnlDate_3;

        // An icon value of "0" falls back to sprite "1". Any other value is used directly as the
        // sprite name, so it has to match a sprite in the widget's atlas.
        if (chartdata.XnlDate_8 == "0")
        {
            obj.transform.Find("Icon/Sprite").GetComponent<UISprite>().spriteName = "1";
        }
        else
        {
            obj.transform.Find("Icon/Sprite").GetComponent<UISprite>().spriteName = chartdata.XnlDate_8;
        }
        // MakePixelPerfect resizes the NGUI widget to the chosen sprite's own size, so icons of
        // different sizes are not stretched to one size.
        obj.transform.Find("Icon/Sprite").GetComponent<UISprite>().MakePixelPerfect();
    }
    #region 对手主城时间事件

    /// <summary>
    /// 设置查看主城窗口
    /// </summary>
    private void SetLookMianCity()
    {
        // Shows the city pop-up (object 4) and asks the UI system to play a scale tween on object
        // 10 over 0.2 seconds.
        m_KKArenaChart.m_ArenaObj[4].SetActive(true);
        KKSingleton<KKUISystem>.Instance.AddTweenSprint("TweenScale", m_KKArenaChart.m_ArenaObj[10], 0.2F);
        // Attaches handlers for close (object 5), chat (6), view city (7) and add friend (11).
        // Because onClick is assigned rather than added to, repeated calls replace the handlers
        // instead of stacking them.
        UIEventListener.Get(m_KKArenaChart.m_ArenaObj[5]).onClick = OnClickCloseMCBtn;
        UIEventListener.Get(m_KKArenaChart.m_ArenaObj[5]).onClickPlaySound = null;
        UIEventListener.Get(m_KKArenaChart.m_ArenaObj[6]).onClick = OnClickCloseTookBtn;
        UIEventListener.Get(m_KKArenaChart.m_ArenaObj[7]).onClick = OnClickCloseLookBtn;
        UIEventListener.Get(m_KKArenaChart.m_ArenaObj[11]).onClick = OnClickAddBtn;
    }

    /// <summary>
    /// 关闭主城窗口
    /// </summary>
    void OnClickCloseMCBtn(GameObject obj)
    {
        // Plays the close sound itself, because SetLookMianCity cleared this button's default
        // click sound. It then hides only the pop-up, not the chart window.
        KKSoundMgr.PlayUiSeByAb(UISoundEffectType.E_COMMON_WINDOW_CLOSE);
        m_KKArenaChart.m_ArenaObj[4].SetActive(false);
    }

    /// <summary>
    /// 对话
    /// </summary>
    void OnClickCloseTookBtn(GameObject obj)
    {
        // The private chat starts only when Create gives back an object. The PrivateInput lookups
        // below run either way.
        GameObject chat = KKChatPanel.Create();
        if (chat != null)
        {
            // The panel is looked up by its clone name through GameObject.Find, which only finds
            // active objects. The target id and name come from the GameObject names of objects 8
            // and 9, which SetChartData last overwrote.
            KKChatPanel chatPanel = GameObject.Find("ChatPanel(Clone)").GetComponent<KKChatPanel>();
            chatPanel.PrivateChatting(int.Parse(m_KKArenaChart.m_ArenaObj[8].name), m_KKArenaChart.m_ArenaObj[9].name);
        }
        // Both lines look up the active "PrivateInput" object; they set the target name and then
        // call Change.
        GameObject.Find("PrivateInput").GetComponent<KKPrivateInputLb>().m_privateHeroName = m_KKArenaChart.m_ArenaObj[9].name;
        GameObject.Find("PrivateInput").GetComponent<KKPrivateInputLb>().Change();
    }

    /// <summary>
    /// 看一看
    /// </summary>
    void OnClickCloseLookBtn(GameObject obj)
    {
        // Requests, as protocol 1111, the city of the player whose id is m_ChartNum. A successful
        // reply opens KKOtherPlayerCity with the returned data.
        SetResp(2, m_ChartNum, 0);
    }

    /// <summary>
    /// 添加好友
    /// </summary>
    void OnClickAddBtn(GameObject obj)
    {
        // Sends a friend application for id m_ChartNum as protocol 5203. On success,
        // OnArenaChartResp shows the ADD_FRIEND_SUCCESS popup.
        protocol.ApplyFriendCS req = new protocol.ApplyFriendCS();
        req.friendId = m_ChartNum;
        HttpMgr.HttpCmdRequest<protocol.ApplyFriendCS>(KKNetworkProtocol.ProtocolId.E_APPLY_FRIENDS_MSG_5203, req);
    }
    #endregion

    #region 关闭按钮事件

    /// <summary>
    /// 人物列表按钮
    /// </summary>
    /// <param name="obj">Object.</param>
    private void OnClickAwardsButton(GameObject obj)
    {
        // Reads the player id from the row's name, which SetChartData set. A row whose name is not
        // numeric would make int.Parse throw.
        int num = int.Parse(obj.name);
        protocol.SeeOtherPlayerInfoCS req = new protocol.SeeOtherPlayerInfoCS();
        req.playerId = num;
        HttpMgr.HttpCmdRequest<protocol.SeeOtherPlayerInfoCS>(KKNetworkProtocol.ProtocolId.E_PLAYER_INFO_8100, req);//查看玩家信息
    }

    /// <summary>
    /// Reads the target style from the clicked tab's "Mark" label and destroys the scroll view and
    /// list rows. It then calls SetChartSub, which also destroys the key 0 row and the podium
    /// models before building the new style.
    /// </summary>
    private void OnClickChartButton(GameObject obj)
    {
        string str = obj.transform.Find("Mark").GetComponent<UILabel>().text;

        // The label must hold integer text, or int.Parse throws before anything is destroyed.
        int style = int.Parse(str);
        foreach (int key in m_DicAwardIcon.Keys)
        {
            if (m_DicAwardIcon[key] != null) UnityEngine.Object.Destroy(m_DicAwardIcon[key]);
        }
        foreach (int key in m_DicAwardDrag.Keys)
        {
            if (m_DicAwardDrag[key] != null) UnityEngine.Object.Destroy(m_DicAwardDrag[key]);
        }
        m_DicAwardIcon.Clear();
        m_DicAwardDrag.Clear();
        // The two dictionaries are already empty here, so SetChartSub's own destroy loops have
        // nothing left to do for them.
        SetChartSub(style);
    }

    /// <summary>
    /// 关闭按钮
    /// </summary>
    /// <param name="obj">Game object.</param>
    private void OnClickCloseButton(GameObject obj)
    {
        // Plays the close sound directly, because InitData cleared this button's default click
        // sound.
        KKSoundMgr.PlayUiSeByAb(UISoundEffectType.E_COMMON_WINDOW_CLOSE);
        CloseArenaUI();
        // The flag is checked after CloseArenaUI, so the arena UI opens only once this window has
        // been deleted.
        if (m_ArenaOpen)
        {
            KKSingleton<KKUISystem>.Instance.OpenUI("KKArena");
            m_ArenaOpen = false;
        }
    }

    /// <summary>
    /// Public teardown. It unhooks the network handler first, so no reply touches the view after
    /// the view reference is nulled. It then destroys the list objects and empties the data through
    /// ClearDictionaryDate, drops the view reference and asks the UI system to delete
    /// "KKArenaChart". After this, Init must run again before any handler uses m_KKArenaChart.
    /// </summary>
    public void CloseArenaUI()
    {
        Messenger.RemoveListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, this.OnArenaChartResp);
        ClearDictionaryDate();
        m_KKArenaChart = null;
        KKSingleton<KKUISystem>.Instance.DelUI("KKArenaChart");
    }
    #endregion

    #region 清空数据事件
    /// <summary>
    /// 清空数据事件
    /// </summary>
    private void ClearDictionaryDate()
    {
        // Follows the same destroy-then-clear order as SetChartSub for the scroll view and the
        // list rows.
        foreach (int key in m_DicAwardIcon.Keys)
        {
            if (m_DicAwardIcon[key] != null) UnityEngine.Object.Destroy(m_DicAwardIcon[key]);
        }
        foreach (int key in m_DicAwardDrag.Keys)
        {
            if (m_DicAwardDrag[key] != null) UnityEngine.Object.Destroy(m_DicAwardDrag[key]);
        }
        m_DicAwardIcon.Clear();
        m_DicAwardDrag.Clear();

        // Empties chart dictionaries 1 through 6, so a rebuild cannot show entries from an earlier
        // reply.
        m_ArenaChartData_1.Clear();
        m_ArenaChartData_2.Clear();
        m_ArenaChartData_3.Clear();
        m_ArenaChartData_4.Clear();
        m_ArenaChartData_5.Clear();
        m_ArenaChartData_6.Clear();

        m_bChartData_1 = 0;
    }
    #endregion

    /// <summary>
    /// Sends one of two requests, chosen by id. Id 1 sends an empty GetRankingsCS as protocol 1607.
    /// Id 2 sends GetMainCityCS for player id date_1 as protocol 1111, passing false as the third
    /// argument to HttpCmdRequest. date_2 is never read, and any other id sends nothing.
    /// </summary>
    public void SetResp(int id, int date_1,int date_2)
    {
        switch (id)
        {
            case 1:
                protocol.GetRankingsCS req = new protocol.GetRankingsCS();
                HttpMgr.HttpCmdRequest<protocol.GetRankingsCS>(KKNetworkProtocol.ProtocolId.E_RECHARGE_ARENAS_MSG_1607, req);//查看排行榜
                break;
            case 2:
                protocol.GetMainCityCS req1 = new protocol.GetMainCityCS();
                req1.playerId = date_1;
                HttpMgr.HttpCmdRequest<protocol.GetMainCityCS>(KKNetworkProtocol.ProtocolId.E_GET_FRIENDCITY_MSG_1111, req1,false);
                break;
        }
    }

    /// <summary>
    /// Keeps the last successful city reply, the same object passed to KKOtherPlayerCity.Create.
    /// </summary>
    private protocol.MainCitySC m_otherPlayerCityInfo;
    /// <summary>
    /// Player id used by the city-view and add-friend buttons. Init sets it to 0.
    /// </summary>
    private int m_ChartNum;
    /// <summary>
    /// Style of the chart currently built. Only SetChartSub writes it, and OnClickLoveBtn reads it
    /// to choose the rank type.
    /// </summary>
    private int m_Style;
    /// <summary>
    /// Single handler for every message on the CST_NETWORK_CMD channel, so it dispatches on
    /// msgType. Each known case follows one pattern: a non-success code reads an ErrSC from the raw
    /// payload and shows its message in a popup, while success deserializes the reply and acts on
    /// it.
    /// </summary>
    private void OnArenaChartResp(KKProtocol.RspMsgCntx msgCntx)
    {
        // Returns at once while the UI system's m_bResp flag is false, dropping the message for
        // this window.
        if (!KKSingleton<KKUISystem>.Instance.m_bResp)
        {
            return;
        }
        switch (msgCntx.msgType)
        {
            case KKNetworkProtocol.ProtocolId.E_RECHARGE_ARENAS_MSG_1607:
                if (msgCntx.code != (int)KKProtocol.MsgCode.E_ACTION_SUCCESS)
                {
                    // On failure, the payload is read as an ErrSC and its msg is shown unchanged;
                    // no chart data is touched.
                    protocol.ErrSC err = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(err.msg);
                }
                else
                {
                    protocol.RankingsSC resp = new protocol.RankingsSC();
                    // Fills the new RankingsSC from the raw payload before any of its lists are
                    // read.
                    KKProtocol.PBDeserialize<protocol.RankingsSC>(resp, msgCntx.cmd);
                    // Resets the counter for this reply; each matching type block below adds 1.
                    m_bChartData_1 = 0;
                    // Each typeItem is one ranking type. Types 1, 2, 3, 4 and 8 go to _1, _3, _4,
                    // _5 and _8; any other type is skipped and not counted. A type present in the
                    // reply has its dictionary cleared and fully replaced, while a type absent
                    // from the reply keeps its previous entries.
                    for (int i = 0; i < resp.typeItems.Count; i++)
                    {
                        if (resp.typeItems[i].type == 1)
                        {
                            m_ArenaChartData_1.Clear();
                            for (int j = 0; j < resp.typeItems[i].rankingItems.Count; j++)
                            {
                                ArenaChartData data = new ArenaChartData();
                                data.XnlDate_1 = resp.typeItems[i].rankingItems[j].ranking;
                                data.XnlDate_2 = resp.typeItems[i].rankingItems[j].pinfo.id;
                                data.XnlDate_3 = resp.typeItems[i].rankingItems[j].pinfo.name;
                                data.XnlDate_4 = resp.typeItems[i].rankingItems[j].pinfo.lv;
                                data.XnlDate_5 = resp.typeItems[i].rankingItems[j].arenaScore;
                                data.XnlDate_8 = resp.typeItems[i].rankingItems[j].pinfo.iconUrl;
                                data.XnlDate_14 = resp.typeItems[i].rankingItems[j].pinfo.modelName;
                                data.XnlDate_15 = resp.typeItems[i].rankingItems[j].pinfo.followedId;
                                data.XnlDate_16 = resp.typeItems[i].rankingItems[j].pinfo.loveNum;
                                // The key j is the position in the server list, which SetChartSub
                                // uses for layout: j = 0 is the separate row, j = 1 to 3 the
                                // podium, and j up to 50 the list.
                                m_ArenaChartData_1.Add(j, data);
                            }
                            m_bChartData_1 = m_bChartData_1 + 1;
                            #region 竞技场数据排行榜
                            // openings is a comma-separated string. For example, "1,6,3" splits
                            // into three items, and the middle one matches "6".
                            string str = resp.openings;
                            string[] str1 = str.Split(',');
                            // k runs from 1 to Length and reads item k - 1, so each item is
                            // checked once.
                            for (int k = 1; k <= str1.Length; k++)
                            {
                                // The activeSelf check makes the extra request happen at most
                                // once. The first reply containing "6" activates button 14 and
                                // requests again; the next reply finds it active and sends
                                // nothing. The check runs only when the reply contains a type 1
                                // block.
                                if (str1[k - 1] == "6" && !m_KKArenaChart.m_ArenaObj[14].activeSelf)
                                {
                                    m_KKArenaChart.m_ArenaObj[14].SetActive(true);
                                    // Sends another rankings request; SetResp's id 1 branch does
                                    // not read the 6. Its reply comes back through this case and
                                    // rebuilds style 0 again.
                                    SetResp(1, 6,0);
                                }
                            }
                            #endregion

                        }
                        else if (resp.typeItems[i].type == 2)
                        {
                            // Type 2 blocks fill m_ArenaChartData_3 and store fightingCapacity in
                            // XnlDate_6.
                            m_ArenaChartData_3.Clear();
                            for (int j = 0; j < resp.typeItems[i].rankingItems.Count; j++)
                            {
                                ArenaChartData data = new ArenaChartData();
                                data.XnlDate_1 = resp.typeItems[i].rankingItems[j].ranking;
                                data.XnlDate_2 = resp.typeItems[i].rankingItems[j].pinfo.id;
                                data.XnlDate_3 = resp.typeItems[i].rankingItems[j].pinfo.name;
                                data.XnlDate_4 = resp.typeItems[i].rankingItems[j].pinfo.lv;
                                data.XnlDate_6 = resp.typeItems[i].rankingItems[j].pinfo.fightingCapacity;
                                data.XnlDate_8 = resp.typeItems[i].rankingItems[j].pinfo.iconUrl;
                                data.XnlDate_14 = resp.typeItems[i].rankingItems[j].pinfo.modelName;
                                data.XnlDate_15 = resp.typeItems[i].rankingItems[j].pinfo.followedId;
                                data.XnlDate_16 = resp.typeItems[i].rankingItems[j].pinfo.loveNum;
                                m_ArenaChartData_3.Add(j, data);
                            }
                            m_bChartData_1 = m_bChartData_1 + 1;
                        }
                        else if (resp.typeItems[i].type == 3)
                        {
                            // Type 3 blocks fill m_ArenaChartData_4 and add petsGetCount and
                            // allCardsTotal, which style 3 shows as "a/b".
                            m_ArenaChartData_4.Clear();
                            for (int j = 0; j < resp.typeItems[i].rankingItems.Count; j++)
                            {
                                ArenaChartData data = new ArenaChartData();
                                data.XnlDate_1 = resp.typeItems[i].rankingItems[j].ranking;
                                data.XnlDate_2 = resp.typeItems[i].rankingItems[j].pinfo.id;
                                data.XnlDate_3 = resp.typeItems[i].rankingItems[j].pinfo.name;
                                data.XnlDate_4 = resp.typeItems[i].rankingItems[j].pinfo.lv;
                                data.XnlDate_6 = resp.typeItems[i].rankingItems[j].pinfo.fightingCapacity;
                                data.XnlDate_8 = resp.typeItems[i].rankingItems[j].pinfo.iconUrl;
                                data.XnlDate_9 = resp.typeItems[i].rankingItems[j].petsGetCount;
                                data.XnlDate_11 = resp.typeItems[i].rankingItems[j].allCardsTotal;
                                data.XnlDate_14 = resp.typeItems[i].rankingItems[j].pinfo.modelName;
                                data.XnlDate_15 = resp.typeItems[i].rankingItems[j].pinfo.followedId;
                                data.XnlDate_16 = resp.typeItems[i].rankingItems[j].pinfo.loveNum;
                                m_ArenaChartData_4.Add(j, data);
                            }
                            m_bChartData_1 = m_bChartData_1 + 1;
                        }
                        else if (resp.typeItems[i].type == 4)
                        {
                            // Type 4 blocks fill m_ArenaChartData_5 with the common fields plus
                            // fightingCapacity.
                            m_ArenaChartData_5.Clear();
                            for (int j = 0; j < resp.typeItems[i].rankingItems.Count; j++)
                            {
                                ArenaChartData data = new ArenaChartData();
                                data.XnlDate_1 = resp.typeItems[i].rankingItems[j].ranking;
                                data.XnlDate_2 = resp.typeItems[i].rankingItems[j].pinfo.id;
                                data.XnlDate_3 = resp.typeItems[i].rankingItems[j].pinfo.name;
                                data.XnlDate_4 = resp.typeItems[i].rankingItems[j].pinfo.lv;
                                data.XnlDate_6 = resp.typeItems[i].rankingItems[j].pinfo.fightingCapacity;
                                data.XnlDate_8 = resp.typeItems[i].rankingItems[j].pinfo.iconUrl;
                                data.XnlDate_14 = resp.typeItems[i].rankingItems[j].pinfo.modelName;
                                data.XnlDate_15 = resp.typeItems[i].rankingItems[j].pinfo.followedId;
                                data.XnlDate_16 = resp.typeItems[i].rankingItems[j].pinfo.loveNum;
                                m_ArenaChartData_5.Add(j, data);
                            }
                            m_bChartData_1 = m_bChartData_1 + 1;
                        }
                        else if (resp.typeItems[i].type == 8)
                        {
                            // Type 8 blocks fill m_ArenaChartData_8 and store pvpScore in
                            // XnlDate_5.
                            m_ArenaChartData_8.Clear();
                            for (int j = 0; j < resp.typeItems[i].rankingItems.Count; j++)
                            {
                                ArenaChartData data = new ArenaChartData();
                                data.XnlDate_1 = resp.typeItems[i].rankingItems[j].ranking;
                                data.XnlDate_2 = resp.typeItems[i].rankingItems[j].pinfo.id;
                                data.XnlDate_3 = resp.typeItems[i].rankingItems[j].pinfo.name;
                                data.XnlDate_4 = resp.typeItems[i].rankingItems[j].pinfo.lv;
                                data.XnlDate_5 = resp.typeItems[i].rankingItems[j].pvpScore;
                                data.XnlDate_8 = resp.typeItems[i].rankingItems[j].pinfo.iconUrl;
                                data.XnlDate_14 = resp.typeItems[i].rankingItems[j].pinfo.modelName;
                                data.XnlDate_15 = resp.typeItems[i].rankingItems[j].pinfo.followedId;
                                data.XnlDate_16 = resp.typeItems[i].rankingItems[j].pinfo.loveNum;
                                m_ArenaChartData_8.Add(j, data);
                            }
                            m_bChartData_1 = m_bChartData_1 + 1;
                        }
                    }
                    // Builds style 0 whenever at least one known type arrived, whichever tab was
                    // showing before. A reply with no known type leaves the display as it was.
                    if (m_bChartData_1 >= 1)
                    {
                        SetChartSub(0);
                    }
                }
                break;
            #region 获取玩家信息事件
            // City reply: on success, the result is stored and KKOtherPlayerCity is created with
            // it and false as the second argument.
            case KKNetworkProtocol.ProtocolId.E_GET_FRIENDCITY_MSG_1111:
                if (msgCntx.code != (int)KKProtocol.MsgCode.E_ACTION_SUCCESS)
                {
                    protocol.ErrSC err = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(err.msg);
                }
                else
                {
                    protocol.MainCitySC resp = new protocol.MainCitySC();
                    KKProtocol.PBDeserialize<protocol.MainCitySC>(resp, msgCntx.cmd);
                    m_otherPlayerCityInfo = resp;
                    KKOtherPlayerCity.Create(m_otherPlayerCityInfo, false);
                }
                break;
            #endregion
            #region 获取添加好友
            // Friend reply: the body is deserialized, but only a fixed localized success message
            // is shown.
            case KKNetworkProtocol.ProtocolId.E_APPLY_FRIENDS_MSG_5203:
                if (msgCntx.code != (int)KKProtocol.MsgCode.E_ACTION_SUCCESS)
                {
                    protocol.ErrSC err = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(err.msg);
                }
                else
                {
                    protocol.ApplyFriendSC resp = new protocol.ApplyFriendSC();
                    KKProtocol.PBDeserialize<protocol.ApplyFriendSC>(resp, msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(Localization.Get("ADD_FRIEND_SUCCESS"));
                }
                break;
            #endregion
            #region 赠送鲜花
            // Flower reply: success shows the ACTIVITY_TITLE_170 popup. No local count changes, so
            // the love numbers on screen stay as they are until the next rankings reply.
            case KKNetworkProtocol.ProtocolId.E_RECHARGE_ARENAS_MSG_1626:
                if (msgCntx.code != (int)KKProtocol.MsgCode.E_ACTION_SUCCESS)
                {
                    protocol.ErrSC err = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(err.msg);
                }
                else
                {
                    KKPopupWindow.ShowPopupWindow(Localization.Get("ACTIVITY_TITLE_170"));
                }
                break;
            #endregion
            #region 查看玩家信息事件
            // Player info reply for requests sent from list rows (OnClickAwardsButton) and podium
            // buttons (OnClickLookDataBtn). On success, it opens PlayerInfoPanel with
            // resp.playerInfo.
            case KKNetworkProtocol.ProtocolId.E_PLAYER_INFO_8100:
                if (msgCntx.code != (int)KKProtocol.MsgCode.E_ACTION_SUCCESS)
                {
                    protocol.ErrSC err = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(err.msg);
                }
                else
                {
                    protocol.HPSeeOtherPlayerInfoSC resp = new protocol.HPSeeOtherPlayerInfoSC();
                    KKProtocol.PBDeserialize<protocol.HPSeeOtherPlayerInfoSC>(resp, msgCntx.cmd);
                    PlayerInfoPanel.CreatePlayerInfoWin(resp.playerInfo);
                }
                break;
            #endregion
            // Every other message type on the shared channel is ignored here.
            default:
            break;
        }
    }
}
