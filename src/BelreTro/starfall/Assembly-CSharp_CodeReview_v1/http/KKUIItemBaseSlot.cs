/*
 * Base for NGUI item slots. It keeps one item (KKUIItemBaseItem), builds an icon-set prefab as a
 * child of the slot, and turns NGUI input events and Messenger broadcasts into slot behaviour.
 * Create looks up local item data, fills m_itemData, then calls CreateIconSet. After that, the
 * amount and greying helpers work through the cached KKUIItemIconSet component. Long press uses
 * static fields shared by all slots: OnPress starts a timer, Update fires LongPressed once 0.25 s
 * have passed, and release or drag cancels it. Awake and OnDestroy register and remove the
 * Messenger listeners in pairs.
 */
using UnityEngine;
using LocalDataProto;
using protocol;

public abstract class KKUIItemBaseSlot : KKUIBaseSlot
{
    /// <summary>
    /// When true, clicks, presses and double-clicks are ignored, and Update will not fire a long
    /// press for this slot.
    /// </summary>
    public bool isInvisible = false;
    
    public bool isCanIdentify = true;
    
    /// <summary>
    /// Quality frame sprite: CreateIconSet sets its sprite, CreateEmptySlot hides it and
    /// SetIconToBW greys it.
    /// </summary>
    public UISprite bg;
    
    /// <summary>
    /// Hidden by HideSelectedFrame when another slot is broadcast as selected.
    /// </summary>
    public UISprite m_selectedSprite;

	
	/// <summary>
	/// Shown by CreateEmptySlot in place of bg; when null, CreateEmptySlot does nothing.
	/// </summary>
	public GameObject m_emptyBgSprite;

    /// <summary>
    /// Icon-set instance owned by this slot; it is replaced by CreateIconSet, destroyed by
    /// DestroyIconSet and exchanged by SwapSlotIconSet.
    /// </summary>
    [HideInInspector]
    public GameObject m_IconSet;

    public AudioClip grabSound;

    public AudioClip placeSound;

    public AudioClip errorSound;

    static GameObject cursorPanel;

    /// <summary>
    /// Cached KKUIItemIconSet of m_IconSet; every method that changes m_IconSet changes this with
    /// it, so both are null or both are set.
    /// </summary>
    KKUIItemIconSet m_itemIconSetCS;

    [HideInInspector]
    public GameObject mPageObj;

    

    //--------------------------------------------

    public KKUIItemBaseItem m_itemData;

    public int m_slotIndex;

    /// <summary>
    /// A locked slot ignores press, drag and drop; a click still works only while it holds an item.
    /// </summary>
    public bool m_lock;

    /// <summary>
    /// When true, OnDrop does not call Replace, so nothing dropped here can replace the content.
    /// </summary>
    public bool mCannotReplace;

    /// <summary>
    /// When true, CreateIconSet disables the amount label, just as it does for E_TYPE_SHOW_ATTR
    /// slots.
    /// </summary>
    public bool m_hideAmountLabel;

    /// <summary>
    /// E_TYPE_SHOW_ATTR hides the amount label; a broadcast amount of zero destroys the slot only
    /// for E_TYPE_BACKPACK.
    /// </summary>
    public SlotType m_eSlotType;

    public enum SlotType
    {
        E_TYPE_NONE = 0,
        E_TYPE_BACKPACK,        // 背包格子
        E_TYPE_EQUIPMENT,       // 装备栏格子
        E_TYPE_SHOW_ATTR,       // 属性展示栏格子
        E_TYPE_TRADE,           // 交易栏格子
        E_TYPE_IMPROVE_MAT,
        E_TYPE_DROPPING,        //投放道具格子
        E_TYPE_IMPROVE,         // 强化界面格子
        E_TYPE_EXP_POTION,      // 经验药水
        E_TYPE_BATTLE_USING,    // 战斗面板已使用
        E_T_TYPE_MAX,          
    }

    private string mText = string.Empty;

    /// <summary>
    /// Static: the slot that last got a press-down while holding an item, or null if the pressed
    /// slot was empty; Update acts only on the slot equal to this.
    /// </summary>
    private static KKUIItemBaseSlot mDraggedItem;
    /// <summary>
    /// Set on press-down; cleared on release, on drag before the long press, or when the long press
    /// fires.
    /// </summary>
    private static bool startTimer;
    /// <summary>
    /// Time.time at press-down.
    /// </summary>
    private static float currTime;
    /// <summary>
    /// In seconds. Example: a press at 10.0 fires in the first Update where Time.time is greater
    /// than 10.25.
    /// </summary>
    private static float longPressTime = 0.25f;

    /// <summary>
    /// Static and set by Update when a long press fires; it blocks the click handler on release,
    /// and OnClick and OnDoubleClick reset it.
    /// </summary>
    public static bool longPressMode = false;
    public bool m_canDoubleClick = true;
    /// <summary>
    /// When false, OnPress returns at once, so no long press can start; GreyIconSet(false) sets it
    /// back to true.
    /// </summary>
    private bool m_longPressable = true;
    public bool m_isCanBeClick = true;

    private bool mIsActvie = false;
    private bool m_tipPanelHasCollider = false;

    private GameObject mHotEffect;

    public virtual void OnEnableProc()
    {

    }
    void OnEnable()
    {
        mIsActvie = true;
        OnEnableProc();
    }

    public virtual void OnDisableProc()
    {

    }
    void OnDisable()
    {
        mIsActvie = false;
        OnDisableProc();
    }

    /// <summary>
    /// Init subscribes to the update broadcasts, and this line adds the selection broadcast;
    /// OnDestroy removes both, so a destroyed slot gets no more callbacks.
    /// </summary>
    void Awake()
    {
        Init();
        Messenger.AddListener<KKUIItemBaseSlot>(KKMacro.CST_BACKPACK_HIDE_SELECTED_FRAME, HideSelectedFrame);
    }

    void OnDestroy()
    {
        Deinit();
        Messenger.RemoveListener<KKUIItemBaseSlot>(KKMacro.CST_BACKPACK_HIDE_SELECTED_FRAME, HideSelectedFrame);
    }

    void Start()
    {
    }

    /// <summary>
    /// Overrides must call base.Init, or the slot stops reacting to icon and amount broadcasts;
    /// Deinit removes the same pair.
    /// </summary>
    public virtual void Init()
    {
        Messenger.AddListener<long>(KKMacro.CST_BACKPACK_UPDATE_SLOT, UpdateSlot);
        Messenger.AddListener<long, int>(KKMacro.CST_BACKPACK_UPDATE_SLOT_ITEM_AMOUNT, UpdateSlotItemAmount);
    }

    public virtual void Deinit()
    {
        Messenger.RemoveListener<long>(KKMacro.CST_BACKPACK_UPDATE_SLOT, UpdateSlot);
        Messenger.RemoveListener<long, int>(KKMacro.CST_BACKPACK_UPDATE_SLOT_ITEM_AMOUNT, UpdateSlotItemAmount);
    }

    /// <summary>
    /// On an unlocked slot a click goes through unless a long press just fired or clicks are
    /// disabled; a locked slot also needs an item.
    /// </summary>
    private void OnClickHandler()
    {
        if (isInvisible)
        { 
            return;
        }

        if (!m_lock)
        {
            if (!longPressMode && m_isCanBeClick)
            {
                ClickHandler();
            }
            else
            { 
            
            }
        }
        else 
        {
            if (!longPressMode && m_itemData != null && m_isCanBeClick)
            {
                ClickHandler();
            }
        }
    }

    /// <summary>
    /// longPressMode is cleared after the handler has read it, so the release that ends a long
    /// press opens no info window and the next press starts fresh.
    /// </summary>
    void OnClick() 
    {
        if (CanNotClick())
        {
            longPressMode = false;
            return;
        }

        OnClickHandler();
        longPressMode = false;
    }
    
    /// <summary>
    /// true opens the shortcut window for GetItemSerId at the slot's screen position; false closes
    /// it. Update calls it with true and OnPress release with false.
    /// </summary>
    public virtual void LongPressed(KKUIItemBaseSlot slot, bool isHilited)
    {
        if (isHilited)
        {
            KKItemShortcutShowWindow.Create(GetItemSerId(), KKUtils.GetScreenPos(this.transform));
        }
        else
        {
            KKItemShortcutShowWindow.Close();
        }
    }
    
    public virtual void initAtStart()
    { 
    }


    public virtual void OnPressDown() 
    { }
    public virtual void OnPressUp() { }
    /// <summary>
    /// Press-down records the time and the candidate slot for Update. Release stops the timer,
    /// closes the shortcut window if a long press fired, and turns UIDragScrollView back on after
    /// Update turned it off.
    /// </summary>
    void OnPress(bool pressed)
    {
        if (CanNotDrag() || !m_longPressable)
        {
            return;
        }

        if (isInvisible)
        {
            return;
        }


        // 上锁的槽不能长按
        if (!m_lock)
        {
            if (pressed)
            {
                currTime = Time.time;
                startTimer = true;

                // Only a slot holding an item becomes mDraggedItem, so an empty slot never reaches
                // the long press in Update.
                if (m_itemData != null)
                    mDraggedItem = this;
                else
                    mDraggedItem = null;

                // Clears a flag left over from an earlier press, so this press counts as a click
                // unless the timer fires.
                longPressMode = false;


                OnPressDown();

            }
            else
            {
                startTimer = false;


                if (longPressMode && !IsEmpty())
                {
                    LongPressed(this, false);
                }

                SetDragPanelEnable(true);
                OnPressUp();
            }
        }
    }

    /// <summary>
    /// A drag before the timer fires cancels the long press and clears the cursor; once the long
    /// press has fired, dragging changes nothing here.
    /// </summary>
    void OnDrag(Vector2 delta)
    {
        if (CanNotDrag())
        {
            return;
        }

        if (!m_lock)
        {
            if (!longPressMode)
            {
                startTimer = false;
                UpdateCursor(null);
            }
        }
    }

    void OnDrop(GameObject go)
    {
        // 上锁的槽不能接受拖拽
        // mCannotReplace 设为false 可以替换，不然不可替换
        if (!m_lock
            && !mCannotReplace
            && null != go)
        {
            // go is the object dragged onto this slot; if it has no KKUIItemBaseSlot, the drop is
            // ignored.
            KKUIItemBaseSlot slot = (KKUIItemBaseSlot)go.GetComponent("KKUIItemBaseSlot");

            if (null != slot && Replace(slot))
            {
            }
        }
    }

    /// <summary>
    /// The reset comes before the early returns, so even an ignored double-click leaves long-press
    /// mode cleared.
    /// </summary>
    void OnDoubleClick()
    {
        longPressMode = false;

        if (!m_canDoubleClick)
        {
            return;
        }

        if (isInvisible)
        {
            return;
        }

        DoubleClickHandler();
    }
    

    public virtual void DoubleClickHandler()
    {
        // 子类来处理
    }
    // 子类来doubleClick 和 SWITCH方法分开
    public virtual void ClickHandler()
    {
        // The info window opens only while a character window instance exists; otherwise a click
        // does nothing.
        if(KKCharacterWindow.GetInstance() != null)
            KKShowItemInfoWindow.Create(this);
    }
    /// <summary>
    /// The base accepts every drop and changes nothing; subclasses do the real exchange.
    /// </summary>
    public virtual bool Replace(KKUIItemBaseSlot slot)
    {
        

        return true;
    }

    void UpdateCursor(GameObject iconSet)
    {
        if (iconSet != null)
        {
            KKUICursor.Set(iconSet);
        }
        else
        {
            KKUICursor.Clear();
        }
    }

    /// <summary>
    /// Every slot runs this each frame, but only the slot stored in mDraggedItem can fire, and at
    /// most once per press because startTimer is cleared.
    /// </summary>
    void Update()
    {
        if (startTimer
            && Time.time > currTime + longPressTime
            && mDraggedItem == this
            && !mDraggedItem.isInvisible
            )
        {
            longPressMode = true;
            // The item is checked again because the slot may have been cleared since the press.
            if (m_itemData != null)
            {
                LongPressed(this, true);
            }

            startTimer = false;
            // Turning off UIDragScrollView keeps the surrounding list from scrolling while the
            // finger is held after a long press.
            SetDragPanelEnable(false);
        }

        
    }

    void SetDragPanelEnable(bool enable)
    {
        UIDragScrollView scroll = this.GetComponent<UIDragScrollView>();
        if (scroll != null)
        {
            scroll.enabled = enable;
        }
    }

    public void Lock()
    {
        m_lock = true;
    }

    public void Unlock()
    {
        m_lock = false;
    }
    public bool isLock()
    {
        return m_lock;
    }

    public void SetLongPressable(bool enable)
    {
        m_longPressable = enable;
    }

    public bool GetLongPressable()
    {
        return m_longPressable;
    }

    /// <summary>
    /// Swaps the GameObject and its cached component together to keep each pair matched, then
    /// reparents each icon set under its new slot. m_itemData and local positions stay as they are.
    /// </summary>
    public void SwapSlotIconSet(KKUIItemBaseSlot srcSlot)
    {
        GameObject temp = srcSlot.m_IconSet;
        srcSlot.m_IconSet = this.m_IconSet;
        this.m_IconSet = temp;

        KKUIItemIconSet tempCS = srcSlot.m_itemIconSetCS;
        srcSlot.m_itemIconSetCS = this.m_itemIconSetCS;
        this.m_itemIconSetCS = tempCS;

        if (null != srcSlot.m_IconSet)
            srcSlot.m_IconSet.transform.parent = srcSlot.transform;
        if (null != this.m_IconSet)
            this.m_IconSet.transform.parent = this.transform;
    }

    /// <summary>
    /// Removes the icon set before clearing the data, leaving the slot empty for IsEmpty.
    /// </summary>
    public virtual void Clear()
    {
        DestroyIconSet();
        m_itemData = null;
    }

    /// <summary>
    /// Replaces the item and rebuilds the icon set, returning the new GameObject.
    /// </summary>
    public GameObject ReCreate(KKUIItemBaseItem item)
    {
        m_itemData = item;
        return CreateIconSet();
    }
    /// <summary>
    /// If no local item data exists for itemId, the slot keeps its previous item and icon.
    /// </summary>
    public virtual void Create(protocol.ItemMsg item)
    {
        KKLocalItemInfo info = KKItemDataMgr.SharedInstance().GetLocalItemInfo(item.itemId);
        if (null != info)
        {
            // 构造一个ItemBaseItem对象
            KKUIItemBaseItem kkitem = new KKUIItemBaseItem();
            kkitem.m_id = item.itemId;              //本体道具ID
            kkitem.m_pbItem = item;
            kkitem.m_localItem = info;
            m_itemData = kkitem;

            CreateIconSet();
        }
    }

    /// <summary>
    /// Builds an ItemMsg with only itemId set, for showing an item by id alone.
    /// </summary>
    public virtual void Create(int id)
    {
        KKLocalItemInfo info = KKItemDataMgr.SharedInstance().GetLocalItemInfo(id);
        if (null != info)
        {
            // 构造一个ItemBaseItem对象
            KKUIItemBaseItem kkitem = new KKUIItemBaseItem();
            protocol.ItemMsg item = new protocol.ItemMsg();
            item.itemId = id;
            kkitem.m_id = id;
            kkitem.m_pbItem = item;
            kkitem.m_localItem = info;
            m_itemData = kkitem;

            CreateIconSet();
        }
    }
    /// <summary>
    /// Destroys any earlier icon set first, so a slot never holds more than one. m_itemData and its
    /// m_localItem must be set, because the frame sprite reads its quality.
    /// </summary>
    public virtual GameObject CreateIconSet()
    {
        DestroyIconSet();

        m_IconSet = GameObject.Instantiate(Resources.Load("Backpack/UIItemIconSet")) as GameObject;
        m_IconSet.transform.parent = transform;
        m_IconSet.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        m_IconSet.transform.localPosition = new Vector3(0.0f, 0.0f, -2.0f);

        m_itemIconSetCS = m_IconSet.GetComponent<KKUIItemIconSet>();
        m_itemIconSetCS.SetInfo(m_itemData);

        // The label component is disabled here, while HideAmountLabel deactivates the label's
        // GameObject; the two are toggled separately.
        if (m_eSlotType == SlotType.E_TYPE_SHOW_ATTR || m_hideAmountLabel)
        {
            // 属性展示栏的格子不显示amount数值
            m_itemIconSetCS.m_amountLabel.enabled = false;
        }
        
        bg.spriteName = KKItemDataMgr.GetQualityFrameSprite(m_itemData.m_localItem.m_qulity);

        return m_IconSet;
    }
    public KKUIItemIconSet GetIconSetCS()
    {
        return m_itemIconSetCS;
    }

    public void SetIconSprite(UIAtlas atlas, string spriteName)
    {
          // Needs an existing icon set; GetIconSprite returns null without one.
          UISprite icon = GetIconSprite();

        icon.atlas = atlas;
        icon.spriteName = spriteName;
        icon.MakePixelPerfect();
    }

    public UISprite GetIconSprite()
    {
        KKUIItemIconSet iconSetCS = GetIconSetCS();
        if (null != iconSetCS)
        {
            return iconSetCS.m_iconSprite;
        }

        return null;
    }

    public void SetMaskSprite(UIAtlas atlas, string spriteName)
    {
        UISprite maskSprite = GetMaskSprite();

        maskSprite.gameObject.SetActive(true);
        maskSprite.spriteName = spriteName;
    
        maskSprite.MakePixelPerfect();

        // The "lock" mask is moved to (20, 20) and every other mask is centred; z stays the same.
        if(spriteName == "lock")
        {
            maskSprite.transform.localPosition = new Vector3(20f, 20f, maskSprite.transform.localPosition.z);
        }
        else
        {
            maskSprite.transform.localPosition = new Vector3(0f, 0f, maskSprite.transform.localPosition.z);
        }
    }

    public UISprite GetMaskSprite()
    {
        KKUIItemIconSet iconSetCS = GetIconSetCS();
        if (null != iconSetCS)
        {
            return iconSetCS.m_maskSprite;
        }
        
        return null;
    }

    public void HideIsNewSprite(bool hide)
    {
        KKUIItemIconSet iconSetCS = GetIconSetCS();
        if (null != iconSetCS)
        {
            iconSetCS.m_isNewSprite.gameObject.SetActive(!hide);
        }
    }
    // 显示或隐藏 mask sprite
    public void HideMaskSprite(bool hide)
    {
        KKUIItemIconSet iconSetCS = GetIconSetCS();

        if (null != iconSetCS)
        {
            iconSetCS.m_maskSprite.gameObject.SetActive(!hide);
        }
    }

    // 显示或隐藏 bg sprite
    public void HideIconSetBgSprite(bool hide)
    {
        KKUIItemIconSet iconSetCS = GetIconSetCS();

        if (null != iconSetCS)
        {
            iconSetCS.m_bgSprite.gameObject.SetActive(!hide);
        }
    }

    public void SetIconSetBgSprite()
    {
        if(m_itemData != null)
        {
        }
    }
    public void HideAmountLabel(bool hide)
    {
        KKUIItemIconSet iconSetCS = GetIconSetCS();

        if (null != iconSetCS)
        {
            iconSetCS.m_amountLabel.gameObject.SetActive(!hide);
        }
    }

    public void SetAmountLabelText(string text)
    {
        KKUIItemIconSet iconSetCS = GetIconSetCS();

        if (null != iconSetCS)
        {
            iconSetCS.m_amountLabel.text = text;
        }
    }

    public void SetAmountLabelText(int amount)
    {
        SetAmountLabelText(amount.ToString());
    }

    /// <summary>
    /// Writes itemCount from the server message; nothing happens while the slot is empty.
    /// </summary>
    public void UpdateAmountText()
    {
        if(m_itemData != null && CanShowAmountLabel())
            SetAmountLabelText(m_itemData.m_pbItem.itemCount.ToString());
    }

    public void DestroyIconSet()
    {
        if (null != m_IconSet)
        {
            // DestroyImmediate removes the old instance at once, so CreateIconSet can build its
            // replacement in the same frame.
            GameObject.DestroyImmediate(m_IconSet);
            m_IconSet = null;
            m_itemIconSetCS = null;
        }
    }

    public void UpdateIconSet()
    {
        CreateIconSet();
    }

    public void DestroyHotItemEffect()
    {
        if (null != mHotEffect)
        {
            GameObject.Destroy(mHotEffect);
            mHotEffect = null;
        }
    }

    public void ActiveIconSet(bool active)
    {
        if (null != m_IconSet)
        {
            m_IconSet.SetActive(active);
        }
    }

    /// <summary>
    /// Passes the slot's own id, so the inner check only guards an empty slot; m_itemData must be
    /// non-null here.
    /// </summary>
    public void GreyIconSet(bool grey)
    {
        GreyIconSet(m_itemData.m_id, grey);
    }

    void GreyIconSet(int serId, bool grey)
    {
        if (m_itemData != null && m_itemData.m_id == serId)
        {
            // Greying only tints the icon; un-greying also turns long press back on.
            m_itemIconSetCS.m_iconSprite.color = grey ? Color.gray : Color.white;

            if (!grey)
                SetLongPressable(true);
        }
    }
    
    /// <summary>
    /// isOn is false mean pve or pvp team item
    /// isOn is true mean this item is in TeamItemPanel.CST_CURR_CH_ED_TEAM_INFO
    /// </summary>
    /// <param name="isOn"></param>
    public void CharacterOnTeam(bool isOn)
    {
        CharacterOnTeam(m_itemData.m_id, isOn);
    }

    /// <summary>
    /// isOn is false mean pve or pvp team item
    /// isOn is true mean this item is in TeamItemPanel.CST_CURR_CH_ED_TEAM_INFO
    /// </summary>
    /// <param name="serId"></param>
    void CharacterOnTeam(int serId, bool isOn)
    {
    }

    public void HideGreyIcon(bool hide)
    {
    }

    public void ResetStatus()
    {

    }

    public bool IsSameItem(KKUIItemBaseSlot slot)
    {
        return false;
    }

    public bool IsSamePart(KKUIItemBaseSlot slot)
    {
        return false;
    }

    /// <summary>
    /// A slot counts as empty exactly when it has no m_itemData, with or without an icon set.
    /// </summary>
    public bool IsEmpty()
    {
        if (null == m_itemData)
        {
            return true;
        }

        return false;
    }

    public bool IsGrey()
    {
        return false;
    }

    bool CanNotClick()
    {
        return false;
    }

    bool CanNotGrey()
    {
        return false;
    }

    bool CanNotDrag()
    {
        return false;
    }

    bool CanShowAmountLabel()
    {
        
        return true;
    }

    // ---------------------------------------------------------------
    // 道具属性相关方法
    // ---------------------------------------------------------------

    public int GetItemSerId()
    {
        // Returns the local item's id rather than m_itemData.m_id, or -1 when empty; broadcasts
        // and the shortcut window match on this value.
        if (null != m_itemData)
        {
            return m_itemData.m_localItem.m_id;

        }
        return -1;

    }
    /// <summary>
    /// 0 when empty, otherwise the count from the server message.
    /// </summary>
    public int GetItemAmount()
    {
        if (null != m_itemData)
        {
            return m_itemData.m_pbItem.itemCount;

        }
        return 0;

    }
    public int GetItemPart()
    {
        return -1;
    }
    /// <summary>
    /// Messenger callback: rebuilds the icon set only if the broadcast id matches this slot's item.
    /// </summary>
    void UpdateSlot(long serId)
    {
        if (serId == GetItemSerId())
        {
            CreateIconSet();
        }
    }
    /// <summary>
    /// Reads the count from the slot's own data; zero destroys the slot whatever its type.
    /// </summary>
    public void UpdateSlotItemAmount()
    {
        int amount = m_itemData.m_pbItem.itemCount;

        if (amount == 0)
        {
            GameObject.Destroy(this.gameObject);
        }
        else
        {
            m_itemIconSetCS.m_amountLabel.text = amount.ToString();
        }
    }
    /// <summary>
    /// Broadcast version: zero destroys only backpack slots, and other types keep their old label
    /// text.
    /// </summary>
    void UpdateSlotItemAmount(long serId,int amount)
    {
        if(serId == GetItemSerId())
        {
            if (amount == 0)
            {
                if (m_eSlotType == SlotType.E_TYPE_BACKPACK)
                {
                    GameObject.Destroy(this.gameObject);
                }
            }
            else
            {
                m_itemIconSetCS.m_amountLabel.text = amount.ToString();
            }
        }
    }
    /// <summary>
    /// Sets the label directly, without changing m_itemData.
    /// </summary>
    public void UpdateSlotItemAmount(int amount)
    {
        m_itemIconSetCS.m_amountLabel.text = amount.ToString();
    }
    /// <summary>
    /// Returns the local item's package reference, or -1 when empty.
    /// </summary>
    public int GetItemDropId()
    {
        if (null != m_itemData)
        {
            return m_itemData.m_localItem.m_packageReference;
        }
        return -1;
    }
    /// <summary>
    /// Returns the local item's quality, or -1 when empty.
    /// </summary>
    public int GetItemQuality()
    {
        if (null != m_itemData)
        {
            return m_itemData.m_localItem.m_qulity;
        }
        return -1;
    }
    public void SetSlotItemAmountText(string text)
    {
        m_itemIconSetCS.m_amountLabel.text = text;
    }

    /// <summary>
    /// Swaps the quality frame for the empty background, but only if one is assigned.
    /// </summary>
    public void CreateEmptySlot()
    {
        if (null != m_emptyBgSprite)
        {
            m_emptyBgSprite.SetActive(true);
            bg.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The broadcast carries the newly selected slot; every other slot hides its frame, and the
    /// sender's own frame is left alone.
    /// </summary>
    void HideSelectedFrame(KKUIItemBaseSlot slot)
    {
        if (slot != this)
        {
            if (null != m_selectedSprite)
            {
                m_selectedSprite.gameObject.SetActive(false);
            }
        }
    }

    // 图片变灰
    public void SetIconToBW(bool yes)
    {
        // Does nothing without an icon set; true greys the frame and icon, and false restores
        // their original atlases.
        KKUIItemIconSet iconSetCS = GetIconSetCS();
        if(null != iconSetCS)
        {
            if(yes)
            {
                bg.SetGray();
                iconSetCS.m_iconSprite.SetGray();
            }
            else
            {
                bg.ResetOriginAtlas();
                iconSetCS.m_iconSprite.ResetOriginAtlas();
            }
        }
    }

    /// <summary>
    /// 0 when the slot is empty.
    /// </summary>
    public int GetRqrLv()
    {
        if (null != m_itemData)
        {
            return m_itemData.m_localItem.m_requireLv;
        }
        return 0;
    }

    /// <summary>
    /// Forwards to the icon set, and does nothing if there is none.
    /// </summary>
    public void SetIcon(UIAtlas atlas, string spriteName, bool isCharacter)
    {
        if (m_itemIconSetCS != null)
        {
            m_itemIconSetCS.SetIcon(atlas, spriteName, isCharacter);
        }
    }

    public void SetBgSprite(string spriteName)
    {
        bg.spriteName = spriteName;
    }

    /// <summary>
    /// Forwards to the icon set, and does nothing if there is none.
    /// </summary>
    public void GrayIcon(bool isGray)
    {
        if (m_itemIconSetCS != null)
        {
            m_itemIconSetCS.GrayIcon(isGray);
        }
    }
}
