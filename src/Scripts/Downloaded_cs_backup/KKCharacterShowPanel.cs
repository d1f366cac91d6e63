/*
 * Drives a character detail panel: it builds the avatar model, level, experience, stars,
 * improve-level markers, status, six equipment slots and two carried-item slots from one
 * KKUICharacterBaseItem passed to Show. Awake creates the fixed child widgets and wires button
 * clicks, and OnEnable/OnDisable add and remove the message listeners that refresh the panel while
 * it is visible. The equip-all and improve-all buttons send HTTP requests, and NetworkProc applies
 * each result when its response message arrives. Fields such as m_equipmentSlotEquipAllList and
 * the current gold and ore cost carry state from the request step to the response or confirm step,
 * so those calls must run in that order.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LocalDataProto;

public class KKCharacterShowPanel : MonoBehaviour
{
	public GameObject m_avatarRoot;
	/// <summary>
	/// Current avatar instance; UpdateAvatar destroys it before creating a replacement, so only one
	/// model sits under m_avatarRoot.
	/// </summary>
	private GameObject m_avatar;
	/// <summary>
	/// Instance of the UICharacterContainer prefab placed under the avatar root; it is replaced
	/// together with m_avatar on every UpdateAvatar call.
	/// </summary>
	private GameObject container;
 	public GameObject m_avatarCollider;
    public UILabel m_lvExpLabel;
    public UILabel m_imprExpLabel;
    public UILabel m_lvLabel;
    public UILabel m_nameLabel;
    //Improve lv
    public UIGrid m_improveLvGrid;
    public GameObject m_improveLvItem;
    /// <summary>
    /// Holds exactly five sprites created in Awake, so any improve level or index used against it
    /// must stay within 1..5.
    /// </summary>
    private List<UISprite> m_improveLvItemList = new List<UISprite>();
    //Star lv
    public GameObject m_starPrefab;
    public UIGrid m_starGrid;
    /// <summary>
    /// Star objects created for the current star level; ClearStars destroys and empties them before
    /// a rebuild.
    /// </summary>
    private List<GameObject> m_starItemList = new List<GameObject>();
    public UISlider m_lvExpSlider;
    //Equipment Slots
    [HideInInspector]
    public List<KKCharacterEquipmentSlot> m_equipmentSlotList = new List<KKCharacterEquipmentSlot>();
    public Transform m_slotsRootTrans;
	//action test
	public GameObject m_reviewActionBtn;
    //improve all btn
    public GameObject m_improveAllBtn;
    //equip all btn
    public GameObject m_equipAllBtn;
    //eat exp potion btn
    public GameObject m_eatExpPotionBtn;
    //attr type sprite
    public UISprite m_attrTypeSprite;
    //root transform
    public Transform m_characterRootTrans;

    /// <summary>
    /// Character whose data the panel is showing; set by Show and replaced by UpdateFormation, and
    /// read by nearly every handler.
    /// </summary>
    private KKUICharacterBaseItem m_characterSlotData;

    //Eat exp potion btn callback
    public Callback m_eatExpPotionBtnCB;

    //ImproveAll confirm panel
    public GameObject m_improveAllConfirmPanel;
    public GameObject m_improveAllConfirmBtn;
    public GameObject m_improveAllCancelBtn;
    public UIGrid m_costSlotsGrid;
    public UILabel m_improveAllContentLabel;
    public GameObject m_improveAllBgCollider;
    private List<GameObject> m_improveAllSlotList = new List<GameObject>();

    //power label
    public UILabel m_powerLabel;

    private KKUICharacterImproveSuccPanel m_improveSuccPanel;
    /// <summary>
    /// Total gold cost computed by DoImproveAll and checked again by DoImproveAllNow when the
    /// player confirms.
    /// </summary>
    private int m_currGoldCost;
    /// <summary>
    /// Total ore cost computed by DoImproveAll alongside m_currGoldCost; both are reset to zero at
    /// the start of each DoImproveAll.
    /// </summary>
    private int m_currOreCost;

    //check pet follow btn
    public GameObject m_checkPetFollowBtn;
    public GameObject m_checkPet;
    public bool m_followPet;

    /// <summary>
    /// Slots selected by DoEquipAll for the equip-all request; NetworkProc reads this list when the
    /// response arrives, so it must not change between the two.
    /// </summary>
    private List<KKCharacterEquipmentSlot> m_equipmentSlotEquipAllList = new List<KKCharacterEquipmentSlot>();

    //卡牌界面
    public Camera m_camera;
    public UITexture m_characterTextrue;

    //left and right slot take item
    public GameObject m_leftTakeBtn;
    public KKUIItemBaseSlot m_leftItemSlot;
    public GameObject m_rightTakeBtn;
    public KKUIItemBaseSlot m_rightItemSlot;
    /// <summary>
    /// Item id last received through the wear-item message; LeftTakeFinish and RightTakeFinish
    /// place this id into their slot.
    /// </summary>
    private int m_wearItemId;
    /// <summary>
    /// Render texture currently bound to m_camera and m_characterTextrue; DelayShowTex releases and
    /// destroys it before allocating a new one.
    /// </summary>
    private RenderTexture m_exportImage;
    //debuff
    public UILabel m_statusLabel;
    public UISprite m_statusSprite;

	/// <summary>
	/// Builds the child widgets once per panel instance and registers click handlers; Show assumes
	/// the five improve markers and six equipment slots already exist.
	/// </summary>
	void Awake()
	{
		m_reviewActionBtn.SetActive(false);
        
		// Five improve-level markers are instantiated from the template and start white; their
		// sprite name is set later by ResetImprLvItems and UpdateImproveLv.
		for(int i = 0; i < 5; i ++)
        {
			GameObject item = GameObject.Instantiate(m_improveLvItem) as GameObject;
			item.transform.parent = m_improveLvGrid.transform;
			item.transform.localPosition = Vector3.zero;
			item.transform.localScale = Vector3.one;
			item.SetActive(true);

			UISprite sprite = item.GetComponent<UISprite>();
			sprite.color = Color.white;
			m_improveLvItemList.Add(sprite);
        }

        // Six equipment slots are laid out in two columns at x = -150 and x = 150, with rows at y
        // = 190, 95 and 0, so even list indices land in the left column.
        for (int i = 0; i < 6; ++i)
        {
            GameObject slot = GameObject.Instantiate(Resources.Load("Backpack/UIEquipmentSlot")) as GameObject;
            slot.transform.parent = m_slotsRootTrans;
            slot.transform.localScale = Vector3.one;

            switch (i)
            {
                case 0:
                    slot.transform.localPosition = new Vector3(-150f, 190f, 0f);
                    break;
                case 1:
                    slot.transform.localPosition = new Vector3(150f, 190f, 0f);
                    break;
                case 2:
                    slot.transform.localPosition = new Vector3(-150f, 95f, 0f);
                    break;
                case 3:
                    slot.transform.localPosition = new Vector3(150f, 95f, 0f);
                    break;
                case 4:
                    slot.transform.localPosition = new Vector3(-150f, 0f, 0f);
                    break;
                case 5:
                    slot.transform.localPosition = new Vector3(150f, 0f, 0f);
                    break;
                default:
                    break;
            }

            KKCharacterEquipmentSlot script = slot.GetComponent<KKCharacterEquipmentSlot>();
            // Slot indices are 1-based: list index 0 gets slot index 1, which DoEquipAll and the
            // equip-all response use as the equipment position.
            script.m_slotIndex = i + 1;

            m_equipmentSlotList.Add(script);
        }

		UIEventListener.Get(m_improveAllBtn).onClick = DoImproveAll;
        UIEventListener.Get(m_equipAllBtn).onClick = DoEquipAll;
        UIEventListener.Get(m_eatExpPotionBtn).onClick = DoEatExpPotion;

        UIEventListener.Get(m_improveAllConfirmBtn).onClick = DoImproveAllNow;
        UIEventListener.Get(m_improveAllCancelBtn).onClick = CloseImproveAllPanel;
        UIEventListener.Get(m_improveAllBgCollider).onClick = CloseImproveAllPanel;
        UIEventListener.Get(m_checkPetFollowBtn).onClick = CheckPetFollow;
        UIEventListener.Get(m_leftTakeBtn).onClick = LeftTakeListen;
        UIEventListener.Get(m_rightTakeBtn).onClick = RightTakeListen;

        // Success panel is created in front of this panel by placing it at z = -1000 under this
        // transform.
        m_improveSuccPanel = KKUICharacterImproveSuccPanel.Create(transform, new Vector3(0f, 0f, -1000f));

        //judge from other player
        if (KKCityBuildingDataMgr.m_staBuildingType == KKCityBuildingDataMgr.BuildingType.E_OTHER_PLAYER)
        {
            // When the panel shows another player's character, the exp potion button is hidden so
            // it cannot be used.
            m_eatExpPotionBtn.SetActive(false);
        }
	}

	void Start()
	{
		// Drag handler is attached in Start; it rotates whatever model m_avatar holds at drag
		// time.
		UIEventListener.Get(m_avatarCollider).onDrag = AvatarOnDrag;
		// m_avatar may still be null here if Show has not yet run; the idle animation is also
		// replayed in OnEnable.
		KKUtils.PlayAnimation(m_avatar, "idle", true);
	}

	//review action test
	private void GoReviewAction(GameObject go)
	{
		KKSkillActionReviewMgr.m_staLocalCharacter = m_characterSlotData.m_localCharacter;

        KKInstanceItem.Info instanceInfo = new KKInstanceItem.Info();
        instanceInfo.m_mapIdNameList.Add("map_01_01");

        KKBattleDataMgr.SharedInstance().m_currInstanceInfo = instanceInfo;

        Messenger.Broadcast<bool>(KKMacro.CST_UIWINDOW_VISABLE, false);
        AsyncLoadingScene.LoadingScene("BattleActionView");
	}

    /// <summary>
    /// Collects one item id per equipment slot, in slot order, and sends them as a comma-separated
    /// list with the character's server id; slots that cannot be equipped contribute 0.
    /// </summary>
    private void DoEquipAll(GameObject go)
    {
        bool isCanEquip = false;

        //物品数量合法
        Dictionary<int, int> itemCountDict = new Dictionary<int,int>();
        List<int> itemIdList = new List<int>();

        m_equipmentSlotEquipAllList.Clear();

        for (int i = 0, count = m_equipmentSlotList.Count; i < count; ++i)
        {
            // A slot joins the request only if it is in the can-equip state and the character's
            // level meets the slot's required level.
            if (m_equipmentSlotList[i].m_state == KKCharacterEquipmentSlot.State.E_CAN_EQUIP
                && m_characterSlotData.GetLv() >= m_equipmentSlotList[i].GetRqrLv())
            {
                isCanEquip = true;

                int itemSerId = m_equipmentSlotList[i].m_itemData.m_localItem.m_id;
                if (itemCountDict.ContainsKey(itemSerId))
                {
                    itemCountDict[itemSerId] = itemCountDict[itemSerId] + 1;
                }
                else
                {
                    itemCountDict.Add(itemSerId, 1);
                }

                //如果不存在或者数量不够，则有一件显示为0
                protocol.ItemMsg itemInfo = KKItemDataMgr.SharedInstance().GetPbItemInfo(itemSerId);
                // Example: slots 1 and 3 both want item 500 and the player owns one; slot 1 counts
                // 1 and is added, slot 3 counts 2, exceeds the stock and sends 0.
                if (itemInfo.itemCount >= itemCountDict[itemSerId])
                {
                    itemIdList.Add(itemSerId);
                    m_equipmentSlotEquipAllList.Add(m_equipmentSlotList[i]);
                }
                else
                {
                    itemIdList.Add(0);
                }
            }
            else
            {
                itemIdList.Add(0);
            }
        }

        // isCanEquip becomes true as soon as one slot passes the state and level check, even if
        // stock then turns that slot into a 0.
        if (isCanEquip)
        {
            string equipListStr = string.Empty;
            // Builds the payload with a comma after every entry but the last, e.g. "500,0,0,0,0,0"
            // for six slots.
            for (int i = 0; i < itemIdList.Count; ++i)
            {
                if (i < itemIdList.Count - 1)
                {
                    equipListStr += string.Format("{0},", itemIdList[i]);
                }
                else
                {
                    equipListStr += itemIdList[i].ToString();
                }
            }

            protocol.PutOnEquipmentsCS putOnEquipCS = new protocol.PutOnEquipmentsCS();
            putOnEquipCS.cardId = m_characterSlotData.GetSerId();
            putOnEquipCS.info = equipListStr;

            HttpMgr.HttpCmdWaitingRequest<protocol.PutOnEquipmentsCS>(KKNetworkProtocol.ProtocolId.E_EQUIP_ALL_1412, putOnEquipCS);
        }
        else
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("NO_EQUIPMENT_TO_EQUIP"));
        }
    }

    /// <summary>
    /// The exp potion action itself is supplied by the owner through m_eatExpPotionBtnCB; with no
    /// callback set, the click does nothing.
    /// </summary>
    private void DoEatExpPotion(GameObject go)
    {
        if (m_eatExpPotionBtnCB != null)
        {
            m_eatExpPotionBtnCB();
        }
    }

	/// <summary>
	/// Listeners are added here and removed in OnDisable with the same delegates, so the panel
	/// reacts to broadcasts only while enabled; each AddListener needs a matching RemoveListener.
	/// </summary>
	void OnEnable()
	{
		KKUtils.PlayAnimation(m_avatar, "idle", true);

        Messenger.AddListener<long>(KKMacro.CST_CHARACTER_IMPROVE_LV_UP, UpdateImproveLv);
        Messenger.AddListener(KKMacro.CST_CHARACTER_STAR_LV_UP, UpdateStarWithAnim);
		Messenger.AddListener<long>(KKMacro.CST_CHARACTER_UPGRADE_SUCC, UpgradeSucc);
        Messenger.AddListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
		Messenger.AddListener<int>(KKMacro.CST_EQUIP_ONE_SUCC, EquipOneSuccProc);
        Messenger.AddListener<int>(KKMacro.CST_CHARACTER_DO_IMPROVE_LV_UP_ANIM, DoImprLvUpAnim);

        Messenger.AddListener(KKMacro.CST_UPDATE_TEAM_FORMATION, UpdateFormation);

        Messenger.AddListener<int>(KKMacro.CAST_WEAR_ITEM, WearItemIdListen);
    }

    void OnDisable()
    {
        Messenger.RemoveListener<long>(KKMacro.CST_CHARACTER_IMPROVE_LV_UP, UpdateImproveLv);
        Messenger.RemoveListener(KKMacro.CST_CHARACTER_STAR_LV_UP, UpdateStarWithAnim);
        Messenger.RemoveListener<long>(KKMacro.CST_CHARACTER_UPGRADE_SUCC, UpgradeSucc);
        Messenger.RemoveListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
        Messenger.RemoveListener<int>(KKMacro.CST_EQUIP_ONE_SUCC, EquipOneSuccProc);
        Messenger.RemoveListener<int>(KKMacro.CST_CHARACTER_DO_IMPROVE_LV_UP_ANIM, DoImprLvUpAnim);

        Messenger.RemoveListener(KKMacro.CST_UPDATE_TEAM_FORMATION, UpdateFormation);

        Messenger.RemoveListener<int>(KKMacro.CAST_WEAR_ITEM, WearItemIdListen);
    }

    /// <summary>
    /// Stores the id from the wear-item message so the next take-finish callback knows which item
    /// to show.
    /// </summary>
    private void WearItemIdListen(int itemId)
    {
        m_wearItemId = itemId;
    }
    
    /// <summary>
    /// Reads the current character from the parent KKCharacterWindow, so the panel must sit
    /// directly under a transform that has that component.
    /// </summary>
    private void UpdateFormation()
    {
        m_characterSlotData = gameObject.transform.parent.GetComponent<KKCharacterWindow>().m_currCharacterData;

        m_powerLabel.text = KKCharacterDataMgr.SharedInstance().GetPetPowerNum(m_characterSlotData.m_pbCharacter).ToString();
        KKCharacterDataMgr.SetNameByQuality(m_characterSlotData.m_pbCharacter, m_characterSlotData.m_localCharacter, m_nameLabel);
    }

	private void EquipOneSuccProc(int slotIndex)
	{
		for(int i = 0; i < m_equipmentSlotList.Count; i ++)
		{
			if(m_equipmentSlotList[i].m_slotIndex == slotIndex)
			{
				break;
			}
		}
	}

	/// <summary>
	/// DestroyImmediate removes the stars at once, so new stars created in the same frame are the
	/// only children left for the grid to position.
	/// </summary>
	private void ClearStars()
	{
		for(int i = 0; i < m_starItemList.Count; i ++)
		{
			GameObject.DestroyImmediate(m_starItemList[i]);
		}
		m_starItemList.Clear();
	}

    /// <summary>
    /// The coroutine is started by name so that StopCoroutine by the same name can cancel a star
    /// animation still in progress before a new one begins.
    /// </summary>
    private void UpdateStarWithAnim()
    {
        StopCoroutine("DoStarAnim");
        StartCoroutine("DoStarAnim");
    }

    /// <summary>
    /// Adds one star at the next index, keeps it hidden for 0.3 seconds, shows it, then asks the
    /// grid to reposition 0.4 seconds later.
    /// </summary>
    private IEnumerator DoStarAnim()
    {
        GameObject star = CreateStar(m_starItemList.Count);
        star.SetActive(false);
        yield return new WaitForSeconds(0.3f);
        star.SetActive(true);

        Invoke("DelayStarGrid", 0.4f);
    }

	public void Show(KKUICharacterBaseItem slotData)
    {
        Show(slotData, false);
    }

    /// <summary>
    /// Refreshes every part of the panel from slotData; later handlers read m_characterSlotData, so
    /// it is assigned first.
    /// </summary>
    public void Show(KKUICharacterBaseItem slotData, bool isUpgradeQuality)
    {
		m_characterSlotData = slotData;

        // Reapplies the stored follow flag so the checkmark matches m_followPet after a new
        // character is shown.
        if (m_followPet)
        {
            SetFollowActive(true);
        }
        else
        {
            SetFollowActive(false);
        }

		protocol.Card pbCharacter = m_characterSlotData.m_pbCharacter;
        KKLocalCharacterInfo localCharacterInfo = m_characterSlotData.m_localCharacter;

		// Greys every improve marker before UpdateImproveLv lights the first GetImproveLv() of
		// them.
		ResetImprLvItems();

		//character avatar
		CancelInvoke("UpdateAvatar");
		if(isUpgradeQuality)
		{
			UpdateAvatar();
		}
		else
		{
			UpdateAvatar();
		}

        m_lvLabel.text = string.Format("Lv.{0}", pbCharacter.level);

		//equipment slot
		ClearAllSlot();
		// Handbook entries hide all six equipment slots instead of filling them.
		if (m_characterSlotData.m_eSlotType == KKUICharacterBaseSlot.SlotType.E_TYPE_HANDBOOK)
		{
			for (int i = 0; i < m_equipmentSlotList.Count; ++i)
			{
				m_equipmentSlotList[i].gameObject.SetActive(false);
			}
		}
		else
		{
			List<KKLocalCharacterUpgradeCond.Equipment> attrList = KKCharacterDataMgr.SharedInstance().GetLocalCharacterEquipList(localCharacterInfo.m_upgradeCond);
			if(attrList != null && attrList.Count > 0)
			{
				// Each entry in the upgrade equipment list fills the slot at the same position
				// with slot index i + 1; the list must hold at most six entries.
				for(int i = 0; i < attrList.Count; i ++)
				{
					m_equipmentSlotList[i].Show(attrList[i], m_characterSlotData, i + 1);
				}
			}
		}

		//lv&star
        UpdateImproveLv(m_characterSlotData.m_pbCharacter.id);
        UpdateStarLv();

        // Example: exp 150 with 300 needed for the current level gives the label "150/300" and a
        // slider value of 0.5.
        int currLvNeedExp = KKCharacterDataMgr.SharedInstance().GetCurrLvNeedExp(m_characterSlotData.m_pbCharacter.level);
        m_lvExpLabel.text = string.Format("{0}/{1}", m_characterSlotData.m_pbCharacter.exp, currLvNeedExp);
        m_lvExpSlider.value = (float)m_characterSlotData.m_pbCharacter.exp / (float)currLvNeedExp;

        //属性类型
        m_attrTypeSprite.spriteName = KKCharacterDataMgr.GetAttrTypeSpriteName((KKCharacterDataMgr.AttrType)(m_characterSlotData.GetAttrType()));

        //power
        m_powerLabel.text = KKCharacterDataMgr.SharedInstance().GetPetPowerNum(m_characterSlotData.m_pbCharacter).ToString();

        // Renders the card camera into a fresh 406 x 398 texture shown by m_characterTextrue.
        DelayShowTex(m_characterTextrue, m_camera, 406, 398);

        //take item        
        SetTakeItem(m_characterSlotData);

        SetStatus(m_characterSlotData.m_pbCharacter);
    }

    /// <summary>
    /// Zero hp shows the dead status first; otherwise each listed debuff type in the buff list sets
    /// the sprite and text, so the last such buff in the list decides what is shown.
    /// </summary>
    public void SetStatus(protocol.Card card)
    {
        if (card.hp == 0)
        {
            m_statusSprite.gameObject.SetActive(true);
            KKCharacterDataMgr.SetDebuffBgSpriteName(m_statusSprite, KKCharacterBuffer.BuffType.Dead);
            m_statusLabel.text = Localization.Get("PET_DIE");
        }
        else if (card.buff.Count > 0)
        {
            for (int i = 0; i < card.buff.Count; ++i)
            {
                KKCharacterBuffer.BuffType debuffType = (KKCharacterBuffer.BuffType)(card.buff[i].buffId);
                switch (debuffType)
                {
                    case KKCharacterBuffer.BuffType.Burn:
                    case KKCharacterBuffer.BuffType.Freeze:
                    case KKCharacterBuffer.BuffType.Paralysis:
                    case KKCharacterBuffer.BuffType.Poison:
                    case KKCharacterBuffer.BuffType.Sleep:
                        m_statusSprite.gameObject.SetActive(true);
                        KKCharacterDataMgr.SetDebuffBgSpriteName(m_statusSprite, debuffType);
                        // The label key is built from the numeric buff type, e.g. type 3 reads
                        // "BUFF_TYPE_3".
                        m_statusLabel.text = string.Format(Localization.Get("BUFF_TYPE_" + (int)debuffType));
                        break;
                    default:
                        break;
                }
            }
        }
        else 
        {
            m_statusSprite.gameObject.SetActive(false);
            m_statusLabel.text = string.Empty;
        }
    }

    /// <summary>
    /// Position 1 in the character's carried items goes to the left slot and any other position to
    /// the right slot; a side with no item shows its take button instead.
    /// </summary>
    private void SetTakeItem(KKUICharacterBaseItem slotData)
    {
        if (slotData.m_pbCharacter.equipments.Count == 1)
        {
            if (slotData.m_pbCharacter.equipments[0].pos == 1)
            {
                SetLeftSlot(slotData.m_pbCharacter.equipments[0].itemId);
                m_rightTakeBtn.SetActive(true);
                m_rightItemSlot.gameObject.SetActive(false);
            }
            else
            {
                SetRightSlot(slotData.m_pbCharacter.equipments[0].itemId);
                m_leftTakeBtn.SetActive(true);
                m_leftItemSlot.gameObject.SetActive(false);
            }
        }
        else if (slotData.m_pbCharacter.equipments.Count == 2)
        {
            for (int i = 0; i < slotData.m_pbCharacter.equipments.Count; ++i)
            {
                if (slotData.m_pbCharacter.equipments[i].pos == 1)
                {
                    SetLeftSlot(slotData.m_pbCharacter.equipments[i].itemId);
                }
                else
                {
                    SetRightSlot(slotData.m_pbCharacter.equipments[i].itemId);
                }
            }
        }
        else
        {
            m_leftTakeBtn.SetActive(true);
            m_leftItemSlot.gameObject.SetActive(false);

            m_rightTakeBtn.SetActive(true);
            m_rightItemSlot.gameObject.SetActive(false);
        }
    }

     /// <summary>
     /// Replaces the camera's render target with a new x by y texture with a 32-bit depth buffer
     /// and ARGB32 color, and shows it on tex.
     /// </summary>
     public void DelayShowTex(UITexture tex, Camera ShowCamera, int x, int y)
     {
         if (m_exportImage != null)
         {
             // The camera is detached before the old texture is released so it never renders into
             // a destroyed target.
             if (ShowCamera.targetTexture == m_exportImage)
             {
                 ShowCamera.targetTexture = null;
             }
             m_exportImage.Release();
             Destroy(m_exportImage);
         }
         RenderTexture ExportImage = new RenderTexture(x, y, 32, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default);
         m_exportImage = ExportImage;
         ShowCamera.targetTexture = ExportImage;
         tex.mainTexture = ExportImage;
         // ResetAspect makes the camera take its aspect ratio from the new target, e.g. 406 / 398
         // for the size Show passes.
         ShowCamera.ResetAspect();
     }

	/// <summary>
	/// Horizontal drag spins the model about its local Y axis: dragging right by 10 units lowers
	/// the Y angle by 10 degrees.
	/// </summary>
	private void AvatarOnDrag(GameObject go, Vector2 delta)
	{
		m_avatar.transform.localEulerAngles = new Vector3 (
				m_avatar.transform.localEulerAngles.x,
				m_avatar.transform.localEulerAngles.y - delta.x,
				m_avatar.transform.localEulerAngles.z);
	}

	public void ClearAllSlot()
	{
		for(int i = 0; i < m_equipmentSlotList.Count; i ++)
		{
			m_equipmentSlotList[i].Clear();
		}
	}

	/// <summary>
	/// Plays the quality-increase effect under the avatar root and removes it after 3 seconds.
	/// </summary>
	public void AddBreakEff()
	{
		GameObject effObj = 
			KKEffectProperty.CreateUiEffect(m_avatarRoot.transform, "Effects/UI/PM_Eff_UIEff_PmUI_QualityIncrease");
		KKGOKillSelf.Create(effObj, 3f);
	}

	/// <summary>
	/// Rebuilds the avatar from the current character's local model name, then resets position,
	/// scale, name label and container.
	/// </summary>
	public void UpdateAvatar()
	{
        KKLocalCharacterInfo localInfo = m_characterSlotData.m_localCharacter;

        if (m_avatar != null)
        {
            Destroy(m_avatar);
        }

        if (container != null)
        {
            Destroy(container);
        }

        m_avatar = KKAvatarMgr.SharedInstance().CreateUiAvatarWithAnimation(localInfo.m_modelName, localInfo.m_isFlash);

        // One specific character id uses a lower root offset (y = -171) than all others (y =
        // -109).
        if (localInfo.m_id == 170100006)
        {
            m_avatarRoot.transform.localPosition = new Vector3(0f, -171f, -173f);
        }
        else
        {
            m_avatarRoot.transform.localPosition = new Vector3(0f, -109f, -173f);
        }

		m_avatar.transform.parent = m_avatarRoot.transform;
		// The model is scaled by 130 on each axis to fit the UI; its own position is zeroed so
		// only the root offset places it.
		m_avatar.transform.localScale = new Vector3(130f, 130f, 130f);
		m_avatar.transform.localPosition = Vector3.zero;

        KKCharacterDataMgr.SetNameByQuality(m_characterSlotData.m_pbCharacter, localInfo, m_nameLabel);
        

		container = (GameObject)GameObject.Instantiate(Resources.Load("Characters/UICharacterContainer"));
		container.transform.parent = m_avatarRoot.transform;
		container.transform.localPosition = Vector3.zero;
		container.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Lights the first GetImproveLv() markers; the serId argument is not used, and levels above
	/// five would run past the five markers.
	/// </summary>
	private void UpdateImproveLv(long serId)
    {
        for (int i = 0; i < m_characterSlotData.GetImproveLv(); i ++)
		{
			m_improveLvItemList[i].spriteName = "star_04";
		}
    }

    /// <summary>
    /// Sets all five markers to the grey point sprite, the baseline both Show and UpgradeSucc start
    /// from.
    /// </summary>
    private void ResetImprLvItems()
    {
        for (int i = 0, count = m_improveLvItemList.Count; i < count; ++i)
        {
			m_improveLvItemList[i].spriteName = "improve_lv_point_gray";
        }
    }

    /// <summary>
    /// currLv is 1-based, so level 3 lights marker index 2 and attaches the effect to it; the
    /// effect removes itself after 2 seconds.
    /// </summary>
    private void DoImprLvUpAnim(int currLv)
    {
        //set sprite
        m_improveLvItemList[currLv - 1].spriteName = "star_04";

        GameObject gameObj = (GameObject)GameObject.Instantiate(Resources.Load("Effects/UI/SH_Eff_UI_PetUI_PetStrengthen_4"));
        gameObj.transform.parent = m_improveLvItemList[currLv - 1].transform;
        gameObj.transform.localPosition = Vector3.zero;
        gameObj.transform.localScale = new Vector3(90f, 90f, 90f);

        KKGOKillSelf.Create(gameObj, 2f);
    }

    /// <summary>
    /// An upgrade success greys all markers, so they stay grey until UpdateImproveLv lights them
    /// again.
    /// </summary>
    private void UpgradeSucc(long serId)
    {
        ResetImprLvItems();
    }

    /// <summary>
    /// Rebuilds the stars from scratch, one per star level, then repositions the grid shortly after
    /// the new children exist.
    /// </summary>
    private void UpdateStarLv()
    {
        ClearStars();

		for(int i = 0; i < m_characterSlotData.GetStarLv(); i ++)
		{
			CreateStar(i);
		}

        Invoke("DelayStarGrid", 0.01f);
    }

    /// <summary>
    /// Sets NGUI's repositionNow flag, which makes the grid lay out its children again.
    /// </summary>
    private void DelayStarGrid()
    {
        m_starGrid.repositionNow = true;
    }

    /// <summary>
    /// Names each star from its index with two digits, e.g. index 3 becomes "Star03".
    /// </summary>
    private GameObject CreateStar(int index)
    {
        GameObject obj = GameObject.Instantiate(m_starPrefab) as GameObject;
        obj.transform.parent = m_starGrid.transform;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        obj.SetActive(true);
        obj.name = string.Format("Star{0:D2}", index);
        m_starItemList.Add(obj);
        return obj;
    }

	/// <summary>
	/// Receives every network response broadcast and acts only on the equip-all, improve-all and
	/// forging protocol ids.
	/// </summary>
	private void NetworkProc(KKNetworkProtocol.KKProtocol.RspMsgCntx msgCntx)
	{
		switch(msgCntx.msgType)
		{
        case KKNetworkProtocol.ProtocolId.E_EQUIP_ALL_1412:
            {
                // A nonzero code shows the server's error text and leaves local data unchanged.
                if (msgCntx.code != 0)
                {
                    protocol.ErrSC errMsg = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errMsg.msg);
                }
                else
                {
                    // On success, each slot chosen in DoEquipAll gets an equipment entry with its
                    // item id and slot index as position, then redraws from its stored upgrade
                    // condition.
                    for (int i = 0; i < m_equipmentSlotEquipAllList.Count; ++i)
                    {
                        protocol.Equipment equip = new protocol.Equipment();
                        equip.itemId = m_equipmentSlotEquipAllList[i].GetItemSerId();
                        equip.pos = m_equipmentSlotEquipAllList[i].m_slotIndex;
                        m_equipmentSlotEquipAllList[i].m_characterInfo.equipments.Add(equip);

                        m_equipmentSlotEquipAllList[i].Show(m_equipmentSlotEquipAllList[i].m_upgradeCondEquip, m_characterSlotData, m_equipmentSlotEquipAllList[i].m_slotIndex);
                    }

                    // The equip-success and red-point broadcasts are delayed by 0.15 seconds,
                    // after the slots have redrawn.
                    Invoke("DelayToUpdate", 0.15f);
                }
            }
            break;
        case KKNetworkProtocol.ProtocolId.E_EQUIPMENT_IMPROVE_ALL_1414:
            {
                if (msgCntx.code != 0)
                {
                    protocol.ErrSC errMsg = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errMsg.msg);
                }
                else
                {
                    ImproveAllSuccProc();
                }
            }
            break;
        case KKNetworkProtocol.ProtocolId.E_FORGING_EQUIPMENT_1141:
            {
                // After a successful forge, the equipment slots are rechecked 0.15 seconds later;
                // failures are ignored here.
                if (msgCntx.code == 0)
                {
                    Invoke("DelayToCheckEquipment", 0.15f);
                }
            }
            break;
        default:
            break;
		}
	}

    /// <summary>
    /// Runs each slot's enable handler again so slot states reflect the equipment that changed.
    /// </summary>
    private void DelayToCheckEquipment()
    {
        //检查是否有可升级装备
        for (int i = 0; i < m_equipmentSlotList.Count; ++i)
        {
            m_equipmentSlotList[i].OnEnableProc();
        }
    }

    private void DelayToUpdate()
    {
        Messenger.Broadcast(KKMacro.CST_EQUIP_SUCC);
        Messenger.Broadcast(KKMacro.CST_CHARACTER_UPDATE_RED_POINT);
    }

    //强化全部
    private void DoImproveAll(GameObject go)
    {
        m_currGoldCost = 0;
        m_currOreCost = 0;

        int avgStrengthenLv = 0;
        bool isSuccess = false;
        for (int i = 0; i < m_equipmentSlotList.Count; ++i)
        {
            KKCharacterEquipmentSlot equipmentSlot = m_equipmentSlotList[i];
            if (!equipmentSlot.IsEmpty()
                && equipmentSlot.m_state == KKCharacterEquipmentSlot.State.E_EQUIPED
                && equipmentSlot.m_equipmentInfo.strengthenLevel < KKItemDataMgr.SharedInstance().GetEquipmentMaxImproveLv())
            {
                // Cost is looked up for the next level by item quality, e.g. two slots at level 3
                // add the level-4 cost for their own qualities.
                int nextLv = equipmentSlot.m_equipmentInfo.strengthenLevel;
                nextLv++;
                KKEquipmentImproveCond.LvInfo lvInfo = KKItemDataMgr.SharedInstance().GetEquipmentImproveCostInfo(equipmentSlot.GetItemQuality(), nextLv);

                m_currGoldCost += lvInfo.m_goldCost;
                m_currOreCost += lvInfo.m_oreCost;

                isSuccess = true;
            }
        }

        if (isSuccess)
        {
            m_improveAllConfirmPanel.SetActive(true);
            m_improveAllContentLabel.text = string.Format(Localization.Get("EQ_IMPROVE_ALL_TIP"), 1);

            if (m_currGoldCost > 0)
            {
                // Cost slots are added only for totals above zero and stay in m_improveAllSlotList
                // until CloseImproveAllPanel destroys them.
                m_improveAllSlotList.Add(KKUIItemRewardSlot.Create(100000001, m_currGoldCost, m_costSlotsGrid.transform).gameObject);
            }

            if (m_currOreCost > 0)
            {
                m_improveAllSlotList.Add(KKUIItemRewardSlot.Create(110000005, m_currOreCost, m_costSlotsGrid.transform).gameObject);
            }

            m_costSlotsGrid.repositionNow = true;
        }
        else
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("EQ_IMPROVE_NONE"));
        }
    }

    /// <summary>
    /// Sends the improve-all request only if the player has both enough ore and enough gold; ore is
    /// checked before gold, so a player short of both sees the buy-ore window.
    /// </summary>
    private void DoImproveAllNow(GameObject go)
    {
        if (m_currOreCost <= KKPlayer.sharedInstance().GetCityOre()
            && m_currGoldCost <= KKPlayer.sharedInstance().GetGold())
        {
            protocol.EquipmentOneKeyStrengthenCS cmd = new protocol.EquipmentOneKeyStrengthenCS();
            cmd.cardId = m_characterSlotData.GetItemSerId();
            HttpMgr.HttpCmdWaitingRequest<protocol.EquipmentOneKeyStrengthenCS>(KKNetworkProtocol.ProtocolId.E_EQUIPMENT_IMPROVE_ALL_1414, cmd);
        }
        else if (m_currOreCost > KKPlayer.sharedInstance().GetCityOre())
        {
            Messenger.Broadcast(KKMacro.CST_SHOW_BUY_ORE_WINDOW);
        }
        else if (m_currGoldCost > KKPlayer.sharedInstance().GetGold())
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("GOLD_NOT_ENOUGH"));
        }
    }

    //关闭强化全部面板
    private void CloseImproveAllPanel(GameObject go)
    {
        KKUtils.DestroyGoList(m_improveAllSlotList);
        m_improveAllConfirmPanel.SetActive(false);
    }

    /// <summary>
    /// Opens the chooser for the left carried slot with position 1; LeftTakeFinish runs when a
    /// choice is made.
    /// </summary>
    private void LeftTakeListen(GameObject go)
    {
        KKChooseEquipmentWindow.Create(KKChooseEquipmentWindow.EquipmentType.E_FRUIT, LeftTakeFinish, null, m_characterSlotData.m_pbCharacter, 1);
    }

    /// <summary>
    /// Opens the chooser for the right carried slot with position 2; RightTakeFinish runs when a
    /// choice is made.
    /// </summary>
    private void RightTakeListen(GameObject go)
    {
        KKChooseEquipmentWindow.Create(KKChooseEquipmentWindow.EquipmentType.E_CARRY_ITEM, RightTakeFinish, null, m_characterSlotData.m_pbCharacter, 2);
    }

    /// <summary>
    /// Shows the left slot in place of its take button, fills it with itemId without an amount
    /// label, and binds it to position 1 of the current character.
    /// </summary>
    private void SetLeftSlot(int itemId)
    {
        m_leftTakeBtn.SetActive(false);
        m_leftItemSlot.gameObject.SetActive(true);
        m_leftItemSlot.Create(itemId);
        m_leftItemSlot.HideAmountLabel(true);
        m_leftItemSlot.GetComponent<KKEquipmentTakeSlot>().SetInfo(m_characterSlotData.m_pbCharacter, 1);
    }

    /// <summary>
    /// Same as SetLeftSlot for the right side, bound to position 2.
    /// </summary>
    private void SetRightSlot(int itemId)
    {
        m_rightTakeBtn.SetActive(false);
        m_rightItemSlot.gameObject.SetActive(true);
        m_rightItemSlot.Create(itemId);
        m_rightItemSlot.HideAmountLabel(true);
        m_rightItemSlot.GetComponent<KKEquipmentTakeSlot>().SetInfo(m_characterSlotData.m_pbCharacter, 2);
    }

    /// <summary>
    /// A visible take button means the left slot was empty, so it is switched on; otherwise only
    /// its contents are replaced with m_wearItemId.
    /// </summary>
    public void LeftTakeFinish()
    {
        if (m_leftTakeBtn.active)
        {
            SetLeftSlot(m_wearItemId);
        }
        else
        {
            m_leftItemSlot.Create(m_wearItemId);
            m_leftItemSlot.HideAmountLabel(true);
            m_leftItemSlot.GetComponent<KKEquipmentTakeSlot>().SetInfo(m_characterSlotData.m_pbCharacter, 1);
        }

        // The skill sort broadcast is delayed by 0.01 seconds and reads the character from the
        // parent window at that time.
        Invoke("DelayUpdatePveCardItem", 0.01f);
    }

    /// <summary>
    /// Right-side counterpart of LeftTakeFinish, using the same m_wearItemId and a position of 2.
    /// </summary>
    public void RightTakeFinish()
    {
        if (m_rightTakeBtn.active)
        {
            SetRightSlot(m_wearItemId);
        }
        else
        {
            m_rightItemSlot.Create(m_wearItemId);
            m_rightItemSlot.HideAmountLabel(true);
            m_rightItemSlot.GetComponent<KKEquipmentTakeSlot>().SetInfo(m_characterSlotData.m_pbCharacter, 2);
        }

        Invoke("DelayUpdatePveCardItem", 0.01f);
    }

    /// <summary>
    /// Broadcasts the parent window's current card for the skill sort; the panel must sit under a
    /// KKCharacterWindow.
    /// </summary>
    private void DelayUpdatePveCardItem()
    {
        Messenger.Broadcast(KKMacro.CST_SORT_SKILL, gameObject.transform.parent.GetComponent<KKCharacterWindow>().m_currCharacterData.m_pbCharacter);
    }

    /// <summary>
    /// Flips the follow flag, then broadcasts the character's server id with the new value.
    /// </summary>
    private void CheckPetFollow(GameObject go)
    {
        if (m_followPet)
        {
            SetFollowActive(false);
        }
        else
        {
            SetFollowActive(true);
        }

        Messenger.Broadcast<long, bool>(KKMacro.CST_CHARACTER_FOLLOW_PET, m_characterSlotData.GetSerId(), m_followPet);
    }

    /// <summary>
    /// Keeps the checkmark's visibility and m_followPet equal, so callers change the flag only
    /// through this method.
    /// </summary>
    private void SetFollowActive(bool active)
    {
        if (active)
        {
            m_checkPet.SetActive(true);
            m_followPet = true;
        }
        else
        {
            m_checkPet.SetActive(false);
            m_followPet = false;
        }
    }

    /// <summary>
    /// Mirrors a successful improve-all locally: it closes the confirm panel and raises every slot
    /// that DoImproveAll counted by one level.
    /// </summary>
    private void ImproveAllSuccProc()
    {
        CloseImproveAllPanel(null);

		// Ability is captured before the levels change so the power window can show the before and
		// after values.
		KKCharacterAbility prevAbility = KKCharacterDataMgr.GetCharacterAbility(m_characterSlotData.m_pbCharacter, m_characterSlotData.m_localCharacter);

		for(int i = 0; i < m_equipmentSlotList.Count; i ++)
		{
			KKCharacterEquipmentSlot equipmentSlot = m_equipmentSlotList[i];
            // Uses the same test as DoImproveAll, so exactly the slots that were charged get their
            // level raised.
            if (!equipmentSlot.IsEmpty()
                && equipmentSlot.m_state == KKCharacterEquipmentSlot.State.E_EQUIPED
                && equipmentSlot.m_equipmentInfo.strengthenLevel < KKItemDataMgr.SharedInstance().GetEquipmentMaxImproveLv())
			{
				equipmentSlot.m_equipmentInfo.strengthenLevel ++;
			}
		}

		Messenger.Broadcast(KKMacro.CST_UPDATE_EQUIPMENT_IMPROVE_LV);

		KKCharacterAbility currAbility = KKCharacterDataMgr.GetCharacterAbility(m_characterSlotData.m_pbCharacter, m_characterSlotData.m_localCharacter);
		KKCombatPowerUpdateWindow.Create(
			KKCharacterDataMgr.GetCombatPowerValue(prevAbility, m_characterSlotData.GetCardInfo()), 
			KKCharacterDataMgr.GetCombatPowerValue(currAbility, m_characterSlotData.GetCardInfo()));
    }

	/// <summary>
	/// Default placement puts the character root at (-280, -20, 0) with both the improve-all and
	/// equip-all buttons hidden.
	/// </summary>
	public static KKCharacterShowPanel Create(Transform parent)
	{
		return Create(parent, new Vector3(-280f, -20f, 0f));
	}

	public static KKCharacterShowPanel Create(Transform parent, Vector3 localPos)
	{
		return Create(parent, localPos, false, false);
	}

    public static KKCharacterShowPanel Create(Transform parent, Vector3 localPos, bool showImproveAllBtn)
    {
        return Create(parent, localPos, showImproveAllBtn, false);
    }

    /// <summary>
    /// Loads the panel prefab under parent at the origin; localPos moves only the inner character
    /// root, and the two flags set the button visibility.
    /// </summary>
    public static KKCharacterShowPanel Create(Transform parent, Vector3 localPos, bool showImproveAllBtn, bool showEquipAllBtn)
	{
		GameObject gameObj = (GameObject)GameObject.Instantiate(Resources.Load("Characters/CharacterShowPanel"));
		gameObj.transform.parent = parent;
		gameObj.transform.localPosition = Vector3.zero;
		gameObj.transform.localScale = Vector3.one;
		KKCharacterShowPanel script = gameObj.GetComponent<KKCharacterShowPanel>();
		script.m_improveAllBtn.SetActive(showImproveAllBtn);
        script.m_equipAllBtn.SetActive(showEquipAllBtn);
		script.m_characterRootTrans.localPosition = localPos;
		return script;
    }
}
