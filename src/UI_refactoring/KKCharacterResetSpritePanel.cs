/*
 * Shows three reset slots (flicker, middle, high), each with a 3D avatar and a quality glow for
 * the card that the shared exchange data reports for that reset type. Show must run first, because
 * it fetches that data; OnEnable redraws only once the data is set. The middle and high slots also
 * show an energy bar. Below the maximum, their refresh button sends a refresh request (protocol
 * 2103). At or above it, the button opens a supplication picker whose confirm sends the same
 * request with a chosen card id. RefreshSucc clears one slot, plays an appear effect under a
 * screen lock, then rebuilds that avatar and both energy readouts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using protocol;
using KKNetworkProtocol;
using LocalDataProto;


/// <summary>
/// 重置精灵的窗口
/// </summary>
public class KKCharacterResetSpritePanel : MonoBehaviour {

    /// <summary>
    /// 闪转button对应的label
    /// </summary>
    public UILabel m_flickerResetLabel;

    /// <summary>
    /// 中转button对应的label
    /// </summary>
    public UILabel m_middleResetLabel;

    /// <summary>
    /// 高转的label
    /// </summary>
    public UILabel m_highResetLabel;

    /// <summary>
    /// 闪转的icon
    /// </summary>
    public GameObject m_flickerRoot;

    /// <summary>
    /// 中转的icon
    /// </summary>
    public GameObject m_middleRoot;

    /// <summary>
    /// 高转的icon
    /// </summary>
    public GameObject m_highRoot;

    /// <summary>
    /// 中转下消耗的能量
    /// </summary>
    public UILabel m_expendMiddleLabel;

    /// <summary>
    /// 高转下消耗的总能量
    /// </summary>
    public UILabel m_expendHighLabel;

    /// <summary>
    /// 中转的进度条
    /// </summary>
    public UIProgressBar m_middleProgress;

    /// <summary>
    /// 高转的进度条
    /// </summary>
    public UIProgressBar m_highProgress;

    /// <summary>
    /// 中转目前的能量
    /// </summary>
    public UILabel m_middleEnergyLabel;

    /// <summary>
    /// 高转目前的能量
    /// </summary>
    public UILabel m_highEnergyLabel;

    /// <summary>
    /// 进入闪转的button
    /// </summary>
    public GameObject m_enterFlickerBtn;

    /// <summary>
    /// 进入中转的button
    /// </summary>
    public GameObject m_enterMiddleBtn;

    /// <summary>
    /// 进入高转的button
    /// </summary>
    public GameObject m_enterHighBtn;

    /// <summary>
    /// 闪转绑定的avatar
    /// </summary>
    private GameObject m_flickerAvatar;

    /// <summary>
    /// 中转绑定的avatar
    /// </summary>
    private GameObject m_middleAvatar;

    /// <summary>
    /// 高转绑定的avatar
    /// </summary>
    private GameObject m_highAvatar;

    /// <summary>
    /// 交换数据
    /// </summary>
    private KKCharacterExchangeData m_exchangeData;

    /// <summary>
    /// 交换主窗口
    /// </summary>
    public KKCharacterExchangeWindow m_exchangeWindow;

    /// <summary>
    /// 重置交换的窗口
    /// </summary>
    public KKResetExchangePanel m_resetExchangePanel;

    /// <summary>
    /// 中转刷新button
    /// </summary>
    public GameObject m_middleRefreshBtn;

    /// <summary>
    /// 高转刷新button
    /// </summary>
    public GameObject m_highRefreshBtn;

    /// <summary>
    /// 中转刷新的label
    /// </summary>
    public UILabel m_middleRefreshLabel;

    /// <summary>
    /// 高转刷新的label
    /// </summary>
    public UILabel m_highRefreshLabel;
    /// <summary>
    /// Texture and camera passed, with two fixed values, to the exchange window's DelayShowTex each
    /// time the flicker slot or a refreshed slot is rebuilt.
    /// </summary>
    public UITexture m_flickerTexture;
    public Camera m_flickerCamera;

    /// <summary>
    /// 中转需要的最大能量
    /// </summary>
    private int middleMaxEnergy;

    /// <summary>
    /// 高转需要的最大能量
    /// </summary>
    private int highMaxEnergy;

    /// <summary>
    /// 中转当前的能量
    /// </summary>
    private int currMiddleEnergy;

    /// <summary>
    /// 高转当前的能量
    /// </summary>
    private int currHighEnergy;

    /// <summary>
    /// 祈愿的窗口
    /// </summary>
    public GameObject m_supplicationPanel;

    /// <summary>
    /// 关闭祈愿button
    /// </summary>
    public GameObject m_closeSuppBtn;

    /// <summary>
    /// 祈愿可挑选的卡片
    /// </summary>
    public UIGrid m_suppCardNode;

    /// <summary>
    /// 祈愿的卡片槽
    /// </summary>
    public KKUICharacterBaseSlot m_suppCardSlot;

    /// <summary>
    /// 确认祈愿button
    /// </summary>
    public GameObject m_confirmSuppBtn;

    /// <summary>
    /// 打开规则说明的button
    /// </summary>
    public GameObject m_questBtn;

    /// <summary>
    /// 祈愿选中的targetId
    /// </summary>
    public int m_suppTargetId;

    /// <summary>
    /// 祈愿的类型
    /// </summary>
    private int m_suppType;

    // Use this for initialization
    void Start() {
        // Assigning onClick with = replaces any handler already on that button's UIEventListener
        // rather than adding to it.
        UIEventListener.Get(m_enterFlickerBtn).onClick = EnterFlickerListen;
        UIEventListener.Get(m_enterMiddleBtn).onClick = EnterMiddleListen;
        UIEventListener.Get(m_enterHighBtn).onClick = EnterHighListen;

        UIEventListener.Get(m_middleRefreshBtn).onClick = MiddleRefreshListen;
        UIEventListener.Get(m_highRefreshBtn).onClick = HighRefreshListen;

        UIEventListener.Get(m_closeSuppBtn).onClick = CloseSuppListen;
        UIEventListener.Get(m_confirmSuppBtn).onClick = ConfirmSuppListen;

        UIEventListener.Get(m_questBtn).onClick = OpenQuestListen;
    }

    /// <summary>
    /// m_exchangeData is null until Show has run, so an enable before that skips drawing; any later
    /// re-activation rebuilds all three slots from current data.
    /// </summary>
    void OnEnable() {
        if (m_exchangeData != null) {
            SetResetInfo();
        }
    }

    /// <summary>
    /// 显示重置窗口的method
    /// </summary>
    public void Show() {
        // Activating first fires OnEnable while m_exchangeData may still be null, so that call
        // skips, and the SetResetInfo below does the drawing.
        gameObject.SetActive(true);
        m_resetExchangePanel.gameObject.SetActive(false);
        m_exchangeData = KKCharacterExchangeData.GetInstance();
        // Puts the shared exchange window into reset mode before the slots are drawn.
        m_exchangeWindow.m_exchangeType = KKCharacterExchangeWindow.ExchangeType.E_RESET;
        SetResetInfo();
    }

    /// <summary>
    /// 设置重置信息
    /// </summary>
    private void SetResetInfo() {
        // SetAvatar clears the slot root before building, so repeated calls replace the avatar and
        // glow instead of stacking them; the item's type is used as the glow quality.
        m_flickerAvatar = SetAvatar(m_exchangeData.GetResetCardInfo(KKCharacterExchangeData.ResetType.E_FLICKER_RESET).targetId,
            m_flickerRoot, m_flickerResetLabel, m_exchangeData.GetResetCardInfo(KKCharacterExchangeData.ResetType.E_FLICKER_RESET).type);
        m_exchangeWindow.DelayShowTex(m_flickerTexture, m_flickerCamera, 1011, 555);
        m_middleAvatar = SetAvatar(m_exchangeData.GetResetCardInfo(KKCharacterExchangeData.ResetType.E_MIDDLE_RESET).targetId,
            m_middleRoot, m_middleResetLabel, m_exchangeData.GetResetCardInfo(KKCharacterExchangeData.ResetType.E_MIDDLE_RESET).type);
        m_highAvatar = SetAvatar(m_exchangeData.GetResetCardInfo(KKCharacterExchangeData.ResetType.E_HIGH_RESET).targetId,
            m_highRoot, m_highResetLabel, m_exchangeData.GetResetCardInfo(KKCharacterExchangeData.ResetType.E_HIGH_RESET).type);
        // Runs last so the energy fields used by the refresh listeners are cached from the same
        // data just drawn.
        SetRefreshLabel();
    }

    private void SetRefreshLabel() {
        // Cost entries 1 and 2 are read as middle and high, so the list must hold at least three
        // entries or this throws. Example: current 30 and max 100 give "30/100", a bar at 0.3, the
        // refresh cost in the expend label, and the REFRESH text.
        middleMaxEnergy = m_exchangeData.m_exchangeCostDataList[1].m_maxEnergy;
        highMaxEnergy = m_exchangeData.m_exchangeCostDataList[2].m_maxEnergy;
        currMiddleEnergy = m_exchangeData.GetResetCardInfo(KKCharacterExchangeData.ResetType.E_MIDDLE_RESET).staticChangeEnergy;
        currHighEnergy = m_exchangeData.GetResetCardInfo(KKCharacterExchangeData.ResetType.E_HIGH_RESET).staticChangeEnergy;
        m_middleEnergyLabel.text = currMiddleEnergy + "/" + middleMaxEnergy;
        m_highEnergyLabel.text = currHighEnergy + "/" + highMaxEnergy;
        m_middleProgress.value = (float)currMiddleEnergy / (float)(middleMaxEnergy);
        m_highProgress.value = (float)currHighEnergy / (float)(highMaxEnergy);
        // This uses the same threshold as MiddleRefreshListen, so a button labelled SUPPLICATION
        // opens the picker. Example: 100/100 fills the bar and swaps the cost for a fixed text.
        if (currMiddleEnergy >= middleMaxEnergy) {
            m_expendMiddleLabel.text = Localization.Get("KKLIGHTTEMPLE_TITLE_20");
            m_middleRefreshLabel.text = Localization.Get("SUPPLICATION");
        } else {
            m_expendMiddleLabel.text = m_exchangeData.m_exchangeCostDataList[1].m_refreshCostNum.ToString();
            m_middleRefreshLabel.text = Localization.Get("REFRESH");
        }

        // Same rule for the high slot, using cost entry 2.
        if (currHighEnergy >= highMaxEnergy) {
            m_expendHighLabel.text = Localization.Get("KKLIGHTTEMPLE_TITLE_20");
            m_highRefreshLabel.text = Localization.Get("SUPPLICATION");
        } else {
            m_expendHighLabel.text = m_exchangeData.m_exchangeCostDataList[2].m_refreshCostNum.ToString();
            m_highRefreshLabel.text = Localization.Get("REFRESH");
        }
    }

    /// <summary>
    /// 创立avatar
    /// </summary>
    public GameObject SetAvatar(int cardId, GameObject parent, UILabel nameLabel, int petQuality) {

        // Destroys everything under the slot root, which includes the previous avatar and any
        // effects. The root is rescaled to 130, and the avatar sits at local scale one beneath it.
        if (parent.transform.GetChildCount() != 0) {
            NGUITools.DestroyChildren(parent.transform);
        }
        GameObject go;
        // The card id is resolved through the local character table, which supplies the model
        // name, flash flag and display name.
        KKLocalCharacterInfo instance = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(cardId);
        parent.transform.localScale = new Vector3(130, 130, 130);
        go = KKAvatarMgr.SharedInstance().CreateUiAvatarWithAnimation(instance.m_modelName, instance.m_isFlash);
        go.transform.parent = parent.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        nameLabel.text = instance.m_name;
        // Quality 1 adds a green glow, 2 blue and 3 purple; any other value adds none. The effect
        // is parented to the root, so the next SetAvatar removes it.
        switch (petQuality) {
            case 1:
                GameObject eff_0 = KKEffectProperty.CreateUiEffect(parent.transform, "Effects/UI/PM_Eff_UIEff_PmStaticExchange_GreenLight");
                break;
            case 2:
                GameObject eff_1 = KKEffectProperty.CreateUiEffect(parent.transform, "Effects/UI/PM_Eff_UIEff_PmStaticExchange_BlueLight");
                break;
            case 3:
                GameObject eff_2 = KKEffectProperty.CreateUiEffect(parent.transform, "Effects/UI/PM_Eff_UIEff_PmStaticExchange_PurpleLight");
                break;
        }
        return go;
    }

    /// <summary>
    /// 进入闪转时打开重置交换窗口
    /// </summary>
    /// <param name="go">Go.</param>
    void EnterFlickerListen(GameObject go) {
        // Each enter button passes its own slot's item and reset type to the shared handler.
        EnterExchangeResetPanel(m_exchangeData.GetResetCardInfo(KKCharacterExchangeData.ResetType.E_FLICKER_RESET),
            KKCharacterExchangeData.ResetType.E_FLICKER_RESET);
    }

    /// <summary>
    /// 进入中转时打开重置交换窗口
    /// </summary>
    /// <param name="go">Go.</param>
    void EnterMiddleListen(GameObject go) {

        EnterExchangeResetPanel(m_exchangeData.GetResetCardInfo(KKCharacterExchangeData.ResetType.E_MIDDLE_RESET),
            KKCharacterExchangeData.ResetType.E_MIDDLE_RESET);
    }

    /// <summary>
    /// 进入高转时打开重置交换窗口
    /// </summary>
    /// <param name="go">Go.</param>
    void EnterHighListen(GameObject go) {
        EnterExchangeResetPanel(m_exchangeData.GetResetCardInfo(KKCharacterExchangeData.ResetType.E_HIGH_RESET),
            KKCharacterExchangeData.ResetType.E_HIGH_RESET);
    }

    /// <summary>
    /// 打开重置交换窗口的method
    /// </summary>
    /// <param name="exchangeItem">Exchange item.</param>
    void EnterExchangeResetPanel(staticExchangeItem exchangeItem, KKCharacterExchangeData.ResetType type) {
        // The reset type is stored on the shared exchange data before this panel hides and the
        // reset exchange panel is shown with the item and true.
        m_exchangeData.m_resetType = type;
        gameObject.SetActive(false);
        m_resetExchangePanel.Show(exchangeItem, true);
    } 

    /// <summary>
    /// 点击中转的刷新button
    /// </summary>
    /// <param name="go">Go.</param>
    void MiddleRefreshListen(GameObject go) {

        // Uses the energy cached by SetRefreshLabel. The middle slot sends type 1 with typeId 2,
        // after setting the window's refresh type to refresh all.
        if (currMiddleEnergy < middleMaxEnergy) {
            m_exchangeWindow.m_refreshType = KKCharacterExchangeWindow.RefreshType.E_REFRESH_ALL;
            staticExchangeRefreshCS cs = new staticExchangeRefreshCS();
            cs.type = 1;
            cs.typeId = 2;
            HttpMgr.HttpCmdRequest<staticExchangeRefreshCS>(ProtocolId.E_REFRESH_EXCHANGE_2103, cs, true);
        } else {
            // Energy is full, so the picker opens for type 2 instead of sending a request.
            SetSuppPanel(2);
        }
    }

    /// <summary>
    /// 点击高转的刷新button
    /// </summary>
    /// <param name="go">Go.</param>
    void HighRefreshListen(GameObject go) {

        // High slot: same flow with typeId 3, and the picker opens with type 3 when energy is
        // full.
        if (currHighEnergy < highMaxEnergy) {
            m_exchangeWindow.m_refreshType = KKCharacterExchangeWindow.RefreshType.E_REFRESH_ALL;

            staticExchangeRefreshCS cs = new staticExchangeRefreshCS();
            cs.type = 1;
            cs.typeId = 3;
            HttpMgr.HttpCmdRequest<staticExchangeRefreshCS>(ProtocolId.E_REFRESH_EXCHANGE_2103, cs, true);
        } else {
            SetSuppPanel(3);
        }
    }

    /// <summary>
    /// 关闭祈愿窗口的button
    /// </summary>
    /// <param name="go">Go.</param>
    void CloseSuppListen(GameObject go) {
        m_supplicationPanel.SetActive(false);
    }

    /// <summary>
    /// Resets the selection to 0 so confirm demands a fresh pick, and records which slot the picker
    /// serves. It then replaces the old cards with clones of the m_suppCardSlot template, one per
    /// id from GetTargetIdList(type).
    /// </summary>
    void SetSuppPanel(int type) {
        m_suppTargetId = 0;
        m_suppType = type;
        m_supplicationPanel.SetActive(true);
        if (m_suppCardNode.transform.GetChildCount() != 0) {
            NGUITools.DestroyChildren(m_suppCardNode.transform);
        }

        List<int> targetIdList = KKCharacterExchangeData.GetInstance().GetTargetIdList(type);
        for (int i = 0; i < targetIdList.Count; i++) {
            GameObject go = Instantiate(m_suppCardSlot.gameObject) as GameObject;
            go.transform.parent = m_suppCardNode.transform;
            go.transform.localPosition = Vector3.zero;
            // Clones are shrunk to 0.85 and have their name and level labels hidden.
            go.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);
            go.SetActive(true);
            KKUICharacterBaseSlot script = go.GetComponent<KKUICharacterBaseSlot>();
            script.Create(targetIdList[i]);
            script.HideNameLabel(true);
            script.HideLvLabel(true);
        }
        // Asks the grid to lay out the new children on its next update.
        m_suppCardNode.repositionNow = true;
    }

    void ConfirmSuppListen(GameObject go) {
        // A target id of 0 means nothing was picked, so no request is sent and a popup asks for a
        // choice.
        if (m_suppTargetId != 0) {
            // m_suppType 2 maps to typeId 2; any other value, including 3, maps to typeId 3.
            // replaceCardId carries the picked card.
            if (m_suppType == 2) {
                m_exchangeWindow.m_refreshType = KKCharacterExchangeWindow.RefreshType.E_REFRESH_ALL;

                staticExchangeRefreshCS cs = new staticExchangeRefreshCS();
                cs.type = 1;
                cs.typeId = 2;
                cs.replaceCardId = m_suppTargetId;
                HttpMgr.HttpCmdRequest<staticExchangeRefreshCS>(ProtocolId.E_REFRESH_EXCHANGE_2103, cs, true);
            } else {
                m_exchangeWindow.m_refreshType = KKCharacterExchangeWindow.RefreshType.E_REFRESH_ALL;

                staticExchangeRefreshCS cs = new staticExchangeRefreshCS();
                cs.type = 1;
                cs.typeId = 3;
                cs.replaceCardId = m_suppTargetId;
                HttpMgr.HttpCmdRequest<staticExchangeRefreshCS>(ProtocolId.E_REFRESH_EXCHANGE_2103, cs, true);
            }
            // The picker closes right after sending, without waiting for a reply.
            CloseSuppListen(null);
        } else {
            KKPopupWindow.ShowPopupWindow(Localization.Get("PLEASE_SUPPLICATION_PET"));
        }
    }

    void OpenQuestListen(GameObject go) {
        // Opens the exchange window's rule panel with a localized title and body.
        m_exchangeWindow.OpenQuestPanel(Localization.Get("RESET_RULE_TIPS"), Localization.Get("RESET_RULE"));
    }

    public void RefreshSucc(staticExchangeItem instance) {
        // Runs as a coroutine so the appear effect can play before the avatar is rebuilt.
        StartCoroutine(AddRefreshSucc(instance));

    }

    IEnumerator AddRefreshSucc(staticExchangeItem instance) {
        // Type 2 clears the middle root, and any other type clears the high root, leaving room for
        // the appear effect.
        if (instance.type == 2) {
            if (m_middleRoot.transform.GetChildCount() != 0) {
                NGUITools.DestroyChildren(m_middleRoot.transform);
            }
        } else {
            if (m_highRoot.transform.GetChildCount() != 0) {
                NGUITools.DestroyChildren(m_highRoot.transform);
            }

        }

        // The screen lock is created with 2f and then hidden explicitly after the 1.5 second wait,
        // before the avatar is rebuilt.
        KKLockScreenWindow.Create(2f);
        AddRefreshPet(instance);
        yield return new WaitForSeconds(1.5f);
        KKLockScreenWindow.Hide();
        RefreshSuccSetAvatar(instance);
    }

    /// <summary>
    /// 刷新成功后设置avatar
    /// </summary>
    /// <param name="instance">Instance.</param>
    void RefreshSuccSetAvatar(staticExchangeItem instance) {
        // Rebuilds only the refreshed slot, chosen by the same type test as AddRefreshSucc, then
        // recomputes both energy readouts and the button texts.
        m_exchangeWindow.DelayShowTex(m_flickerTexture, m_flickerCamera, 1011, 555);
        if (instance.type == 2) {
            m_middleAvatar = SetAvatar(m_exchangeData.GetResetCardInfo(KKCharacterExchangeData.ResetType.E_MIDDLE_RESET).targetId,
                m_middleRoot, m_middleResetLabel, m_exchangeData.GetResetCardInfo(KKCharacterExchangeData.ResetType.E_MIDDLE_RESET).type);
        } else {
            m_highAvatar = SetAvatar(m_exchangeData.GetResetCardInfo(KKCharacterExchangeData.ResetType.E_HIGH_RESET).targetId,
                m_highRoot, m_highResetLabel, m_exchangeData.GetResetCardInfo(KKCharacterExchangeData.ResetType.E_HIGH_RESET).type);
        }
        SetRefreshLabel();

    }

    /// <summary>
    /// 添加刷新后的出现特效
    /// </summary>
    /// <param name="item">Item.</param>
    void AddRefreshPet(staticExchangeItem item) {
        // item.type picks both the slot and the colour. In this branch the type is 2, so only the
        // blue appear effect is made.
        if (item.type == 2) {
            switch (item.type) {
                case 1:
                    GameObject eff_0 = KKEffectProperty.CreateUiEffect(m_middleRoot.transform, "Effects/UI/PM_Eff_UIEff_PmStaticExchange_GreenAppear");
                    break;
                case 2:
                    GameObject eff_1 = KKEffectProperty.CreateUiEffect(m_middleRoot.transform, "Effects/UI/PM_Eff_UIEff_PmStaticExchange_BlueAppear");
                    break;
                case 3:
                    GameObject eff_2 = KKEffectProperty.CreateUiEffect(m_middleRoot.transform, "Effects/UI/PM_Eff_UIEff_PmStaticExchange_PurpleAppear");
                    break;
            }
        } else {

            // Here the type is not 2, so 1 gives green, 3 gives purple, and other values add
            // nothing, all on the high root.
            switch (item.type) {
                case 1:
                    GameObject eff_3 = KKEffectProperty.CreateUiEffect(m_highRoot.transform, "Effects/UI/PM_Eff_UIEff_PmStaticExchange_GreenAppear");
                    break;
                case 2:
                    GameObject eff_4 = KKEffectProperty.CreateUiEffect(m_highRoot.transform, "Effects/UI/PM_Eff_UIEff_PmStaticExchange_BlueAppear");
                    break;
                case 3:
                    GameObject eff_5 = KKEffectProperty.CreateUiEffect(m_highRoot.transform, "Effects/UI/PM_Eff_UIEff_PmStaticExchange_PurpleAppear");
                    break;
            }
        }
    }
}
