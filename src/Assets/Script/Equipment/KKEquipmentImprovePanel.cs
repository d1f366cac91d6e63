/*
 * Panel for improving a character's equipment. Awake builds everything once: the condition and
 * result equipment slots, the gold and ore material slots, a character grid made from the card
 * list without improve materials, and the sort buttons, then sorts by quality. While the panel is
 * enabled it listens for character selection, equipment placement and network replies. Choosing a
 * character opens the improve sub-panel; placing equipment fills the slots, and UpdateImproveInfo
 * reads the next level's cost from local data. The improve button checks gold and ore before
 * sending request 1413, and NetworkProc then raises the level locally and shows the change in
 * combat power.
 */
using System;
using System.Collections.Generic;
using KKNetworkProtocol;
using LocalDataProto;
using protocol;
using UnityEngine;

public class KKEquipmentImprovePanel : MonoBehaviour
{
    public UIGrid m_characterListGrid;
    public GameObject m_characterListPanel;
    public GameObject m_characterImprovePanel;
    public GameObject m_backToListBtn;
    public GameObject m_improveBtn;
    /// <summary>
    /// Equipment being improved. Its m_slotIndex tells which slot is loaded, and after a successful
    /// reply its strengthenLevel is changed directly.
    /// </summary>
    private KKCharacterEquipmentSlot m_currImprEqSlot;
    private KKUIBackpackSlot m_goldSlot;
    private KKUIBackpackSlot m_oreSlot;
    /// <summary>
    /// Preview slot flagged to show the next level; InitAll creates it inactive.
    /// </summary>
    private KKCharacterEquipmentSlot m_nextLvEqSlot;

    public UILabel m_succRateLabel;
    public UILabel m_needGoldLabel;
    public UILabel m_needOreLabel;

    public GameObject m_tipSetGO;
    public UILabel m_selectEqTipLabel;
    public GameObject m_imprChangeItem;
    public GameObject m_lineGo;

    public UIGrid m_imprResultGrid;
    public UIGrid m_imprLineGrid;
    public Transform m_conditionTrans;
    public Transform m_resultTrans;

    public UILabel m_equipmentNameLabel;
    public UILabel m_equipmentNameLabel2;

    public GameObject m_sortMethodBtn;
    public Transform m_sortBtnListParent;
    [HideInInspector]
    public bool m_isInImprovingPanel = false;

    private KKCharacterShowPanel m_characterShowPanel;
    /// <summary>
    /// Next-level costs cached by UpdateImproveInfo, which DoImprovingEquiment compares with the
    /// player's gold and ore.
    /// </summary>
    private int m_currImprNeedGold;
    private int m_currImprNeedOre;
    private int m_currImprNeedCrystal;
    /// <summary>
    /// Creates the character display at a fixed offset the first time it is read; later reads
    /// return the same instance.
    /// </summary>
    private KKCharacterShowPanel CharacterShowPanelCS
    {
        get
        {
            if (m_characterShowPanel == null)
            {
                m_characterShowPanel = KKCharacterShowPanel.Create(m_characterImprovePanel.transform,
                            new Vector3(-284, 0, 0), true);
            }

            return m_characterShowPanel;
        }
    }
    private KKUICharacterBaseItem m_currCharacterSlotData;
    private List<GameObject> m_improveChangeAttrList = new List<GameObject>();
    private List<GameObject> m_lineGoList = new List<GameObject>();
    /// <summary>
    /// Keeps InitAll from building slots twice, since both Awake and ShowAndAddEquipment call it.
    /// </summary>
    private bool m_hadInit = false;
    private KKUICharacterImproveSuccPanel m_improveSuccPanel;
    private List<GameObject> m_improveAllSlotList = new List<GameObject>();
    /// <summary>
    /// Slot components built from the card list; each sort reorders this list and renames the
    /// GameObjects to match.
    /// </summary>
    private List<KKUICharacterBaseSlot> m_characterSlotList = new List<KKUICharacterBaseSlot>();
    private KKUICharacterSortBtnList m_sorBtnListCS;
    void Awake()
    {
        UIEventListener.Get(m_backToListBtn).onClick = BackToCharacterList;
        UIEventListener.Get(m_improveBtn).onClick = DoImprovingEquiment;
        InitAll();
        m_improveSuccPanel = KKUICharacterImproveSuccPanel.Create(transform,new Vector3(0, 0, -1000));
        UIEventListener.Get(m_sortMethodBtn).onClick = SortBtnsOnFold;

        // The delegates are passed in the order quality, level, star; the button list decides
        // which button calls which.
        m_sorBtnListCS = KKUICharacterSortBtnList.Create(m_sortBtnListParent,
            new Vector3(25, -12, 0),
            SortByQuality,
            SortByLv,
            SortByStar);

        // Quality is the initial order of the character list.
        SortByQuality();
    }

    private void SortBtnsOnFold(GameObject go)
    {
        m_sorBtnListCS.OnFoldEvent();
    }

    private void SortByQuality()
    {
        KKCharacterDataMgr.SortSlotByQuality(m_characterSlotList);

        for (int j = 0; j < m_characterSlotList.Count; ++j)
        {
            // Names come out as slot000, slot001 and so on. Zero padding keeps text order equal to
            // list order, for example slot007 before slot012; unpadded, slot12 would sort before
            // slot7.
            m_characterSlotList[j].gameObject.name = string.Format("slot{0:d3}", j);
        }
        // Asks the grid to lay out its children again on its next update.
        m_characterListGrid.repositionNow = true; 
    }

    private void SortByStar()
    {
        KKCharacterDataMgr.SortSlotByStarLv(m_characterSlotList);

        for (int j = 0; j < m_characterSlotList.Count; ++j)
        {
            m_characterSlotList[j].gameObject.name = string.Format("slot{0:d3}", j);
        }
        m_characterListGrid.repositionNow = true;
    }

    private void SortByLv()
    {
        KKCharacterDataMgr.SortSlotByLv(m_characterSlotList);
        for (int j = 0; j < m_characterSlotList.Count; ++j)
        {
            m_characterSlotList[j].gameObject.name = string.Format("slot{0:d3}", j);
        }
        m_characterListGrid.repositionNow = true;
    }

    void InitAll()
    {
        if (m_hadInit)
        {
            return;
        }

        m_tipSetGO.SetActive(true);
        m_selectEqTipLabel.text = Localization.Get("IMPROVE_TIP_SELECT_EQ");
        // The condition slot shows the equipment being improved; it is created empty, and its
        // collider is turned off below so it takes no clicks.
        GameObject slotGo = Instantiate(Resources.Load("Backpack/UIEquipmentSlot")) as GameObject;
        slotGo.transform.parent = m_conditionTrans;
        slotGo.transform.localPosition = new Vector3(0, 86, 0);
        slotGo.transform.localScale = Vector3.one;
        m_currImprEqSlot = slotGo.GetComponent<KKCharacterEquipmentSlot>();
        m_currImprEqSlot.CreateEmptySlot();

        BoxCollider tempCollider = m_currImprEqSlot.GetComponent<BoxCollider>();
        if (tempCollider != null)
        {
            tempCollider.enabled = false;
        }

        slotGo = Instantiate(Resources.Load("Backpack/UIEquipmentSlot")) as GameObject;
        slotGo.transform.parent = m_resultTrans;
        slotGo.transform.localPosition = new Vector3(-138 - 26, 0, 0);
        slotGo.transform.localScale = Vector3.one;
        m_nextLvEqSlot = slotGo.GetComponent<KKCharacterEquipmentSlot>();
        m_nextLvEqSlot.CreateEmptySlot();
        m_nextLvEqSlot.SetShowNextLvFlag(true);
        slotGo.SetActive(false);

        slotGo = Instantiate(Resources.Load("Backpack/UIBackpackSlot")) as GameObject;
        slotGo.transform.parent = m_conditionTrans;
        slotGo.transform.localPosition = new Vector3(-118, -42, 0);
        slotGo.transform.localScale = Vector3.one;
        m_goldSlot = slotGo.GetComponent<KKUIBackpackSlot>();

        slotGo = Instantiate(Resources.Load("Backpack/UIBackpackSlot")) as GameObject;
        slotGo.transform.parent = m_conditionTrans;
        slotGo.transform.localPosition = new Vector3(118, -42, 0);
        slotGo.transform.localScale = Vector3.one;
        m_oreSlot = slotGo.GetComponent<KKUIBackpackSlot>();

        m_hadInit = true;
        // Fills the gold and ore display slots from fixed item ids; both show no amount and ignore
        // long presses.
        m_goldSlot.Create(100000001);
        m_goldSlot.HideAmountLabel(true);
        m_goldSlot.m_eSlotType = KKUIItemBaseSlot.SlotType.E_TYPE_IMPROVE_MAT;
        m_goldSlot.SetLongPressable(false);
        m_oreSlot.Create(110000005);
        m_oreSlot.HideAmountLabel(true);
        m_oreSlot.m_eSlotType = KKUIItemBaseSlot.SlotType.E_TYPE_IMPROVE_MAT;
        m_oreSlot.SetLongPressable(false);

        // Creates the show panel here only when the list panel reference is null; otherwise
        // CharacterShowPanelCS creates it on first read.
        if (m_characterListPanel == null)
        {
            m_characterShowPanel = KKCharacterShowPanel.Create(m_characterImprovePanel.transform,
                new Vector3(-284, 0, 0), true);
        }

        List<Card> pbCharacterList = KKCharacterDataMgr.SharedInstance().GetPbCharacterList();
        for (int i = 0; i < pbCharacterList.Count; ++i )
        {
            // Improve-material cards are skipped, but slot names and m_slotIndex use the card list
            // index i. If card 1 is a material, the slots are named slot000 and slot002, with no
            // slot001.
            if (KKCharacterDataMgr.IsImprMat(pbCharacterList[i]))
            {
                continue;
            }

            GameObject characterSlotGo = Instantiate(Resources.Load("Characters/UICharacterCollectedSlot")) as GameObject;
            characterSlotGo.name = string.Format("slot{0:d3}", i);
            characterSlotGo.transform.parent = m_characterListGrid.transform;
            characterSlotGo.transform.localScale = Vector3.one;
            characterSlotGo.transform.localPosition = Vector3.zero;
            KKUICharacterCollectedSlot characterSlot = characterSlotGo.GetComponent<KKUICharacterCollectedSlot>();

            KKUICharacterBaseItem slotData = new KKUICharacterBaseItem();
            slotData.m_pbCharacter = pbCharacterList[i];
            slotData.m_localCharacter = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(pbCharacterList[i].cardId);
            characterSlot.m_itemData = slotData;
            characterSlot.m_slotIndex = i;
            characterSlot.CreateIconSet();
            m_characterListGrid.AddChild(characterSlotGo.transform);

            m_characterSlotList.Add(characterSlot);
        }

        m_characterListGrid.repositionNow = true;

        // Runs after all slots exist, because it clears the two equipment slots created above.
        ClearInfo();
    }

    void OnEnable()
    {
        // Added in OnEnable and removed in OnDisable, so any message sent while the panel is
        // disabled is missed. Awake has already run by then, so the handlers find their slots
        // built.
        Messenger.AddListener<KKUICharacterBaseItem>(KKMacro.CST_ENTER_EQ_IMPROVE_BY_CHARACTER, EnterImproveSubPanel);
        Messenger.AddListener<KKCharacterEquipmentSlot>(KKMacro.CST_PUT_ON_EQUIPMENT_TO_IMPROVE, AddEqToImprove);
        Messenger.AddListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }
    void OnDisable()
    {
        Messenger.RemoveListener<KKUICharacterBaseItem>(KKMacro.CST_ENTER_EQ_IMPROVE_BY_CHARACTER, EnterImproveSubPanel);
        Messenger.RemoveListener<KKCharacterEquipmentSlot>(KKMacro.CST_PUT_ON_EQUIPMENT_TO_IMPROVE, AddEqToImprove);
        Messenger.RemoveListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);

    }

    void ClearInfo()
    {
        // Empties both equipment slots and blanks the cost texts; the success rate shows 0% and
        // the tip asks for equipment.
        m_currImprEqSlot.Clear();
        m_nextLvEqSlot.Clear();
        m_needGoldLabel.text = string.Empty;
        m_needOreLabel.text = string.Empty;
        m_succRateLabel.text = "0%";

        m_equipmentNameLabel.text = string.Empty;
        m_equipmentNameLabel2.text = string.Empty;

        m_selectEqTipLabel.text = Localization.Get("IMPROVE_TIP_SELECT_EQ");
    }

    /// <summary>
    /// Only switches panels and the flag; the loaded equipment stays until the next ClearInfo.
    /// </summary>
    public void BackToCharacterList(GameObject go)
    {
        m_characterListPanel.SetActive(true);
        m_characterImprovePanel.SetActive(false);
        m_isInImprovingPanel = false;
    }

    /// <summary>
    /// The order matters. EnterImproveSubPanel calls ClearInfo, so calling AddEqToImprove first
    /// would have its result wiped.
    /// </summary>
    public void ShowAndAddEquipment(KKCharacterEquipmentSlot equipmentSlot)
    {
        InitAll();
        EnterImproveSubPanel(equipmentSlot.m_characterSlotData);
        AddEqToImprove(equipmentSlot);
    }
    private void EnterImproveSubPanel(KKUICharacterBaseItem slotData)
    {
        ClearInfo();
        m_currCharacterSlotData = slotData;
        m_characterImprovePanel.SetActive(true);
        m_characterListPanel.SetActive(false);
        CharacterShowPanelCS.Show(slotData);
        m_isInImprovingPanel = true;
    }

    private void AddEqToImprove(KKCharacterEquipmentSlot slot)
    {
        // Reselecting the slot index that is already loaded does nothing, so the labels and rows
        // are not rebuilt.
        if (m_currImprEqSlot.m_slotIndex != slot.m_slotIndex)
        {
            // Both slots get the same data; the next-level flag set in InitAll is what makes
            // m_nextLvEqSlot show something different.
            m_currImprEqSlot.Show(slot.m_upgradeCondEquip, m_currCharacterSlotData, slot.m_slotIndex);
            m_nextLvEqSlot.Show(slot.m_upgradeCondEquip, m_currCharacterSlotData, slot.m_slotIndex);
            UpdateImproveInfo();
            // The tip shows only on exact equality with the building-based max; any other level
            // hides it.
            if (slot.m_equipmentInfo.strengthenLevel == KKItemDataMgr.SharedInstance().GetEquipmentMaxImproveLvByMaxBuildingLv())
            {
                m_tipSetGO.SetActive(true);
                m_selectEqTipLabel.text = Localization.Get("IMPROVE_TIP_FULL_LV");
            }
            else
            {
                m_tipSetGO.SetActive(false);
            }

            m_equipmentNameLabel.text = KKItemDataMgr.GetItemNameByQuality(m_currImprEqSlot.m_itemData.m_localItem);
            m_equipmentNameLabel2.text = KKItemDataMgr.GetItemNameByQuality(m_currImprEqSlot.m_itemData.m_localItem);
        }
    }

    private void UpdateImproveInfo()
    {
        // Cost info is built only while the level is below the max allowed by the top building
        // level. At or above it, the else branch blanks the texts and removes the rows.
        if (!m_currImprEqSlot.IsEmpty() && m_currImprEqSlot.m_equipmentInfo.strengthenLevel < KKItemDataMgr.SharedInstance().GetEquipmentMaxImproveLvByMaxBuildingLv())
        {
            // Removes earlier rows and lines first, so repeated updates do not pile up.
            KKUtils.DestroyGoList(m_improveChangeAttrList);
            KKUtils.DestroyGoList(m_lineGoList);
            // Cost is looked up by the item's quality and the next level, current level plus 1.
            LocalDataProto.KKEquipmentImproveCond.LvInfo needInfo = KKItemDataMgr.SharedInstance()
                .GetEquipmentImproveCostInfo(m_currImprEqSlot.GetItemQuality(), m_currImprEqSlot.m_equipmentInfo.strengthenLevel + 1);
            m_currImprNeedGold = needInfo.m_goldCost;
            m_currImprNeedOre = needInfo.m_oreCost;
            m_currImprNeedCrystal = needInfo.m_crystalCost;
            // An affordable cost keeps the plain color. An unaffordable one wraps the number in
            // [ff0000], which is red, and [-] ends a color. For example, a cost of 500 with 300
            // gold owned shows a red 500G.
            if (needInfo.m_goldCost <= KKPlayer.sharedInstance().GetGold())
            {
                m_needGoldLabel.text = string.Format("[fffed0]{0}\n{1}G[-]", Localization.Get("GOLD"), needInfo.m_goldCost);
            }
            else
            {
                m_needGoldLabel.text = string.Format("[fffed0]{0}[-]\n[ff0000]{1}G[-]", Localization.Get("GOLD"), needInfo.m_goldCost);
            }

            if (needInfo.m_oreCost <= KKPlayer.sharedInstance().GetCityOre())
            {
                m_needOreLabel.text = string.Format("[fffed0]{0}\nX{1}[-]", Localization.Get("ORE"), needInfo.m_oreCost);
            }
            else
            {
                m_needOreLabel.text = string.Format("[fffed0]{0}\nX[-][ff0000]{1}[-]", Localization.Get("ORE"), needInfo.m_oreCost);
            }

            // The rate is scaled by 100 before formatting, so a value of 0.35 is passed in as 35.
            m_succRateLabel.text = string.Format(Localization.Get("SUCCESSFUL_RATE"), needInfo.m_successfulRate * 100);

            string itemDesc = KKItemDataMgr.SharedInstance().GetEquipmentImproveString(
                m_currImprEqSlot.m_equipmentInfo.strengthenLevel + 1,
                m_currImprEqSlot.m_itemData.m_localItem.m_equipmentProperty);

            if (!string.IsNullOrEmpty(itemDesc))
            {
                string[] separator = { "\n" };
                // Each non-empty line of the description becomes one row; RemoveEmptyEntries drops
                // blank pieces, so "A\n\nB\n" gives two rows.
                string[] descSplitResult = itemDesc.Split(separator, System.StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < descSplitResult.Length; i++)
                {
                    GameObject resultItemGo = (GameObject)Instantiate(m_imprChangeItem);
                    resultItemGo.transform.parent = m_imprResultGrid.transform;
                    resultItemGo.transform.localPosition = Vector3.zero;
                    resultItemGo.transform.localScale = Vector3.one;
                    resultItemGo.SetActive(true);
                    // The template must have a child named Label holding a UILabel.
                    Transform tempTran = resultItemGo.transform.FindChild("Label");
                    UILabel tempLabel = tempTran.GetComponent<UILabel>();
                    tempLabel.text = descSplitResult[i];
                    m_improveChangeAttrList.Add(resultItemGo);
                }
                m_imprResultGrid.repositionNow = true;

                // Exactly three separator lines are added whatever the row count, and only when
                // the description is non-empty.
                for (int i = 0; i < 3; ++i)
                {
                    GameObject lineGo = (GameObject)Instantiate(m_lineGo);
                    lineGo.transform.parent = m_imprLineGrid.transform;
                    lineGo.transform.localPosition = Vector3.zero;
                    lineGo.transform.localScale = Vector3.one;
                    lineGo.SetActive(true);
                    m_lineGoList.Add(lineGo);
                }
                m_imprLineGrid.repositionNow = true;
            }
        }
        else
        {
            m_needGoldLabel.text = string.Empty;
            m_needOreLabel.text = string.Empty;
            m_succRateLabel.text = "0%";
            KKUtils.DestroyGoList(m_improveChangeAttrList);
            KKUtils.DestroyGoList(m_lineGoList);
        }
    }

    private void DoImprovingEquiment(GameObject go)
    {
        // Checks run in this order: empty slot, level cap, gold, then ore. When both gold and ore
        // are short, only the gold message shows.
        if (!m_currImprEqSlot.IsEmpty())
        {
            // This compares with the absolute max, while UpdateImproveInfo uses the building-based
            // max.
            if (m_currImprEqSlot.m_equipmentInfo.strengthenLevel < KKItemDataMgr.SharedInstance().GetEquipmentMaxImproveLv())
            {
                if (m_currImprNeedGold > KKPlayer.sharedInstance().GetGold())
                {
                    KKPopupWindow.ShowPopupWindow(Localization.Get("GOLD_NOT_ENOUGH"));
                }
                else if (m_currImprNeedOre > KKPlayer.sharedInstance().GetCityOre())
                {
                    // The ore check runs only once gold is enough.
                    KKPopupWindow.ShowPopupWindow(Localization.Get("ORE_NOT_ENOUGH"));
                }
                else
                {
                    EquipmentStrengthenCS cs = new EquipmentStrengthenCS();
                    cs.cardId = m_currCharacterSlotData.GetItemSerId();
                    cs.itemId = (uint)m_currImprEqSlot.GetItemSerId();
                    cs.pos = m_currImprEqSlot.m_slotIndex;
                    
                    // The reply comes back through CST_NETWORK_CMD to NetworkProc; nothing changes
                    // locally until then.
                    HttpMgr.HttpCmdWaitingRequest(ProtocolId.E_EQUIPMENT_IMPROVE_1413, cs);
                }
            }
            else if (!KKCityBuildingDataMgr.SharedInstance().IsBlackSmithMaxBuildingLv())
            {
                // At the absolute max, the tip mentions the building when the smith is below its
                // top building level; otherwise the plain full-level tip shows.
                KKPopupWindow.ShowPopupWindow(Localization.Get("IMPROVE_TIP_FULL_LV_WITH_BUILDING"));
            }
            else
            {
                KKPopupWindow.ShowPopupWindow(Localization.Get("IMPROVE_TIP_FULL_LV"));
            }
        }
        else
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("IMPROVE_TIP_PUT_EQ_FIRST"));
        }
    }

    private void NetworkProc(
        KKNetworkProtocol.KKProtocol.RspMsgCntx msgCntx)
    {

        // Every network message passes through here; ids not listed fall to default and are
        // ignored.
        switch (msgCntx.msgType)
        {
            case ProtocolId.E_EQUIPMENT_IMPROVE_1413:
                // A nonzero code shows the server's error message and leaves all local state
                // unchanged.
                if (msgCntx.code != 0)
                {
                    ErrSC error = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(error.msg);
                }
                else
                {
                    EquipmentStrengthenSC cs = new EquipmentStrengthenSC();
                    KKNetworkProtocol.KKProtocol.PBDeserialize(cs, msgCntx.cmd);
                    // Ability is taken before the level changes, so it can be compared with the
                    // ability after the change.
                    KKCharacterAbility oldCharacterAbility = KKCharacterDataMgr.GetCharacterAbility(
                        m_currCharacterSlotData.m_pbCharacter,
                        m_currCharacterSlotData.m_localCharacter);
                    if (cs.isCrit)
                    {

                        // A crit adds two levels, clamped to the absolute max. With a max of 20,
                        // level 19 becomes 21 and then 20.
                        m_currImprEqSlot.m_equipmentInfo.strengthenLevel += 2;

                        if (m_currImprEqSlot.m_equipmentInfo.strengthenLevel
                            > KKItemDataMgr.SharedInstance().GetEquipmentMaxImproveLv())
                        {
                            m_currImprEqSlot.m_equipmentInfo.strengthenLevel = KKItemDataMgr.SharedInstance().GetEquipmentMaxImproveLv();
                        }

                        //显示暴击提示
                        KKPopupWindow.ShowPopupWindow(Localization.Get("CRITICAL"));
                    }
                    else
                    {
                        // A normal success adds one level.
                        m_currImprEqSlot.m_equipmentInfo.strengthenLevel++;
                    }
                    // Refreshes costs and rows for the new level.
                    UpdateImproveInfo();
                    if (m_currImprEqSlot.m_equipmentInfo.strengthenLevel == KKItemDataMgr.SharedInstance().GetEquipmentMaxImproveLvByMaxBuildingLv())
                    {
                        m_tipSetGO.SetActive(true);
                        m_selectEqTipLabel.text = Localization.Get("IMPROVE_TIP_FULL_LV");
                    }
                    else
                    {
                        m_tipSetGO.SetActive(false);
                    }

                    // Tells other views that an equipment level changed.
                    Messenger.Broadcast(KKMacro.CST_UPDATE_EQUIPMENT_IMPROVE_LV);
                    KKCharacterAbility characterAbility = KKCharacterDataMgr.GetCharacterAbility(
                        m_currCharacterSlotData.m_pbCharacter,
                        m_currCharacterSlotData.m_localCharacter);
                    // Shows the combat power before and after, both computed with the same card
                    // info.
                    KKCombatPowerUpdateWindow.Create(
                        KKCharacterDataMgr.GetCombatPowerValue(oldCharacterAbility, m_currCharacterSlotData.GetCardInfo()),
                        KKCharacterDataMgr.GetCombatPowerValue(characterAbility, m_currCharacterSlotData.GetCardInfo()));
                }
                break;
            case ProtocolId.E_EQUIPMENT_IMPROVE_ALL_1414:
                // For the improve-all reply, costs are refreshed only on success; a failure is not
                // shown here.
                if (msgCntx.code == 0)
                {
                    UpdateImproveInfo();
                }
                break;
            default:
                break;
        }
    }
}
