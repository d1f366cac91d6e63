/*
 * Runs the daily sign-in reward window: the constructor registers it with the UI system, and Init
 * subscribes to network replies and requests the login count (6301) and VIP info (7401). A
 * successful 6301 reply stores loginCount and getState in the shared m_Rengn, then rebuilds a
 * scrolling grid with one cell per row of m_RengnXmlData, which LoadRernXmlData fills from the
 * sign-in XML. Only today's cell gets a click handler; it reads the shared
 * KKOtherDataMgr.m_RegnStatus to either send a claim (6302) or show a VIP-shortfall prompt. The
 * claim reply updates that cell, the status and labels in place and pops up the items received.
 * CloseUI removes the listener and destroys every object this class created.
 */
using System.Collections.Generic;
using UnityEngine;

public class KKRegnMgr : KKBaseUIMgr
{
    /// <summary>
    /// View object holding this window's widgets (m_Label, m_Obj, buttons); created anew in each
    /// Init.
    /// </summary>
    private KKRegn m_KKReg;
    private bool m_bGetThings;
    private int CardNum;
    private int VipNow;
    private int VipNeed;
    private int ItemId;
    /// <summary>
    /// The day cell last clicked; the 6302 reply reads its name and Bg children.
    /// ClearDictionaryDate sets it to null, and a claim reply arriving after that skips the cell
    /// update and the item popup.
    /// </summary>
    private GameObject m_RegnObj;
    /// <summary>
    /// Day cells built by SetRegn, keyed by day number starting at 1.
    /// </summary>
    private Dictionary<int, GameObject> m_DicCardIcon = new Dictionary<int, GameObject>();
    /// <summary>
    /// Item icons shown in the claim-result popup, keyed by their index in the reply's item list.
    /// </summary>
    private Dictionary<int, GameObject> m_DicCardIcon1 = new Dictionary<int, GameObject>();
    /// <summary>
    /// Key 0 holds the scroll view that parents all day cells, so destroying it also removes the
    /// cells under it.
    /// </summary>
    private Dictionary<int, GameObject> m_DicAwardIcon = new Dictionary<int, GameObject>();

    /// <summary>  ///充值--回馈  ///  /// </summary>  
    public KKRegnMgr()
    {
        // Registers under KKRegn.UIName so the UI system can find this manager by the window's
        // name.
        KKSingleton<KKUISystem>.Instance.uiMgrs.Add(KKRegn.UIName, this);
    }

    public override void Init()//初始化UI窗体
    {
        // CloseUI removes this same handler, so Init and CloseUI are meant to be called as a pair.
        Messenger.AddListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, OnRegnResp);
        m_KKReg = new KKRegn();

        // The 6301 reply drives InitDate and the whole grid build. The 7401 request below has no
        // case in OnRegnResp, so its reply falls to the default branch here.
        SetResp(1);
        SetResp(3);

        UIEventListener.Get(m_KKReg.m_CloseButton).onClick = OnClickCloseButton;
        UIEventListener.Get(m_KKReg.m_RuleButton).onClick = OnClickRuleButton;
        // m_Obj[2] hides the rules panel m_Obj[0] that OnClickRuleButton opens.
        UIEventListener.Get(m_KKReg.m_Obj[2]).onClick = OnClickCloseRuleBtn;//规则
        m_KKReg.m_Label[0].text = Localization.Get("REGN_TITLE_4");
        m_KKReg.m_Label[1].text = Localization.Get("REGN_TITLE_14");
        m_KKReg.m_UILabel_1.text = Localization.Get("REGN_TITLE_4");
        m_KKReg.m_Label[2].text = Localization.Get("CONFIRM");

        m_KKReg.m_Label[3].text = Localization.Get("REGN_TITLE_5");
        m_KKReg.m_Label[4].text = Localization.Get("REGN_TITLE_6");
        m_KKReg.m_Label[8].text = Localization.Get("CONFIRM");
        m_KKReg.m_Label[9].text = Localization.Get("CANCEL");
        m_KKReg.m_Label[10].text = Localization.Get("TIP");

        // m_Obj[6] closes the claim-result popup (m_Obj[3] backdrop, m_Obj[5] panel), and m_Obj[8]
        // and m_Obj[9] close the VIP-shortfall panel m_Obj[7], with [8] also opening the shop.
        UIEventListener.Get(m_KKReg.m_Obj[6]).onClick = OnClickGetSureButton;//获得道具
        UIEventListener.Get(m_KKReg.m_Obj[8]).onClick = OnClickYesButton;//去vip
        UIEventListener.Get(m_KKReg.m_Obj[9]).onClick = OnClickNoButton;//取消
    }

    /// <summary>
    /// Called only from a successful 6301 reply, after loginCount and getState have been stored.
    /// </summary>
    private void InitDate()
    {

        // Destroys the previous grid and popup icons, so a repeated 6301 reply does not stack a
        // second grid.
        ClearDictionaryDate();

        // Days remaining is 29 - loginCount; for example, loginCount 10 shows 19. SetRegn may
        // overwrite both labels with 28 - loginCount and REGN_TITLE_19 when today's reward is
        // already settled.
        m_KKReg.m_FullDayNum.text = string.Format(Localization.Get("REGN_TITLE_2"), 29 - KKSingleton<KKUISystem>.Instance.m_Rengn.loginCount);

        m_KKReg.m_NowDay.text = string.Format(Localization.Get("REGN_TITLE_3"), KKSingleton<KKUISystem>.Instance.m_Rengn.loginCount);

        SetRegn();
    }

    //设置界面
    private void SetRegn()
    {
        // These loops repeat part of ClearDictionaryDate's cleanup, so SetRegn called on its own
        // still removes the previous grid first.
        foreach (int key in m_DicAwardIcon.Keys)//清空
        {
            if (m_DicAwardIcon[key] != null)
            {
                GameObject.Destroy(m_DicAwardIcon[key]);
            }
        }
        m_DicAwardIcon.Clear();

        foreach (int key in m_DicCardIcon.Keys)//清空
        {
            if (m_DicCardIcon[key] != null)
            {
                GameObject.Destroy(m_DicCardIcon[key]);
            }
        }
        m_DicCardIcon.Clear();


        // 加载资源
        GameObject prefab = Resources.Load("Windows/KKRegnSubkey") as GameObject;//奖励格
        GameObject scroViewPrefab = Resources.Load("Windows/KKScrollViewY") as GameObject;
        GameObject bgPrefab = Resources.Load("Windows/KKItemIcon") as GameObject;
        GameObject scrollViewObj = KKSingleton<KKUISystem>.Instance.InstantiateObject(scroViewPrefab, KKSingleton<KKUISystem>.Instance.parentTran.Find("KKRegn").transform);
        scrollViewObj.transform.localPosition = new Vector3(0, -30, 0);
        // The clip area is 800x480, with 6 cells per row of 110x125. For example, 30 days gives 5
        // rows, 625 units tall, which is more than 480, so the view scrolls.
        scrollViewObj.transform.GetComponent<UIPanel>().clipRange = new Vector4(0, 0, 800, 480);
        Transform trGrid = scrollViewObj.transform.Find("Grid").transform;
        trGrid.transform.localPosition = new Vector3(0, 165, 0);
        UIGrid GridComponent = trGrid.GetComponent<UIGrid>();
        GridComponent.maxPerLine = 6;
        GridComponent.cellWidth = 110;
        GridComponent.cellHeight = 125;

        // Stored so that ClearDictionaryDate and SetRegn destroy the scroll view, and with it all
        // the cells.
        m_DicAwardIcon[0] = scrollViewObj;

        //插入xml数据
        int loginNum = KKSingleton<KKUISystem>.Instance.m_Rengn.loginCount;
        // i is the day number, starting at 1. Rows are read by index i-1 rather than by the loop
        // key; this lines up because LoadRernXmlData inserts keys 0, 1, 2 and so on, so only the
        // count of entries matters here.
        int i = 0;
        // For today's cell: 0 means nothing is claimed yet; 1 with a VIP requirement means the VIP
        // part is still claimable; 1 without one, or any other value, means today is finished.
        int state = KKSingleton<KKUISystem>.Instance.m_Rengn.getState;
        // If the cell prefab fails to load, the empty scroll view is still created and kept.
        if (prefab != null)
        {

            foreach (int key in KKSingleton<KKUISystem>.Instance.m_RengnXmlData.Keys)
            {

                i++;
                GameObject obj = KKSingleton<KKUISystem>.Instance.InstantiateObject(prefab, trGrid).gameObject;
                obj.transform.Find("Num").GetComponent<UILabel>().text = i.ToString();
                // A nonzero VIP requirement shows the badge with sprite "v" plus the level; for
                // example, level 3 gives "v3".
                if (KKSingleton<KKUISystem>.Instance.m_RengnXmlData[i - 1].vipLvNeed != 0)
                {
                    GameObject objvip = obj.transform.Find("Vip").gameObject;
                    objvip.SetActive(true);
                    objvip.transform.Find("VipNum").GetComponent<UISprite>().spriteName
                        = @"v" + KKSingleton<KKUISystem>.Instance.m_RengnXmlData[i - 1].vipLvNeed.ToString();
                    objvip.transform.Find("VipNum").GetComponent<UISprite>().MakePixelPerfect();
                }
                GameObject bgObj = KKSingleton<KKUISystem>.Instance.InstantiateObject(bgPrefab, obj.transform.Find("Pos").transform);
                bgObj.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);

                KKRegnRun slotCom = bgObj.transform.GetComponent<KKRegnRun>();
                // Builds the reward icon from the row's item id.
                slotCom.Create(KKSingleton<KKUISystem>.Instance.m_RengnXmlData[i - 1].signInItems);//各种物品

                // Runs only when an icon set was created. It writes the configured count and
                // raises the depths to 5–7 so the icon and its labels draw above the background.
                if (bgObj.transform.Find("UIItemIconSet(Clone)/AmountLabel"))
                {
                    bgObj.transform.Find("UIItemIconSet(Clone)/AmountLabel").GetComponent<UILabel>().text =
                        KKSingleton<KKUISystem>.Instance.m_RengnXmlData[i - 1].signInItemCount.ToString();
                    bgObj.transform.Find("BgSprite").GetComponent<UISprite>().depth = 5;
                    bgObj.transform.Find("UIItemIconSet(Clone)/IconSprite").GetComponent<UISprite>().depth = 6;
                    bgObj.transform.Find("UIItemIconSet(Clone)/AmountLabel").GetComponent<UILabel>().depth = 7;
                    bgObj.transform.Find("UIItemIconSet(Clone)/FlagSprite").GetComponent<UISprite>().depth = 7;
                }

                // Days before today are shown as done with Bg3. For example, with loginCount 10,
                // cells 1–9 are done, cell 10 is today and cells 11 onward stay plain.
                if (loginNum > i)//已领取
                {
                    obj.transform.Find("Bg/Bg3").gameObject.SetActive(true);
                }
                else if (loginNum == i)
                {
                    // Disables the icon's collider on today's cell so that clicks reach the cell
                    // itself, which gets OnClickVip below.
                    bgObj.GetComponent<BoxCollider>().enabled = false;

                    //vip0 免费每天 1领取 2
                    //vip?     可购买vip领取
                    if (state == 0)//输赢  拿
                    {
                        obj.transform.Find("Bg/Bg").gameObject.SetActive(false);
                        obj.transform.Find("Bg/Bg1").gameObject.SetActive(true);

                        if (KKSingleton<KKUISystem>.Instance.m_RengnXmlData[i - 1].vipLvNeed != 0)
                        {
                            KKSingleton<KKOtherDataMgr>.Instance.m_RegnStatus = RegnStatus.REGN_NO_YESVIP;
                            // The cell name encodes "vipLevel+day", for example "3+10"; OnClickVip
                            // and the 6302 reply split it on '+' to recover the VIP level.
                            obj.name = @KKSingleton<KKUISystem>.Instance.m_RengnXmlData[i - 1].vipLvNeed.ToString() + @"+" + i.ToString();
                        }
                        else
                        {
                            KKSingleton<KKOtherDataMgr>.Instance.m_RegnStatus = RegnStatus.REGN_NO_NOVIP;
                            obj.name = @"0+" + i.ToString();
                        }
                    }
                    else if (state == 1)
                    {
                        if (KKSingleton<KKUISystem>.Instance.m_RengnXmlData[i - 1].vipLvNeed != 0)
                        {
                            obj.transform.Find("Bg/Bg").gameObject.SetActive(false);
                            obj.transform.Find("Bg/Bg2").gameObject.SetActive(true);
                            KKSingleton<KKOtherDataMgr>.Instance.m_RegnStatus = RegnStatus.REGN_YES_YESVIP;
                            obj.name = @KKSingleton<KKUISystem>.Instance.m_RengnXmlData[i - 1].vipLvNeed.ToString() + @"+" + i.ToString();
                        }
                        else
                        {
                            obj.transform.Find("Bg/Bg3").gameObject.SetActive(true);
                            KKSingleton<KKOtherDataMgr>.Instance.m_RegnStatus = RegnStatus.REGN_OVER_NOVIP;
                            obj.name = @"0+0";
                            // Today no longer counts as remaining, so the count shifts to 28 -
                            // loginCount; for example, loginCount 10 gives 18.
                            m_KKReg.m_FullDayNum.text = string.Format(Localization.Get("REGN_TITLE_2"), 28 - KKSingleton<KKUISystem>.Instance.m_Rengn.loginCount);
                            m_KKReg.m_NowDay.text = string.Format(Localization.Get("REGN_TITLE_19"), KKSingleton<KKUISystem>.Instance.m_Rengn.loginCount);
                        }
                    }
                    else
                    {
                        obj.transform.Find("Bg/Bg3").gameObject.SetActive(true);
                        KKSingleton<KKOtherDataMgr>.Instance.m_RegnStatus = RegnStatus.REGN_OVER_YESVIP;
                        obj.name = @"0+0";
                        m_KKReg.m_FullDayNum.text = string.Format(Localization.Get("REGN_TITLE_2"), 28 - KKSingleton<KKUISystem>.Instance.m_Rengn.loginCount);
                        m_KKReg.m_NowDay.text = string.Format(Localization.Get("REGN_TITLE_19"), KKSingleton<KKUISystem>.Instance.m_Rengn.loginCount);
                    }

                    // Only today's cell is clickable; what a click does depends on the
                    // m_RegnStatus set just above.
                    UIEventListener.Get(obj).onClick = OnClickVip;
                }

                // Keyed by day number so the cleanup loops can destroy the cell.
                m_DicCardIcon[i] = obj;
            }
        }
    }

    //退出按钮
    void OnClickCloseButton(GameObject obj)
    {
        KKSoundMgr.PlayUiSeByAb(UISoundEffectType.E_COMMON_WINDOW_CLOSE);
        CloseUI();
    }

    //关闭Ui
    public void CloseUI()
    {
        Messenger.RemoveListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, OnRegnResp);

        ClearDictionaryDate();
        KKSingleton<KKUISystem>.Instance.DelUI("KKRegn");
    }

    //规则
    void OnClickRuleButton(GameObject obj)
    {
        m_KKReg.m_Obj[0].SetActive(true);
        KKSingleton<KKUISystem>.Instance.AddTweenSprint("TweenScale", m_KKReg.m_Obj[1], 0.2f);
    }
    void OnClickCloseRuleBtn(GameObject obj)
    {
        m_KKReg.m_Obj[0].SetActive(false);
    }

    /// <summary>
    /// Remembers the clicked cell for the 6302 reply, then parses the VIP level from its name.
    /// </summary>
    void OnClickVip(GameObject obj)
    {
        m_RegnObj = obj;
        string str = obj.name;
        string[] mystr1 = str.Split('+');
        string mystr = mystr1[0];
        // If the name has no '+', the day part defaults to "1".
        string num = (mystr1.Length >= 2) ? mystr1[1] : "1";//天数

        // Both unclaimed statuses send the claim straight away; for REGN_NO_YESVIP, the VIP level
        // is checked when the reply arrives. The finished statuses do nothing on click.
        if (KKSingleton<KKOtherDataMgr>.Instance.m_RegnStatus == RegnStatus.REGN_NO_NOVIP)
        {
            SetResp(2);
        }
        else if (KKSingleton<KKOtherDataMgr>.Instance.m_RegnStatus == RegnStatus.REGN_NO_YESVIP)
        {
            SetResp(2);
        }
        else if (KKSingleton<KKOtherDataMgr>.Instance.m_RegnStatus == RegnStatus.REGN_YES_YESVIP)
        {
            // int.Parse relies on the numeric prefix that SetRegn writes into the name.
            if (KKPlayer.sharedInstance().GetVipLv() >= int.Parse(mystr))
            {
                SetResp(2);
            }
            else//vip不够
            {
                // Shows the shortfall prompt with the required level (for example, 3) over the
                // backdrop m_Obj[3], and offers the shop through m_Obj[8].
                m_KKReg.m_Label[11].text = string.Format(Localization.Get("REGN_TITLE_8"), int.Parse(mystr));
                m_KKReg.m_Obj[3].SetActive(true);
                m_KKReg.m_Obj[7].SetActive(true);
                KKSingleton<KKUISystem>.Instance.AddTweenSprint("TweenScale", m_KKReg.m_Obj[4], 0.2f);
            }

        }
    }

    void OnClickGetSureButton(GameObject obj)
    {
        m_KKReg.m_Obj[3].SetActive(false);
        m_KKReg.m_Obj[5].SetActive(false);
    }

    void OnClickYesButton(GameObject obj)
    {
        m_KKReg.m_Obj[3].SetActive(false);
        m_KKReg.m_Obj[7].SetActive(false);
        KKSingleton<KKUISystem>.Instance.ShowUI("KKShop");
    }
    void OnClickNoButton(GameObject obj)
    {
        m_KKReg.m_Obj[3].SetActive(false);
        m_KKReg.m_Obj[7].SetActive(false);
    }

    /// <summary>
    /// 读取每天奖励的Xml文档
    /// </summary>
    public void LoadRernXmlData()
    {
        KKSingleton<KKUISystem>.Instance.m_RengnXmlData.Clear();
        string mystr = KKFileUtils.ReadXmlFile("/Xml/RC2/signInSys.rc2");
        TBXML tbxmlModel = new TBXML(mystr);
        TBXML.TBXMLElement rootTbxmlElement = tbxmlModel.GetRootXMLElement();
        // From here on, root points to the current record, starting with the first "signInSys"
        // element.
        TBXML.TBXMLElement root = tbxmlModel.childElement("signInSys", rootTbxmlElement);

        int m = 0;
        TBXML.TBXMLElement member;
        do
        {
            RengnXmlData MyRe = new RengnXmlData();

            member = tbxmlModel.childElement("day", root);
            if (member != null)
            {
                MyRe.signInDays = KKUtils.ParseInt(tbxmlModel.textForElement(member));
            }
            member = tbxmlModel.childElement("rewardItemId", root);
            if (member != null)
            {
                MyRe.signInItems = KKUtils.ParseInt(tbxmlModel.textForElement(member));
            }
            member = tbxmlModel.childElement("rewardItemNum", root);
            if (member != null)
            {
                MyRe.signInItemCount = KKUtils.ParseInt(tbxmlModel.textForElement(member));
            }
            member = tbxmlModel.childElement("vipLvRequire", root);
            if (member != null)
            {
                MyRe.vipLvNeed = KKUtils.ParseInt(tbxmlModel.textForElement(member));
            }
            member = tbxmlModel.childElement("vipExtendReward", root);//vip 客户端不用保存
            if (member != null)
            {
                // Only the presence of the element is recorded; the field is set to 2 whatever its
                // text is.
                MyRe.vipExtendReward = 2;
            }

            // After the Clear above, m starts at 0, and this key order is what SetRegn's i-1
            // indexing depends on.
            if (!KKSingleton<KKUISystem>.Instance.m_RengnXmlData.ContainsKey(m))
            {
                KKSingleton<KKUISystem>.Instance.m_RengnXmlData.Add(m, MyRe);
            }
            else
            {
                Debug.LogError("KKUISystem.Instance.m_RengnXmlData  Have   The  Key !!!!!!!!!");
            }

            m++;
            // Siblings are taken whatever their tag name.
            TBXML.TBXMLElement el = root.nextSibling;
            root = el;
        } while (root != null);
    }

    /// <summary>
    /// 清空字典里的数据
    /// </summary>
    private void ClearDictionaryDate()
    {
        foreach (int key in m_DicCardIcon.Keys)//清空
        {
            if (m_DicCardIcon[key] != null)
            {
                GameObject.Destroy(m_DicCardIcon[key]);
            }
        }
        m_DicCardIcon.Clear();

        foreach (int key in m_DicCardIcon1.Keys)//清空
        {
            if (m_DicCardIcon1[key] != null)
            {
                GameObject.Destroy(m_DicCardIcon1[key]);
            }
        }
        m_DicCardIcon1.Clear();

        foreach (int key in m_DicAwardIcon.Keys)//清空
        {
            if (m_DicAwardIcon[key] != null)
            {
                GameObject.Destroy(m_DicAwardIcon[key]);
            }
        }
        m_DicAwardIcon.Clear();

        m_bGetThings = false;
        CardNum = VipNow = VipNeed = ItemId = 0;
        // With this null, a claim reply skips the in-place cell update and the popup.
        m_RegnObj = null;
    }

    /// <summary>
    /// 发送请求
    /// </summary>
    /// <param name="id"></param>
    public void SetResp(int id)
    {
        switch (id)
        {
            case 1://打开窗口
                {
                    protocol.GetLoginCountCS GetLoginCountCS = new protocol.GetLoginCountCS();
                    HttpMgr.HttpCmdRequest<protocol.GetLoginCountCS>(KKNetworkProtocol.ProtocolId.E_RECHARGE_REGN_MSG_6301, GetLoginCountCS, true);
                    break;
                }
            case 2://领取按钮
                {
                    protocol.GetLoginAwardCS LoginAwardCS = new protocol.GetLoginAwardCS();
                    HttpMgr.HttpCmdRequest<protocol.GetLoginAwardCS>(KKNetworkProtocol.ProtocolId.E_RECHARGE_REGN_MSG_6302, LoginAwardCS, true);
                    break;
                }
            case 3://打开窗口
                {
                    protocol.GetVipInfoCS GetVipInfoCS = new protocol.GetVipInfoCS();
                    HttpMgr.HttpCmdRequest<protocol.GetVipInfoCS>(KKNetworkProtocol.ProtocolId.E_RECHARGE_Vip_MSG_7401, GetVipInfoCS, true);
                    break;
                }
        }
    }

    /// <summary>
    /// 接受回应
    /// </summary>
    /// <param name="msgCntx"></param>
    private void OnRegnResp(KKNetworkProtocol.KKProtocol.RspMsgCntx msgCntx)
    {

        if (!KKSingleton<KKUISystem>.Instance.m_bResp)
            return;

        switch (msgCntx.msgType)
        {
            case KKNetworkProtocol.ProtocolId.E_RECHARGE_REGN_MSG_6301://打开窗口
                {
                    // A nonzero code shows the server's error text, and the stored state is left
                    // unchanged.
                    if (msgCntx.code != 0)
                    {
                        protocol.ErrSC crErrorRecord = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                        string message = crErrorRecord.msg;
                        KKPopupWindow.ShowPopupWindow(message);
                    }
                    else
                    {
                        protocol.GetLoginCountSC GetLoginCountSC = new protocol.GetLoginCountSC();
                        KKNetworkProtocol.KKProtocol.PBDeserialize(GetLoginCountSC, msgCntx.cmd);
                        // Stored in the shared m_Rengn before InitDate, because InitDate and
                        // SetRegn read these values.
                        KKSingleton<KKUISystem>.Instance.m_Rengn.loginCount = GetLoginCountSC.loginCount;
                        KKSingleton<KKUISystem>.Instance.m_Rengn.getState = GetLoginCountSC.getState;
                        InitDate();
                    }
                    break;
                }
            case KKNetworkProtocol.ProtocolId.E_RECHARGE_REGN_MSG_6302://领取按钮
                {
                    if (msgCntx.code != 0)
                    {
                        protocol.ErrSC crErrorRecord = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                        string message = crErrorRecord.msg;
                        KKPopupWindow.ShowPopupWindow(message);
                    }
                    else
                    {
                        protocol.GetLoginAwardSC LoginAwardSC = new protocol.GetLoginAwardSC();
                        KKNetworkProtocol.KKProtocol.PBDeserialize(LoginAwardSC, msgCntx.cmd);
                        // The new getState is saved, but the grid is not rebuilt; the clicked cell
                        // is updated in place below.
                        KKSingleton<KKUISystem>.Instance.m_Rengn.getState = LoginAwardSC.getState;

                        // 加载资源
                        GameObject bgPrefab = Resources.Load("Windows/KKItemIcon") as GameObject;

                        // Removes icons from the previous claim popup.
                        foreach (int key in m_DicCardIcon1.Keys)//清空
                        {
                            if (m_DicCardIcon1[key] != null)
                            {
                                GameObject.Destroy(m_DicCardIcon1[key]);
                            }
                        }
                        m_DicCardIcon1.Clear();

                        // The visual update runs only when a cell click started the claim.
                        if (m_RegnObj != null)
                        {
                            string str = m_RegnObj.name;
                            string[] mystr1 = str.Split('+');
                            string mystr = mystr1[0];
                            string num = (mystr1.Length >= 2) ? mystr1[1] : "1";

                            // The free reward is claimed and today is finished: Bg and Bg3 are
                            // shown, counts switch to 28 - loginCount, and the city red point is
                            // cleared.
                            if (KKSingleton<KKOtherDataMgr>.Instance.m_RegnStatus == RegnStatus.REGN_NO_NOVIP)
                            {
                                m_RegnObj.transform.Find("Bg/Bg").gameObject.SetActive(true);
                                m_RegnObj.transform.Find("Bg/Bg1").gameObject.SetActive(false);
                                m_RegnObj.transform.Find("Bg/Bg2").gameObject.SetActive(false);
                                m_RegnObj.transform.Find("Bg/Bg3").gameObject.SetActive(true);
                                KKSingleton<KKOtherDataMgr>.Instance.m_RegnStatus = RegnStatus.REGN_OVER_NOVIP;
                                m_KKReg.m_FullDayNum.text = string.Format(Localization.Get("REGN_TITLE_2"), 28 - KKSingleton<KKUISystem>.Instance.m_Rengn.loginCount);
                                m_KKReg.m_NowDay.text = string.Format(Localization.Get("REGN_TITLE_19"), KKSingleton<KKUISystem>.Instance.m_Rengn.loginCount);
                                KKSetRedPoint.GetInstance().CloseCityRedPoint(RenPointStyle.E_REDPOINT_RWGN);
                                m_KKReg.m_Label[5].text = string.Empty;
                            }
                            else if (KKSingleton<KKOtherDataMgr>.Instance.m_RegnStatus == RegnStatus.REGN_NO_YESVIP)
                            {
                                if (KKPlayer.sharedInstance().GetVipLv() >= int.Parse(mystr))//vip  升级
                                {
                                    m_RegnObj.transform.Find("Bg/Bg").gameObject.SetActive(true);
                                    m_RegnObj.transform.Find("Bg/Bg1").gameObject.SetActive(false);
                                    m_RegnObj.transform.Find("Bg/Bg2").gameObject.SetActive(false);
                                    m_RegnObj.transform.Find("Bg/Bg3").gameObject.SetActive(true);
                                    KKSingleton<KKOtherDataMgr>.Instance.m_RegnStatus = RegnStatus.REGN_OVER_YESVIP;
                                    m_KKReg.m_FullDayNum.text = string.Format(Localization.Get("REGN_TITLE_2"), 28 - KKSingleton<KKUISystem>.Instance.m_Rengn.loginCount);
                                    m_KKReg.m_NowDay.text = string.Format(Localization.Get("REGN_TITLE_19"), KKSingleton<KKUISystem>.Instance.m_Rengn.loginCount);
                                    KKSetRedPoint.GetInstance().CloseCityRedPoint(RenPointStyle.E_REDPOINT_RWGN);
                                    m_KKReg.m_Label[5].text = string.Empty;
                                }
                                else//vip 不够  输赢
                                {

                                    m_RegnObj.transform.Find("Bg/Bg").gameObject.SetActive(false);
                                    m_RegnObj.transform.Find("Bg/Bg1").gameObject.SetActive(false);
                                    m_RegnObj.transform.Find("Bg/Bg2").gameObject.SetActive(true);
                                    m_RegnObj.transform.Find("Bg/Bg3").gameObject.SetActive(false);
                                    KKSingleton<KKOtherDataMgr>.Instance.m_RegnStatus = RegnStatus.REGN_YES_YESVIP;
                                    m_KKReg.m_Label[5].text = @"VIP" + mystr + Localization.Get("REGN_TITLE_7");
                                }
                            }
                            else if (KKSingleton<KKOtherDataMgr>.Instance.m_RegnStatus == RegnStatus.REGN_YES_YESVIP)
                            {
                                if (KKPlayer.sharedInstance().GetVipLv() >= int.Parse(mystr))
                                {
                                    m_RegnObj.transform.Find("Bg/Bg").gameObject.SetActive(true);
                                    m_RegnObj.transform.Find("Bg/Bg1").gameObject.SetActive(false);
                                    m_RegnObj.transform.Find("Bg/Bg2").gameObject.SetActive(false);
                                    m_RegnObj.transform.Find("Bg/Bg3").gameObject.SetActive(true);
                                    KKSingleton<KKOtherDataMgr>.Instance.m_RegnStatus = RegnStatus.REGN_OVER_YESVIP;
                                    m_KKReg.m_FullDayNum.text = string.Format(Localization.Get("REGN_TITLE_2"), 28 - KKSingleton<KKUISystem>.Instance.m_Rengn.loginCount);
                                    m_KKReg.m_NowDay.text = string.Format(Localization.Get("REGN_TITLE_19"), KKSingleton<KKUISystem>.Instance.m_Rengn.loginCount);
                                    KKSetRedPoint.GetInstance().CloseCityRedPoint(RenPointStyle.E_REDPOINT_RWGN);
                                    m_KKReg.m_Label[5].text = string.Empty;
                                }
                            }


                            // One icon per item in the reply is placed under m_Obj[10]. Labels 7
                            // and 6 are overwritten on each pass, so they show the name and count
                            // of the last item; for example, with 2 items, both icons appear and
                            // the labels show the second item.
                            for (int y = 0; y < LoginAwardSC.itemList.Count; y++)
                            {
                                GameObject obj1 = KKSingleton<KKUISystem>.Instance.InstantiateObject(bgPrefab, m_KKReg.m_Obj[10].transform);
                                obj1.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);

                                KKRegnRun slotCom1 = obj1.transform.GetComponent<KKRegnRun>();

                                slotCom1.Create(LoginAwardSC.itemList[y].itemId);//各种物品
                                // The icon's own count label is hidden because label 6 shows the
                                // count; depths 4 and 5 keep the icon above its background.
                                if (obj1.transform.Find("UIItemIconSet(Clone)/AmountLabel"))
                                {
                                    obj1.transform.Find("UIItemIconSet(Clone)/AmountLabel").gameObject.SetActive(false);

                                    obj1.transform.Find("BgSprite").GetComponent<UISprite>().depth = 4;
                                    obj1.transform.Find("UIItemIconSet(Clone)/IconSprite").GetComponent<UISprite>().depth = 5;
                                }
                                else// 未知id装备，与随机箱子等
                                {
                                    Debug.LogError("Item Is Can't Find!!!!!!!!!!!!!!!!!!!!!!ItemId==" + LoginAwardSC.itemList[y].itemId);
                                }
                                m_KKReg.m_Label[7].text = KKItemDataMgr.SharedInstance().GetItemName(LoginAwardSC.itemList[y].itemId);//道具的名字
                                m_KKReg.m_Label[6].text = LoginAwardSC.itemList[y].itemCount.ToString();//道具的个数

                                m_DicCardIcon1[y] = obj1;
                            }

                            // Opens the result popup with the scale tween; OnClickGetSureButton
                            // closes it.
                            m_KKReg.m_Obj[3].SetActive(true);
                            m_KKReg.m_Obj[5].SetActive(true);
                            KKSingleton<KKUISystem>.Instance.AddTweenSprint("TweenScale", m_KKReg.m_Obj[4], 0.2f);
                        }
                    }
                    break;
                }
            default:
                break;
        }
    }
}
