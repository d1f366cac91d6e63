/*
 * Shows a tiered paid-reward event window with one type button per tier. The server event data
 * builds the buttons, and picking a tier arrives as a broadcast that refills the reward grid and
 * the action button. The action button either requests that tier's award or sends the player to
 * the shop, and the claim response updates the tier's state in place. A once-per-second countdown
 * closes the window at zero, and a banner texture is loaded from a local file or downloaded and
 * saved.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using protocol;
using KKNetworkProtocol;
using System;
using System.IO;
/// <summary>
/// 翻牌本体
/// </summary>
public class KKFlickerWin : KKUIWindow
{
    public GameObject RewardItem;
    public UIGrid RewardGrid;
    public GameObject TypeBtn;
    public UIGrid TypeBtnGrid;
    public GameObject CloseBtn;
    public GameObject OptionBtn;
    public UISprite SpBtn;
    public UILabel LbBtn;
    public UITexture TexBlock;
    public UILabel LbTimeOver;
    // texture load path
    string m_loadTexPath = "http://cdn.example/res/upload/";

    /// <summary>
    /// Remaining seconds of the event, taken from the server's lastTime and decremented once per
    /// tick by TimeGoFun.
    /// </summary>
    private long m_time;
    /// <summary>
    /// Event snapshot from the last InitTypeBtns call; its accpay entry for a tier is set to
    /// finished when a claim succeeds.
    /// </summary>
    private AccPaGetEventSC m_data;
    /// <summary>
    /// Set only by InitWin, so it stays null until a tier is first selected; OptionBtnClick ignores
    /// clicks until then.
    /// </summary>
    private KKFlickerTypeBtn m_curSelect;

    private void OnEnable()
    {
        // Tier selection reaches InitWin through this broadcast, which carries the selected type
        // button.
        Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
        Messenger.AddListener<KKFlickerTypeBtn>(KKMacro.CST_FLICTER_SELECT_ITEM, this.InitWin);
    }
    private void OnDisable()
    {
        Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
        Messenger.RemoveListener<KKFlickerTypeBtn>(KKMacro.CST_FLICTER_SELECT_ITEM, this.InitWin);
        // Stops the countdown while the window is disabled; only InitTypeBtns starts it again.
        CancelInvoke("TimeGoFun");
    }
    void Start()
    {
        UIEventListener.Get(CloseBtn).onClick = (go)=>{
            KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_FLICKER);
        };
        UIEventListener.Get(OptionBtn).onClick = OptionBtnClick;
        // The currency panel stays hidden for the life of this window and is shown again in
        // OnDestroy.
        Messenger.Broadcast<bool>(KKMacro.CST_HIDE_CURRENCY_PANEL, true);
    }

    void OnDestroy()
    {
        Messenger.Broadcast<bool>(KKMacro.CST_HIDE_CURRENCY_PANEL, false);
    }

    public static KKFlickerWin Create()
    {
        // Instantiates the prefab and registers it with the window manager; if registration fails
        // the instance is destroyed and null is returned, so callers must check the result.
        GameObject mFlickerWindow = GameObject.Instantiate(Resources.Load("Flicker/KKFlicker")) as GameObject;
        mFlickerWindow.transform.localPosition = Vector3.zero;
        mFlickerWindow.transform.localScale = Vector3.one;
        if (!KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_FLICKER, mFlickerWindow))
        {
            Destroy(mFlickerWindow);
            return null;
        }
        return mFlickerWindow.GetComponent<KKFlickerWin>();
    }
    private void OptionBtnClick(GameObject go)
    {
        if (m_curSelect == null || m_curSelect.Data == null)
        {
            return;
        }
        // A claimable tier sends a claim request with its index, an unpaid tier opens the shop and
        // closes this window, and any other state does nothing.
        if (m_curSelect.Data.BtnState == (int)protocol.FisrtPayID.KOPT_GETAWARD_CAN)
        {
            AccPayGetAwardCS mGetAwardCS = new AccPayGetAwardCS();
            mGetAwardCS.index = m_curSelect.Data.Index;
            HttpMgr.HttpCmdRequest<AccPayGetAwardCS>(ProtocolId.E_FLICKER_ACTIVITY_CHOOSE_7111, mGetAwardCS, true);
        }
        else if (m_curSelect.Data.BtnState == (int)protocol.FisrtPayID.KOPT_GETAWARD_NONE)
        {
            KKSingleton<KKUISystem>.Instance.ShowUI("KKShop");
            KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_FLICKER);
        }
    }
    public void InitTypeBtns(AccPaGetEventSC mAccPaGetEventSC)
    {
        if (mAccPaGetEventSC == null)
        {
            return;
        }
        m_data = mAccPaGetEventSC;
        Reset();
        // accpay and dropList are read with the same index as accpayNeedMoney, so both must have
        // at least as many entries.
        for (int i = 0; i < mAccPaGetEventSC.accpayNeedMoney.Count; i++)
        {
            GameObject mTypeBtn = NGUITools.AddChild(TypeBtnGrid.gameObject, TypeBtn);
            mTypeBtn.SetActive(true);
            mTypeBtn.name = "typeBtn" + i;
            KKFlickerTypeBtn mKKFlickerTypeBtn = mTypeBtn.GetComponent<KKFlickerTypeBtn>();
            FlickerItemData mFlickerItemData = new FlickerItemData();
            mFlickerItemData.Index = i;
            mFlickerItemData.CurMoney = mAccPaGetEventSC.accpayMoney;
            mFlickerItemData.NeedMoney = mAccPaGetEventSC.accpayNeedMoney[i];
            mFlickerItemData.BtnState = mAccPaGetEventSC.accpay[i];
            mFlickerItemData.Rewards = mAccPaGetEventSC.dropList[i];
            mKKFlickerTypeBtn.Init(mFlickerItemData);
            // The last tier's click handler is called in code, so the last tier starts out
            // selected.
            if (i == mAccPaGetEventSC.accpayNeedMoney.Count - 1)
            {
                mKKFlickerTypeBtn.ClickObj(null);
            }

        }
        TypeBtnGrid.repositionNow = true;
        // With zero or one tier the selector row is hidden; Reset shows it again on the next call.
        if (mAccPaGetEventSC.accpayNeedMoney.Count <= 1)
        {
            TypeBtnGrid.gameObject.SetActive(false);
        }
        m_time = mAccPaGetEventSC.lastTime;
        LbTimeOver.text = TimeLabel(m_time);
        // A zero delay makes the first tick run at once, so the shown time drops by one second
        // right away.
        InvokeRepeating("TimeGoFun", 0, 1);
        StartCoroutine(SetBlockTex(mAccPaGetEventSC.icon));
    }

    private void TimeGoFun()
    {

        // At zero the tick stops, a close-main-icon message is broadcast, and the window closes.
        if (m_time <= 0)
        {
            CancelInvoke("TimeGoFun");
            Messenger.Broadcast(KKMacro.CST_CLOSE_MIANUI_ICON);
            KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_FLICKER);
        }
        else
        {
            m_time--;
            LbTimeOver.text = TimeLabel(m_time);
        }
    }

    public string TimeLabel(long Time)
    {
        // Whole days are split off first, e.g. 90061 gives 1 day and 3661 seconds, which formats
        // as "01:01:01" after the day count and its label; 3725 gives "01:02:05".
        int day = (int)(Time / 86400);
        if (day > 0) Time = Time % 86400;
        string aa = string.Format("{0:D2}:{1:D2}:{2:D2}", (int)(Time / 3600), (int)((Time / 60) % 60), (int)(Time % 60));
        return day > 0 ? day + Localization.Get("REGN_TITLE_16") + aa : aa;
    }
    System.Collections.IEnumerator SetBlockTex(string name)
    {
        // read texture from web
        string path = m_loadTexPath + name + ".jpg";
        string localPath = "/AssetBundles/Textures/" + name + ".jpg";
     
        // A saved copy under the local path is used when present; otherwise the image is
        // downloaded, and on an error or an empty body the texture is left unchanged.
        if (File.Exists(KKFileUtils.GetFilePath(localPath)))
        {
            TexBlock.mainTexture = KKFileUtils.CreateTextureFromFile(name+".jpg");
            TexBlock.MakePixelPerfect();
        }
        else
        {
            WWW www = new WWW(path);
            yield return www;
            if (!string.IsNullOrEmpty(www.error) || www.bytes == null || www.bytes.Length == 0)
            {
                yield break;
            }
            // The downloaded bytes are written under the app data path so later opens can find the
            // file.
            File.WriteAllBytes(KKAppManager.GetDataPath() + localPath, www.bytes);
            TexBlock.mainTexture = www.texture;
            TexBlock.MakePixelPerfect();
        }

    }

    /// <summary>
    /// 当点击类型按钮时刷新奖项
    /// </summary>
    private void InitWin(KKFlickerTypeBtn mKKFlickerTypeBtn)
    {
        m_curSelect = mKKFlickerTypeBtn;
        // Rewards of the previous selection are destroyed before the new tier's items are added.
        NGUITools.DestroyChildren(RewardGrid.transform);
        for (int i = 0; i < mKKFlickerTypeBtn.Data.Rewards.rewardItems.Count; i++)
        {
            var item = mKKFlickerTypeBtn.Data.Rewards.rewardItems[i];
            GameObject mRewardItem = NGUITools.AddChild(RewardGrid.gameObject, RewardItem);
            mRewardItem.SetActive(true);
            mRewardItem.name = "item" + i;
            // Create item UI
            KKItemWithNum rewardItem = mRewardItem.GetComponent<KKItemWithNum>();
            rewardItem.Init(item.itemId,item.itemCount);
        }
        RewardGrid.repositionNow = true;
        // The option button is refreshed on every selection, because each tier has its own state.
        InitOptionBtn(mKKFlickerTypeBtn.Data);
    }
    /// <summary>
    /// 初始化操作按钮
    /// </summary>
    private void InitOptionBtn(FlickerItemData mFlickerItemData)
    {
        // Claimable and unpaid states use the normal sprite and finished uses a gray one; the
        // unpaid label shows what is still needed, e.g. need 100 with 30 paid shows 70. Other
        // states leave the button as it was.
        if (mFlickerItemData.BtnState == (int)protocol.FisrtPayID.KOPT_GETAWARD_CAN)
        {
            SpBtn.ResetOriginAtlas();
            LbBtn.text = Localization.Get("PROMPTLY_GET");

        }
        else if (mFlickerItemData.BtnState == (int)protocol.FisrtPayID.KOPT_GETAWARD_FINISH)
        {
            SpBtn.SetGray();
            LbBtn.text = Localization.Get("KKDRAGONCORRIDOR_TITLE_29");

        }
        else if (mFlickerItemData.BtnState == (int)protocol.FisrtPayID.KOPT_GETAWARD_NONE)
        {
            SpBtn.ResetOriginAtlas();
            LbBtn.text = string.Format(Localization.Get("PROMPTLY_PAY"), mFlickerItemData.NeedMoney - mFlickerItemData.CurMoney);

        }
    }

    private void Reset()
    {
        // The grid is re-activated in case an earlier call with one tier hid it.
        TypeBtnGrid.gameObject.SetActive(true);
        NGUITools.DestroyChildren(TypeBtnGrid.transform);
        
    }
    private void NetworkProc(KKProtocol.RspMsgCntx msgCntx)
    {
        switch (msgCntx.msgType)
        {
            case ProtocolId.E_FLICKER_ACTIVITY_CHOOSE_7111:
                // On failure the server's error message is shown in a popup and the tier state is
                // not changed.
                if (msgCntx.code != (int)ErrorType.SUCCESS)
                {
                    ErrSC mErrSC = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(mErrSC.msg);
                }
                else
                {
                    AccPayGetAwardSC mAccPayGetAwardSC = new AccPayGetAwardSC();
                    KKProtocol.PBDeserialize<AccPayGetAwardSC>(mAccPayGetAwardSC, msgCntx.cmd);
                    // The tier is marked finished both in the event snapshot and in the selected
                    // button's data, so later reselection shows it correctly.
                    m_data.accpay[m_curSelect.Data.Index] = (int)protocol.FisrtPayID.KOPT_GETAWARD_FINISH;
                    m_curSelect.Data.BtnState = (int)protocol.FisrtPayID.KOPT_GETAWARD_FINISH;
                    InitOptionBtn(m_curSelect.Data);
                }
                break;

            case ProtocolId.E_GET_CHARACTER_LIST_1401:
                GetCardsSC mGetCardsSC = new GetCardsSC();
                KKProtocol.PBDeserialize<GetCardsSC>(mGetCardsSC, msgCntx.cmd);
                // Opens one character window for each non-null card, using the local character
                // name for its id.
                for (int i = 0; i < mGetCardsSC.cards.Count; i++)
                {
                    if (mGetCardsSC.cards[i] != null)
                    {
                        string name = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(mGetCardsSC.cards[i].id).m_name;
                        KKGetCharacterWindow.Create(mGetCardsSC.cards[i], name, null, null);
                    }
                }
                break;

            default: break;
        }
    }
}
/// <summary>
/// Per-tier data passed to a type button; Index points into the event's arrays, and CurMoney holds
/// the same paid total for every tier.
/// </summary>
public class FlickerItemData
{
    public int Index;
    public int NeedMoney;
    public int CurMoney;
    public int BtnState;
    public DropItems Rewards;
}
