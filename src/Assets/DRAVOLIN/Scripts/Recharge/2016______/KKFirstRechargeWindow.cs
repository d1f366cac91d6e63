/*
 * Builds the three-tier first-recharge popup from the shared first-recharge data and handles
 * recharge, reward and character-list network replies. Create instantiates the prefab and fills it
 * at once: UpdateSortRechargePanel turns each tier's state and price into a KKFirstData, sorts
 * them, and gives each in turn the next free panel and button. It sets each button's texture by
 * the price's rank and adds an effect chosen by price. The three button listeners only swap which
 * tab background is hidden. The network handler is subscribed while the window is enabled, and the
 * static instance is cleared when the window is disabled.
 */
using protocol;
using KKNetworkProtocol;
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

/*
 * @brief 欢乐翻翻翻窗口
 */

public class KKFirstRechargeWindow : MonoBehaviour
{
    /// <summary>
    /// 第一个充值面板
    /// </summary>
    public GameObject m_firstPanel = null;

    /// <summary>
    /// 第二个充值面板
    /// </summary>
    public GameObject m_secondPanel = null;

    /// <summary>
    /// 第三个充值面板
    /// </summary>
    public GameObject m_thirdPanel = null;


    /// <summary>
    /// 第一个充值按钮
    /// </summary>
    public GameObject m_firstBtn = null;

    /// <summary>
    /// 第二个充值按钮
    /// </summary>
    public GameObject m_secondBtn = null;

    /// <summary>
    /// 第三个充值按钮
    /// </summary>
    public GameObject m_thirdBtn = null;

    /// <summary>
    /// 关闭按钮
    /// </summary>
    public GameObject m_closeBtn = null;

    /// <summary>
    /// 第一个充值按钮图标
    /// </summary>
    public GameObject m_firstBtnbg = null;

    /// <summary>
    /// 第二个充值按钮图标
    /// </summary>
    public GameObject m_m_secondBtnbg = null;

    /// <summary>
    /// 第三个充值按钮图标
    /// </summary>
    public GameObject m_thirdBtnbg = null;
    /// <summary>
    /// Pool of panels not yet given a tier; ClearFirstRechargeList refills it in first, second,
    /// third order and UpdateSortRechargePanel removes each panel once it is used.
    /// </summary>
    public List<GameObject> m_firstRechargeList = new List<GameObject>();
    /// <summary>
    /// Pool of buttons not yet assigned, refilled and used up the same way as the panel pool, so
    /// the nth sorted tier gets the nth button.
    /// </summary>
    public List<GameObject> m_rechargeBtnList = new List<GameObject>();
    public int m_isGetRecharge = 0;
    private static KKFirstRechargeWindow m_self;
    /// <summary>
    /// Copied from fristpayMoney on each panel update.
    /// </summary>
    public int m_rechargeMoney = 0;
    /// <summary>
    /// Every tier price in ascending order; RechargeIndex looks prices up here to pick the button
    /// texture.
    /// </summary>
    public List<int> m_sortNeedMoneyList = new List<int>();
    /// <summary>
    /// 获取单列
    /// </summary>
    public static KKFirstRechargeWindow GetInstance()
    {
        // Null until Start runs and again after OnDisable, so callers must check the result.
        return m_self;
    }

    /// <summary>
    /// start
    /// </summary>
    private void Start()
    {
        // Start runs after Create has already called UpdateSortRechargePanel, so the instance is
        // published only once the panels are filled.
        m_self = this;
        // The click handlers are wired once here; UpdateSortRechargePanel changes only textures
        // and toggle targets, not these handlers.
        UIEventListener.Get(m_closeBtn).onClick = this.CloseListen;
        UIEventListener.Get(m_firstBtn).onClick = this.FirstBtnListen;
        UIEventListener.Get(m_secondBtn).onClick = this.SecondBtnListen;
        UIEventListener.Get(m_thirdBtn).onClick = this.ThirdBtnListen;
    }

    /// <summary>
    /// OnEnable
    /// </summary>
    void OnEnable()
    {
        Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, this.NetworkProc);
    }

    /// <summary>
    /// OnDisable
    /// </summary>
    void OnDisable()
    {
        Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, this.NetworkProc);
        // Destroying the window with the close button also passes through here, which unsubscribes
        // the handler and stops GetInstance from returning a destroyed window.
        m_self = null;
    }

    /// <summary>
    /// 创建欢乐翻牌窗口
    /// </summary>
    public static void Create()
    {
        GameObject mFirstRechargeWindow = GameObject.Instantiate(Resources.Load("FirstRecharge/FirstRechargeWindow_UI Root")) as GameObject;
        mFirstRechargeWindow.transform.localPosition = new Vector3(-20, 500, -200);
        mFirstRechargeWindow.transform.localScale = Vector3.one;
        Messenger.Broadcast(KKMacro.CST_UIWINDOW_CREATE);
        KKFirstRechargeWindow mKKFirstRechargeWindow = mFirstRechargeWindow.GetComponent<KKFirstRechargeWindow>();
        // The panels are filled here rather than in Start, so KKFirstRechargeData must already
        // hold the event data from SetFirstPay when Create is called; otherwise reading its fields
        // fails.
        mKKFirstRechargeWindow.UpdateSortRechargePanel();
    }

    /// <summary>
    /// 清除第一次充值缓存
    /// </summary>
    void ClearFirstRechargeList()
    {
        for (int i = 0; i < m_firstRechargeList.Count; i++)
        {
            m_firstRechargeList.Remove(m_firstRechargeList[i]);
        }
        // After clearing, both pools are rebuilt in a fixed order that the tier assignment relies
        // on, and the price list is emptied so it can be rebuilt from the current data.
        m_firstRechargeList.Clear();
        m_firstRechargeList.Add(m_firstPanel);
        m_firstRechargeList.Add(m_secondPanel);
        m_firstRechargeList.Add(m_thirdPanel);

        for (int i = 0; i < m_rechargeBtnList.Count; i++)
        {
            m_rechargeBtnList.Remove(m_rechargeBtnList[i]);
        }
        m_rechargeBtnList.Clear();
        m_rechargeBtnList.Add(m_firstBtn);
        m_rechargeBtnList.Add(m_secondBtn);
        m_rechargeBtnList.Add(m_thirdBtn);
        m_sortNeedMoneyList.Clear();
    }

    /// <summary>
    /// 充值排序
    /// </summary>
    void FirstRechargeSort(List<KKFirstData> list)
    {
        // Orders by numeric state value first and by original index within the same state. For
        // example, states 1, 0, 0 at indices 0, 1, 2 come out in index order 1, 2, 0.
        list.Sort(delegate(KKFirstData x, KKFirstData y)
        {
            if (x.m_rechargeState == y.m_rechargeState && x.m_index < y.m_index)
            {
                return x.m_index < y.m_index ? -1 : 1;
            }
            return x.m_rechargeState < y.m_rechargeState ? -1 : 1;
        });
    }

    //第一关键字qsort
    void SortNeedMoneyList(List<int> list)
    {
        // Sorts the prices in ascending order, so a price's position in the list is its rank among
        // the tiers.
        list.Sort(delegate(int x, int y)
        {
            return x < y ? -1 : 1;
        });
    }
    /// <summary>
    /// 更新符合充值条件的按钮
    /// </summary>
    void UpdateSortRechargePanel()
    {
        // Closes the shop UI and resets the tab backgrounds to the state where the first button is
        // selected, the same as FirstBtnListen.
        KKSingleton<KKUISystem>.Instance.DelUI("KKShop");
        m_firstBtnbg.SetActive(false);
        m_m_secondBtnbg.SetActive(true);
        m_thirdBtnbg.SetActive(true);
        ClearFirstRechargeList();
        FristPayEventSC mFristPayEventSC = KKFirstRechargeData.GetInstance().m_firstPaySC;
        List<KKFirstData> mFirstDataList = new List<KKFirstData>();
        m_rechargeMoney = mFristPayEventSC.fristpayMoney;
        // fristpayNeedMoney is read with the same index, so it must have at least as many entries
        // as fristpay.
        for (int i = 0; i < mFristPayEventSC.fristpay.Count; i++)
        {
            KKFirstData tempFisrt = new KKFirstData();
            tempFisrt.m_rechargeState = mFristPayEventSC.fristpay[i];
            tempFisrt.m_rechargePrice = mFristPayEventSC.fristpayNeedMoney[i];
            tempFisrt.m_index = i;
            mFirstDataList.Add(tempFisrt);
            m_sortNeedMoneyList.Add(mFristPayEventSC.fristpayNeedMoney[i]);
        }
        // The price list must be sorted before the loop below, because RechargeIndex reads it
        // while setting textures.
        SortNeedMoneyList(m_sortNeedMoneyList);
        FirstRechargeSort(mFirstDataList);
        // Each sorted tier takes the first remaining panel and the first remaining button, since
        // the inner loops always break on their first element, and removes both from the pools;
        // the three branches do the same work. For example, prices 68, 6, 168 whose states sort
        // them as 6, 168, 68 give the first button texture index 0, the second 2 and the third 1.
        // Tiers after the third find empty pools and are skipped.
        for (int i = 0; i < mFirstDataList.Count; i++)
        {
            if (mFirstDataList[i].m_rechargeState == (int)protocol.FisrtPayID.KOPT_GETAWARD_CAN)//可领取
            {
                for (int j = 0; j < m_firstRechargeList.Count; j++)
                {
                    KKFirstRechargePanel mKKFirstRechargePanel = m_firstRechargeList[j].GetComponent<KKFirstRechargePanel>();
                    mKKFirstRechargePanel.m_getRecharge = mFirstDataList[i].m_rechargeState;
                    mKKFirstRechargePanel.m_fristpayNeedMoney = mFirstDataList[i].m_rechargePrice;
                    for (int k = 0; k < m_rechargeBtnList.Count; k++)
                    {
                        m_rechargeBtnList[k].GetComponentInChildren<UITexture>().mainTexture = Resources.Load(string.Format("Texture/FirstRecharge/recharge_bg_{0}", RechargeIndex(mKKFirstRechargePanel.m_fristpayNeedMoney))) as Texture2D;
                        // Points the button's toggle target at this panel, so selecting the button
                        // shows this tier's panel.
                        m_rechargeBtnList[k].GetComponent<UIToggledObjects>().activate[0] = m_firstRechargeList[j];
                        m_rechargeBtnList.Remove(m_rechargeBtnList[k]);
                        break;
                    }
                    // The effect goes under the panel's effect node and is chosen by price.
                    AddRechargeEff(mKKFirstRechargePanel.m_fristpayNeedMoney, mKKFirstRechargePanel.m_effNode);
                    m_firstRechargeList.Remove(m_firstRechargeList[j]);
                    break;
                }

            }
            else if (mFirstDataList[i].m_rechargeState == (int)protocol.FisrtPayID.KOPT_GETAWARD_NONE)//未充值
            {
                for (int j = 0; j < m_firstRechargeList.Count; j++)
                {
                    KKFirstRechargePanel mKKFirstRechargePanel = m_firstRechargeList[j].GetComponent<KKFirstRechargePanel>();
                    mKKFirstRechargePanel.m_getRecharge = mFirstDataList[i].m_rechargeState;
                    mKKFirstRechargePanel.m_fristpayNeedMoney = mFirstDataList[i].m_rechargePrice;
                    for (int k = 0; k < m_rechargeBtnList.Count; k++)
                    {
                        m_rechargeBtnList[k].GetComponentInChildren<UITexture>().mainTexture = Resources.Load(string.Format("Texture/FirstRecharge/recharge_bg_{0}", RechargeIndex(mKKFirstRechargePanel.m_fristpayNeedMoney))) as Texture2D;
                        m_rechargeBtnList[k].GetComponent<UIToggledObjects>().activate[0] = m_firstRechargeList[j];
                        m_rechargeBtnList.Remove(m_rechargeBtnList[k]);
                        break;
                    }
                    AddRechargeEff(mKKFirstRechargePanel.m_fristpayNeedMoney, mKKFirstRechargePanel.m_effNode);
                    m_firstRechargeList.Remove(m_firstRechargeList[j]);
                    break;
                }
              
            }

            else//已领取
            {
                for (int j = 0; j < m_firstRechargeList.Count; j++)
                {
                    KKFirstRechargePanel mKKFirstRechargePanel = m_firstRechargeList[j].GetComponent<KKFirstRechargePanel>();
                    mKKFirstRechargePanel.m_getRecharge = mFirstDataList[i].m_rechargeState;
                    mKKFirstRechargePanel.m_fristpayNeedMoney = mFirstDataList[i].m_rechargePrice;
                    for (int k = 0; k < m_rechargeBtnList.Count; k++)
                    {
                        m_rechargeBtnList[k].GetComponentInChildren<UITexture>().mainTexture = Resources.Load(string.Format("Texture/FirstRecharge/recharge_bg_{0}", RechargeIndex(mKKFirstRechargePanel.m_fristpayNeedMoney))) as Texture2D;
                        m_rechargeBtnList[k].GetComponent<UIToggledObjects>().activate[0] = m_firstRechargeList[j];
                        m_rechargeBtnList.Remove(m_rechargeBtnList[k]);
                        break;
                    }
                    AddRechargeEff(mKKFirstRechargePanel.m_fristpayNeedMoney, mKKFirstRechargePanel.m_effNode);
                    m_firstRechargeList.Remove(m_firstRechargeList[j]);
                    break;
                }
            }
        }
    }


    /// <summary>
    /// 添加充值特效
    /// </summary>
    /// <param name="needMoney">充值多少钱</param>
    /// <param name="effNode">特效节点</param>
    void AddRechargeEff(int needMoney, GameObject effNode)
    {
        // Only prices 6, 68 and 168 get an effect; any other price adds nothing.
        switch (needMoney)
        {
            case 6:
                GameObject first = KKEffectProperty.CreateUiEffect(effNode.transform, "Effects/UI/PM_Eff_UIEff_recharge_01");
                break;
            case 68:
                GameObject second = KKEffectProperty.CreateUiEffect(effNode.transform, "Effects/UI/PM_Eff_UIEff_recharge_02");
                break;
            case 168:
                GameObject third = KKEffectProperty.CreateUiEffect(effNode.transform, "Effects/UI/PM_Eff_UIEff_recharge_03");
                // Lifts the third effect 9 units above its node.
                third.transform.localPosition = new Vector3(0, 9, 0);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 充值档次来得到索引
    /// </summary>
    /// <param name="needRechargeMoney">需要充值钱数</param>
    /// <returns>充值档次</returns>
    int RechargeIndex(int needRechargeMoney)
    {
        // Returns the first ascending position that holds this price, or -1 when the price is
        // missing, which makes the texture path end in -1.
        for (int i = 0; i < m_sortNeedMoneyList.Count; i++)
        {
            if (needRechargeMoney == m_sortNeedMoneyList[i])
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// 点击关闭按钮
    /// </summary>
    /// <param name="go">对象本身</param>
    void CloseListen(GameObject go)
    {
        // Destroying the root GameObject disables this component, so OnDisable unsubscribes the
        // handler and clears the static instance.
        Destroy(this.gameObject);
    }

    /// <summary>
    /// 点击首充按钮
    /// </summary>
    /// <param name="go">对象本身</param>
    void FirstBtnListen(GameObject go)
    {
        // Each tab handler hides the clicked button's background and shows the other two.
        m_firstBtnbg.SetActive(false);
        m_m_secondBtnbg.SetActive(true);
        m_thirdBtnbg.SetActive(true);
    }

    /// <summary>
    /// 点击次充按钮
    /// </summary>
    /// <param name="go">对象本身</param>
    void SecondBtnListen(GameObject go)
    {
        m_firstBtnbg.SetActive(true);
        m_m_secondBtnbg.SetActive(false);
        m_thirdBtnbg.SetActive(true);
    }

    /// <summary>
    /// 点击三充按钮
    /// </summary>
    /// <param name="go">对象本身</param>
    void ThirdBtnListen(GameObject go)
    {
        m_firstBtnbg.SetActive(true);
        m_m_secondBtnbg.SetActive(true);
        m_thirdBtnbg.SetActive(false);
    }

    /// <summary>
    /// 网络回调
    /// </summary>
    private void NetworkProc(KKProtocol.RspMsgCntx msgCntx)
    {
        // A failed reply of any handled type shows the server's error text in a popup and stops
        // there.
        switch (msgCntx.msgType)
        {

            case ProtocolId.E_RECHARGE_DIAMOND_MSG_7101://移动购买
                if (msgCntx.code != (int)ErrorType.SUCCESS)
                {
                    ErrSC mErrSC = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(mErrSC.msg);
                    break;
                }
                else
                {
                    protocol.PrepaidSC mPrepaidSC = new protocol.PrepaidSC();
                    KKProtocol.PBDeserialize<PrepaidSC>(mPrepaidSC, msgCntx.cmd);
                }
                break;
            case ProtocolId.E_GET_RECHARGE_MSG_7109://获取物品
                if (msgCntx.code != (int)ErrorType.SUCCESS)
                {
                    ErrSC mErrSC = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(mErrSC.msg);
                    break;
                }
                else
                {
                    FristPayGetAwardSC mFristPayGetAwardSC = new FristPayGetAwardSC();
                    KKProtocol.PBDeserialize<FristPayGetAwardSC>(mFristPayGetAwardSC, msgCntx.cmd);

                }
                break;
            // A successful character list is handed to the main city UI, which then calls
            // DelayShowCard.
            case ProtocolId.E_GET_CHARACTER_LIST_1401:
                if (msgCntx.code != (int)ErrorType.SUCCESS)
                {
                    ErrSC mErrSC = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(mErrSC.msg);
                    break;
                }
                else
                {
                    GetCardsSC mGetCardsSC = new GetCardsSC();
                    KKProtocol.PBDeserialize<GetCardsSC>(mGetCardsSC, msgCntx.cmd);
                    KKCityMainUICtrl.GetInstance().m_rechargeInstance = mGetCardsSC;
                    KKCityMainUICtrl.GetInstance().DelayShowCard();
                }
                break;
            default: break;
        }
    }
}
//首冲数据
public class KKFirstData
{
    /// <summary>
    /// One tier: its state from fristpay, its price from fristpayNeedMoney, and its position in
    /// those lists, which breaks ties when sorting.
    /// </summary>
    public int m_rechargeState;
    public int m_rechargePrice;
    public int m_index;
}
