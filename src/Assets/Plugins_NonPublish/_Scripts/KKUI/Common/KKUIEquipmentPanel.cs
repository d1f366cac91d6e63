/*
 * Runs a popup that shows one equipment item for a character's equipment slot. Four static
 * factories load the same prefab and open it in one of four modes: will-equip, info, detail, or
 * synthesis. Detail and synthesis also build a hidden KKEquipmentCompoundPanel. Their button
 * slides this panel left and that one right, and shows a disabled equip button. The button is
 * enabled once the backpack holds the item. Equipping sends request 1411, and NetworkProc handles
 * the reply while the panel is enabled. A successful forge reply (1141) triggers a refresh and a
 * CST_COMPOUND_SUCC broadcast that material slots listen for.
 */
using UnityEngine;
using KKNetworkProtocol;

public class KKUIEquipmentPanel : MonoBehaviour {

    /// <summary>
    /// The panel's own preview slot, built in Awake; its item data drives the name, amount and
    /// description labels.
    /// </summary>
    private KKCharacterEquipmentSlot m_currShowSlot;

    /// <summary>
    /// The character slot that opened the panel; it supplies the character, slot index and level
    /// data for equipping.
    /// </summary>
    private KKCharacterEquipmentSlot m_equipmentSlot;

    public UILabel m_itemNameLabel;

    public UILabel m_itemAmountLabel;

    public UILabel m_itemDescLabel;

    public UILabel m_eqDescLabel;

    public UILabel m_requireLvLabel;

    public GameObject m_equipBtn;

    public GameObject m_cancelBtn;

    public GameObject m_useBtn;

    public GameObject m_bgCollider;

    public GameObject m_backBtn;

    public GameObject m_improveBtn;

    public GameObject m_detailBtn;

    public GameObject m_getBtn;

    public GameObject m_synthesisBtn;

    public Transform m_slotRootTrans;

    public Transform m_AttrPanelTrans;

    /// <summary>
    /// Built only in detail and synthesis modes; stays null otherwise.
    /// </summary>
    private KKEquipmentCompoundPanel m_compoundPanel;

    /// <summary>
    /// Set once the equip button has been revealed, so backpack updates may enable it.
    /// </summary>
    bool isEquipBtnShow = false;
    bool isFirstEnter = true;

    void Awake()
    {
        UIEventListener.Get(m_equipBtn).onClick = DoEquipEvent;
        UIEventListener.Get(m_cancelBtn).onClick = HidePanel;
        UIEventListener.Get(m_bgCollider).onClick = HidePanel;
        UIEventListener.Get(m_backBtn).onClick = HidePanel;
        UIEventListener.Get(m_improveBtn).onClick = GoImproveWindow;
        UIEventListener.Get(m_detailBtn).onClick = ShowDetailPanel;
        UIEventListener.Get(m_getBtn).onClick = ShowDetailPanel;
        UIEventListener.Get(m_synthesisBtn).onClick = ShowSynthesisPanel;

        // The preview slot is instantiated at runtime under m_slotRootTrans at a fixed offset.
        GameObject go = Instantiate(Resources.Load("Backpack/UIEquipmentSlot")) as GameObject;
        go.transform.parent = m_slotRootTrans;
        go.transform.localPosition = new Vector3(-148f, -85f, 0);
        go.transform.localScale = Vector3.one;
        m_currShowSlot = go.GetComponent<KKCharacterEquipmentSlot>();

        //禁掉碰撞
        BoxCollider collider = go.GetComponent<BoxCollider>();
        if (collider != null)
        {
            collider.enabled = false;
        }

        // Registered in Awake and removed in OnDestroy, so refreshes run for the panel's whole
        // life, not only while it is enabled.
        Messenger.AddListener(KKMacro.CST_BACKPACK_ITEMS_UPDATE, UpdateEquipment);
    }

    void OnDestroy()
    {
        Messenger.RemoveListener(KKMacro.CST_BACKPACK_ITEMS_UPDATE, UpdateEquipment);
    }

    void OnEnable()
    {
        Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }

    void OnDisable()
    {
        Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }

    void UpdateEquipment()
    {
        ShowItemAttr(m_currShowSlot);

        // Enables equipping only after the detail/synthesis button was pressed and at least one
        // copy is in the backpack, for example after a forge adds it.
        if (isEquipBtnShow && KKItemDataMgr.SharedInstance().GetBackpackItemAmount(m_currShowSlot.GetItemSerId()) > 0)
        {
            UIButton.SetUIButtonUsable(m_equipBtn, true); 
        }
    }

    void DoEquipEvent(GameObject go)
    {
        // Client-side level check; no request is sent when the character is below the item's
        // required level.
        if (m_equipmentSlot.m_characterInfo.level < m_equipmentSlot.GetRqrLv())
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("CHARACTER_EQUIP_ERROR_1"));
            return;
        }



        protocol.PutOnEquipmentCS reqMsg = new protocol.PutOnEquipmentCS();
        reqMsg.cardId = m_equipmentSlot.m_characterInfo.id;
        reqMsg.itemId = m_currShowSlot.GetItemSerId();
        reqMsg.pos = m_equipmentSlot.m_slotIndex;

        // The reply arrives through NetworkProc under the same protocol id.
        HttpMgr.HttpCmdWaitingRequest<protocol.PutOnEquipmentCS>(ProtocolId.E_EQUIP_1411, reqMsg);

    }

    void ShowItemForInfoShow(KKCharacterEquipmentSlot equipmentSlot)
    {
        m_cancelBtn.SetActive(false);
        m_equipBtn.SetActive(false);
        m_backBtn.SetActive(true);
        m_improveBtn.SetActive(true);

        m_equipmentSlot = equipmentSlot;
        // The trailing true is passed in all three preview calls that use Show; will-equip mode
        // uses Create instead.
        m_currShowSlot.Show(equipmentSlot.m_upgradeCondEquip, equipmentSlot.m_characterSlotData, equipmentSlot.m_slotIndex, true);
        ShowItemAttr(equipmentSlot);
    }

    void ShowItemForDetailShow(KKCharacterEquipmentSlot equipmentSlot)
    {
        m_cancelBtn.SetActive(false);
        m_equipBtn.SetActive(false);
        m_improveBtn.SetActive(false);
        m_backBtn.SetActive(true);
        m_getBtn.SetActive(true);
        // When viewing another player's building, the get button stays visible but unusable.
        if( KKCityBuildingDataMgr.m_staBuildingType == KKCityBuildingDataMgr.BuildingType.E_OTHER_PLAYER)
        {
            UIButton.SetUIButtonUsable(m_getBtn,false);
        }

        m_equipmentSlot = equipmentSlot;
        m_currShowSlot.Show(equipmentSlot.m_upgradeCondEquip, equipmentSlot.m_characterSlotData, equipmentSlot.m_slotIndex, true);
        ShowItemAttr(equipmentSlot);

        // Must follow the assignment of m_equipmentSlot, because the compound panel is built from
        // it.
        CreateCompoundPanel();
    }

    void CreateCompoundPanel()
    {
        // Parented beside this panel and kept hidden until ShowDetailPanel or ShowSynthesisPanel
        // activates it.
        m_compoundPanel = KKEquipmentCompoundPanel.CreateEquipmentCompound(transform.parent, m_equipmentSlot);
        m_compoundPanel.transform.localPosition = new Vector3(0, -20, -800);
        m_compoundPanel.gameObject.SetActive(false);
    }

    void ShowItemForSynthesisShow(KKCharacterEquipmentSlot equipmentSlot)
    {
        m_cancelBtn.SetActive(false);
        m_equipBtn.SetActive(false);
        m_improveBtn.SetActive(false);
        m_backBtn.SetActive(true);
        m_synthesisBtn.SetActive(true);
        transform.localPosition = new Vector3(0, 0, -800);

        m_equipmentSlot = equipmentSlot;
        m_currShowSlot.Show(equipmentSlot.m_upgradeCondEquip, equipmentSlot.m_characterSlotData, equipmentSlot.m_slotIndex, true);
        ShowItemAttr(equipmentSlot);

        CreateCompoundPanel();
    }

    void ShowItemForWillEquip(KKCharacterEquipmentSlot equipmentSlot)
    {
        m_equipmentSlot = equipmentSlot;
        // Builds the preview from the backpack entry for the slot's upgrade equipment, not from
        // the slot's own item data.
        m_currShowSlot.Create(KKItemDataMgr.SharedInstance().GetPbItemInfo(equipmentSlot.m_upgradeCondEquip.m_id));
        ShowItemAttr(equipmentSlot);
	}

	void ShowItemAttr(KKCharacterEquipmentSlot equipmentSlot)
    {
        // Name and amount come from the preview slot; the level requirement below comes from the
        // character slot's item.
        m_itemNameLabel.text = KKItemDataMgr.GetItemNameByQuality(m_currShowSlot.m_itemData.m_localItem);
        m_itemAmountLabel.text = string.Format(Localization.Get("BACKPACK_LEFT_AMOUNT"), KKItemDataMgr.SharedInstance().GetBackpackItemAmount(m_currShowSlot.GetItemSerId()));
        if (m_currShowSlot.m_itemData.m_localItem.m_equipmentProperty != null)
        {
            // Equipment shows its stats at the slot's strengthen level, with the plain description
            // moved to the second label.
            KKItemAttrShowPanel.ShowEquipmentProperty(m_currShowSlot.m_itemData.m_localItem.m_equipmentProperty, m_itemDescLabel, equipmentSlot.m_equipmentInfo.strengthenLevel);
            m_eqDescLabel.text = m_currShowSlot.m_itemData.m_localItem.m_desc;
        }
        else
        {
            m_itemDescLabel.text = m_currShowSlot.m_itemData.m_localItem.m_desc;
            m_eqDescLabel.text = string.Empty;
        }

        // Example: with required level 10 and character level 8, REQUIRE_LV_2 is shown with 10.
        // With required level 0, the REQUIRE_LV_3 text is shown instead.
        if (equipmentSlot.m_itemData.m_localItem.m_requireLv <= equipmentSlot.m_characterSlotData.GetLv())
        {
            if (equipmentSlot.m_itemData.m_localItem.m_requireLv == 0)
            {
                m_requireLvLabel.text = Localization.Get("REQUIRE_LV_3");
            }
            else
            {
                m_requireLvLabel.text = string.Format(Localization.Get("REQUIRE_LV_1"), equipmentSlot.m_itemData.m_localItem.m_requireLv);
            }
        }
        else
        {
            m_requireLvLabel.text = string.Format(Localization.Get("REQUIRE_LV_2"), equipmentSlot.m_itemData.m_localItem.m_requireLv);
        }
    }

    public static void Create(KKCharacterEquipmentSlot slot)
    {
        GameObject go = Instantiate(Resources.Load("CommonWindows/EquipmentWindow_UI Root")) as GameObject;
        // The popup is parented to the first KKUIWindow under the slot's root, so it appears
        // inside that window.
        go.transform.parent = slot.transform.root.GetComponentInChildren<KKUIWindow>().transform;
        go.transform.localPosition = new Vector3(0f, 0f, -800f);
        go.transform.localScale = Vector3.one;
        KKUIEquipmentPanel panel = go.GetComponent<KKUIEquipmentPanel>();
        panel.ShowItemForWillEquip(slot);
    }

    public static void CreateForInfoShow(KKCharacterEquipmentSlot slot)
    {
        GameObject go = Instantiate(Resources.Load("CommonWindows/EquipmentWindow_UI Root")) as GameObject;
        go.transform.parent = slot.transform.root.GetComponentInChildren<KKUIWindow>().transform;
        go.transform.localPosition = new Vector3(0f, 0f, -800f);
        go.transform.localScale = Vector3.one;
        KKUIEquipmentPanel panel = go.GetComponent<KKUIEquipmentPanel>();
        panel.ShowItemForInfoShow(slot);
    }

    public static void CreateForDetailShow(KKCharacterEquipmentSlot slot)
    {
        GameObject go = Instantiate(Resources.Load("CommonWindows/EquipmentWindow_UI Root")) as GameObject;
        go.transform.parent = slot.transform.root.GetComponentInChildren<KKUIWindow>().transform;
        go.transform.localPosition = new Vector3(0f, 0f, -800f);
        go.transform.localScale = Vector3.one;
        KKUIEquipmentPanel panel = go.GetComponent<KKUIEquipmentPanel>();
        panel.ShowItemForDetailShow(slot);
    }

    public static void CreateForSynthesisShow(KKCharacterEquipmentSlot slot)
    {
        GameObject go = Instantiate(Resources.Load("CommonWindows/EquipmentWindow_UI Root")) as GameObject;
        go.transform.parent = slot.transform.root.GetComponentInChildren<KKUIWindow>().transform;
        go.transform.localPosition = new Vector3(0f, 0f, -800f);
        go.transform.localScale = Vector3.one;
        KKUIEquipmentPanel panel = go.GetComponent<KKUIEquipmentPanel>();
        panel.ShowItemForSynthesisShow(slot);
    }

    void CompoundEqupmentSuccProc()
    {
        // Runs on a 0.1 s delay after a forge reply, then tells material slots which item changed.
        UpdateEquipment();

        Messenger.Broadcast<int>(KKMacro.CST_COMPOUND_SUCC, m_currShowSlot.GetItemSerId());
    }

    void NetworkProc(KKProtocol.RspMsgCntx msgCntx)
    {
        switch (msgCntx.msgType)
        {
            case ProtocolId.E_EQUIP_1411:
                if (msgCntx.code != 0)
                {
                    protocol.ErrSC errMsg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errMsg.msg);
                }
                else
                {

                    protocol.Equipment newEquipment = new protocol.Equipment();
                    newEquipment.itemId = m_currShowSlot.GetItemSerId();
                    newEquipment.pos = m_equipmentSlot.m_slotIndex;

                    // Records the new equipment locally so the character data matches the server
                    // without a refetch.
                    m_equipmentSlot.m_characterInfo.equipments.Add(newEquipment);

                    // show UI
                    m_equipmentSlot.Show(m_equipmentSlot.m_upgradeCondEquip, m_equipmentSlot.m_characterSlotData, m_equipmentSlot.m_slotIndex);
                    HidePanel(null);
                    // Listeners receive the slot index that was just filled.
                    Messenger.Broadcast<int>(KKMacro.CST_EQUIP_ONE_SUCC, m_equipmentSlot.m_slotIndex);

                    // Invoke uses the method name as a string, so renaming DelayToUpdate breaks it
                    // silently. The 0.15 s delay is shorter than the 0.4 s fade, so it fires
                    // before HideAnimFinished destroys this object.
                    Invoke("DelayToUpdate", 0.15f);
                }
                break;
            case ProtocolId.E_FORGING_EQUIPMENT_1141:
                {
                    if (msgCntx.code == 0)
                    {
                        // Also invoked by name; CompoundEqupmentSuccProc must keep that exact
                        // spelling.
                        Invoke("CompoundEqupmentSuccProc", 0.1f);
                    }                   
                }
                break;
            default:
                break;
        }
    }

    void DelayToUpdate()
    {
        Messenger.Broadcast(KKMacro.CST_EQUIP_SUCC);
        Messenger.Broadcast(KKMacro.CST_CHARACTER_UPDATE_RED_POINT);
    }

    /// <summary>
    /// Only the equip, cancel and background handlers are cleared; back, improve, detail, get and
    /// synthesis keep theirs.
    /// </summary>
    void UnsetBtnsCallback()
    {
        UIEventListener.Get(m_equipBtn).onClick = null;
        UIEventListener.Get(m_cancelBtn).onClick = null;
        UIEventListener.Get(m_bgCollider).onClick = null;
    }

    void HidePanel(GameObject go)
    {
        // Clearing handlers first stops repeat clicks from starting another fade while the 0.4 s
        // tween runs.
        UnsetBtnsCallback();

        NGUIPanelTweenAlpha.AlphaTo(this.gameObject, 0f, 0.4f, HideAnimFinished);
        if(m_compoundPanel != null)
        {
            m_compoundPanel.UnsetBtnsCallback();
            NGUIPanelTweenAlpha.AlphaTo(m_compoundPanel.gameObject, 0f, 0.4f, null);
        }

        // Called directly to drop the backpack listener at once, so no refresh runs on a panel
        // that is fading out.
        OnDestroy();
    }

    void HideAnimFinished()
    {
        // The compound panel is destroyed with this one, since both fade together.
        Destroy(gameObject);
        if (m_compoundPanel != null)
        {
            KKUtils.DestroyGo(m_compoundPanel.gameObject);
        }
    }

    void GoImproveWindow(GameObject go)
    {
        HidePanel(null);

        // The panel starts closing before the smith window opens for the same character slot.
        KKSmithWindowMgr.CreateForImproveEquipment(m_equipmentSlot);
    }

    void ShowDetailPanel(GameObject go)
    {
        m_getBtn.SetActive(false);
        m_equipBtn.SetActive(true);
        UIButton.SetUIButtonUsable(m_equipBtn, false);
        isEquipBtnShow = true;

        // Relies on m_compoundPanel, which exists only after detail or synthesis mode built it.
        KKMoveTowards.Create(this.gameObject, 2000, 500, new Vector3(-240, 0, -800));
        
        m_compoundPanel.gameObject.SetActive(true);
        KKMoveTowards.Create(m_compoundPanel.gameObject, 2000, 500, new Vector3(240, -20, -800));
    }

    void ShowSynthesisPanel(GameObject go)
    {
        m_synthesisBtn.SetActive(false);
        m_equipBtn.SetActive(true);
        UIButton.SetUIButtonUsable(m_equipBtn, false);
        isEquipBtnShow = true;

        KKMoveTowards.Create(this.gameObject, 2000, 500, new Vector3(-240, 0, -800));

        m_compoundPanel.gameObject.SetActive(true);
        KKMoveTowards.Create(m_compoundPanel.gameObject, 2000, 500, new Vector3(240, -20, -800));
    }
}
