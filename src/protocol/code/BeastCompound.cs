/*
 * Runs a Unity panel for forging equipment from material items. Init fills the grid with one entry
 * per EQUIPMENT_FORGING item, ordered so entries with more fully held materials come first, and
 * selects the first. Selecting an entry, either from Init or through the CST_Beast_Compound_Choose
 * message, fills the ChipItems slots with that recipe's materials and grays any that fall short.
 * The compound button sends a forging request for the shown target, and a successful 1141 reply
 * refreshes the selection half a second later and plays an effect. Both message listeners are
 * added in OnEnable and removed in OnDisable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using protocol;
using LocalDataProto;

public class BeastCompound : MonoBehaviour
{
    public GameObject BeastItemModel;
    public UIGrid BeastItemGrid;
    public BeastItem[] ChipItems;
    public BeastItem BeastItemCompound;
    public GameObject CompoundBtn;
    public GameObject CloseBtn;
    //途的金币
    public HaveNumItem Gold;

    /// <summary>
    /// The grid entry whose recipe is shown in the material panel. InitChipPanel sets it and
    /// SuccessCompound reads it back.
    /// </summary>
    private BeastItem m_curItem;

    /// <summary>
    /// The last success effect spawned, kept so the next success can destroy it before adding
    /// another.
    /// </summary>
    private GameObject m_compoundEffect;

    void Start()
    {
        UIEventListener.Get(CompoundBtn).onClick = CompoundBtnClick;
        UIEventListener.Get(CloseBtn).onClick = CloseBtnClick;
        Init();
    }
    void OnEnable()
    {
        Messenger.AddListener<BeastItem>(KKMacro.CST_Beast_Compound_Choose, InitChipPanel);
        Messenger.AddListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }
    void OnDisable()
    {
        Messenger.RemoveListener<BeastItem>(KKMacro.CST_Beast_Compound_Choose, InitChipPanel);
        Messenger.RemoveListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }

    void CompoundBtnClick(GameObject go)
    {
        StartForgingCS msg = new StartForgingCS();
        // Sends the id of the target currently shown, whatever its grayed state. The reply code in
        // NetworkProc reports the outcome.
        msg.itemId = BeastItemCompound.Data.m_id;
        HttpMgr.HttpCmdRequest<StartForgingCS>(KKNetworkProtocol.ProtocolId.E_FORGING_EQUIPMENT_1141, msg, true);
    }

    void CloseBtnClick(GameObject go)
    {
        KKSingleton<KKUISystem>.Instance.DelUI("KKBeastCompound");
    }

    void Reset()
    {
        NGUITools.DestroyChildren(BeastItemGrid.transform);
    }

    public void Init()
    {
        // Clears the old entries so that calling Init again does not stack duplicates in the grid.
        Reset();
        List<KKLocalItemInfo> list = KKItemDataMgr.GetLocalItemByType((int)ItemType.EQUIPMENT_FORGING);
        // Descending by the number of satisfied materials, so an entry with 3 met sorts ahead of
        // one with 1 met.
        list.Sort(CompareTo);
        for (int i = 0; i < list.Count; ++i)
        {
            GameObject obj = NGUITools.AddChild(BeastItemGrid.gameObject, BeastItemModel.gameObject);
            obj.SetActive(true);

            obj.name = "BeastItem" + i;
            BeastItem item = obj.GetComponent<BeastItem>();
            item.Init(list[i].m_id);

            // After sorting, the first entry is the one with the most materials met, and it starts
            // out selected.
            if (i == 0)
            {
                InitChipPanel(item);
            }

            int curNum = IsMeetNum(item.Data);
            KKLocalEquipmentForging forging = KKItemDataMgr.SharedInstance().GetEquipmentForgingInfo(item.Data.m_id);
            // The needed count is the number of material kinds, not their amounts, so "2/3" means
            // two of three kinds are fully held.
            int needNum = forging.m_matItemList.Count;
            item.SetNumOfCur(curNum, needNum);
        }
        BeastItemGrid.repositionNow = true;
    }

    void InitChipPanel(BeastItem item)
    {
        m_curItem = item;
        BeastItemCompound.Init(item.Data.m_id);

        KKLocalEquipmentForging forging = KKItemDataMgr.SharedInstance().GetEquipmentForgingInfo(item.Data.m_id);
        // With no recipe, the target icon is already updated but the gold line and the chip slots
        // keep their earlier content.
        if (forging == null)
        {
            return;
        }
        Gold.InitByTile(Localization.Get("FUN_CONSUME_GOLD") + ":", forging.m_forgingNeedGold.ToString());

        ItemMsg msg;
        bool isGray = false;
        // Slots are filled by position in the material list, so ChipItems needs at least as many
        // slots as the longest list.
        for (int i = 0; i < forging.m_matItemList.Count; ++i)
        {
            msg = KKItemDataMgr.SharedInstance().GetPbItemInfo(forging.m_matItemList[i].m_id);
            // A missing item record counts as holding zero, so the slot is grayed.
            if (msg == null)
            {
                ChipItems[i].Init(forging.m_matItemList[i].m_id);
                ChipItems[i].SetNumOfCur(0, forging.m_matItemList[i].m_amount);
                ChipItems[i].Item.GrayIcon(true);
                ChipItems[i].Item.bg.SetGray();
                isGray = true;
            }
            else
            {
                ChipItems[i].Init(forging.m_matItemList[i].m_id);
                ChipItems[i].SetNumOfCur(msg.itemCount, forging.m_matItemList[i].m_amount);
                // For example, holding 3 of a required 5 grays the slot, while holding 5 shows it
                // normally.
                if (msg.itemCount < forging.m_matItemList[i].m_amount)
                {
                    ChipItems[i].Item.GrayIcon(true);
                    ChipItems[i].Item.bg.SetGray();
                    isGray = true;
                }
                else
                {
                    ChipItems[i].Item.GrayIcon(false);
                    ChipItems[i].Item.bg.ResetOriginAtlas();
                }
            }
            msg = null;
        }

        // The target is grayed if even one material is short.
        BeastItemCompound.Item.GrayIcon(isGray);

        if (isGray)
        {
            BeastItemCompound.Item.bg.SetGray();
        }
        else
        {
            BeastItemCompound.Item.bg.ResetOriginAtlas();
        }
    }

    int CompareTo(KKLocalItemInfo left, KKLocalItemInfo right)
    {
        if (left == null || right == null)
        {
            return -1;
        }

        int LeftNum = IsMeetNum(left);
        int rightNum = IsMeetNum(right);
        if (LeftNum == rightNum)
        {
            return 0;
        }
        else if (LeftNum > rightNum)
        {
            return -1;
        }
        else if (LeftNum < rightNum)
        {
            return 1;
        }

        return 0;
    }

    /// <summary>
    /// Counts the materials whose held amount reaches the requirement. For a recipe of A×2 and B×1
    /// while holding 3 A and no B, it returns 1.
    /// </summary>
    int IsMeetNum(KKLocalItemInfo item)
    {
        KKLocalEquipmentForging forging = KKItemDataMgr.SharedInstance().GetEquipmentForgingInfo(item.m_id);
        ItemMsg msg;
        int meetNum = 0;
        for (int i = 0; i < forging.m_matItemList.Count; ++i)
        {
            msg = KKItemDataMgr.SharedInstance().GetPbItemInfo(forging.m_matItemList[i].m_id);
            if (msg == null || msg.itemCount < forging.m_matItemList[i].m_amount)
            {
                continue;
            }
            meetNum += 1;
        }
        return meetNum;
    }

    void NetworkProc(KKNetworkProtocol.KKProtocol.RspMsgCntx msgCntx)
    {
        switch (msgCntx.msgType)
        {
            case KKNetworkProtocol.ProtocolId.E_FORGING_EQUIPMENT_1141:
                {
                    // A nonzero code shows the server's error text in a popup.
                    if (msgCntx.code != 0)
                    {
                        ErrSC err = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(err.msg);
                    }
                    else
                    {
                        StartForgingSC info = new StartForgingSC();
                        KKNetworkProtocol.KKProtocol.PBDeserialize<StartForgingSC>(info, msgCntx.cmd);
                        // Invoke looks the method up by name, so renaming SuccessCompound would
                        // stop the refresh without a compile error.
                        Invoke("SuccessCompound", 0.5f);
                    }
                }
                break;
        }
    }

    void SuccessCompound()
    {
        // Rebuilds the panel from the updated local item data, then refreshes the grid entry's
        // met/needed counter the same way Init does.
        InitChipPanel(m_curItem);
        int curNum = IsMeetNum(m_curItem.Data);
        KKLocalEquipmentForging forging = KKItemDataMgr.SharedInstance().GetEquipmentForgingInfo(m_curItem.Data.m_id);
        int needNum = forging.m_matItemList.Count;
        m_curItem.SetNumOfCur(curNum, needNum);

        if (m_compoundEffect != null)
        {
            GameObject.DestroyImmediate(m_compoundEffect);
        }
        // Resources.Load gives null if no prefab exists at this path under a Resources folder.
        GameObject effectPrefab = Resources.Load("Effects/UI/PM_Eff_UIEff_PmHunterUI_ItemCombine") as GameObject;
        m_compoundEffect = NGUITools.AddChild(gameObject, effectPrefab);
    }
}
