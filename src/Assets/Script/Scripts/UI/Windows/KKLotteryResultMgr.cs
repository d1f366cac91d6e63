/*
 * Shows the result screen of a hero summon and lets the player summon again. Init builds the view,
 * wires the buttons and calls SetBallGo, which either plays an opening ball effect and starts the
 * KKLotteryResultRun animation, or, after a repeated ten-draw, goes straight to SetBgUI. SetBgUI
 * reads the draw style from KKUIDataMgr and fills either the single-reward panel (SetOne) or the
 * eleven-slot grid (SetTen) from the stored draw results. SetUIData then fades in the repeat
 * button and writes the cost that matches the style. Spawned objects are kept in dictionaries so
 * each rebuild destroys the previous ones first. AgainButton closes the window, sends a new summon
 * request and sets the style and repeat flag that the next Init reads.
 */
using UnityEngine;
using System.Collections.Generic;
using LocalDataProto;
using protocol;

/// <summary>
/// Window manager for the summon result screen. The draw results, the draw style and the repeat
/// flag all live on the shared KKUIDataMgr singleton, so this class only turns that state into
/// scene objects and click handlers.
/// </summary>
public class KKLotteryResultMgr : KKBaseUIMgr
{
    /// <summary>
    /// View holder whose m_Obj and m_Label arrays are indexed by position: 0 is the repeat button
    /// (with data, Icon1 and Num children), 3 is the single-reward panel, 4 is the grid with
    /// Pos/Pos1..Pos10 and Pos/PosBoss, and 7 is the background that takes the skip clicks.
    /// </summary>
    private KKLotteryResult m_KKLotteryResult;

    /// <summary>
    /// Animation driver found in the scene under parentTran; its Run, Run1 and Run2 pairs are
    /// restarted by SetBallGo, SetTen and SetOne, and its m_TenSpeed is changed by background
    /// clicks.
    /// </summary>
    private KKLotteryResultRun m_KKLotteryResultRun;

    /// <summary>
    /// Repeat-draw code from 1 to 6, read from the button's data label and switched on in
    /// AgainButton: odd codes are single draws, even codes are ten-draws.
    /// </summary>
    private int m_AgainType;
    /// <summary>
    /// Pet id of the grid card last opened in the keep-or-redraw window; NoChangName uses it to
    /// remove that card.
    /// </summary>
    private long m_TenPetId;

    /// <summary>
    /// Gates CloseUI in OnClickCloseButton. It starts true and is set to false when SetOne shows a
    /// character card.
    /// </summary>
    public bool m_Close = true;

    /// <summary>
    /// Opening ball effect object under key 0. It is destroyed on the next non-repeat SetBallGo or
    /// on close, and is only hidden by ClearDictionaryDate.
    /// </summary>
    private Dictionary<int, GameObject> m_DicObjIcon1 = new Dictionary<int, GameObject>();
    /// <summary>
    /// Reward icon shown by SetOne, under key 0; SetOne destroys it before building a new one.
    /// </summary>
    private Dictionary<int, GameObject> m_DicObjIcon_One = new Dictionary<int, GameObject>();
    /// <summary>
    /// Reward icons built by SetTen, keyed by draw index 0 to 10, so each one can be destroyed when
    /// the grid is rebuilt.
    /// </summary>
    public Dictionary<int, GameObject> m_DicObjIcon_Ten = new Dictionary<int, GameObject>();

    /// <summary>
    /// Slot transforms of the grid, keyed 0 to 9 for Pos1..Pos10 and 10 for PosBoss, filled in
    /// Init.
    /// </summary>
    public Dictionary<int, GameObject> m_DicObjIcon_Tens = new Dictionary<int, GameObject>();
    /// <summary>
    /// Transition object spawned by AgainButton under key 0. It outlives the window it was made in
    /// and is destroyed by the next Init or AgainButton.
    /// </summary>
    public Dictionary<int, GameObject> m_DicObjIcon_Again = new Dictionary<int, GameObject>();

    /// <summary>
    /// Registering under KKLotteryResult.UIName lets KKUISystem look up this manager by the window
    /// name when it opens the screen.
    /// </summary>
    public KKLotteryResultMgr()
    {
        KKSingleton<KKUISystem>.Instance.uiMgrs.Add(KKLotteryResult.UIName, this);
    }

    /// <summary>
    /// Builds the view and wires input, clears leftovers from earlier opens, maps the grid slots,
    /// then hands off to SetBallGo. It must run before any other method here, because they all use
    /// m_KKLotteryResult.
    /// </summary>
    public override void Init()
    {
        m_KKLotteryResult = new KKLotteryResult();

        // If the scene has no KKLotteryResult object, m_KKLotteryResultRun is not reassigned, and
        // SetBallGo later calls methods on it.
        if (KKSingleton<KKUISystem>.Instance.parentTran.Find("KKLotteryResult"))
        {
            m_KKLotteryResultRun = KKSingleton<KKUISystem>.Instance.parentTran.Find("KKLotteryResult").GetComponent<KKLotteryResultRun>();
        }

        UIEventListener.Get(m_KKLotteryResult.m_CloseButton).onClick = OnClickCloseButton;
        UIEventListener.Get(m_KKLotteryResult.m_Obj[0]).onClick = OnClickAgainButton;
        // Both single and double clicks on the background go to the same handler, so a fast double
        // tap speeds the animation up just as one tap does.
        UIEventListener.Get(m_KKLotteryResult.m_Obj[7]).onClick = OnClickBgButton;
        UIEventListener.Get(m_KKLotteryResult.m_Obj[7]).onDoubleClick = OnClickBgButton;

        // The transition object made by a previous AgainButton is only cleaned up here, once the
        // new result window has opened.
        foreach (int i in m_DicObjIcon_Again.Keys)
        {
            if (m_DicObjIcon_Again[i] != null)
            {
                Object.Destroy(m_DicObjIcon_Again[i]);
            }
        }

        m_DicObjIcon_Again.Clear();

        foreach (int i in m_DicObjIcon_Tens.Keys)
        {
            if (m_DicObjIcon_Tens[i] != null)
            {
                Object.Destroy(m_DicObjIcon_Tens[i]);
            }
        }

        m_DicObjIcon_Tens.Clear();

        // Eleven slots: indices 0 to 9 map to Pos1..Pos10 (for example i = 3 gives Pos/Pos4), and
        // index 10 maps to PosBoss. SetTen uses the same mapping for draw results.
        for (int i = 0; i < 11; i++)
        {
            if (i != 10)
            {
                m_DicObjIcon_Tens[i] = m_KKLotteryResult.m_Obj[4].transform.Find("Pos/Pos" + (i + 1)).gameObject;
            }
            else
            {
                m_DicObjIcon_Tens[i] = m_KKLotteryResult.m_Obj[4].transform.Find("Pos/PosBoss").gameObject;
            }
        }

        SetBallGo();
    }

    /// <summary>
    /// Starts the reveal. On a fresh open it spawns the ball effect, colours it by draw style and
    /// plays the summon sound, then restarts the main run animation. When the repeat flag is set,
    /// it skips the ball and shows the rewards at once. Either way it hides the currency panel.
    /// </summary>
    private void SetBallGo()
    {
        GameObject MainObj = Resources.Load("Windows/KKLotteryResultIcon") as GameObject;
        GameObject go = null;

        // A repeated ten-draw keeps the earlier ball out of the way and spawns no new one, so only
        // fresh opens and repeated single draws reach this block.
        if (!KKSingleton<KKUIDataMgr>.Instance.m_bLotteryResultAgain)
        {
            foreach (int i in m_DicObjIcon1.Keys)
            {
                if (m_DicObjIcon1[i] != null)
                {
                    Object.Destroy(m_DicObjIcon1[i]);
                }
            }

            m_DicObjIcon1.Clear();

            if (MainObj != null)
            {
                // The ball is parented to the UI root rather than to this window, so DelUI does
                // not remove it; it is tracked in m_DicObjIcon1 to be destroyed later.
                go = KKSingleton<KKUISystem>.Instance.InstantiateObject(MainObj, KKSingleton<KKUISystem>.Instance.parentTran);

                m_DicObjIcon1[0] = go;

                KKSoundMgr.PlayUiSeByAb(UISoundEffectType.E_PM_LOTTERY);
            }

            // Gold styles light the blue effect, diamond styles the red one and VIP styles the
            // purple one; one-draw and ten-draw of the same currency share an effect. Any other
            // style leaves every effect inactive.
            switch (KKSingleton<KKUIDataMgr>.Instance.m_LotteryResultStyle)
            {
                case LotteryResultStyle.SHOW_GOLD_ONE:
                    go.transform.Find("TexiaoPos/TexiaoBlue").gameObject.SetActive(true);
                    break;
                case LotteryResultStyle.SHOW_GOLD_TEN:
                    go.transform.Find("TexiaoPos/TexiaoBlue").gameObject.SetActive(true);
                    break;
                case LotteryResultStyle.SHOW_DIAMOND_ONE:
                    go.transform.Find("TexiaoPos/TexiaoRed").gameObject.SetActive(true);
                    break;
                case LotteryResultStyle.SHOW_DIAMOND_TEN:
                    go.transform.Find("TexiaoPos/TexiaoRed").gameObject.SetActive(true);
                    break;
                case LotteryResultStyle.SHOW_VIP_ONE:
                    go.transform.Find("TexiaoPos/TexiaoPurple").gameObject.SetActive(true);
                    break;
                case LotteryResultStyle.SHOW_VIP_TEN:
                    go.transform.Find("TexiaoPos/TexiaoPurple").gameObject.SetActive(true);
                    break;
            }
        }

        // True hides the currency panel during the reveal. SetOne broadcasts false to bring it
        // back once a single reward is shown.
        Messenger.Broadcast<bool>(KKMacro.CST_HIDE_CURRENCY_PANEL, true);

        // The flag is consumed here: it is cleared right after use, so the next open plays the
        // full reveal unless AgainButton sets the flag again.
        if (KKSingleton<KKUIDataMgr>.Instance.m_bLotteryResultAgain)
        {
            KKSingleton<KKUISystem>.Instance.m_KKLotteryResultMgr.SetBgUI();
            KKSingleton<KKUIDataMgr>.Instance.m_bLotteryResultAgain = false;
        }
        else
        {
            // Closing before opening restarts the animation from its start even if it was left
            // running by an earlier open.
            m_KKLotteryResultRun.CloseRun();
            m_KKLotteryResultRun.OpenRun();
        }
    }

    /// <summary>
    /// Public entry that shows the reward background and then picks the single or grid layout from
    /// the draw style. Gold, diamond and VIP all share the same two builders.
    /// </summary>
    public void SetBgUI()
    {
        m_KKLotteryResult.m_Obj[6].SetActive(true);

        switch (KKSingleton<KKUIDataMgr>.Instance.m_LotteryResultStyle)
        {
            case LotteryResultStyle.SHOW_GOLD_ONE:
                SetOne();
                break;
            case LotteryResultStyle.SHOW_GOLD_TEN:
                SetTen();
                break;
            case LotteryResultStyle.SHOW_DIAMOND_ONE:
                SetOne();
                break;
            case LotteryResultStyle.SHOW_DIAMOND_TEN:
                SetTen();
                break;
            case LotteryResultStyle.SHOW_VIP_ONE:
                SetOne();
                break;
            case LotteryResultStyle.SHOW_VIP_TEN:
                SetTen();
                break;
        }

    }

    /// <summary>
    /// Builds the single-reward view from m_LotteryMsgOne. A result with a card id shows a
    /// character card. With no card id, a non-zero item id shows an item icon, and if both ids are
    /// 0 no icon is built. The label gets the reward description, a rarity glow is attached, and
    /// SetUIData is called at the end in every case.
    /// </summary>
    private void SetOne()
    {
        foreach (int i in m_DicObjIcon_One.Keys)
        {
            if (m_DicObjIcon_One[i] != null)
            {
                Object.Destroy(m_DicObjIcon_One[i]);
            }
        }

        m_DicObjIcon_One.Clear();

        GameObject MainObj = Resources.Load("Windows/KKItemIcon") as GameObject;
        m_KKLotteryResult.m_Obj[3].SetActive(true);

        // A non-zero cardId takes priority over itemId; the item branch runs only when cardId is
        // 0.
        if (KKSingleton<KKUIDataMgr>.Instance.m_LotteryMsgOne.cardId == 0)
        {
            if (KKSingleton<KKUIDataMgr>.Instance.m_LotteryMsgOne.itemId != 0)
            {
                m_KKLotteryResult.m_Label[3].text = Localization.Get("ITEM_DESC_EX") + "\n" + KKItemDataMgr.SharedInstance().GetLocalItemInfo(KKSingleton<KKUIDataMgr>.Instance.m_LotteryMsgOne.itemId).m_desc;
                // The icon is created under the panel's Pos child and reset to zero position and
                // unit scale, so it sits centred at native size whatever the prefab's saved
                // transform is.
                GameObject tempInstImage = KKSingleton<KKUISystem>.Instance.InstantiateObject(MainObj, m_KKLotteryResult.m_Obj[3].transform.Find("Pos").transform);
                tempInstImage.transform.localPosition = Vector3.zero;
                tempInstImage.transform.localScale = Vector3.one;

                KKRegnRun tempRegnRun = tempInstImage.transform.GetComponent<KKRegnRun>();
                // KKRegnRun.Create fills the icon from the item id. The AmountLabel lookup and the
                // BgSprite name below depend on what it builds.
                tempRegnRun.Create(KKSingleton<KKUIDataMgr>.Instance.m_LotteryMsgOne.itemId);

                tempInstImage.transform.Find("Name").GetComponent<UILabel>().text = KKItemDataMgr.SharedInstance().GetLocalItemInfo(KKSingleton<KKUIDataMgr>.Instance.m_LotteryMsgOne.itemId).m_name;
                // The name label is moved to 60 units below the icon and shown; SetTen hides it
                // instead because grid slots have no room for names.
                tempInstImage.transform.Find("Name").localPosition = new Vector3(0f, -60f);

                tempInstImage.transform.Find("Name").gameObject.SetActive(true);

                if (tempInstImage.transform.Find("UIItemIconSet(Clone)"))
                {
                    tempInstImage.transform.Find("UIItemIconSet(Clone)/AmountLabel").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_LotteryMsgOne.count.ToString();
                }

                // The fourth underscore-separated part of the frame sprite name picks the glow;
                // for example a part of "purple" loads the purple effect. A word that matches none
                // of the six colours adds no glow, and a name with fewer than four parts throws
                // IndexOutOfRangeException.
                string[] tempSpriteName = tempInstImage.transform.Find("BgSprite").GetComponent<UISprite>().spriteName.Split('_');
                if (tempSpriteName[3] == "white")
                {
                    GameObject go = Resources.Load("Effects/UI/PM_Eff_UIEff_LotteryUI_ItemGetWhiter") as GameObject;
                    GameObject tempInstImage2 = KKSingleton<KKUISystem>.Instance.InstantiateObject(go, tempInstImage.transform);
                }
                else if (tempSpriteName[3] == "green")
                {
                    GameObject go = Resources.Load("Effects/UI/PM_Eff_UIEff_LotteryUI_ItemGetGreen") as GameObject;
                    GameObject tempInstImage2 = KKSingleton<KKUISystem>.Instance.InstantiateObject(go, tempInstImage.transform);
                }
                else if (tempSpriteName[3] == "blue")
                {
                    GameObject go = Resources.Load("Effects/UI/PM_Eff_UIEff_LotteryUI_ItemGetBlue") as GameObject;
                    GameObject tempInstImage2 = KKSingleton<KKUISystem>.Instance.InstantiateObject(go, tempInstImage.transform);
                }
                else if (tempSpriteName[3] == "purple")
                {
                    GameObject go = Resources.Load("Effects/UI/PM_Eff_UIEff_LotteryUI_ItemGetPurple") as GameObject;
                    GameObject tempInstImage2 = KKSingleton<KKUISystem>.Instance.InstantiateObject(go, tempInstImage.transform);
                }
                else if (tempSpriteName[3] == "orange")
                {
                    GameObject go = Resources.Load("Effects/UI/PM_Eff_UIEff_LotteryUI_ItemGetOrange") as GameObject;
                    GameObject tempInstImage2 = KKSingleton<KKUISystem>.Instance.InstantiateObject(go, tempInstImage.transform);
                }
                else if (tempSpriteName[3] == "red")
                {
                    GameObject go = Resources.Load("Effects/UI/PM_Eff_UIEff_LotteryUI_ItemGetRed") as GameObject;
                    GameObject tempInstImage2 = KKSingleton<KKUISystem>.Instance.InstantiateObject(go, tempInstImage.transform);
                }

                m_DicObjIcon_One[0] = tempInstImage;
            }
        }
        else if (KKSingleton<KKUIDataMgr>.Instance.m_LotteryMsgOne.cardId != 0)
        {
            KKLocalCharacterInfo character = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(KKSingleton<KKUIDataMgr>.Instance.m_LotteryMsgOne.cardId);
            m_KKLotteryResult.m_Label[3].text = Localization.Get("ITEM_DESC_EX") + "\n" + character.m_desc;
            // Only cardId and a star of 1 are filled in; this minimal Card is enough for
            // CreateByCardInfo to build the review slot.
            Card card = new Card();
            card.cardId = KKSingleton<KKUIDataMgr>.Instance.m_LotteryMsgOne.cardId;
            card.star = 1;
            GameObject go = KKUICharacterReviewSlot.CreateByCardInfo(card, false);
            // Setting transform.parent directly keeps the slot's world position until the next two
            // lines reset its local position and set its scale to 0.85.
            go.transform.parent = m_KKLotteryResult.m_Obj[3].transform.Find("Pos").transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);

            if (go.transform.Find("UICharacterIconSet(Clone)"))
            {
                go.transform.Find("UICharacterIconSet(Clone)/LvLabel").gameObject.SetActive(false);
            }

            // Passing null to SetStatusSprite clears the status marker on the slot.
            go.GetComponent<KKUICharacterReviewSlot>().SetStatusSprite(null);

            // The quality tier is read from the third underscore-separated part of the background
            // sprite name; for example "quality_bg_5" splits into quality, bg, 5, which gives x =
            // 5. A non-numeric part makes int.Parse throw.
            var tempSpriteName = go.transform.Find("BgSprite1").GetComponent<UISprite>().spriteName.Split('_');

            int x = int.Parse(tempSpriteName[2]);
            // Tier 0 is treated as tier 1, so it gets the tier 1 sprites and the white glow.
            if (x == 0)
            {
                x = 1;
            }

            // Tier bands for the glow: 1 is white, 2–3 green, 4–6 blue, 7–10 purple, 11–13 orange
            // and 14 and above red. For example x = 5 sets quality_bg_5 and quality_frame_5 and
            // loads the blue effect. Negative tiers also fall into the first branch.
            if (x <= 1)
            {
                // 设置图片
                go.transform.Find("BgSprite1").GetComponent<UISprite>().spriteName = "quality_bg_" + x;
                go.transform.Find("BgSprite").GetComponent<UISprite>().spriteName = "quality_frame_" + x;
                GameObject go1 = Resources.Load("Effects/UI/PM_Eff_UIEff_LotteryUI_ItemGetWhiter") as GameObject;
                GameObject tempInstImage2 = KKSingleton<KKUISystem>.Instance.InstantiateObject(go1, go.transform);
            }
            else if (x > 1 && x <= 3)
            {
                // 设置图片
                go.transform.Find("BgSprite1").GetComponent<UISprite>().spriteName = "quality_bg_" + x;
                go.transform.Find("BgSprite").GetComponent<UISprite>().spriteName = "quality_frame_" + x;
                GameObject go1 = Resources.Load("Effects/UI/PM_Eff_UIEff_LotteryUI_ItemGetGreen") as GameObject;
                GameObject tempInstImage2 = KKSingleton<KKUISystem>.Instance.InstantiateObject(go1, go.transform);
            }
            else if (x > 3 && x <= 6)
            {
                // 设置图片
                go.transform.Find("BgSprite1").GetComponent<UISprite>().spriteName = "quality_bg_" + x;
                go.transform.Find("BgSprite").GetComponent<UISprite>().spriteName = "quality_frame_" + x;
                GameObject go1 = Resources.Load("Effects/UI/PM_Eff_UIEff_LotteryUI_ItemGetBlue") as GameObject;
                GameObject tempInstImage2 = KKSingleton<KKUISystem>.Instance.InstantiateObject(go1, go.transform);
            }
            else if (x > 6 && x <= 10)
            {
                // 设置图片
                go.transform.Find("BgSprite1").GetComponent<UISprite>().spriteName = "quality_bg_" + x;
                go.transform.Find("BgSprite").GetComponent<UISprite>().spriteName = "quality_frame_" + x;
                GameObject go1 = Resources.Load("Effects/UI/PM_Eff_UIEff_LotteryUI_ItemGetPurple") as GameObject;
                GameObject tempInstImage2 = KKSingleton<KKUISystem>.Instance.InstantiateObject(go1, go.transform);
            }
            else if (x > 10 && x <= 13)
            {
                // 设置图片
                go.transform.Find("BgSprite1").GetComponent<UISprite>().spriteName = "quality_bg_" + x;
                go.transform.Find("BgSprite").GetComponent<UISprite>().spriteName = "quality_frame_" + x;
                GameObject go1 = Resources.Load("Effects/UI/PM_Eff_UIEff_LotteryUI_ItemGetOrange") as GameObject;
                GameObject tempInstImage2 = KKSingleton<KKUISystem>.Instance.InstantiateObject(go1, go.transform);
            }
            else if (x > 13)
            {
                // 设置图片
                go.transform.Find("BgSprite1").GetComponent<UISprite>().spriteName = "quality_bg_" + x;
                go.transform.Find("BgSprite").GetComponent<UISprite>().spriteName = "quality_frame_" + x;
                GameObject go1 = Resources.Load("Effects/UI/PM_Eff_UIEff_LotteryUI_ItemGetRed") as GameObject;
                GameObject tempInstImage2 = KKSingleton<KKUISystem>.Instance.InstantiateObject(go1, go.transform);
            }

            m_DicObjIcon_One[0] = go;

            // A card result sets m_Close to false, so the close button no longer calls CloseUI.
            m_Close = false;
            // The Run2 pair animates the single-card reveal. It only runs for cards; item results
            // do not restart it.
            m_KKLotteryResultRun.CloseRun2();
            m_KKLotteryResultRun.OpenRun2();
        }



        // Brings back the currency panel that SetBallGo hid, now that the single reward is on
        // screen.
        Messenger.Broadcast<bool>(KKMacro.CST_HIDE_CURRENCY_PANEL, false);

        SetUIData();
    }

    //每10连抽的卡
    private void SetTen()
    {
        GameObject MainObj = Resources.Load("Windows/KKItemIcon") as GameObject;
        m_KKLotteryResult.m_Obj[4].SetActive(true);

        foreach (int i in m_DicObjIcon_Ten.Keys)
        {
            if (m_DicObjIcon_Ten[i] != null)
            {
                Object.Destroy(m_DicObjIcon_Ten[i]);
            }
        }

        m_DicObjIcon_Ten.Clear();

        // Only slots 0 to 10 exist, so each index must stay within 0..10. A result with both ids 0
        // leaves its slot empty and gets no dictionary entry.
        for (int i = 0; i < KKSingleton<KKUIDataMgr>.Instance.m_LotteryMsgTen.Count; i++)
        {
            if (KKSingleton<KKUIDataMgr>.Instance.m_LotteryMsgTen[i].cardId == 0)
            {
                if (KKSingleton<KKUIDataMgr>.Instance.m_LotteryMsgTen[i].itemId != 0)
                {
                    GameObject tempInstImage = null;
                    // Index 10 goes to PosBoss and every other index to Pos(i+1), the same mapping
                    // Init uses for m_DicObjIcon_Tens.
                    if (i != 10)
                    {
                        tempInstImage = KKSingleton<KKUISystem>.Instance.InstantiateObject(MainObj, m_KKLotteryResult.m_Obj[4].transform.Find("Pos/Pos" + (i + 1)).transform).gameObject;
                    }
                    else
                    {
                        tempInstImage = KKSingleton<KKUISystem>.Instance.InstantiateObject(MainObj, m_KKLotteryResult.m_Obj[4].transform.Find("Pos/PosBoss").transform).gameObject;
                    }
                    tempInstImage.transform.localPosition = Vector3.zero;
                    tempInstImage.transform.localScale = Vector3.one;

                    KKRegnRun tempRegnRun = tempInstImage.transform.GetComponent<KKRegnRun>();
                    tempRegnRun.Create(KKSingleton<KKUIDataMgr>.Instance.m_LotteryMsgTen[i].itemId);

                    if (tempInstImage.transform.Find("UIItemIconSet(Clone)"))
                    {
                        tempInstImage.transform.Find("UIItemIconSet(Clone)/AmountLabel").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_LotteryMsgTen[i].count.ToString();
                    }

                    // Item names stay hidden in the grid, unlike in SetOne.
                    tempInstImage.transform.Find("Name").gameObject.SetActive(false);

                    string[] tempSpriteName = tempInstImage.transform.Find("BgSprite").GetComponent<UISprite>().spriteName.Split('_');
                    if (tempSpriteName[3] == "white")
                    {
                        GameObject go = Resources.Load("Effects/UI/PM_Eff_UIEff_LotteryUI_ItemGetWhiter") as GameObject;
                        GameObject tempInstImage2 = KKSingleton<KKUISystem>.Instance.InstantiateObject(go, tempInstImage.transform);
                        // Every glow child is renamed "TX", so code elsewhere can find it by a
                        // fixed name whatever the colour.
                        tempInstImage2.name = "TX";
                    }
                    else if (tempSpriteName[3] == "green")
                    {
                        GameObject go = Resources.Load("Effects/UI/PM_Eff_UIEff_LotteryUI_ItemGetGreen") as GameObject;
                        GameObject tempInstImage2 = KKSingleton<KKUISystem>.Instance.InstantiateObject(go, tempInstImage.transform);
                        tempInstImage2.name = "TX";
                    }
                    else if (tempSpriteName[3] == "blue")
                    {
                        GameObject go = Resources.Load("Effects/UI/PM_Eff_UIEff_LotteryUI_ItemGetBlue") as GameObject;
                        GameObject tempInstImage2 = KKSingleton<KKUISystem>.Instance.InstantiateObject(go, tempInstImage.transform);
                        tempInstImage2.name = "TX";
                    }
                    else if (tempSpriteName[3] == "purple")
                    {
                        GameObject go = Resources.Load("Effects/UI/PM_Eff_UIEff_LotteryUI_ItemGetPurple") as GameObject;
                        GameObject tempInstImage2 = KKSingleton<KKUISystem>.Instance.InstantiateObject(go, tempInstImage.transform);
                        tempInstImage2.name = "TX";
                    }
                    else if (tempSpriteName[3] == "orange")
                    {
                        GameObject go = Resources.Load("Effects/UI/PM_Eff_UIEff_LotteryUI_ItemGetOrange") as GameObject;
                        GameObject tempInstImage2 = KKSingleton<KKUISystem>.Instance.InstantiateObject(go, tempInstImage.transform);
                        tempInstImage2.name = "TX";
                    }
                    else if (tempSpriteName[3] == "red")
                    {
                        GameObject go = Resources.Load("Effects/UI/PM_Eff_UIEff_LotteryUI_ItemGetRed") as GameObject;
                        GameObject tempInstImage2 = KKSingleton<KKUISystem>.Instance.InstantiateObject(go, tempInstImage.transform);
                        tempInstImage2.name = "TX";
                    }


                    m_DicObjIcon_Ten[i] = tempInstImage;
                }
            }
            else if (KKSingleton<KKUIDataMgr>.Instance.m_LotteryMsgTen[i].cardId != 0)
            {
                Card card = new Card();
                card.cardId = KKSingleton<KKUIDataMgr>.Instance.m_LotteryMsgTen[i].cardId;
                card.star = 1;
                GameObject go = KKUICharacterReviewSlot.CreateByCardInfo(card, false);
                if (i != 10)
                {
                    go.transform.parent = m_KKLotteryResult.m_Obj[4].transform.Find("Pos/Pos" + (i + 1)).transform;
                }
                else
                {
                    go.transform.parent = m_KKLotteryResult.m_Obj[4].transform.Find("Pos/PosBoss").transform;
                }
                go.transform.localPosition = Vector3.zero;
                // Cards in the grid use scale 0.88, slightly larger than the 0.85 used for the
                // single card.
                go.transform.localScale = new Vector3(0.88f, 0.88f, 0.88f);

                if (go.transform.Find("UICharacterIconSet(Clone)"))
                {
                    // Both name and level labels are hidden in the grid; SetOne hides only the
                    // level label.
                    go.transform.Find("UICharacterIconSet(Clone)/NameLabel").gameObject.SetActive(false);
                    go.transform.Find("UICharacterIconSet(Clone)/LvLabel").gameObject.SetActive(false);
                }

                go.GetComponent<KKUICharacterReviewSlot>().SetStatusSprite(null);

                var tempSpriteName = go.transform.Find("BgSprite1").GetComponent<UISprite>().spriteName.Split('_');

                // Same tier rule as SetOne: for example "quality_bg_12" gives x = 12, which falls
                // in the 11–13 band and gets the orange glow.
                int x = int.Parse(tempSpriteName[2]);
                if (x == 0)
                {
                    x = 1;
                }

                if (x <= 1)
                {
                    // 设置图片
                    go.transform.Find("BgSprite1").GetComponent<UISprite>().spriteName = "quality_bg_" + x;
                    go.transform.Find("BgSprite").GetComponent<UISprite>().spriteName = "quality_frame_" + x;
                    GameObject go1 = Resources.Load("Effects/UI/PM_Eff_UIEff_LotteryUI_ItemGetWhiter") as GameObject;
                    GameObject tempInstImage2 = KKSingleton<KKUISystem>.Instance.InstantiateObject(go1, go.transform);
                    tempInstImage2.name = "TX";
                }
                else if (x > 1 && x <= 3)
                {
                    // 设置图片
                    go.transform.Find("BgSprite1").GetComponent<UISprite>().spriteName = "quality_bg_" + x;
                    go.transform.Find("BgSprite").GetComponent<UISprite>().spriteName = "quality_frame_" + x;
                    GameObject go1 = Resources.Load("Effects/UI/PM_Eff_UIEff_LotteryUI_ItemGetGreen") as GameObject;
                    GameObject tempInstImage2 = KKSingleton<KKUISystem>.Instance.InstantiateObject(go1, go.transform);
                    tempInstImage2.name = "TX";
                }
                else if (x > 3 && x <= 6)
                {
                    // 设置图片
                    go.transform.Find("BgSprite1").GetComponent<UISprite>().spriteName = "quality_bg_" + x;
                    go.transform.Find("BgSprite").GetComponent<UISprite>().spriteName = "quality_frame_" + x;
                    GameObject go1 = Resources.Load("Effects/UI/PM_Eff_UIEff_LotteryUI_ItemGetBlue") as GameObject;
                    GameObject tempInstImage2 = KKSingleton<KKUISystem>.Instance.InstantiateObject(go1, go.transform);
                    tempInstImage2.name = "TX";
                }
                else if (x > 6 && x <= 10)
                {
                    // 设置图片
                    go.transform.Find("BgSprite1").GetComponent<UISprite>().spriteName = "quality_bg_" + x;
                    go.transform.Find("BgSprite").GetComponent<UISprite>().spriteName = "quality_frame_" + x;
                    GameObject go1 = Resources.Load("Effects/UI/PM_Eff_UIEff_LotteryUI_ItemGetPurple") as GameObject;
                    GameObject tempInstImage2 = KKSingleton<KKUISystem>.Instance.InstantiateObject(go1, go.transform);
                    tempInstImage2.name = "TX";
                }
                else if (x > 10 && x <= 13)
                {
                    // 设置图片
                    go.transform.Find("BgSprite1").GetComponent<UISprite>().spriteName = "quality_bg_" + x;
                    go.transform.Find("BgSprite").GetComponent<UISprite>().spriteName = "quality_frame_" + x;
                    GameObject go1 = Resources.Load("Effects/UI/PM_Eff_UIEff_LotteryUI_ItemGetOrange") as GameObject;
                    GameObject tempInstImage2 = KKSingleton<KKUISystem>.Instance.InstantiateObject(go1, go.transform);
                    tempInstImage2.name = "TX";
                }
                else if (x > 13)
                {
                    // 设置图片
                    go.transform.Find("BgSprite1").GetComponent<UISprite>().spriteName = "quality_bg_" + x;
                    go.transform.Find("BgSprite").GetComponent<UISprite>().spriteName = "quality_frame_" + x;
                    GameObject go1 = Resources.Load("Effects/UI/PM_Eff_UIEff_LotteryUI_ItemGetRed") as GameObject;
                    GameObject tempInstImage2 = KKSingleton<KKUISystem>.Instance.InstantiateObject(go1, go.transform);
                    tempInstImage2.name = "TX";
                }

                m_DicObjIcon_Ten[i] = go;

                // The card is renamed to its petId; OnClickTenChangNameButton reads that name to
                // find the card, so the listener and the name must be set together.
                go.AddComponent<UIEventListener>();
                UIEventListener.Get(go).onClick = OnClickTenChangNameButton;
                go.name = KKSingleton<KKUIDataMgr>.Instance.m_LotteryMsgTen[i].petId.ToString();
            }
        }

        // Restarts the grid animation after every slot is built; background clicks change its
        // m_TenSpeed.
        m_KKLotteryResultRun.CloseRun1();
        m_KKLotteryResultRun.OpenRun1();
    }

    /// <summary>
    /// Dispatches on the card object's name. A numeric petId opens the keep-or-redraw window for
    /// the matching entry in the light temple's m_DicCardTen and then renames the card to "1".
    /// After that, further clicks only show the ACTIVITY_TITLE_122 popup. A petId of 0 gives the
    /// name "0" and shows ACTIVITY_TITLE_123 instead of opening the window.
    /// </summary>
    private void OnClickTenChangNameButton(GameObject obj)
    {
        switch (obj.name)
        {
            case "0":
                {
                    KKPopupWindow.ShowPopupWindow(Localization.Get("ACTIVITY_TITLE_123"));
                }
                break;

            case "1":
                {
                    KKPopupWindow.ShowPopupWindow(Localization.Get("ACTIVITY_TITLE_122"));
                }
                break;

            default:
                {
                    // long.Parse throws if the name is not numeric. When no key matches, no window
                    // opens, but the card is still renamed to "1".
                    foreach (long i in KKSingleton<KKUISystem>.Instance.m_KKLightTempleMgr.m_DicCardTen.Keys)
                    {
                        if (i == long.Parse(obj.name))
                        {
                            // Stored before the window opens, because the NoChangName callback has
                            // no argument and reads the pet from this field.
                            m_TenPetId = i;
                            string characterName = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(i).m_name;
                            KKGetCharacterWindow.Create(KKSingleton<KKUISystem>.Instance.m_KKLightTempleMgr.m_DicCardTen[i], characterName, YesChangName, NoChangName);
                        }
                    }

                    obj.name = "1";
                }
                break;
        }
    }

    /// <summary>
    /// Fades in the repeat button and the panel at m_Obj[5] from alpha 0 to 1 over one second. It
    /// then writes the repeat code, the draw label and the cost for the current style, and shows
    /// the gold icon (m_Obj[2]) or the other currency icon (m_Obj[1]).
    /// </summary>
    public void SetUIData()
    {
        m_KKLotteryResult.m_Obj[0].SetActive(true);
        m_KKLotteryResult.m_Obj[5].SetActive(true);

        m_KKLotteryResult.m_Obj[0].GetComponent<UIPanel>().alpha = 0f;
        // A new tween component is added on every call and drives the panel's alpha through
        // m_uiPanelCS.
        NGUIPanelTweenAlpha a = m_KKLotteryResult.m_Obj[0].AddComponent<NGUIPanelTweenAlpha>();
        a.m_toAlpha = 1f;
        a.m_time = 1f;

        a.m_uiPanelCS = m_KKLotteryResult.m_Obj[0].GetComponent<UIPanel>();

        m_KKLotteryResult.m_Obj[5].GetComponent<UIPanel>().alpha = 0f;
        NGUIPanelTweenAlpha a1 = m_KKLotteryResult.m_Obj[5].AddComponent<NGUIPanelTweenAlpha>();
        a1.m_toAlpha = 1f;
        a1.m_time = 1f;

        a1.m_uiPanelCS = m_KKLotteryResult.m_Obj[5].GetComponent<UIPanel>();

        switch (KKSingleton<KKUIDataMgr>.Instance.m_LotteryResultStyle)
        {
            case LotteryResultStyle.SHOW_GOLD_ONE:

                m_KKLotteryResult.m_Obj[2].SetActive(true);
                // The digit written to this label uses the same 1–6 numbering that AgainButton
                // switches on: gold one 1, gold ten 2, diamond one 3, diamond ten 4, VIP one 5,
                // VIP ten 6.
                m_KKLotteryResult.m_Label[0].text = "1";
                m_KKLotteryResult.m_Label[1].text = Localization.Get("ACTIVITY_TITLE_119");

                // Loops over the keys to find the shop entry for this style: key 0 for gold one,
                // up to key 5 for VIP ten. If the key is missing, the cost label keeps its old
                // text.
                foreach (int i in KKSingleton<KKUISystem>.Instance.m_ShopClickDate.Keys)
                {
                    if (i == 0)
                    {
                        m_KKLotteryResult.m_Label[2].text = KKSingleton<KKUISystem>.Instance.m_ShopClickDate[i].expendCount.ToString();
                    }
                }

                break;

            case LotteryResultStyle.SHOW_GOLD_TEN:
                m_KKLotteryResult.m_Obj[2].SetActive(true);
                m_KKLotteryResult.m_Label[0].text = "2";
                m_KKLotteryResult.m_Label[1].text = Localization.Get("ACTIVITY_TITLE_120");

                foreach (int i in KKSingleton<KKUISystem>.Instance.m_ShopClickDate.Keys)
                {
                    if (i == 1)
                    {
                        m_KKLotteryResult.m_Label[2].text = KKSingleton<KKUISystem>.Instance.m_ShopClickDate[i].expendCount.ToString();
                    }
                }

                break;

            case LotteryResultStyle.SHOW_DIAMOND_ONE:
                m_KKLotteryResult.m_Obj[1].SetActive(true);
                m_KKLotteryResult.m_Label[0].text = "3";
                m_KKLotteryResult.m_Label[1].text = Localization.Get("ACTIVITY_TITLE_119");

                foreach (int i in KKSingleton<KKUISystem>.Instance.m_ShopClickDate.Keys)
                {
                    if (i == 2)
                    {
                        m_KKLotteryResult.m_Label[2].text = KKSingleton<KKUISystem>.Instance.m_ShopClickDate[i].expendCount.ToString();
                    }
                }

                break;

            case LotteryResultStyle.SHOW_DIAMOND_TEN:
                m_KKLotteryResult.m_Obj[1].SetActive(true);
                m_KKLotteryResult.m_Label[0].text = "4";
                m_KKLotteryResult.m_Label[1].text = Localization.Get("ACTIVITY_TITLE_120");

                foreach (int i in KKSingleton<KKUISystem>.Instance.m_ShopClickDate.Keys)
                {
                    if (i == 3)
                    {
                        m_KKLotteryResult.m_Label[2].text = KKSingleton<KKUISystem>.Instance.m_ShopClickDate[i].expendCount.ToString();
                    }
                }

                break;

            case LotteryResultStyle.SHOW_VIP_ONE:
                m_KKLotteryResult.m_Obj[1].SetActive(true);
                m_KKLotteryResult.m_Label[0].text = "5";
                m_KKLotteryResult.m_Label[1].text = Localization.Get("ACTIVITY_TITLE_119");

                foreach (int i in KKSingleton<KKUISystem>.Instance.m_ShopClickDate.Keys)
                {
                    if (i == 4)
                    {
                        m_KKLotteryResult.m_Label[2].text = KKSingleton<KKUISystem>.Instance.m_ShopClickDate[i].expendCount.ToString();
                    }
                }

                break;

            case LotteryResultStyle.SHOW_VIP_TEN:
                m_KKLotteryResult.m_Obj[1].SetActive(true);
                m_KKLotteryResult.m_Label[0].text = "6";
                m_KKLotteryResult.m_Label[1].text = Localization.Get("ACTIVITY_TITLE_120");

                foreach (int i in KKSingleton<KKUISystem>.Instance.m_ShopClickDate.Keys)
                {
                    if (i == 5)
                    {
                        m_KKLotteryResult.m_Label[2].text = KKSingleton<KKUISystem>.Instance.m_ShopClickDate[i].expendCount.ToString();
                    }
                }

                break;
        }
    }

    /// <summary>
    /// Destroys the ball effect unless a repeated ten-draw is pending, then closes the window only
    /// while m_Close is still true.
    /// </summary>
    private void OnClickCloseButton(GameObject obj)
    {
        if (!KKSingleton<KKUIDataMgr>.Instance.m_bLotteryResultAgain)
        {
            foreach (int i in m_DicObjIcon1.Keys)
            {
                if (m_DicObjIcon1[i] != null)
                {
                    Object.Destroy(m_DicObjIcon1[i]);
                }
            }

            m_DicObjIcon1.Clear();
        }
        if (m_Close)
        {
            CloseUI();

        }
    }

    /// <summary>
    /// Removes the window through KKUISystem and broadcasts a null tutorial-finished message. It
    /// runs both on close and at the start of AgainButton.
    /// </summary>
    public void CloseUI()
    {
        KKSingleton<KKUISystem>.Instance.DelUI("KKLotteryResult");
        Messenger.Broadcast<KKTutorialInfo>(KKMacro.CST_FINISHED_TUTORIAL, null);
    }

    public override void Close()
    {

    }

    //每10连抽点击后加速
    private void OnClickBgButton(GameObject obj)
    {
        m_KKLotteryResultRun.m_TenSpeed = 0.05f;
    }

    //再抽一次
    private void OnClickAgainButton(GameObject obj)
    {
        int type = int.Parse(obj.transform.Find("data").GetComponent<UILabel>().text);
        m_AgainType = type;
        if (obj.transform.Find("Icon1").gameObject.active)
        {
            if (KKSingleton<KKUISystem>.Instance.OpenRechargeDiamond(int.Parse(obj.transform.Find("Num").GetComponent<UILabel>().text)))
            {
                AgainButton();
            }
        }
        else
        {
            if (KKSingleton<KKUISystem>.Instance.OpenRechargeGold(int.Parse(obj.transform.Find("Num").GetComponent<UILabel>().text)))
            {
                AgainButton();
            }
        }
    }

    /// <summary>
    /// Repeats the draw. It closes this window first, spawns the transition object under the UI
    /// root so it survives the close, sends the summon request for m_AgainType and records the
    /// style for the next result screen. An m_AgainType outside 1–6 sends nothing and leaves the
    /// style unchanged.
    /// </summary>
    private void AgainButton()
    {
        CloseUI();

        GameObject MainObj = Resources.Load("Windows/KKLotteryResultIcon1") as GameObject;

        foreach (int i in m_DicObjIcon_Again.Keys)
        {
            if (m_DicObjIcon_Again[i] != null)
            {
                Object.Destroy(m_DicObjIcon_Again[i]);
            }
        }

        m_DicObjIcon_Again.Clear();


        // Tracked in m_DicObjIcon_Again so the next Init or AgainButton destroys it once the new
        // result screen takes over.
        GameObject go = KKSingleton<KKUISystem>.Instance.InstantiateObject(MainObj, KKSingleton<KKUISystem>.Instance.parentTran);

        m_DicObjIcon_Again[0] = go;

        switch (m_AgainType)
        {
            case 1:
                SummonHeroCS req1 = new SummonHeroCS();
                // Mode 2 is sent for the gold codes (1 and 2), mode 1 for the diamond codes (3 and
                // 4) and mode 3 for the VIP codes (5 and 6). Single draws use request 7201 and
                // ten-draws use 7202.
                req1.mode = 2;
                HttpMgr.HttpCmdRequest<SummonHeroCS>(KKNetworkProtocol.ProtocolId.E_RECHARGE_HERO_ONE_MSG_7201, req1, true);
                KKSingleton<KKUIDataMgr>.Instance.m_LotteryResultStyle = LotteryResultStyle.SHOW_GOLD_ONE;
                break;

            case 2:
                SummonHeroTenCS req2 = new SummonHeroTenCS();
                req2.mode = 2;
                HttpMgr.HttpCmdRequest<SummonHeroTenCS>(KKNetworkProtocol.ProtocolId.E_RECHARGE_HERO_TEN_MSG_7202, req2, true);
                KKSingleton<KKUIDataMgr>.Instance.m_LotteryResultStyle = LotteryResultStyle.SHOW_GOLD_TEN;
                // Only ten-draws set the repeat flag, so the next SetBallGo skips the ball for
                // them; single draws replay the full reveal.
                KKSingleton<KKUIDataMgr>.Instance.m_bLotteryResultAgain = true;
                break;

            case 3:
                SummonHeroCS req3 = new SummonHeroCS();
                req3.mode = 1;
                HttpMgr.HttpCmdRequest<SummonHeroCS>(KKNetworkProtocol.ProtocolId.E_RECHARGE_HERO_ONE_MSG_7201, req3, true);
                KKSingleton<KKUIDataMgr>.Instance.m_LotteryResultStyle = LotteryResultStyle.SHOW_DIAMOND_ONE;
                break;

            case 4:
                SummonHeroTenCS req4 = new SummonHeroTenCS();
                req4.mode = 1;
                HttpMgr.HttpCmdRequest<SummonHeroTenCS>(KKNetworkProtocol.ProtocolId.E_RECHARGE_HERO_TEN_MSG_7202, req4, true);
                KKSingleton<KKUIDataMgr>.Instance.m_LotteryResultStyle = LotteryResultStyle.SHOW_DIAMOND_TEN;
                KKSingleton<KKUIDataMgr>.Instance.m_bLotteryResultAgain = true;
                break;

            case 5:
                SummonHeroCS req5 = new SummonHeroCS();
                req5.mode = 3;
                HttpMgr.HttpCmdRequest<SummonHeroCS>(KKNetworkProtocol.ProtocolId.E_RECHARGE_HERO_ONE_MSG_7201, req5, true);
                KKSingleton<KKUIDataMgr>.Instance.m_LotteryResultStyle = LotteryResultStyle.SHOW_VIP_ONE;
                break;

            case 6:
                SummonHeroTenCS req6 = new SummonHeroTenCS();

                req6.mode = 3;
                HttpMgr.HttpCmdRequest<SummonHeroTenCS>(KKNetworkProtocol.ProtocolId.E_RECHARGE_HERO_TEN_MSG_7202, req6, true);
                KKSingleton<KKUIDataMgr>.Instance.m_LotteryResultStyle = LotteryResultStyle.SHOW_VIP_TEN;
                KKSingleton<KKUIDataMgr>.Instance.m_bLotteryResultAgain = true;
                break;
        }
    }

    //保留
    private void YesChangName()
    {

    }

    //重抽
    private void NoChangName()
    {
        foreach (long i in KKSingleton<KKUISystem>.Instance.m_KKLightTempleMgr.m_DicCardTen.Keys)
        {
            if (i == m_TenPetId)
            {
                KKCharacterDataMgr.SharedInstance().RemovePbCard(i);
            }
        }
    }

    /// <summary>
    /// Hides the ball effect objects without destroying them. The entries stay in m_DicObjIcon1, so
    /// the next fresh SetBallGo or close still destroys them.
    /// </summary>
    public void ClearDictionaryDate()
    {
        foreach (int i in m_DicObjIcon1.Keys)
        {
            if (m_DicObjIcon1[i] != null)
            {
                m_DicObjIcon1[i].gameObject.SetActive(false);
            }
        }
    }
}
