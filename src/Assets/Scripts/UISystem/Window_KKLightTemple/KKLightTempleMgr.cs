/*
 * Drives the light-temple summon window by reading data from KKUIDataMgr and KKUISystem. It
 * registers itself with the UI system, fills the view's textures, cost labels and three paged
 * prize panels, and sends summon requests through HttpMgr. Init has to run before any handler: it
 * creates the KKLightTemple view, looks up the KKLightTempleRun effect component and subscribes
 * OnLightTempleResp, and Close removes that subscription. Each prize panel shows six items per
 * page; SetItemShowUI builds empty hidden page templates and the first visible page, then an arrow
 * click clones a template, fills it with SetShowItem and centres it, and the matching UICenter
 * callback retires the old page. Replies to single and ten summons store their results in
 * KKUIDataMgr and open the result window, while character-list replies add cards to the one or ten
 * dictionary chosen by the last summon button pressed.
 */
using System.Collections.Generic;
using KKNetworkProtocol;
using UnityEngine;
using protocol;


/// <summary>
/// Derives from KKBaseUIMgr and overrides its Init and Close. An instance can be reached through
/// KKUISystem.uiMgrs from the moment it is constructed, before Init has run.
/// </summary>
public class KKLightTempleMgr : KKBaseUIMgr
{

    /// <summary>
    /// View object created anew in each Init. It owns the textures, labels, button objects (m_Obj),
    /// scrolling page parents (m_Tran) and UICenterOnChild components that this class indexes by
    /// fixed position.
    /// </summary>
    private KKLightTemple m_KKLightTemple;
    /// <summary>
    /// Effect controller found on the "KKLightTemple" child of the UI parent. Its Run, Run1 and
    /// Run2 effects are closed and reopened around page moves and item presses. It stays unassigned
    /// if that child is not present when Init runs.
    /// </summary>
    private KKLightTempleRun m_KKLightTempleRun;

    /// <summary>
    /// Cards from character-list replies that arrive after a single summon, keyed by card id. Only
    /// the first card seen for an id is kept, and Init empties the dictionary.
    /// </summary>
    public Dictionary<long, Card> m_DicCardOne = new Dictionary<long, Card>();
    /// <summary>
    /// Same as m_DicCardOne, but filled after ten summons.
    /// </summary>
    public Dictionary<long, Card> m_DicCardTen = new Dictionary<long, Card>();
    /// <summary>
    /// Pages of the first prize panel (under m_Tran[0]), keyed by page number. The _Left dictionary
    /// holds the page currently shown; the _Right dictionary holds a page just cloned by an arrow
    /// click until UICenterOneFinished moves it across.
    /// </summary>
    public Dictionary<int, GameObject> m_ShowPetLeft_Left = new Dictionary<int, GameObject>();
    public Dictionary<int, GameObject> m_ShowPetLeft_Right = new Dictionary<int, GameObject>();
    /// <summary>
    /// The same left/right pair for the second panel (under m_Tran[1]), swapped by
    /// UICenterTwoFinished.
    /// </summary>
    public Dictionary<int, GameObject> m_ShowPetBetween_Left = new Dictionary<int, GameObject>();
    public Dictionary<int, GameObject> m_ShowPetBetween_Right = new Dictionary<int, GameObject>();
    /// <summary>
    /// The same left/right pair for the third panel (under m_Tran[2]), swapped by
    /// UICenterThreeFinished.
    /// </summary>
    public Dictionary<int, GameObject> m_ShowPetRight_Left = new Dictionary<int, GameObject>();
    public Dictionary<int, GameObject> m_ShowPetRight_Right = new Dictionary<int, GameObject>();
    /// <summary>
    /// Maps keys 1 to 3 to the view objects m_Obj[14], m_Obj[15] and m_Obj[16]; filled in
    /// SetUIData.
    /// </summary>
    public Dictionary<long, GameObject> m_DicScrollObj = new Dictionary<long, GameObject>();
    /// <summary>
    /// Set by an arrow click and cleared by whichever UICenter callback runs next. While it is
    /// false, those callbacks leave the page dictionaries untouched. One flag is shared by all
    /// three panels.
    /// </summary>
    public bool m_bGoMove;
    /// <summary>
    /// Page counts for panels one to three. Each is the panel's item count divided by six and
    /// rounded up, with a minimum of 1, as computed in SetItemShowUI; the arrow handler uses it to
    /// wrap around.
    /// </summary>
    public int m_ItemNumOne = 1;
    public int m_ItemNumTwo = 1;
    public int m_ItemNumThree = 1;
    /// <summary>
    /// Page number (1-based) of each panel's centred page, parsed from the centred object's name in
    /// OnClickLeftRightBtn.
    /// </summary>
    public int m_ItemOne = 1;
    public int m_ItemTwo = 1;
    public int m_ItemThree = 1;
    /// <summary>
    /// Gate for OnClickLeftRightBtn: set true by SetUIData and cleared at the end of the first
    /// arrow click it lets through.
    /// </summary>
    public bool m_bGoMoveing = true;

    public KKLightTempleMgr()
    {
        // Registers under KKLightTemple.UIName as soon as the object is created, before Init has
        // built the view.
        KKSingleton<KKUISystem>.Instance.uiMgrs.Add(KKLightTemple.UIName, this);
    }

    public override void Init()
    {
        // A fresh view is built on every Init, so every handler bound in SetUIData attaches to
        // this view's objects.
        m_KKLightTemple = new KKLightTemple();
        // The Find result also serves as the existence test; the effect component is taken only
        // when the child already exists under the UI parent.
        if (KKSingleton<KKUISystem>.Instance.parentTran.Find("KKLightTemple"))
        {
            m_KKLightTempleRun = KKSingleton<KKUISystem>.Instance.parentTran.Find("KKLightTemple").GetComponent<KKLightTempleRun>();
        }

       // Subscribes to every network reply; OnLightTempleResp filters them by msgType. Close
       // removes this same delegate, so the two calls must stay paired.
       Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, OnLightTempleResp);
        UIEventListener.Get(m_KKLightTemple.m_CloseButton).onClick = OnClickCloseButton;
        
        // Clears cards and resets page counters before SetUIData rebuilds the pages, so nothing
        // from an earlier opening carries over.
        m_DicCardOne.Clear();
        m_DicCardTen.Clear();
        m_ItemNumOne = 1;
        m_ItemNumTwo = 1;
        m_ItemNumThree = 1;
        m_ItemOne = 1;
        m_ItemTwo = 1;
        m_ItemThree = 1;

        SetUIData();
        
    }

    /// <summary>
    /// Fills textures, binds every button and centre callback, sets the cost labels, builds the
    /// prize pages, restarts the effects and adds red points. It relies on m_KKLightTemple and
    /// m_KKLightTempleRun, both set in Init.
    /// </summary>
    private void SetUIData()
    {
        // Re-arms the arrow buttons and drops any pending page swap.
        m_bGoMoveing = true;
        m_bGoMove = false;
        // Each show-model entry's lotteryId picks which of the first three textures it fills. Ids
        // other than 1 to 3 are ignored; if several entries share an id, the last one enumerated
        // wins.
        foreach (var item in KKSingleton<KKUIDataMgr>.Instance.m_LotteryShowModel.Keys)
        {
            if (KKSingleton<KKUIDataMgr>.Instance.m_LotteryShowModel[item].lotteryId == 1)
            {
                // An empty showPicRes or the literal text "null" falls back to the default image
                // lottery_001.png; any other value gets ".png" appended. Ids 2 and 3 follow the
                // same pattern with their own default files.
                if (KKSingleton<KKUIDataMgr>.Instance.m_LotteryShowModel[item].showPicRes == string.Empty || KKSingleton<KKUIDataMgr>.Instance.m_LotteryShowModel[item].showPicRes == "null")
                {
                    m_KKLightTemple.m_Texture[0].mainTexture = KKFileUtils.CreateTextureFromFile("lottery_001.png");
                    // Resizes the widget to match the texture it has just loaded.
                    m_KKLightTemple.m_Texture[0].MakePixelPerfect();
                }
                else
                {
                    m_KKLightTemple.m_Texture[0].mainTexture = KKFileUtils.CreateTextureFromFile(KKSingleton<KKUIDataMgr>.Instance.m_LotteryShowModel[item].showPicRes + ".png");
                    m_KKLightTemple.m_Texture[0].MakePixelPerfect();
                }
            }
            else if (KKSingleton<KKUIDataMgr>.Instance.m_LotteryShowModel[item].lotteryId == 2)
            {
                if (KKSingleton<KKUIDataMgr>.Instance.m_LotteryShowModel[item].showPicRes == string.Empty || KKSingleton<KKUIDataMgr>.Instance.m_LotteryShowModel[item].showPicRes == "null")
                {
                    m_KKLightTemple.m_Texture[1].mainTexture = KKFileUtils.CreateTextureFromFile("lottery_002.png");
                    m_KKLightTemple.m_Texture[1].MakePixelPerfect();
                }
                else
                {
                    m_KKLightTemple.m_Texture[1].mainTexture = KKFileUtils.CreateTextureFromFile(KKSingleton<KKUIDataMgr>.Instance.m_LotteryShowModel[item].showPicRes + ".png");
                    m_KKLightTemple.m_Texture[1].MakePixelPerfect();
                }
            }
            else if (KKSingleton<KKUIDataMgr>.Instance.m_LotteryShowModel[item].lotteryId == 3)
            { 
                if (KKSingleton<KKUIDataMgr>.Instance.m_LotteryShowModel[item].showPicRes == string.Empty || KKSingleton<KKUIDataMgr>.Instance.m_LotteryShowModel[item].showPicRes == "null")
                {
                    m_KKLightTemple.m_Texture[2].mainTexture = KKFileUtils.CreateTextureFromFile("lottery_003.png");
                    m_KKLightTemple.m_Texture[2].MakePixelPerfect();
                }
                else
                { 
                    m_KKLightTemple.m_Texture[2].mainTexture = KKFileUtils.CreateTextureFromFile(KKSingleton<KKUIDataMgr>.Instance.m_LotteryShowModel[item].showPicRes + ".png");
                    m_KKLightTemple.m_Texture[2].MakePixelPerfect();
                }
            }
        }
        
        // Textures 3 to 5 always load fixed background images, whatever the server data holds.
        m_KKLightTemple.m_Texture[3].mainTexture = KKFileUtils.CreateTextureFromFile("lottery_bg1.png");
        m_KKLightTemple.m_Texture[4].mainTexture = KKFileUtils.CreateTextureFromFile("lottery_bg2.png");
        m_KKLightTemple.m_Texture[5].mainTexture = KKFileUtils.CreateTextureFromFile("lottery_bg3.png");

        m_KKLightTemple.m_Texture[3].MakePixelPerfect();
        m_KKLightTemple.m_Texture[4].MakePixelPerfect();
        m_KKLightTemple.m_Texture[5].MakePixelPerfect();
       
        #region
        m_DicScrollObj[1] = m_KKLightTemple.m_Obj[14];
        m_DicScrollObj[2] = m_KKLightTemple.m_Obj[15];
        m_DicScrollObj[3] = m_KKLightTemple.m_Obj[16];
        
        // The six summon buttons share one handler. OnClickGetPetBtn tells them apart by the
        // number in each button's "data" child label.
        UIEventListener.Get(m_KKLightTemple.m_Obj[3]).onClick = OnClickGetPetBtn;
        UIEventListener.Get(m_KKLightTemple.m_Obj[4]).onClick = OnClickGetPetBtn;
        UIEventListener.Get(m_KKLightTemple.m_Obj[5]).onClick = OnClickGetPetBtn;
        UIEventListener.Get(m_KKLightTemple.m_Obj[6]).onClick = OnClickGetPetBtn;
        UIEventListener.Get(m_KKLightTemple.m_Obj[7]).onClick = OnClickGetPetBtn;
        UIEventListener.Get(m_KKLightTemple.m_Obj[17]).onClick = OnClickGetPetBtn;
        // The six arrow buttons also share one handler keyed by their "data" label: odd numbers
        // move a panel back one page, even numbers move it forward.
        UIEventListener.Get(m_KKLightTemple.m_Obj[8]).onClick = OnClickLeftRightBtn;
        UIEventListener.Get(m_KKLightTemple.m_Obj[9]).onClick = OnClickLeftRightBtn;
        UIEventListener.Get(m_KKLightTemple.m_Obj[10]).onClick = OnClickLeftRightBtn;
        UIEventListener.Get(m_KKLightTemple.m_Obj[11]).onClick = OnClickLeftRightBtn;
        UIEventListener.Get(m_KKLightTemple.m_Obj[12]).onClick = OnClickLeftRightBtn;
        UIEventListener.Get(m_KKLightTemple.m_Obj[13]).onClick = OnClickLeftRightBtn;
        
        // Each panel's UICenterOnChild reports to its own callback when centring ends; that
        // callback completes the page swap started by an arrow click.
        m_KKLightTemple.m_UICenterOnChild[0].onCenter = UICenterOneFinished;
        m_KKLightTemple.m_UICenterOnChild[1].onCenter = UICenterTwoFinished;
        m_KKLightTemple.m_UICenterOnChild[2].onCenter = UICenterThreeFinished;

        // Below the required VIP level, the first two panels move to x = -250 and x = 250 and the
        // third panel is hidden, leaving two summon columns.
        if (KKPlayer.sharedInstance().GetVipLv() < KKSingleton<KKUIDataMgr>.Instance.vipOpenLv)
        {
            m_KKLightTemple.m_Obj[0].transform.localPosition = new Vector3(-250, -30, 0);
            m_KKLightTemple.m_Obj[1].transform.localPosition = new Vector3(250, -30, 0);
            m_KKLightTemple.m_Obj[2].SetActive(false);
        }
        else
        {
            UIEventListener.Get(m_KKLightTemple.m_Obj[12]).onClick = OnClickLeftRightBtn;
            UIEventListener.Get(m_KKLightTemple.m_Obj[13]).onClick = OnClickLeftRightBtn;
        }
        
     
        // Shop click entries with keys 1, 3, 4 and 5 write their expendCount into cost labels 0 to
        // 3. Other keys are skipped, and a missing key leaves its label unchanged.
        foreach (var item in KKSingleton<KKUISystem>.Instance.m_ShopClickDate.Keys)
        {
            if (item == 1)
            {
                m_KKLightTemple.m_Label[0].text = KKSingleton<KKUISystem>.Instance.m_ShopClickDate[item].expendCount.ToString();
            }
            else if (item == 3)
            {
                m_KKLightTemple.m_Label[1].text = KKSingleton<KKUISystem>.Instance.m_ShopClickDate[item].expendCount.ToString();
            }
            else if (item == 4)
            {
                m_KKLightTemple.m_Label[2].text = KKSingleton<KKUISystem>.Instance.m_ShopClickDate[item].expendCount.ToString();
            }
            else if (item == 5)
            {
                m_KKLightTemple.m_Label[3].text = KKSingleton<KKUISystem>.Instance.m_ShopClickDate[item].expendCount.ToString();
            }
        }
        #endregion

        SetItemShowUI();
        // Closes and then reopens the main effect, so each call to SetUIData leaves it running.
        m_KKLightTempleRun.CloseRun();
        m_KKLightTempleRun.OpenRun();
        // Red points go on the summon buttons m_Obj[3] and m_Obj[5] only when KKUIDataMgr reports
        // the matching summon as available. OnLightTempleResp only ever closes them.
        if (KKSingleton<KKUIDataMgr>.Instance.GetIsCanEggs(0))
        {

            SetRedShow(0);
        }
        if (KKSingleton<KKUIDataMgr>.Instance.GetIsCanEggs(1))
        {
            SetRedShow(1);
        }
    }

    /// <summary>
    /// Adds a red point at offset (62, 19) on a summon button. Key 0 uses the gold style on
    /// m_Obj[3]; any other key uses the diamond style on m_Obj[5]. It does nothing before Init has
    /// created the view.
    /// </summary>
    public void SetRedShow(int Key)
    {
        if (Key == 0)
        {
            if (m_KKLightTemple != null)
                KKSetRedPoint.GetInstance().SetCityRedPoint(RenPointStyle.E_REDPOINT_LIGHTTEAMPGLOD, m_KKLightTemple.m_Obj[3].transform, new Vector3(62, 19, 0));

        }
        else
        {
            if (m_KKLightTemple != null)
                KKSetRedPoint.GetInstance().SetCityRedPoint(RenPointStyle.E_REDPOINT_LIGHTTEAMPDIAMOND, m_KKLightTemple.m_Obj[5].transform, new Vector3(62, 19, 0));
        }
    }

    /// <summary>
    /// Counts prize entries per lottery type and turns each count into a number of six-item pages.
    /// For every page it clones an empty, hidden template under the panel's m_Obj holder. Only page
    /// 1 is also cloned under the scrolling parent m_Tran, then filled and shown.
    /// </summary>
    private void SetItemShowUI()
    {
        GameObject gotemp = Resources.Load("Windows/KKLotteryResultIcon2") as GameObject;
        GameObject itemGO = Resources.Load("Windows/KKItemIcon") as GameObject;
        // Entries whose lotteryType is outside 1 to 3 are not counted and never appear on any
        // page.
        int itemNumOne = 0;
        int itemNumTwo = 0;
        int itemNumThree = 0;

        foreach (var item in KKSingleton<KKUIDataMgr>.Instance.m_ShowItemListModel.Keys)
        {
            if (KKSingleton<KKUIDataMgr>.Instance.m_ShowItemListModel[item].lotteryType == 1)
            {
                itemNumOne++;
            }
            else if (KKSingleton<KKUIDataMgr>.Instance.m_ShowItemListModel[item].lotteryType == 2)
            {
                itemNumTwo++;
            }
            else if (KKSingleton<KKUIDataMgr>.Instance.m_ShowItemListModel[item].lotteryType == 3)
            {
                itemNumThree++;
            }
        }

        // Page count is the item count divided by six, rounded up, with at least one page.
        // Example: 13 items gives 13 / 6 = 2 with remainder 1, so 3 pages; 12 items gives exactly
        // 2; 0 items gives 1.
        int itemNum1 = 0;
        int itemNum2 = 0;
        int itemNum3 = 0;
        if (itemNumOne <= 6)
        {
            itemNum1 = 1;
        }
        else if (itemNumOne % 6 > 0)
        {
            itemNum1 = (itemNumOne / 6) + 1;
        }
        else
        {
            itemNum1 = (itemNumOne / 6);
        }

        if (itemNumTwo <= 6)
        {
            itemNum2 = 1;
        }
        else if (itemNumTwo % 6 > 0)
        {
            itemNum2 = (itemNumTwo / 6) + 1;
        }
        else
        {
            itemNum2 = (itemNumTwo / 6);
        }

        if (itemNumThree <= 6)
        {
            itemNum3 = 1;
        }
        else if (itemNumThree % 6 > 0)
        {
            itemNum3 = (itemNumThree / 6) + 1;
        }
        else
        {
            itemNum3 = (itemNumThree / 6);
        }

        // Stored so the arrow handler knows the last page number when it wraps.
        m_ItemNumOne = itemNum1;
        m_ItemNumTwo = itemNum2;
        m_ItemNumThree = itemNum3;

        for (int i = 0; i < itemNum1; i++)
        {
            // Templates are named "1", "2" and so on, so the arrow handler can Find them by page
            // number. They stay inactive and hold no items; they only serve as clone sources.
            GameObject showItem = KKSingleton<KKUISystem>.Instance.InstantiateObject(gotemp, m_KKLightTemple.m_Obj[0].transform);

            showItem.name = (i + 1).ToString();
            showItem.SetActive(false);

            if (i == 0)
            {
                // Page 1 is the only page created up front; later pages are cloned on demand by
                // OnClickLeftRightBtn.
                GameObject go_ShowItem = KKSingleton<KKUISystem>.Instance.InstantiateObject(gotemp, m_KKLightTemple.m_Tran[0]);
                go_ShowItem.name = (i + 1).ToString();
                go_ShowItem.SetActive(true);
                m_ShowPetLeft_Left[i + 1] = go_ShowItem;
                // Num 0 selects the entries with order 1 to 6 for this panel.
                SetShowItem(1, go_ShowItem, 0);

            }

        }

        for (int i = 0; i < itemNum2; i++)
        {
            GameObject showItem = KKSingleton<KKUISystem>.Instance.InstantiateObject(gotemp, m_KKLightTemple.m_Obj[1].transform);
            // The second and third panels' templates are spaced 260 units apart along x; the first
            // panel's templates keep the prefab position.
            showItem.transform.localPosition = new Vector3(0 + 260 * (i), 0, 0);

            showItem.name = (i + 1).ToString();
            showItem.SetActive(false);

            if (i == 0)
            {
                GameObject go_ShowItem = KKSingleton<KKUISystem>.Instance.InstantiateObject(gotemp, m_KKLightTemple.m_Tran[1]);
                go_ShowItem.name = (i + 1).ToString();
                go_ShowItem.SetActive(true);
                m_ShowPetBetween_Left[i + 1] = go_ShowItem;
                SetShowItem(2, go_ShowItem, 0);
            }


        }

        for (int i = 0; i < itemNum3; i++)
        {
            GameObject showItem = KKSingleton<KKUISystem>.Instance.InstantiateObject(gotemp, m_KKLightTemple.m_Obj[2].transform);
            showItem.transform.localPosition = new Vector3(0 + 260 * (i), 0, 0);

            showItem.name = (i + 1).ToString();
            showItem.SetActive(false);

            if (i == 0)
            {
                GameObject go_ShowItem = KKSingleton<KKUISystem>.Instance.InstantiateObject(gotemp, m_KKLightTemple.m_Tran[2]);
                go_ShowItem.name = (i + 1).ToString();
                go_ShowItem.SetActive(true);
                m_ShowPetRight_Left[i + 1] = go_ShowItem;
                SetShowItem(3, go_ShowItem, 0);
            }

        }

    }

    /// <summary>
    /// 按下奖品时关闭展示特效，松开时重新打开
    /// </summary>
    private void OnClickBtnPass(GameObject obj, bool isPass)
    {
        // isPass is true while an item icon is held down and false on release, so the Run1 effect
        // is paused for the duration of the hold.
        if (isPass)
        {
            m_KKLightTempleRun.CloseRun1();
        }
        else
        {
            m_KKLightTempleRun.OpenRun1();
        }
    }

    private void SetWebUIData()
    {

    }

    /// <summary>
    /// 控制奖品展示的左右方向按钮
    /// </summary>
    /// <param name="obj"></param>
    private void OnClickLeftRightBtn(GameObject obj)
    {
        // Arrow clicks are accepted only while this flag is true. It is cleared at the end of this
        // method, and among the methods here only SetUIData sets it back.
        if (m_bGoMoveing)
        {
            // The operation number comes from the text of the button's "data" child label;
            // int.Parse throws if that text is not a whole number.
            string btnOperationID = obj.transform.Find("data").GetComponent<UILabel>().text;
            int operationID = int.Parse(btnOperationID);
            // Run1 stays off while the new page is built and is reopened after the switch; Run2 is
            // restarted on every move.
            m_KKLightTempleRun.CloseRun1();
            m_KKLightTempleRun.CloseRun2();
            m_KKLightTempleRun.OpenRun2();
            // Tells the next UICenter callback to retire the old page and adopt the new one.
            m_bGoMove = true;
            // Operations 1 and 2 move panel one back and forward, 3 and 4 panel two, 5 and 6 panel
            // three. Any other value only restarts the effects and clears the gate.
            switch (operationID)
            {
                case 1:
                    // A centred page's name is its page number, assigned when the page was
                    // created.
                    m_ItemOne = int.Parse(m_KKLightTemple.m_UICenterOnChild[0].centeredObject.name);
                    // Going back from page 1 wraps to the last page. Example with 3 pages: centred
                    // "1" clones template "3", fills it with Num 2 (orders 13 to 18), places it
                    // 260 units left of the current page and names it "3".
                    if (m_ItemOne == 1)
                    {
                        GameObject go_ShowItem = KKSingleton<KKUISystem>.Instance.InstantiateObject(m_KKLightTemple.m_Obj[0].transform.Find(m_ItemNumOne.ToString()).gameObject, m_KKLightTemple.m_Tran[0]);
                        SetShowItem(1, go_ShowItem, m_ItemNumOne - 1);
                        // Placed one page width (260 units) to the left of the centred page, so
                        // the centring animation scrolls toward it.
                        go_ShowItem.transform.localPosition = new Vector3(m_KKLightTemple.m_UICenterOnChild[0].centeredObject.transform.localPosition.x - 260, 0, 0);
                        go_ShowItem.name = m_ItemNumOne.ToString();
                        go_ShowItem.SetActive(true);
                        // Held in the _Right dictionary until UICenterOneFinished promotes it and
                        // destroys the old page.
                        m_ShowPetLeft_Right[m_ItemNumOne] = go_ShowItem;
                        // Looks up the new page under m_Tran[0] by name, so the page must be
                        // renamed before this lookup.
                        m_KKLightTemple.m_UICenterOnChild[0].CenterOn(m_KKLightTemple.m_Tran[0].Find(m_ItemNumOne.ToString()).transform);
                    }
                    else
                    {
                        // Otherwise the previous page is the current page number minus one, filled
                        // with zero-based index page minus two. Example: centred "2" clones
                        // template "1" and fills it with Num 0.
                        GameObject go_ShowItem = KKSingleton<KKUISystem>.Instance.InstantiateObject(m_KKLightTemple.m_Obj[0].transform.Find((m_ItemOne - 1).ToString()).gameObject, m_KKLightTemple.m_Tran[0]);
                        SetShowItem(1, go_ShowItem, m_ItemOne - 2);
                        go_ShowItem.transform.localPosition = new Vector3(m_KKLightTemple.m_UICenterOnChild[0].centeredObject.transform.localPosition.x - 260, 0, 0);
                        go_ShowItem.name = (m_ItemOne - 1).ToString();
                        go_ShowItem.SetActive(true);
                        m_ShowPetLeft_Right[m_ItemOne - 1] = go_ShowItem;
                        m_KKLightTemple.m_UICenterOnChild[0].CenterOn(m_KKLightTemple.m_Tran[0].Find((m_ItemOne - 1).ToString()).transform);
                    }

                    break;
                case 2:
                    m_ItemOne = int.Parse(m_KKLightTemple.m_UICenterOnChild[0].centeredObject.name);
                    // Going forward from the last page wraps to page 1. Otherwise the next page is
                    // the current page plus one, and its zero-based index equals the current page
                    // number. Example with 3 pages: centred "2" clones "3" with Num 2; centred "3"
                    // clones "1" with Num 0.
                    if (m_ItemOne == m_ItemNumOne)
                    {
                        GameObject go_ShowItem = KKSingleton<KKUISystem>.Instance.InstantiateObject(m_KKLightTemple.m_Obj[0].transform.Find("1").gameObject, m_KKLightTemple.m_Tran[0]);
                        SetShowItem(1, go_ShowItem, 0);
                        // Placed one page width (260 units) to the right of the centred page.
                        go_ShowItem.transform.localPosition = new Vector3(m_KKLightTemple.m_UICenterOnChild[0].centeredObject.transform.localPosition.x + 260, 0, 0);
                        go_ShowItem.name = "1";
                        go_ShowItem.SetActive(true);
                        m_ShowPetLeft_Right[1] = go_ShowItem;
                        m_KKLightTemple.m_UICenterOnChild[0].CenterOn(m_KKLightTemple.m_Tran[0].Find("1").transform);
                    }
                    else
                    {

                        GameObject go_ShowItem = KKSingleton<KKUISystem>.Instance.InstantiateObject(m_KKLightTemple.m_Obj[0].transform.Find((m_ItemOne + 1).ToString()).gameObject, m_KKLightTemple.m_Tran[0]);
                        SetShowItem(1, go_ShowItem, m_ItemOne);
                        go_ShowItem.transform.localPosition = new Vector3(m_KKLightTemple.m_UICenterOnChild[0].centeredObject.transform.localPosition.x + 260, 0, 0);
                        go_ShowItem.name = (m_ItemOne + 1).ToString();
                        go_ShowItem.SetActive(true);
                        m_ShowPetLeft_Right[m_ItemOne + 1] = go_ShowItem;
                        m_KKLightTemple.m_UICenterOnChild[0].CenterOn(m_KKLightTemple.m_Tran[0].Find((m_ItemOne + 1).ToString()).transform);
                    }
                    break;
                // Same steps as operations 1 and 2, applied to the second panel through m_ItemTwo,
                // m_ItemNumTwo, m_Tran[1] and m_ShowPetBetween_Right.
                case 3:
                    m_ItemTwo = int.Parse(m_KKLightTemple.m_UICenterOnChild[1].centeredObject.name);
                    if (m_ItemTwo == 1)
                    {
                        GameObject go_ShowItem = KKSingleton<KKUISystem>.Instance.InstantiateObject(m_KKLightTemple.m_Obj[1].transform.Find(m_ItemNumTwo.ToString()).gameObject, m_KKLightTemple.m_Tran[1]);
                        SetShowItem(2, go_ShowItem, m_ItemNumTwo - 1);
                        go_ShowItem.transform.localPosition = new Vector3(m_KKLightTemple.m_UICenterOnChild[1].centeredObject.transform.localPosition.x - 260, 0, 0);
                        go_ShowItem.name = m_ItemNumTwo.ToString();
                        go_ShowItem.SetActive(true);
                        m_ShowPetBetween_Right[m_ItemNumTwo] = go_ShowItem;
                        m_KKLightTemple.m_UICenterOnChild[1].CenterOn(m_KKLightTemple.m_Tran[1].Find(m_ItemNumTwo.ToString()).transform);

                    }
                    else
                    {
                        GameObject go_ShowItem = KKSingleton<KKUISystem>.Instance.InstantiateObject(m_KKLightTemple.m_Obj[1].transform.Find((m_ItemTwo - 1).ToString()).gameObject, m_KKLightTemple.m_Tran[1]);
                        SetShowItem(2, go_ShowItem, m_ItemTwo - 2);
                        go_ShowItem.transform.localPosition = new Vector3(m_KKLightTemple.m_UICenterOnChild[1].centeredObject.transform.localPosition.x - 260, 0, 0);
                        go_ShowItem.name = (m_ItemTwo - 1).ToString();
                        go_ShowItem.SetActive(true);
                        m_ShowPetBetween_Right[m_ItemTwo - 1] = go_ShowItem;
                        m_KKLightTemple.m_UICenterOnChild[1].CenterOn(m_KKLightTemple.m_Tran[1].Find((m_ItemTwo - 1).ToString()).transform);
                    }
                    break;
                case 4:
                    m_ItemTwo = int.Parse(m_KKLightTemple.m_UICenterOnChild[1].centeredObject.name);
                    if (m_ItemTwo == m_ItemNumTwo)
                    {
                        GameObject go_ShowItem = KKSingleton<KKUISystem>.Instance.InstantiateObject(m_KKLightTemple.m_Obj[1].transform.Find("1").gameObject, m_KKLightTemple.m_Tran[1]);
                        SetShowItem(2, go_ShowItem, 0);
                        go_ShowItem.transform.localPosition = new Vector3(m_KKLightTemple.m_UICenterOnChild[1].centeredObject.transform.localPosition.x + 260, 0, 0);
                        go_ShowItem.name = "1";
                        go_ShowItem.SetActive(true);
                        m_ShowPetBetween_Right[1] = go_ShowItem;
                        m_KKLightTemple.m_UICenterOnChild[1].CenterOn(m_KKLightTemple.m_Tran[1].Find("1").transform);
                    }
                    else
                    {
                        GameObject go_ShowItem = KKSingleton<KKUISystem>.Instance.InstantiateObject(m_KKLightTemple.m_Obj[1].transform.Find((m_ItemTwo + 1).ToString()).gameObject, m_KKLightTemple.m_Tran[1]);
                        SetShowItem(2, go_ShowItem, m_ItemTwo);
                        go_ShowItem.transform.localPosition = new Vector3(m_KKLightTemple.m_UICenterOnChild[1].centeredObject.transform.localPosition.x + 260, 0, 0);
                        go_ShowItem.name = (m_ItemTwo + 1).ToString();
                        go_ShowItem.SetActive(true);
                        m_ShowPetBetween_Right[m_ItemTwo + 1] = go_ShowItem;
                        m_KKLightTemple.m_UICenterOnChild[1].CenterOn(m_KKLightTemple.m_Tran[1].Find((m_ItemTwo + 1).ToString()).transform);
                    }
                    break;
                // Same steps applied to the third panel through m_ItemThree, m_ItemNumThree,
                // m_Tran[2] and m_ShowPetRight_Right.
                case 5:
                    m_ItemThree = int.Parse(m_KKLightTemple.m_UICenterOnChild[2].centeredObject.name);
                    if (m_ItemThree == 1)
                    {
                        GameObject go_ShowItem = KKSingleton<KKUISystem>.Instance.InstantiateObject(m_KKLightTemple.m_Obj[2].transform.Find(m_ItemNumThree.ToString()).gameObject, m_KKLightTemple.m_Tran[2]);
                        SetShowItem(3, go_ShowItem, m_ItemNumThree - 1);
                        go_ShowItem.transform.localPosition = new Vector3(m_KKLightTemple.m_UICenterOnChild[2].centeredObject.transform.localPosition.x - 260, 0, 0);
                        go_ShowItem.name = m_ItemNumThree.ToString();
                        go_ShowItem.SetActive(true);
                        m_ShowPetRight_Right[m_ItemNumThree] = go_ShowItem;
                        m_KKLightTemple.m_UICenterOnChild[2].CenterOn(m_KKLightTemple.m_Tran[2].Find(m_ItemNumThree.ToString()).transform);

                    }
                    else
                    {
                        GameObject go_ShowItem = KKSingleton<KKUISystem>.Instance.InstantiateObject(m_KKLightTemple.m_Obj[2].transform.Find((m_ItemThree - 1).ToString()).gameObject, m_KKLightTemple.m_Tran[2]);
                        SetShowItem(3, go_ShowItem, m_ItemThree - 2);
                        go_ShowItem.transform.localPosition = new Vector3(m_KKLightTemple.m_UICenterOnChild[2].centeredObject.transform.localPosition.x - 260, 0, 0);
                        go_ShowItem.name = (m_ItemThree - 1).ToString();
                        go_ShowItem.SetActive(true);
                        m_ShowPetRight_Right[m_ItemThree - 1] = go_ShowItem;
                        m_KKLightTemple.m_UICenterOnChild[2].CenterOn(m_KKLightTemple.m_Tran[2].Find((m_ItemThree - 1).ToString()).transform);
                    }
                    break;
                case 6:
                    m_ItemThree = int.Parse(m_KKLightTemple.m_UICenterOnChild[2].centeredObject.name);
                    if (m_ItemThree == m_ItemNumThree)
                    {
                        GameObject go_ShowItem = KKSingleton<KKUISystem>.Instance.InstantiateObject(m_KKLightTemple.m_Obj[2].transform.Find("1").gameObject, m_KKLightTemple.m_Tran[2]);
                        SetShowItem(3, go_ShowItem, 0);
                        go_ShowItem.transform.localPosition = new Vector3(m_KKLightTemple.m_UICenterOnChild[2].centeredObject.transform.localPosition.x + 260, 0, 0);
                        go_ShowItem.name = "1";
                        go_ShowItem.SetActive(true);
                        m_ShowPetRight_Right[1] = go_ShowItem;
                        m_KKLightTemple.m_UICenterOnChild[2].CenterOn(m_KKLightTemple.m_Tran[2].Find("1").transform);
                    }
                    else
                    {
                        GameObject go_ShowItem = KKSingleton<KKUISystem>.Instance.InstantiateObject(m_KKLightTemple.m_Obj[2].transform.Find((m_ItemThree + 1).ToString()).gameObject, m_KKLightTemple.m_Tran[2]);
                        SetShowItem(3, go_ShowItem, m_ItemThree);
                        go_ShowItem.transform.localPosition = new Vector3(m_KKLightTemple.m_UICenterOnChild[2].centeredObject.transform.localPosition.x + 260, 0, 0);
                        go_ShowItem.name = (m_ItemThree + 1).ToString();
                        go_ShowItem.SetActive(true);
                        m_ShowPetRight_Right[m_ItemThree + 1] = go_ShowItem;
                        m_KKLightTemple.m_UICenterOnChild[2].CenterOn(m_KKLightTemple.m_Tran[2].Find((m_ItemThree + 1).ToString()).transform);
                    }
                    break;
            }

            // Reopens Run1 now that the new page is in place.
            m_KKLightTempleRun.OpenRun1();
            m_bGoMoveing = false;
        }
    }

    /// <summary>
    /// 展示全部宝物
    /// </summary>
    /// <param name="obj"></param>
    public void SetShowItem(int Style, GameObject obj, int Num)
    {
        GameObject gotemp = Resources.Load("Windows/KKLotteryResultIcon2") as GameObject;
        GameObject itemGO = Resources.Load("Windows/KKItemIcon") as GameObject;
        // Style selects the lottery type (1 to 3) and Num the zero-based page. Slot i (1 to 6)
        // takes the entry whose order equals 6 * Num + i; for example, Num 1 fills slots 1 to 6
        // with orders 7 to 12. Any other Style adds nothing.
        switch (Style)
        {
            case 1:
                for (int i = 1; i < 7; i++)
                {
                    // Searches all entries for each slot. The break after the first match means a
                    // duplicated order shows only once, and a missing order leaves its slot empty.
                    foreach (var item in KKSingleton<KKUIDataMgr>.Instance.m_ShowItemListModel.Keys)
                    {
                        if (KKSingleton<KKUIDataMgr>.Instance.m_ShowItemListModel[item].lotteryType == 1 && KKSingleton<KKUIDataMgr>.Instance.m_ShowItemListModel[item].order == (6 * Num + i))
                        {
                            // The page must have children named "pos1" to "pos6". Each icon is
                            // parented to its slot, named by slot number and moved to the slot's
                            // origin.
                            GameObject showItem = KKSingleton<KKUISystem>.Instance.InstantiateObject(itemGO, obj.transform.Find("pos" + i.ToString()).transform);
                            showItem.name = (i).ToString();
                            // UIDragScrollView lets a drag that starts on an icon still scroll the
                            // panel; the listener receives the press handler set below.
                            showItem.AddComponent<UIDragScrollView>();
                            showItem.AddComponent<UIEventListener>();
                            showItem.transform.localPosition = Vector3.zero;
                            // Icons are drawn at 80% scale.
                            showItem.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
                            KKRegnRun showRegn = showItem.transform.GetComponent<KKRegnRun>();
                            // The KKRegnRun component on the icon prefab builds the icon from the
                            // entry's item id.
                            showRegn.Create(KKSingleton<KKUIDataMgr>.Instance.m_ShowItemListModel[item].itemId);
                            // The amount label is hidden only when the built icon contains a
                            // UIItemIconSet clone.
                            if (showItem.transform.Find("UIItemIconSet(Clone)"))
                            {
                                showItem.transform.Find("UIItemIconSet(Clone)/AmountLabel").gameObject.SetActive(false);
                            }
                            // Pressing an icon pauses the Run1 effect until release, through
                            // OnClickBtnPass.
                            UIEventListener.Get(showItem).onPress = OnClickBtnPass;
                            break;
                        }
                    }

                }
                break;
            // Same slot loop for lottery type 2.
            case 2:
                for (int i = 1; i < 7; i++)
                {
                    foreach (var item in KKSingleton<KKUIDataMgr>.Instance.m_ShowItemListModel.Keys)
                    {
                        if (KKSingleton<KKUIDataMgr>.Instance.m_ShowItemListModel[item].lotteryType == 2 && KKSingleton<KKUIDataMgr>.Instance.m_ShowItemListModel[item].order == (6 * Num + i))
                        {
                            GameObject showItem = KKSingleton<KKUISystem>.Instance.InstantiateObject(itemGO, obj.transform.Find("pos" + i.ToString()).transform);
                            showItem.name = (i).ToString();
                            showItem.AddComponent<UIDragScrollView>();
                            showItem.AddComponent<UIEventListener>();
                            showItem.transform.localPosition = Vector3.zero;
                            showItem.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
                            KKRegnRun showRegn = showItem.transform.GetComponent<KKRegnRun>();
                            showRegn.Create(KKSingleton<KKUIDataMgr>.Instance.m_ShowItemListModel[item].itemId);
                            if (showItem.transform.Find("UIItemIconSet(Clone)"))
                            {
                                showItem.transform.Find("UIItemIconSet(Clone)/AmountLabel").gameObject.SetActive(false);
                            }
                            UIEventListener.Get(showItem).onPress = OnClickBtnPass;
                            break;
                        }
                    }
                }
                break;
            // Same slot loop for lottery type 3.
            case 3:
                
                for (int i = 1; i < 7; i++)
                {
                    foreach (var item in KKSingleton<KKUIDataMgr>.Instance.m_ShowItemListModel.Keys)
                    {
                        if (KKSingleton<KKUIDataMgr>.Instance.m_ShowItemListModel[item].lotteryType == 3 && KKSingleton<KKUIDataMgr>.Instance.m_ShowItemListModel[item].order == (6 * Num + i))
                        {
                            GameObject showItem = KKSingleton<KKUISystem>.Instance.InstantiateObject(itemGO, obj.transform.Find("pos" + i.ToString()).transform);
                            showItem.name = (i).ToString();
                            showItem.AddComponent<UIDragScrollView>();
                            showItem.AddComponent<UIEventListener>();
                            showItem.transform.localPosition = Vector3.zero;
                            showItem.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
                            KKRegnRun showRegn = showItem.transform.GetComponent<KKRegnRun>();
                            showRegn.Create(KKSingleton<KKUIDataMgr>.Instance.m_ShowItemListModel[item].itemId);
                            if (showItem.transform.Find("UIItemIconSet(Clone)"))
                            {
                                showItem.transform.Find("UIItemIconSet(Clone)/AmountLabel").gameObject.SetActive(false);
                            }
                            UIEventListener.Get(showItem).onPress = OnClickBtnPass;
                            break;
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Runs when panel one finishes centring. Only while m_bGoMove is set does it destroy the
    /// previous page, move the new page from _Right to _Left and clear the flag; any other centring
    /// leaves the dictionaries as they are.
    /// </summary>
    public void UICenterOneFinished(GameObject obj)
    {
        if (m_bGoMove)
        {
            foreach (var item in m_ShowPetLeft_Left.Keys)
            {
                if (m_ShowPetLeft_Left[item] != null)
                {
                    // The old page is destroyed after 0.3 seconds rather than at once, so it
                    // remains on screen for that time.
                    GameObject.Destroy(m_ShowPetLeft_Left[item], 0.3f);
                }
            }
            // Cleared before the copy, so that _Left ends up holding only the new page.
            m_ShowPetLeft_Left.Clear();
            foreach (var item in m_ShowPetLeft_Right.Keys)
            {
                if (m_ShowPetLeft_Right[item] != null)
                {
                    // Entries that compare equal to null, which includes destroyed Unity objects,
                    // are not carried over.
                    m_ShowPetLeft_Left[item] = m_ShowPetLeft_Right[item];
                }
            }
            m_ShowPetLeft_Right.Clear();
            m_bGoMove = false;
        }

    }

    /// <summary>
    /// Same swap for panel two, between m_ShowPetBetween_Right and m_ShowPetBetween_Left.
    /// </summary>
    public void UICenterTwoFinished(GameObject obj)
    {
        if (m_bGoMove)
        {
            foreach (var item in m_ShowPetBetween_Left.Keys)
            {
                if (m_ShowPetBetween_Left[item] != null)
                {
                    GameObject.Destroy(m_ShowPetBetween_Left[item], 0.3f);
                }
            }
            m_ShowPetBetween_Left.Clear();
            foreach (var item in m_ShowPetBetween_Right.Keys)
            {
                if (m_ShowPetBetween_Right[item] != null)
                {
                    m_ShowPetBetween_Left[item] = m_ShowPetBetween_Right[item];
                }
            }
            m_ShowPetBetween_Right.Clear();
            m_bGoMove = false;
        }

    }

    /// <summary>
    /// Same swap for panel three, between m_ShowPetRight_Right and m_ShowPetRight_Left.
    /// </summary>
    public void UICenterThreeFinished(GameObject obj)
    {
        if (m_bGoMove)
        {
            foreach (var item in m_ShowPetRight_Left.Keys)
            {
                if (m_ShowPetRight_Left[item] != null)
                {
                    GameObject.Destroy(m_ShowPetRight_Left[item], 0.3f);
                }
            }
            m_ShowPetRight_Left.Clear();
            foreach (var item in m_ShowPetRight_Right.Keys)
            {
                if (m_ShowPetRight_Right[item] != null)
                {
                    m_ShowPetRight_Left[item] = m_ShowPetRight_Right[item];
                }
            }
            m_ShowPetRight_Right.Clear();
            m_bGoMove = false;
        }

    }

    /// <summary>
    /// Sends a summon request chosen by the button's "data" number and records which result style
    /// to expect. Buttons 1 and 2 send a single and a ten summon with mode 2 (gold styles), 3 and 4
    /// with mode 1 (diamond styles), and 5 and 6 with mode 3 (VIP styles). Other numbers send
    /// nothing.
    /// </summary>
    private void OnClickGetPetBtn(GameObject obj)
    {
        string btnOperationID = obj.transform.Find("data").GetComponent<UILabel>().text;
        int operationID = int.Parse(btnOperationID);
        switch (operationID)
        {
            case 1:
                SummonHeroCS msg = new SummonHeroCS();
                msg.mode = 2;
                // Single summons go out as SummonHeroCS on protocol 7201 and ten summons as
                // SummonHeroTenCS on 7202; the replies come back through OnLightTempleResp.
                HttpMgr.HttpCmdRequest<SummonHeroCS>(ProtocolId.E_RECHARGE_HERO_ONE_MSG_7201, msg, true);
                // The style recorded here is read when a character-list reply arrives, and decides
                // whether its cards go into m_DicCardOne or m_DicCardTen.
                KKSingleton<KKUIDataMgr>.Instance.m_LotteryResultStyle = LotteryResultStyle.SHOW_GOLD_ONE;
                break;
            case 2:
                SummonHeroTenCS msgTen = new SummonHeroTenCS();
                msgTen.mode = 2;
                HttpMgr.HttpCmdRequest<SummonHeroTenCS>(ProtocolId.E_RECHARGE_HERO_TEN_MSG_7202, msgTen, true);
                KKSingleton<KKUIDataMgr>.Instance.m_LotteryResultStyle = LotteryResultStyle.SHOW_GOLD_TEN;
                break;
            case 3:
                SummonHeroCS msgOne = new SummonHeroCS();
                msgOne.mode = 1;
                HttpMgr.HttpCmdRequest<SummonHeroCS>(ProtocolId.E_RECHARGE_HERO_ONE_MSG_7201, msgOne, true);
                KKSingleton<KKUIDataMgr>.Instance.m_LotteryResultStyle = LotteryResultStyle.SHOW_DIAMOND_ONE;
                break;
            case 4:
                SummonHeroTenCS msgT = new SummonHeroTenCS();
                msgT.mode = 1;
                HttpMgr.HttpCmdRequest<SummonHeroTenCS>(ProtocolId.E_RECHARGE_HERO_TEN_MSG_7202, msgT, true);
                KKSingleton<KKUIDataMgr>.Instance.m_LotteryResultStyle = LotteryResultStyle.SHOW_DIAMOND_TEN;
                break;
            case 5:
                SummonHeroCS msgT1 = new SummonHeroCS();
                msgT1.mode = 3;
                HttpMgr.HttpCmdRequest<SummonHeroCS>(ProtocolId.E_RECHARGE_HERO_ONE_MSG_7201, msgT1, true);
                KKSingleton<KKUIDataMgr>.Instance.m_LotteryResultStyle = LotteryResultStyle.SHOW_VIP_ONE;
                break;
            case 6:
                SummonHeroTenCS msgT2 = new SummonHeroTenCS();
                msgT2.mode = 3;
                HttpMgr.HttpCmdRequest<SummonHeroTenCS>(ProtocolId.E_RECHARGE_HERO_TEN_MSG_7202, msgT2, true);
                KKSingleton<KKUIDataMgr>.Instance.m_LotteryResultStyle = LotteryResultStyle.SHOW_VIP_TEN;
                break;
        }
    }

    //点击关闭
    private void OnClickCloseButton(GameObject obj)
    {
        CloseUI();
    }

    //关闭UI
    public void CloseUI()
    {
        // Asks the UI system to remove this window by its name.
        KKSingleton<KKUISystem>.Instance.DelUI("KKLightTemple");
    }

    /// <summary>
    /// Removes the handler added in Init, so replies no longer reach this manager after closing,
    /// and re-activates the item info window if one exists.
    /// </summary>
    public override void Close()
    {
        Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, OnLightTempleResp);
        if (KKShowItemInfoWindow.GetInstance() != null)
            KKShowItemInfoWindow.GetInstance().gameObject.SetActive(true);
    }

    /// <summary>
    /// An id of 1 requests the temple info from the server on protocol 1151; any other id does
    /// nothing.
    /// </summary>
    public void SetResp(int id, int SetShuiJin_1, int SetShuiJin_2)
    {
        switch (id)
        {
            case 1:
              { GetTempleInfoCS msg = new GetTempleInfoCS();
                HttpMgr.HttpCmdRequest<GetTempleInfoCS>(ProtocolId.E_RECHARGE_LIGHTTEMPLE_MSG_1151, msg, true);
                break; }
                default:
                break;


        }
    }

    /// <summary>
    /// Handles replies to single summons, ten summons and character-list requests, and ignores
    /// every other message type. Nothing is handled while KKUISystem.m_bResp is false.
    /// </summary>
    private void OnLightTempleResp(KKProtocol.RspMsgCntx msgCntx)
    {
        if (!KKSingleton<KKUISystem>.Instance.m_bResp)
        {
            return;
        }
        switch (msgCntx.msgType)
        {
            case ProtocolId.E_RECHARGE_HERO_ONE_MSG_7201:
                // A non-zero code means failure: the payload is read as ErrSC, its message is
                // shown in a popup, and no state changes.
                if (msgCntx.code != 0)
                {
                    ErrSC m_ErrorSC = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(m_ErrorSC.msg);
                }
                else
                {
                    SummonHeroSC summonHeroSC = new SummonHeroSC();
                    KKProtocol.PBDeserialize<SummonHeroSC>(summonHeroSC, msgCntx.cmd);
                    // Copies freeCount, prevTime and lastCount from the reply into every shop
                    // click entry whose operationId matches the reply's.
                    foreach (var item in KKSingleton<KKUISystem>.Instance.m_ShopClickDate.Keys)
                    {
                        if (summonHeroSC.operationId == KKSingleton<KKUISystem>.Instance.m_ShopClickDate[item].operationId)
                        {

                            KKSingleton<KKUISystem>.Instance.m_ShopClickDate[item].freeCount = summonHeroSC.freeCount;
                            KKSingleton<KKUISystem>.Instance.m_ShopClickDate[item].prevTime = summonHeroSC.prevTime;
                            KKSingleton<KKUISystem>.Instance.m_ShopClickDate[item].lastCount = summonHeroSC.lastCount;
                        }
                    }
                    // Stores the drawn lottery entry in KKUIDataMgr before opening the
                    // KKLotteryResult window.
                    KKSingleton<KKUIDataMgr>.Instance.m_LotteryMsgOne = summonHeroSC.lottery;
                    KKSingleton<KKUISystem>.Instance.ShowUI("KKLotteryResult");

                    // Re-evaluates the red points after the summon. The open-button point closes
                    // only when neither summon is available any more; the gold and diamond points
                    // each close when their own summon is no longer available.
                    if (!KKSingleton<KKUIDataMgr>.Instance.GetIsCanEggs(0) && !KKSingleton<KKUIDataMgr>.Instance.GetIsCanEggs(1))
                    {
                        KKSetRedPoint.GetInstance().CloseCityRedPoint(RenPointStyle.E_REDPOINT_LIGHTTEAMPOPENBTN);
                    }
                    if (!KKSingleton<KKUIDataMgr>.Instance.GetIsCanEggs(0))
                    {

                        KKSetRedPoint.GetInstance().CloseCityRedPoint(RenPointStyle.E_REDPOINT_LIGHTTEAMPGLOD);
                    }
                    if (!KKSingleton<KKUIDataMgr>.Instance.GetIsCanEggs(1))
                    {
                        KKSetRedPoint.GetInstance().CloseCityRedPoint(RenPointStyle.E_REDPOINT_LIGHTTEAMPDIAMOND);
                    }
                }
                break;
            case ProtocolId.E_RECHARGE_HERO_TEN_MSG_7202:
                if (msgCntx.code != 0)
                {
                    ErrSC errorMsgSC = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errorMsgSC.msg);
                }
                else
                {
                    SummonHeroTenSC summonHeroSC = new SummonHeroTenSC();
                    KKProtocol.PBDeserialize<SummonHeroTenSC>(summonHeroSC, msgCntx.cmd);
                   
                    
                    // Clears the previous ten-summon list and refills it in reply order. This
                    // branch updates neither shop click data nor red points.
                    KKSingleton<KKUIDataMgr>.Instance.m_LotteryMsgTen.Clear();
                    for (int i = 0; i < summonHeroSC.lotterys.Count;i++ )
                    {
                        KKSingleton<KKUIDataMgr>.Instance.m_LotteryMsgTen.Add(summonHeroSC.lotterys[i]);
                    }
                    KKSingleton<KKUISystem>.Instance.ShowUI("KKLotteryResult");
                }
                break;
            // The style recorded by the last OnClickGetPetBtn picks the dictionary: the three
            // single styles fill m_DicCardOne and the three ten styles fill m_DicCardTen. Cards
            // whose id is already present are skipped, so the first copy is kept. Any other style
            // leaves both dictionaries unchanged.
            case ProtocolId.E_GET_CHARACTER_LIST_1401:
               {    GetCardsSC getCardsSC = new GetCardsSC();
               KKProtocol.PBDeserialize<GetCardsSC>(getCardsSC, msgCntx.cmd);
               switch (KKSingleton<KKUIDataMgr>.Instance.m_LotteryResultStyle)
               {
                   case LotteryResultStyle.SHOW_GOLD_ONE:
                       for (int i = 0; i < getCardsSC.cards.Count; i++)
                       {
                           if (!m_DicCardOne.ContainsKey(getCardsSC.cards[i].id))
                           {
                               m_DicCardOne[getCardsSC.cards[i].id] = getCardsSC.cards[i];
                           }
                       }
                       break;
                   case LotteryResultStyle.SHOW_DIAMOND_ONE:
                       for (int i = 0; i < getCardsSC.cards.Count; i++)
                       {
                           if (!m_DicCardOne.ContainsKey(getCardsSC.cards[i].id))
                           {
                               m_DicCardOne[getCardsSC.cards[i].id] = getCardsSC.cards[i];
                           }
                       }
                       break;
                   case LotteryResultStyle.SHOW_VIP_ONE:
                       for (int i = 0; i < getCardsSC.cards.Count; i++)
                       {
                           if (!m_DicCardOne.ContainsKey(getCardsSC.cards[i].id))
                           {
                               m_DicCardOne[getCardsSC.cards[i].id] = getCardsSC.cards[i];
                           }
                       }
                       break;
                   case LotteryResultStyle.SHOW_GOLD_TEN:
                       for (int i = 0; i < getCardsSC.cards.Count; i++)
                       {
                           if (!m_DicCardTen.ContainsKey(getCardsSC.cards[i].id))
                           {
                               m_DicCardTen[getCardsSC.cards[i].id] = getCardsSC.cards[i];
                           }
                       }
                       break;
                   case LotteryResultStyle.SHOW_DIAMOND_TEN:
                       for (int i = 0; i < getCardsSC.cards.Count; i++)
                       {
                           if (!m_DicCardTen.ContainsKey(getCardsSC.cards[i].id))
                           {
                               m_DicCardTen[getCardsSC.cards[i].id] = getCardsSC.cards[i];
                           }
                       }
                       break;
                   case LotteryResultStyle.SHOW_VIP_TEN:
                       for (int i = 0; i < getCardsSC.cards.Count; i++)
                       {
                           if (!m_DicCardTen.ContainsKey(getCardsSC.cards[i].id))
                           {
                               m_DicCardTen[getCardsSC.cards[i].id] = getCardsSC.cards[i];
                           }
                       }
                       break;
               }
               break;}
            default:
                break;

        }

    }
}
