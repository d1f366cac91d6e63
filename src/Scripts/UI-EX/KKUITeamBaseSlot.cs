/*
 * Base for team slot widgets. It turns NGUI press, drag, click and drop events into calls to the
 * virtual hooks ClickHandler, LongPressed and Replace, and it owns the icon-set child that
 * displays the slot's item. A slot's content is m_itemData: the Create overloads fill it and build
 * a matching icon set, and Clear destroys both. Long-press detection uses static fields shared by
 * all slots. OnPress starts a timer and records the pressed slot, Update on that slot enters
 * long-press mode after 0.15 seconds, and release, drag or click end it.
 */
using UnityEngine;
using LocalDataProto;

public abstract class KKUITeamBaseSlot : KKUIBaseSlot
{

	/// <summary>
	/// 某些slot，不需要使用mIconSet ，因为图片是背景的一部分
	/// </summary>
	public bool isInvisible;

	public UISprite bg;
	
	[HideInInspector]
	public GameObject m_IconSet = null;
	
	public enum SlotType
	{
		E_TYPE_NONE		= 0,
		E_TYPE_STORAGE	= 1,
		E_TYPE_TEAM		= 2,
		E_TYPE_EATING	= 3,		
		E_TYPE_ENEMY	= 4,
		E_T_TYPE_MAX	= 5
	}
	
	public AudioClip grabSound;
	public AudioClip placeSound;
	public AudioClip errorSound;
	
	private static GameObject cursorPanel = null;
	
	private KKUITeamIconSet m_itemIconSetCS = null;
	
	[HideInInspector]
	public GameObject mPageObj = null;
	public KKUICharacterBaseItem m_itemData	= null;
	public int m_slotIndex;
	public bool m_lock 		= false;
	
	public bool mCannotReplace = false;
	
	public SlotType m_eSlotType = SlotType.E_TYPE_NONE;
	
	private string mText = string.Empty;
	
	public bool m_canDoubleClick = true;
	public bool m_canLongPress = true;
	
	//build bag use to check if can identify
	public bool isCanIdentify = true;
	
	/// <summary>
	/// Holds the slot that last received a press while holding an item, or null. Because it is
	/// static, only one slot at a time can reach long-press mode.
	/// </summary>
	private static KKUITeamBaseSlot mDraggedItem = null;
	
	/// <summary>
	/// Static timer shared by all slots. It is set on press and cleared on release, on a drag, or
	/// when a long press fires; currTime holds the press time from Time.time.
	/// </summary>
	private static bool startTimer = false;
	private static float currTime = 0.0f;
	
	//pc无效
	public static bool longPressMode = false;
	
	private bool mIsActvie = false;
	
	/// <summary>
	/// Seconds a press must be held before it becomes a long press. A press at time 10.00 fires in
	/// the first Update after 10.15.
	/// </summary>
	private static float longPressTime = 0.15f;
	
	private bool m_tipPanelHasCollider = false;

	private GameObject mHotEffect = null;

	void OnEnable ()
	{
		mIsActvie = true;
	}
	
	void OnDisable ()
	{
		mIsActvie = false;
	}
	
	void Awake()
	{
		Init ();
	}
	
	void OnDestroy() {
		Deinit ();
	}
	
	void Start(){

	}

	public virtual void Init(){
	}
	
	public virtual void Deinit(){
	}

	/// <summary>
	/// ClickHandler runs only for a visible slot that holds an item and is not in long-press mode.
	/// Locked and unlocked slots test the same condition.
	/// </summary>
	void OnClickHandler () {
			if(isInvisible){
				return;
			}
		if(!m_lock) {
			if( !longPressMode && m_itemData != null) {
				ClickHandler ();
			}else{
			}
			
		} else {
				if( !longPressMode && m_itemData != null) {
					ClickHandler ();
				}
		}
	}
	
	/// <summary>
	/// longPressMode is reset after every click, so the next press starts in normal mode.
	/// </summary>
	void OnClick() {
		if(CanNotClick()){
			longPressMode = false;
			return;
		}
		OnClickHandler();
		longPressMode = false;
	}
	
	public virtual void LongPressed(KKUITeamBaseSlot slot, bool isHilited) {
	}
	
	public virtual void initAtStart(){
	}
	
	/// <summary>
	/// On press, records the time and marks this slot as the drag candidate if it holds an item; an
	/// empty slot clears the candidate, so Update cannot fire a long press for it. On release,
	/// stops the timer and clears the cursor if a long press had begun. Locked slots ignore both.
	/// </summary>
	void OnPress(bool pressed) {
		
		if(CanNotDrag()){
			return;
		}

		if(isInvisible){
			return;
		}
		
		if(!m_lock) {
			if (pressed) {
				currTime = Time.time;
				startTimer = true;
				
				if (m_itemData != null) {
					mDraggedItem = this;
				} else {
					mDraggedItem = null;
				}
				
				longPressMode = false;
				
			} else {
					
				startTimer = false;
				if(longPressMode) {
					UpdateCursor(null);
				}
				SetDragPanelEnable(true);
			}
		}
	}
	
	/// <summary>
	/// A drag that starts before the long-press threshold cancels the timer and clears the cursor,
	/// so that drag never becomes a long press.
	/// </summary>
	void OnDrag(Vector2 delta) {
		
		if(CanNotDrag()){
			return;
		}

		if(!m_lock) {
			if (longPressMode) {
			} else {
				startTimer = false;
				
				UpdateCursor(null);
			}
		} else {
		}
	}
	
	/// <summary>
	/// Checks the dropped object for a KKUICharacterBaseSlot first and then for a KKUITeamBaseSlot,
	/// and passes it to the matching Replace overload. Replace's result is not used. Locked slots,
	/// slots with mCannotReplace set, and null objects ignore drops.
	/// </summary>
	void OnDrop(GameObject go)
	{
		if (!m_lock && !mCannotReplace && go != null) {
			
			KKUICharacterBaseSlot itemSlot = (KKUICharacterBaseSlot)go.GetComponent("KKUICharacterBaseSlot");
			
			//拖落到不 同的Slot
			if(itemSlot != null) {
				
				if (Replace(itemSlot)) {
				}
				
				return;
			}

			KKUITeamBaseSlot itemSlot0 = go.GetComponent<KKUITeamBaseSlot>();
			
			//拖落到不同的Slot
			if(itemSlot0 != null) {
				
				if (Replace(itemSlot0)) {
				}
				
				return;
			}
		}
	}
	void OnDoubleClick()
	{
	}
	
	//继承
	public virtual void DoubleClickHandler(){
	}
	
	//继承
	public virtual void ClickHandler(){
	}
	
	//继承
	public virtual bool Replace(KKUICharacterBaseSlot slot){
		return true;
	}

	public virtual bool Replace(KKUITeamBaseSlot slot){
		return true;
	}

	private void UpdateCursor(GameObject iconSet) {
		
		if (iconSet != null) {
			KKUICursor.Set(iconSet);
		} else {
			KKUICursor.Clear();
		}
	}
	
	void Update() {
		
		// Acts only on the slot recorded as pressed, once the threshold has passed. If
		// m_canLongPress is false the timer keeps running, so the check repeats every frame.
		if (startTimer && Time.time > (currTime + longPressTime) && mDraggedItem == this && !mDraggedItem.isInvisible) {
			
			if (m_canLongPress) {
				longPressMode = true;
				
				if(m_itemData != null) {
					LongPressed(this, true);
				} 
				
				UpdateCursor(gameObject);
				startTimer = false;
				SetDragPanelEnable(false);
			}
			
		}
	}
	
	void SetDragPanelEnable(bool enable) {
	}
	
	public void Lock() {
		m_lock = true;
	}
	
	public void Unlock() {
		m_lock = false;
	}
	
	public bool isLock() {
		return m_lock;
	}
	
	/// <summary>
	/// Exchanges the icon-set objects and their script references with srcSlot, then reparents each
	/// object under its new owner. m_itemData is not exchanged.
	/// </summary>
	public void SwapSlotIconSet(KKUITeamBaseSlot srcSlot) {
		
		GameObject go = srcSlot.m_IconSet;
		srcSlot.m_IconSet = m_IconSet;
		m_IconSet = go;
		
		KKUITeamIconSet cs = srcSlot.m_itemIconSetCS;
		srcSlot.m_itemIconSetCS = m_itemIconSetCS;
		m_itemIconSetCS = cs;
		
		if (srcSlot.m_IconSet != null) {
			srcSlot.m_IconSet.transform.parent = srcSlot.transform;
		}
		if (m_IconSet != null) {
			m_IconSet.transform.parent = transform;
		}

	}
	
	public void Clear() {
		
		DestroyIconSet();
		m_itemData = null;
	}
	
	/// <summary>
	/// A card-based item gets both the card and the local character data looked up by cardId. The
	/// enemy overload sets only m_localEnemyInfo, and the int overload sets only local data, with
	/// the card left null.
	/// </summary>
	public void Create(protocol.Card cardInfo)
	{
		KKUICharacterBaseItem item = new KKUICharacterBaseItem();
		item.m_pbCharacter = cardInfo;
		item.m_localCharacter = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(cardInfo.cardId);
		m_itemData = item;
		
		//创建gameObject
		CreateIconSet();
	}
	
	public void Create(KKLocalEnemyInfo enemyInfo ) {
		KKUICharacterBaseItem item = new KKUICharacterBaseItem();
		item.m_localEnemyInfo = enemyInfo;
		m_itemData = item;
		
		//创建gameObject
		CreateIconSet();
	}
	
	public void Create(int id) {
		
		KKUICharacterBaseItem item = new KKUICharacterBaseItem();
		item.m_pbCharacter = null;
		item.m_localCharacter = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(id);
		m_itemData = item;
		
		//创建gameObject
		CreateIconSet();
	}
	
	/// <summary>
	/// Destroying first keeps at most one icon set per slot. It returns null for an empty slot;
	/// otherwise the new icon set is placed at local z -2 with unit scale and given m_itemData.
	/// </summary>
	public GameObject CreateIconSet() {
		
		DestroyIconSet();
		
		if (m_itemData == null) {
			return null;
		} else {
			m_IconSet = (GameObject)GameObject.Instantiate(Resources.Load("Characters/UITeamItemIconSet"));
			
			m_IconSet.transform.parent = transform;
			m_IconSet.transform.localScale = new Vector3(1, 1, 1);
			m_IconSet.transform.localPosition = new Vector3(0, 0, -2);
			
			m_itemIconSetCS = m_IconSet.GetComponent<KKUITeamIconSet>();
			m_itemIconSetCS.SetData(m_itemData);
		}
		
		return m_IconSet;
	}
	
	public KKUITeamIconSet GetIconSetCS()
	{
		return m_itemIconSetCS;
	}
	
	public void SetIconSprite(UIAtlas atlas, string spriteName) {
		
		UISprite tempSprite = GetIconSprite();
		tempSprite.atlas = atlas;
		tempSprite.spriteName = spriteName;
		tempSprite.MakePixelPerfect();
	}
	
	public UISprite GetIconSprite() {
		
		KKUITeamIconSet iconSetCS = GetIconSetCS();
		if (iconSetCS != null) {
			return iconSetCS.m_iconSprite;
		}
		
		return null;
	}

	public void SetMaskSprite(UIAtlas atlas, string spriteName) {
		
		UISprite tempMaskSprite = GetMaskSprite();
		tempMaskSprite.gameObject.SetActive(true);
		tempMaskSprite.spriteName = spriteName;
		tempMaskSprite.MakePixelPerfect();
		// The "lock" mask is moved to offset (20, 20) and any other mask is centred; z is kept in
		// both cases.
		if (spriteName == "lock") {
			tempMaskSprite.transform.localPosition = new Vector3(20f, 20f, tempMaskSprite.transform.localPosition.z);
		}else{
			tempMaskSprite.transform.localPosition = new Vector3(0f, 0f, tempMaskSprite.transform.localPosition.z);
		}
	}

	public UISprite GetMaskSprite() {
		
		KKUITeamIconSet iconSetCS = GetIconSetCS();
		if (iconSetCS != null) {
			return iconSetCS.m_maskSprite;
		}
		
		return null;
	}

	public void HideIsNewSprite( bool hide ) {
		KKUITeamIconSet iconSetCS = GetIconSetCS();
		if (iconSetCS != null) {
			iconSetCS.m_isNewSprite.gameObject.SetActive(!hide);
		}
	}

	public void HideMaskSprite( bool hide ) {
		KKUITeamIconSet iconSetCS = GetIconSetCS();
		if (iconSetCS != null) {
			iconSetCS.m_maskSprite.gameObject.SetActive(!hide);
		}
	}
	
	public void HideIconSetBgSprite(bool hide) {
		
		KKUITeamIconSet iconSetCS = GetIconSetCS();
		if (iconSetCS != null) {
			iconSetCS.m_bgSprite.gameObject.SetActive(!hide);
		}
	}
	
	public void SetIconSetBgSprite() {
		
		if (m_itemData != null) {
		}
	}
	
	public void HideAmountLabel(bool hide) {
		
		KKUITeamIconSet iconSetCS = GetIconSetCS();
		if (iconSetCS != null) {
			iconSetCS.m_amountLabel.gameObject.SetActive(!hide);
		}
	}
	
	public void SetAmountLabelText(string text) {
		
		KKUITeamIconSet iconSetCS = GetIconSetCS();
		if (iconSetCS != null) {
			iconSetCS.m_amountLabel.text = text;
		}
	}
	
	public void SetAmountLabelText(int amount) {
		SetAmountLabelText(amount.ToString());
	}
	
	public void UpdateAmountText() {
		
		if (m_itemData != null && CanShowAmountLabel()) {
		}
	}
	
	public void DestroyIconSet() {
		
		if (m_IconSet != null) {
			// DestroyImmediate removes the object at once rather than at the end of the frame, so
			// the icon set that CreateIconSet builds right after does not coexist with the old
			// one.
			GameObject.DestroyImmediate(m_IconSet);
			m_IconSet = null;
			m_itemIconSetCS = null;
		}
	}

	public void UpdateIconSet() {
		CreateIconSet();
	}
	
	public void DestroyHotItemEffect() {
		
		if (mHotEffect != null) {
			Destroy (mHotEffect);
			mHotEffect = null;
		}
	}
	
	public void ActiveIconSet(bool active) {
		
		if (m_IconSet != null) {
			m_IconSet.SetActive(active);
		}
	}
	
	public void GreyIconSet(bool grey) {
	}
	
	private void GreyIconSet(long serId, bool grey) {
	}
	
	public void HideGreyIcon(bool hide) {
	}
	
	public void ResetStatus() {
	}

	public bool IsSameItem(KKUITeamBaseSlot slot) {
		
		//暂且预留，不判断全量
		return false;
	}

	public bool IsSamePart(KKUITeamBaseSlot slot) { return false; }
	
	public bool IsEmpty() {	return (m_itemData == null) ? true : false; }
	
	public bool IsGrey() {
		return false;
	}
	
	//return value is true means can not click
	private bool CanNotClick(){
		return false;
	}
	
	//return value is true means can not grey
	private bool CanNotGrey(){
		return false;
	}
	
	//return value is true means can not drag
	private bool CanNotDrag(){
		return false;
	}
	
	private bool CanShowAmountLabel(){
		return true;
	}
	
	//为了和CharacterBaseSlot共用
	public long GetItemSerId() {
		
		// -1 is returned for an empty slot.
		if (m_itemData != null) {
			return m_itemData.m_pbCharacter.id;
		}
		
		return -1L;
	}
	
	public int GetItemAmount() {
		return 0;
	}

	public int GetItemPart() { return -1; }
	
	private void UpdateSlot(long serId){
		
	}
	
	//为了和CharacterBaseSlot共用
	public int GetImproveLv(){
		// Returns 0 for an empty slot or an item without card data, such as one made by Create(int
		// id); GetImproveCurrExp follows the same rule.
		if(!IsEmpty() && m_itemData.m_pbCharacter != null){
			return m_itemData.m_pbCharacter.strengthenLevel;
		}
		return 0;
	}
	
	public int GetImproveCurrExp(){
		if(!IsEmpty() && m_itemData.m_pbCharacter != null){
			return m_itemData.m_pbCharacter.strengthenExp;
		}
		return 0;
	}
}
