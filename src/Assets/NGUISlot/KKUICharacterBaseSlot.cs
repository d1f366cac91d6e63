/*
 * Manages one NGUI card slot: it holds a character's item data, builds an icon prefab under
 * itself, and handles clicks, long-press drags and drops between slots. Unity callbacks (OnPress,
 * Update, OnDrag, OnClick, OnDrop) share static fields across all slots, so only one slot can be
 * in a press or drag at a time. A press starts a timer, and Update turns it into long-press mode
 * once the delay passes. A drag released over another slot is passed to that slot's Replace.
 * Subclasses fill in the virtual hooks (Init, ClickHandler, LongPressed, Replace) and use the
 * Create overloads and the Hide/Set helpers to fill and style the icon.
 */
using UnityEngine;
using LocalDataProto;
using protocol;

public class KKUICharacterBaseSlot : KKUIBaseSlot
{
    /// <summary>
    /// Each slot copies this value into its item data and passes it to the icon set in
    /// CreateIconSet, so one prefab can show different screens.
    /// </summary>
    public enum SlotType
    {
        E_TYPE_NONE = 0,
        E_TYPE_STORAGE,     // 仓库
        E_TYPE_TEAM,        // 队伍
        E_TYPE_COLLECTED,   // 已收集
        E_TYPE_MERCENARY,   // 佣兵
        E_TYPE_HANDBOOK,    // 图鉴
        E_TYPE_REVIEW,      // 已击败阵容
        E_TYPE_BATTLE,      // 战斗场景
        E_T_TYPE_MAX
    }

    public UISprite bg;                 //边框
    public UISprite depthBg;            //背景
    [HideInInspector]
    public GameObject m_IconSet;
    public AudioClip grabSound;
    public AudioClip placeSound;
    public AudioClip errorSound;


    public bool isInvisible = false;
    public bool isCanIdentify = true;

    /// <summary>
    /// Static, so every slot instance sees the same value.
    /// </summary>
    private static GameObject cursorPanel = null;
    private KKUICharacterIconSet m_itemIconSetCS;
    private string mText = string.Empty;

    [HideInInspector]
    public GameObject mPageObj;
    /// <summary>
    /// Null means the slot is empty; IsEmpty and every getter below test this field before reading
    /// the card.
    /// </summary>
    public KKUICharacterBaseItem m_itemData = null;
    public int m_slotIndex = -1;
    /// <summary>
    /// A locked slot ignores press, drag and drop, but clicks on a filled slot are still handled.
    /// </summary>
    public bool m_lock = false;
    /// <summary>
    /// When true, OnDrop never calls Replace, so nothing can be dropped onto this slot.
    /// </summary>
    public bool mCannotReplace = false;
    public bool m_canDoubleClick = true;
    public SlotType m_eSlotType = SlotType.E_TYPE_NONE;

    /// <summary>
    /// Seconds a press must last before Update switches to long-press mode.
    /// </summary>
    private static float longPressTime = 0.15f; //长按触发时间
    /// <summary>
    /// Static long-press state is shared by all slots; mDraggedItem names the slot that owns the
    /// current press, and Update fires only on that slot.
    /// </summary>
    private static KKUICharacterBaseSlot mDraggedItem = null;
    private static bool startTimer = false;
    private static float currTime = 0f;
    /// <summary>
    /// Set by Update when a press outlasts longPressTime; OnClick clears it after each release, so
    /// a long press does not also count as a click.
    /// </summary>
    public static bool longPressMode = false;
    /// <summary>
    /// Per-slot gate checked in OnPress; when false, a press never starts the long-press timer.
    /// </summary>
    private bool m_longPressable = true;
    private bool mIsActvie = false;
    private bool m_tipPanelHasCollider = false;
    private GameObject mHotEffect = null;

    /// <summary>
    /// Raises the flag and then calls the virtual hook, so an override of DoOnEnableProc already
    /// sees the slot as active.
    /// </summary>
    private void OnEnable()
    {
        mIsActvie = true;
        DoOnEnableProc();
    }

    private void OnDisable()
    {
        mIsActvie = false;
        DoOnDisableProc();
    }

    public virtual void DoOnEnableProc()
    {
    }

    public virtual void DoOnDisableProc()
    {
    }

    /// <summary>
    /// Looks up child sprites named "BgSprite" and "BgSprite1" only when they were not assigned in
    /// the inspector. It runs the virtual Init before MakePixelPerfect, so sprites that Init
    /// changes are sized too.
    /// </summary>
    private void Awake()
    {
        if (bg == null)
        {
            bg = transform.Find("BgSprite").GetComponent<UISprite>();
        }
        if (depthBg == null)
        {
            depthBg = transform.Find("BgSprite1").GetComponent<UISprite>();
        }
        Init();

        bg.MakePixelPerfect();
        if (depthBg != null)
        {
            depthBg.MakePixelPerfect();
        }
    }

    private void OnDestroy()
    {
        Deinit();
    }

    // Use this for initialization
    private void Start()
    {
    }

    //暂时清理一下资源
    public virtual void Deinit()
    {

    }

    public virtual void Init()
    {

    }

    /// <summary>
    /// In both the locked and unlocked branches, ClickHandler runs only when the slot holds data
    /// and the press did not become a long press.
    /// </summary>
    private void OnClickHandler()
    {
        if (isInvisible)
        {
            return;
        }

        if (!m_lock)
        {
            if (!longPressMode && m_itemData != null)
            {
                ClickHandler();
            }
        }
        else
        {
            if (m_itemData != null && !longPressMode)
            {
                ClickHandler();
            }            
       }
    }

    /// <summary>
    /// longPressMode is cleared after every click, including a blocked one, so the next press
    /// starts fresh.
    /// </summary>
    private void OnClick()
    {
        if(CanNotClick())
        {
            longPressMode = false;
            return;
        }

        OnClickHandler();
        longPressMode = false;
	}

    //长按升级使用
    public virtual void LongPressed(KKUICharacterBaseSlot slot, bool isHilited)
    {

    }

	public virtual void initAtStart(){
	}


    /// <summary>
    /// On press down it stores the start time and claims the static drag state, but only for a slot
    /// that holds data, so an empty slot never enters long-press mode. On release it stops the
    /// timer, clears the cursor if a long press was active, and turns the scroll view's drag back
    /// on.
    /// </summary>
    private void OnPress(bool pressed)
    {
        if (CanNotDrag() || !m_longPressable)
        {
            return;
        }

        if (isInvisible)
        {
            return;
        }

        // 如果slot是锁定的，则不能拖动
        if (!m_lock)
        {
            if (pressed)
            {
                currTime = Time.time;
                startTimer = true;
                if (m_itemData != null)
                {
                    mDraggedItem = this;
                }
                else
                {
                    mDraggedItem = null;
                }
                longPressMode = false;
            }
            else
            {
                startTimer = false;
                if (longPressMode)
                {
                    UpdateCursor(null);
                }
                SetDragPanelEnable(true);
            }
        }
    }

    /// <summary>
    /// A drag before the long-press delay stops the timer and clears the cursor, so a quick swipe
    /// scrolls the list instead of picking up the card.
    /// </summary>
    private void OnDrag(Vector2 delta)
    {
        if (CanNotDrag())
        {
            return;
        }

        if (!m_lock)
        {
            // 检验是否是长按状态，用于拖动的状态，长按状态下可以开启拖动
            if (!longPressMode)
            {
                startTimer = false;
                UpdateCursor(null);
            }
        }
    }

    /// <summary>
    /// NGUI calls this on the slot under the release point with the dragged object as go;
    /// GetComponent by type name returns the dragged slot, and the KKUICharacterBaseSlot overload
    /// of Replace is chosen.
    /// </summary>
    private void OnDrop(GameObject go)
    {
        if(!m_lock && mCannotReplace != true && go != null)
        {
            KKUICharacterBaseSlot slot = go.GetComponent("KKUICharacterBaseSlot") as KKUICharacterBaseSlot;
            if (slot != null)
            {
                if (Replace(slot))
                {
                }
            }
        }
    }

    private void OnDoubleClick()
    {
    }

    public virtual void DoubleClickHandler()
    {

    }

    public virtual void ClickHandler()
    {
    }

    /// <summary>
    /// Default overloads accept any replacement; subclasses override them to swap or refuse cards.
    /// </summary>
    public virtual bool Replace(KKUITeamBaseSlot slot)
    {
        return true;
    }

    public virtual bool Replace(KKUICharacterBaseSlot slot)
    {
        return true;
    }

    private void UpdateCursor(GameObject iconSet)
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
    /// Fires once per press. For example, a press at Time.time 10.00 does nothing on a frame at
    /// 10.10 but triggers on a frame at 10.16, since 10.16 &gt; 10.15. Clearing startTimer stops it
    /// from firing again. Disabling UIDragScrollView keeps the list still while the card follows
    /// the cursor.
    /// </summary>
    private void Update()
    {
        if (startTimer == true
            && Time.time > currTime + longPressTime
            && mDraggedItem == this
            && !mDraggedItem.isInvisible)
        {
            longPressMode = true;

            //装备，技能长按升级使用
            if (m_itemData != null)
            {
                LongPressed(this, true);
            }
            UpdateCursor(gameObject);
            startTimer = false;
            SetDragPanelEnable(false);
        }


    }

    /// <summary>
    /// A slot without a UIDragScrollView component is left as it is.
    /// </summary>
    private void SetDragPanelEnable(bool enable)
    {
        UIDragScrollView dragScrollView = GetComponent<UIDragScrollView>();
        if (dragScrollView != null)
        {
            dragScrollView.enabled = enable;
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

    // 交换slot中的iconSet位置
    public void SwapSlotIconSet(KKUICharacterBaseSlot srcSlot)
    {
        GameObject tmpIconSetObj = srcSlot.m_IconSet;
        srcSlot.m_IconSet = this.m_IconSet;
        this.m_IconSet = tmpIconSetObj;
        KKUICharacterIconSet tmpIconSetCS = srcSlot.m_itemIconSetCS;
        srcSlot.m_itemIconSetCS = this.m_itemIconSetCS;
        this.m_itemIconSetCS = tmpIconSetCS;
        if (srcSlot.m_IconSet != null)
        {
            srcSlot.m_IconSet.transform.parent = srcSlot.transform;
        }
        if (this.m_IconSet != null)
        {
            this.m_IconSet.transform.parent = this.transform;
        }
    }

    // 清空icon
    public virtual void Clear()
    {
        DestroyIconSet();
        m_itemData = null;
    }

    // 创建一个新的icon
    public void Create(protocol.Card cardInfo)
    {
        if (cardInfo == null)
        {
            return;
        }

        m_itemData = new KKUICharacterBaseItem();
        m_itemData.m_pbCharacter = cardInfo;
        m_itemData.m_localCharacter = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(cardInfo.cardId);

        CreateIconSet();
    }

    // 创建一个新的icon
    public void Create(KKLocalEnemyInfo enemyInfo)
    {
        m_itemData = new KKUICharacterBaseItem();
        m_itemData.m_localEnemyInfo = enemyInfo;

        Card card = new Card();
        card.quality = enemyInfo.m_quality;
        card.level = enemyInfo.m_lv;
        m_itemData.m_pbCharacter = card;

        CreateIconSet();
    }

    // 创建一个新的icon
    public void Create(int id)
    {

        m_itemData = new KKUICharacterBaseItem();

        Card card = new Card();
        card.id = id + 10000;
        card.cardId = id;
        card.quality = 1;

        m_itemData.m_pbCharacter = card;
        m_itemData.m_localCharacter = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(id);


        CreateIconSet();
    }

    // 创建物品自身图片的预置体
    public virtual GameObject CreateIconSet()
    {
        DestroyIconSet();

        m_IconSet = Instantiate(Resources.Load("Characters/UICharacterIconSet")) as GameObject;
        m_IconSet.transform.parent = this.transform;
        m_IconSet.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        m_IconSet.transform.localPosition = new Vector3(0.0f, 0.0f, -2.0f);

        //显示此Icon时，使用的是普通的展示模式
        m_itemIconSetCS = m_IconSet.GetComponent<KKUICharacterIconSet>();


        m_itemData.m_eSlotType = m_eSlotType;
        m_itemIconSetCS.SetData(m_itemData, m_eSlotType);
        if (m_itemData.m_pbCharacter != null)
        {
            bg.spriteName = string.Format("quality_frame_{0}", m_itemData.m_pbCharacter.quality);

            if (depthBg != null)
            {
                depthBg.spriteName = string.Format("quality_bg_{0}", m_itemData.m_pbCharacter.quality);
                depthBg.MakePixelPerfect();
            }
        }
        else if (m_itemData.m_pbCharacter != null)
        {
            bg.spriteName = string.Format("quality_frame_{0}", m_itemData.m_pbCharacter.quality);

            if (depthBg != null)
            {
                depthBg.spriteName = string.Format("quality_bg_{0}", m_itemData.m_pbCharacter.quality);
                depthBg.MakePixelPerfect();
            }

        }
        bg.MakePixelPerfect();

        return m_IconSet;
    }

    // 取得slot物品所使用的预置
    public KKUICharacterIconSet GetIconSetCS()
    {
        return m_itemIconSetCS;
    }

    //获取物品icon图标sprite
    public void SetIconSprite(UIAtlas atlas, string spriteName)
    {
        UISprite sprite = GetIconSprite();

        sprite.atlas = atlas;
        sprite.spriteName = spriteName;
        sprite.MakePixelPerfect();
    }

    public UISprite GetIconSprite()
    {
        KKUICharacterIconSet cs = GetIconSetCS();
        if (cs != null)
        {
            return cs.m_iconSprite;
        }

        return null;
    }

    /// <summary>
    /// Shows the mask and, for the sprite named "lock", moves it to (20, 20). Every other sprite is
    /// centred, and the mask's z is kept in both cases.
    /// </summary>
    public void SetMaskSprite(UIAtlas atlas, string spriteName)
    {
        UISprite sprite = GetMaskSprite();
        sprite.gameObject.SetActive(true);

        sprite.spriteName = spriteName;
        sprite.MakePixelPerfect();

        if (spriteName == "lock")
        {
            sprite.transform.localPosition = new Vector3(20, 20, sprite.transform.localPosition.z);
        }
        else
        {
            sprite.transform.localPosition = new Vector3(0, 0, sprite.transform.localPosition.z);
        }

    }

    public UISprite GetMaskSprite()
    {
        KKUICharacterIconSet cs = GetIconSetCS();
        if (cs != null)
        {
            return cs.m_maskSprite;
        }

        return null;
    }

    /// <summary>
    /// The Hide helpers below do nothing while no icon set exists; otherwise they toggle one child
    /// object, active when hide is false.
    /// </summary>
    public void HideIsNewSprite(bool hide)
    {
        KKUICharacterIconSet cs = GetIconSetCS();
        if (cs != null)
        {
            cs.m_isNewSprite.gameObject.SetActive(!hide);
        }
    }

    // 隐藏icon的蒙版
    public void HideMaskSprite(bool hide)
    {
        KKUICharacterIconSet cs = GetIconSetCS();
        if (cs != null)
        {
            cs.m_maskSprite.gameObject.SetActive(!hide);
        }
    }

    // 隐藏icon的背景
    public void HideIconSetBgSprite(bool hide)
    {
        KKUICharacterIconSet cs = GetIconSetCS();
        if (cs != null)
        {
            cs.m_bgSprite.gameObject.SetActive(!hide);
        }
    }

    // 设置icon背景的颜色
    public void SetIconSetBgSprite()
    {
        if (m_itemData != null)
        {
        }
    }

    // 隐藏icon文本
    public void HideAmountLabel(bool hide)
    {
        KKUICharacterIconSet cs = GetIconSetCS();
        if (cs != null)
        {
        }
    }

    // 隐藏icon的等级文本
    public void HideLvLabel(bool hide)
    {
        KKUICharacterIconSet cs = GetIconSetCS();
        if (cs != null)
        {
            cs.m_lvLabel.gameObject.SetActive(!hide);
        }
    }

    // 隐藏icon的+xx强化显示
    public void HideImproveLv(bool hide)
    {
        KKUICharacterIconSet cs = GetIconSetCS();
        if (cs != null)
        {
            cs.m_imprSprite.gameObject.SetActive(!hide);
        }
    }

    // 隐藏icon的星级显示
    public void HideStars(bool hide)
    {
        KKUICharacterIconSet cs = GetIconSetCS();
        if (cs != null)
        {
            cs.m_starGridCS.gameObject.SetActive(!hide);
        }
    }

    public void HideNameLabel(bool hide)
    {
        KKUICharacterIconSet cs = GetIconSetCS();
        if (cs != null)
        {
            cs.m_nameLabel.gameObject.SetActive(!hide);
        }
    }

    // 设置icon文本
    public void SetAmountLabelText(string text)
    {
        KKUICharacterIconSet cs = GetIconSetCS();
        if (cs != null)
        {
        }
    }

    // 设置icon文本
    public void SetAmountLabelText(int amount)
    {
        SetAmountLabelText(amount.ToString());
    }

    // 更新icon文本
    public void UpdateAmountText()
    {
        if (m_itemData != null && CanShowAmountLabel())
        {
        }
    }

    // 设置icon等级文本
    public void SetLvLabelText(int lv)
    {
        KKUICharacterIconSet cs = GetIconSetCS();
        if (cs != null)
        {
            cs.m_lvLabel.text = "Lv." + lv;
        }
    }

    // 更新icon等级文本
    public void UpdateLvLabelText()
    {
        // Reads the level from the current card, so it assumes the slot holds data.
        KKUICharacterIconSet cs = GetIconSetCS();
        if (cs != null)
        {
            cs.m_lvLabel.text = "Lv." + m_itemData.m_pbCharacter.level;
        }
    }

    // 销毁icon预置
    public void DestroyIconSet()
    {
        if (m_IconSet != null)
        {
            DestroyImmediate(m_IconSet);
            m_IconSet = null;
            m_itemIconSetCS = null;
        }
    }

    // 根据新的itemData，创建icon预置
    public void UpdateIconSet()
    {
        if (m_itemData != null)
        {
            CreateIconSet();
        }
    }

    // 销毁高亮特效
    public void DestroyHotItemEffect()
    {
        // Uses the deferred Destroy, so the effect object lasts until the end of the frame.
        if (mHotEffect != null)
        {
            Destroy(mHotEffect);
            mHotEffect = null;
        }
    }

    // 激活/关闭已经创建的iconset
    public void ActiveIconSet(bool active)
    {
        if (m_IconSet != null)
        {
            m_IconSet.SetActive(active);
        }
    }

    // 把icon置灰
    public void GreyIconSet(bool grey)
    {
        GreyIconSet(m_itemData.m_pbCharacter.id, grey);
    }

    /// <summary>
    /// Acts only when the slot's card id matches serId, which lets a caller grey a single card by
    /// id; greying just enables the icon's mask sprite.
    /// </summary>
    protected void GreyIconSet(long serId, bool grey)
    {
        if (m_itemData != null && m_itemData.m_pbCharacter.id == serId)
        {

                    m_itemIconSetCS.m_maskSprite.enabled = grey ? true : false;
		
            if (grey)
            {
            }
            else
            {
            }
        }
        else
        {
        }
    }

    // 设置icon是否被移动到队伍中
    public void CharacterOnTeam(bool isOn)
    {
        CharacterOnTeam(m_itemData.m_pbCharacter.id, isOn);
    }

    private void CharacterOnTeam(long serId, bool isOn)
    {
    }

    // 隐藏掉av的灰色显示El
    public void HideGreyIcon(bool hide)
    {
    }

    // 清空物品状态
    public void ResetStatus()
    {
    }

    // 判断是否该slot是否是同一件物品
    public bool IsSameItem(KKUICharacterBaseSlot slot)
    {
        return false;
    }

    // 判断两个slot中是否存在可以替代的物品
    public bool IsSamePart(KKUICharacterBaseSlot slot)
    {
        return false;
    }

    // 判断slot是否为空
    public bool IsEmpty()
    {
        return m_itemData == null;
    }

    //判断slot是否置灰
    public bool IsGrey()
    {
        return false;
    }

    private bool CanNotClick()
    {
        return false;
    }

    private bool CanNotGrey()
    {
        return false;
    }

    private bool CanNotDrag()
    {
        return false;
    }

    private bool CanShowAmountLabel()
    {
        return true;
    }

    // 获取slot中bag item的序列ID
    public long GetItemSerId()
    {
        if (m_itemData != null)
        {
            return m_itemData.GetSerId();
        }

        return -1;
    }    

    // 获取slot中bag bag的cardID
    public int GetCardId()
    {
        if (m_itemData != null)
        {
            return m_itemData.GetCardId();
        }

        return -1;
    }

    // 获取cardClassId
    public int GetClassId()
    {
        // Reads the local character entry, which the card-based Create overloads fill in.
        if (m_itemData != null)
        {
            return m_itemData.m_localCharacter.m_cid;
        }

        return -1;
    }

    // 获取slot中bag bag的数量
    public int GetItemAmount()
    {
        return 0;
    }

    // 获取slot中bag item的部位信息
	public int GetItemPart(){
		return -1;
	}

    private void UpdateSlot(long serId)
    {
    }

    //强化属性
    public int GetImproveLv()
    {
        if (!IsEmpty())
        {
            return m_itemData.GetImproveLv();
        }
        return 0;
    }

    public int GetImproveCurrExp()
    {
        if (!IsEmpty())
        {
            return m_itemData.m_pbCharacter.strengthenExp;
        }
        return 0;
    }

    //进阶属性
    public int GetStarLv()
    {
        if (!IsEmpty())
        {
            return m_itemData.GetStarLv();
        }
        return 0;
    }

    //进阶上限
    public int GetStarCond()
    {
        if (!IsEmpty())
        {
            return m_itemData.m_localCharacter.m_starCond;
        }
        return 0;
    }

    //品质
    public int GetQuality()
    {
        if (!IsEmpty())
        {
            return m_itemData.GetQuality();
        }
        return 0;
    }

    //卡牌等级
    public int GetLv()
    {
        if (!IsEmpty())
        {
            return m_itemData.GetLv();
        }
        return 0;
    }

    public int GetAttrType()
    {
        if (!IsEmpty())
        {
            return m_itemData.GetAttrType();
        }
        return 0;
    }

    public Card GetCardInfo()
    {
        if (m_itemData != null)
        {
            return m_itemData.m_pbCharacter;
        }
        return null;
    }

    public KKLocalCharacterInfo GetLocalCharacter()
    {
        if (m_itemData != null)
        {
            return m_itemData.m_localCharacter;
        }
        return null;
    }

    public KKLocalEnemyInfo GetLocalEnemy()
    {
        if (m_itemData != null)
        {
            return m_itemData.m_localEnemyInfo;
        }
        return null;
    }

    // 摘掉星级类型显示
    public void HideTypeSprite()
    {
        if (m_itemIconSetCS != null)
        {
            m_itemIconSetCS.HideTypeSprite();
        }
    }

    // 设置特属状态的显示图片
    public void SetStatusSprite(string spriteName)
    {
        if (m_itemIconSetCS != null)
        {
            m_itemIconSetCS.SetStatusSprite(spriteName);
        }
    }

    public void GrayIcon(bool isGray)
    {
        if (m_itemIconSetCS != null)
        {
            m_itemIconSetCS.GrayIcon(isGray);
        }
    }

    /// <summary>
    /// Instantiates the slot prefab under parent at zero position and unit scale, then fills it
    /// from cardInfo; a null card gives back an empty slot.
    /// </summary>
    static public KKUICharacterBaseSlot Create(Card cardInfo, Transform parent)
    {
        GameObject itemPrefab = Instantiate(Resources.Load("Characters/UICharacterBaseSlot")) as GameObject;
        itemPrefab.transform.parent = parent;
        itemPrefab.transform.localPosition = Vector3.zero;
        itemPrefab.transform.localScale = Vector3.one;
        KKUICharacterBaseSlot slot = itemPrefab.GetComponent<KKUICharacterBaseSlot>();
        slot.Create(cardInfo);

        return slot;
    }
}
