/*
 * Drives a character's evolution and quality-upgrade screen. Show is called with a character and
 * clears the condition objects. It then picks either a 3D model of the next form or a
 * stat-comparison view, fills the evolution item cost grid and the portrait chain, and points a
 * camera at a fresh render texture. Button handlers read m_currCharacterSlotData, so Show must run
 * before any of them, and they send quality-upgrade or evolution requests through HttpMgr.
 * Messenger listeners added in Awake and removed in OnDestroy refresh toggles and red points. The
 * preview button's label text serves as the flag for which of the two views is showing.
 */
using UnityEngine;
using System.Collections.Generic;
using LocalDataProto;

public class KKUICharacterTransferPanel : MonoBehaviour {
	/// <summary>
	/// Found among the parents in Awake; ChangeAbilityData uses it to build and fill the stat
	/// comparison rows.
	/// </summary>
	private KKCharacterWindow m_characterWindow;
	public GameObject m_nextAvatarRoot;
	public UIGrid m_conditionGrid;
	public UIToggle m_conditionToggle;
	public GameObject m_avatarCollider;
	public UILabel m_superiorNameLabel;
	public GameObject m_upgradeQualityBtn;
	public KKUICharacterSkillItem m_skillItem;
	public UILabel m_skillDescLabel;
	public GameObject m_redPoint;
	
	public KKUICharacterTransferSuccPanel m_succPanel;
	
	private GameObject m_superiorAvatar;
	/// <summary>
	/// Every entry must carry a UIToggle, because CheckIfCanTransferByToggle reads one from each;
	/// Show destroys them all, and an empty list makes the quality upgrade refuse.
	/// </summary>
	private List<GameObject> m_conditionGoList = new List<GameObject>();
	
	/// <summary>
	/// Made together with m_superiorAvatar in CreateNextMode and destroyed together with it when
	/// the model is replaced.
	/// </summary>
	private GameObject container;
	
	public KKUICharacterBaseItem m_currCharacterSlotData;
	
	public BoxCollider m_newSkillToggleCollider;
	public UISprite m_newSkillToggleBG;
	public UILabel m_newSkillToggleLabel;
	private bool m_haveAddRedPointCB = false;

    //for evolution

    public UILabel m_evolutionNeddLvLabel;

    public UIGrid m_evolutionExpendItemNode;
	
	public UIGrid m_changeAbilityNode;

    public GameObject m_evlutionPreviewPanel;
    public GameObject m_evlutionAvatarPanel;
    public GameObject m_avatarRoot;

    public GameObject m_confirmEvolutionBtn;
    public GameObject m_previewBtn;

    public UILabel m_currPetNameLabel;
    public UILabel m_nextPetNameLabel;

    public KKUICharacterBaseSlot m_characterSlot;
    public UIGrid m_characterSlotNode;

    public GameObject m_matItemPrefab;
    public UITexture m_characterTextrue;
    public Camera m_camera;
    public GameObject m_expendItemNull;
    public GameObject m_abilityNull;

    private List<GameObject> m_evlutionExpendItemList = new List<GameObject>();
    private List<GameObject> m_characterSlotList = new List<GameObject>();
    private List<KKUICharacterAbilityChangeItem> m_attrItemList = new List<KKUICharacterAbilityChangeItem>();

    /// <summary>
    /// Records the PVE team combat power in EvolutionListen, just after the evolution request call.
    /// </summary>
    public int m_oldPowerValue;
    public GameObject m_arrow01;
    public GameObject m_arrow02;

    public GameObject m_evolutionBtnRedPoint;
    public GameObject m_evolutionToggleRedPoint;

    /// <summary>
    /// Owned by this panel: DelayShowTex releases and destroys the previous texture before making a
    /// new one, so repeated Show calls replace the texture rather than pile up new ones.
    /// </summary>
    private RenderTexture m_showRT;

    
	/// <summary>
	/// Each listener added here has a matching removal in OnDestroy with the same delegate and
	/// generic type; without it Messenger would keep calling into a destroyed panel.
	/// </summary>
	void Awake () {
		m_characterWindow = transform.GetComponentInParent<KKCharacterWindow>();
		UIEventListener.Get(m_avatarCollider).onDrag = AvatarOnDrag;
        UIEventListener.Get(m_upgradeQualityBtn).onClick = DoUpgradeQualityEvent;

        UIEventListener.Get(m_confirmEvolutionBtn).onClick = EvolutionListen;
        UIEventListener.Get(m_previewBtn).onClick = EvolutionPreviewListen;
		
		Messenger.AddListener(KKMacro.CST_EQUIP_SUCC, UpdateEquipAllCond);
		Messenger.AddListener<long>(KKMacro.CST_CHARACTER_IMPROVE_LV_UP, UpdateImproveLvCond);
		Messenger.AddListener(KKMacro.CST_CHARACTER_UPDATE_RED_POINT, CheckRedPoint);
        Messenger.AddListener(KKMacro.CST_UPDATE_EQUIPMENT_IMPROVE_LV, UpdateToggles);
	}
	
	void OnDestroy () {
		Messenger.RemoveListener(KKMacro.CST_EQUIP_SUCC, UpdateEquipAllCond);
		Messenger.RemoveListener<long>(KKMacro.CST_CHARACTER_IMPROVE_LV_UP, UpdateImproveLvCond);
		Messenger.RemoveListener(KKMacro.CST_CHARACTER_UPDATE_RED_POINT, CheckRedPoint);
        Messenger.RemoveListener(KKMacro.CST_UPDATE_EQUIPMENT_IMPROVE_LV, UpdateToggles);
	}
	
	/// <summary>
	/// Runs only once a model exists; restarts the looping idle clip and refreshes the condition
	/// toggles when the panel becomes active again.
	/// </summary>
	void OnEnable () {
		if (m_superiorAvatar != null) {
			KKUtils.PlayAnimation(m_superiorAvatar,"idle",true);
            UpdateToggles();
		}
	}

    public void TransferSucc(protocol.Card oldCardInfo, KKCharacterAbility oldAbility, KKCharacterAbility newAbility)
    {
        m_succPanel.Show(m_currCharacterSlotData,oldCardInfo,oldAbility,newAbility);

    }
	
	/// <summary>
	/// Turns the model about its Y axis by the horizontal drag: delta.x of 5 takes a yaw of 30 down
	/// to 25, so dragging right lowers the yaw.
	/// </summary>
	private void AvatarOnDrag (GameObject go, Vector2 delta) {
		if (m_superiorAvatar != null) {
			m_superiorAvatar.transform.localEulerAngles = new Vector3(m_superiorAvatar.transform.localEulerAngles.x, m_superiorAvatar.transform.localEulerAngles.y-delta.x, m_superiorAvatar.transform.localEulerAngles.z);
		}
	}
	
	private void UpdateEquipAllCond () {
		if (m_currCharacterSlotData == null) {
			return;
		}
		// Toggles refresh only once the equipment count reaches the full-set constant; partial
		// equip events change nothing here.
		if (m_currCharacterSlotData.m_pbCharacter.equipments.Count == KKMacro.CST_CHARACTER_EQUIPMENTS_COUNT) {
			UpdateToggles();
		}
	}
	
	private void UpdateImproveLvCond (long serId) {
		if (m_conditionGoList.Count > 0) {
			UpdateToggles();
		}
	}
	
	private void UpdateLvUpCond () {
	}
	
	private void DoUpgradeQualityEvent (GameObject go) {
		// Quality 14 is treated as the cap, the same literal CheckIfCanTransferByToggle uses.
		if (m_currCharacterSlotData.GetQuality() == 14) {
			KKPopupWindow.ShowPopupWindow(Localization.Get("IMPROVE_TIP_FULL_LV"));
			return;
		}
		
		// Passes only when at least one condition exists and all of them are checked; three
		// toggles with one unchecked show the not-reached popup instead of sending.
		if (CheckIfCanTransferByToggle ()) {
            protocol.CardUpQualityCS cs = new protocol.CardUpQualityCS();
            cs.cardId = m_currCharacterSlotData.GetSerId();
            HttpMgr.HttpCmdWaitingRequest<protocol.CardUpQualityCS>( KKNetworkProtocol.ProtocolId.E_CHARACTER_UPGRADE_QUALITY_1404, cs );
		} else {
			KKPopupWindow.ShowPopupWindow(Localization.Get("CONDITION_NOT_ARRIVE"));
		}
	}
	
	private bool CheckIfCanTransferByToggle () {
		if (m_conditionGoList.Count > 0 && m_currCharacterSlotData.GetQuality() < 14) {
			for (int i=0;i<m_conditionGoList.Count;i++) {
				UIToggle toggle = m_conditionGoList[i].GetComponent<UIToggle>();
				if (!toggle.isChecked) {
					return false;
				}
			}
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Reads the local upgrade condition. It needs the strengthen level to be at least
	/// m_needImproveLv, a full equipment count, and every equipment at least the level of the
	/// condition's first equipment entry, so that list must not be empty. With a required level of
	/// 10, one piece at 9 fails.
	/// </summary>
	private bool CheckIfCanTransfer () {
		LocalDataProto.KKLocalCharacterUpgradeCond tempCond = KKCharacterDataMgr.SharedInstance().GetCharacterUpgradeCond(m_currCharacterSlotData.m_localCharacter.m_upgradeCond);
		if (m_currCharacterSlotData.m_pbCharacter.strengthenLevel < tempCond.m_needImproveLv) {
			return false;
		}
		
		if (m_currCharacterSlotData.m_pbCharacter.equipments.Count < KKMacro.CST_CHARACTER_EQUIPMENTS_COUNT) {
			return false;
		}
		
		for (int i=0; i<m_currCharacterSlotData.m_pbCharacter.equipments.Count; i++) {
			if (m_currCharacterSlotData.m_pbCharacter.equipments[i].strengthenLevel < tempCond.m_equipmentList[0].m_level) {
				return false;
			}
		}
		
		return true;
	}
	
	private void UpdateToggles () {
	}
	
	// called by charwindow every time changing character
	public void Show (KKUICharacterBaseItem slotData, bool isUpgradeQuality) {
		// Old condition objects go first so entries from the previous character never count toward
		// this one.
		KKUtils.DestroyGoList(m_conditionGoList);
		m_currCharacterSlotData = slotData;
		m_superiorNameLabel.text = string.Empty;
		int nextEvolutionId = m_currCharacterSlotData.m_localCharacter.m_superiorId;
		if (nextEvolutionId > 0) {
			m_confirmEvolutionBtn.SetActive(true);
			m_previewBtn.SetActive(true);
			// A label reading the preview text means the model view is up, so the new character
			// keeps that view; any other label keeps the ability view.
			if (m_previewBtn.GetComponentInChildren<UILabel>().text == Localization.Get("EVOLUTION_PREVIEW")) {
				ModeState();
			} else {
				AbilityState();
			}
		} else {
			// With no next form, AbilityState sets the label to the mode text, and the line after
			// it puts the preview text back. A later evolvable character then opens in the model
			// view.
			m_confirmEvolutionBtn.SetActive(false);
			m_previewBtn.SetActive(false);
			AbilityState();
			m_previewBtn.GetComponentInChildren<UILabel>().text = Localization.Get("EVOLUTION_PREVIEW");
		}
		SetEvolutionConditionData(m_currCharacterSlotData.m_pbCharacter);
		CheckEvolutionRedPoint(slotData.m_pbCharacter);
	}

    public void CheckRedPoint()
    {
		
    }

    private void ClearEvolutionExpendItemList()
    {
        for (int i = 0; i < m_evlutionExpendItemList.Count; i++)
        {
            Destroy(m_evlutionExpendItemList[i]);
        }
        m_evlutionExpendItemList.Clear();
    }
	
	private void ClearItemList(){
		for (int i = 0; i < m_attrItemList.Count; i++) {
			// DestroyImmediate removes the rows at once, so CreateChangeAblityItem fills an empty
			// node in the same frame.
			DestroyImmediate(m_attrItemList[i].gameObject);
		}
		m_attrItemList.Clear();
	}
	
	/// <summary>
	/// Computes stats twice from the same server card, once with the current local config and once
	/// with the next form's config, so any difference comes only from the form change.
	/// </summary>
	public void ChangeAbilityData(){
		ClearItemList();
		m_characterWindow.CreateChangeAblityItem(m_changeAbilityNode.gameObject,m_attrItemList);
		LocalDataProto.KKLocalCharacterInfo info = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(m_currCharacterSlotData.m_localCharacter.m_superiorId);
		KKCharacterAbility data1 = KKCharacterDataMgr.GetCharacterAbility(m_currCharacterSlotData.m_pbCharacter, m_currCharacterSlotData.m_localCharacter);
		KKCharacterAbility data2 = KKCharacterDataMgr.GetCharacterAbility(m_currCharacterSlotData.m_pbCharacter, info);
		m_characterWindow.ChangeAbilityData(data1,data2,m_attrItemList);
	}

    public void SetEvolutionConditionData(protocol.Card card)
    {
        // A need-level of -1 leaves the label blank; otherwise the value is looked up again and
        // formatted into the localized text.
        if (KKCharacterDataMgr.SharedInstance().GetEvolutionNeedLv(card.cardId) == -1)
        {
            m_evolutionNeddLvLabel.text = string.Empty;
        }
        else
        {
            m_evolutionNeddLvLabel.text = string.Format(Localization.Get("EVOLUTION_NEED_LV"), (KKCharacterDataMgr.SharedInstance().GetEvolutionNeedLv(card.cardId)));
        }
        // The fresh list is replaced by the lookup result. A null result shows the empty
        // placeholder; an empty non-null list hides the placeholder and adds no items.
        List<LocalDataProto.KKLocalCharacterEvolutionCond.ExpendItem> m_expendItemList = new List<LocalDataProto.KKLocalCharacterEvolutionCond.ExpendItem>();
        m_expendItemList = KKCharacterDataMgr.SharedInstance().GetEvolutionExpendItemList(card.cardId);

        ClearEvolutionExpendItemList();

        if (m_expendItemList != null)
        {
            
            if (m_expendItemList.Count > 0)
            {
                for (int i = 0; i < m_expendItemList.Count; i++)
                {
                    GameObject item = (GameObject)Instantiate(m_matItemPrefab);
                    item.transform.parent = m_evolutionExpendItemNode.transform;
                    item.transform.localPosition = new Vector3(0.0f,0.0f);
                    item.transform.localScale = Vector3.one;
                    item.SetActive(true);

                    KKUIBreakMatSlot breakSlot = item.GetComponent<KKUIBreakMatSlot>();
                    protocol.ItemMsg itemMsg = KKItemDataMgr.SharedInstance().GetPbItemInfo(m_expendItemList[i].m_itemId);
                    if (itemMsg != null)
                    {
                        breakSlot.Create(itemMsg, m_expendItemList[i].m_itemAmount);
                    }
                    else
                    {
                        itemMsg = new protocol.ItemMsg();
                        itemMsg.itemId = m_expendItemList[i].m_itemId;
                        itemMsg.itemCount = 0;

                        breakSlot.Create(itemMsg, m_expendItemList[i].m_itemAmount);
                    }

                    m_evlutionExpendItemList.Add(item);
                }
                // Asks the grid to lay out the new children rather than leave them stacked at the
                // origin.
                m_evolutionExpendItemNode.repositionNow = true;
            }
            m_expendItemNull.SetActive(false);
        }
        else
        {
            m_expendItemNull.SetActive(true);
        }

        SetEvolutionPortrait(card);
		
		// Renders the portrait camera into a 425 by 250 texture shown in m_characterTextrue.
		DelayShowTex(m_characterTextrue, m_camera, 425, 250);
    }

    private void ClearPortraitList()
    {
        for (int i = 0; i < m_characterSlotList.Count; i++)
        {
            DestroyImmediate(m_characterSlotList[i]);
        }
        m_characterSlotList.Clear();
    }

    private void SetEvolutionPortrait(protocol.Card card)
    {
        ClearPortraitList();
        List<int> modeNameList = KKCharacterDataMgr.SharedInstance().GetPetModeNameList(card.cardId);

        // Arrows join the forms: one form shows none, two show the first arrow, three or more show
        // both.
        if (modeNameList.Count == 1)
        {
            m_arrow01.SetActive(false);
            m_arrow02.SetActive(false);
        }
        else if (modeNameList.Count == 2)
        {
            m_arrow01.SetActive(true);
            m_arrow02.SetActive(false);
        }
        else
        {
            m_arrow01.SetActive(true);
            m_arrow02.SetActive(true);
        }

        for (int i = 0; i < modeNameList.Count; i++)
        {
            GameObject portraitItem = (GameObject)Instantiate(m_characterSlot.gameObject);

            portraitItem.transform.parent = m_characterSlotNode.transform;
            portraitItem.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            portraitItem.SetActive(true);
            portraitItem.GetComponent<KKUICharacterBaseSlot>().Create(modeNameList[i]);
            portraitItem.GetComponent<KKUICharacterCollectedSlot>().SetPortrait(i+1);

            // The portrait matching the current card is drawn at 0.7 and the others at 0.5, with z
            // scale 0.
            if (card.cardId == portraitItem.GetComponent<KKUICharacterBaseSlot>().m_itemData.GetCardId())
            {
                portraitItem.transform.localScale = new Vector3(0.7f, 0.7f, 0.0f);
            }
            else
            {
                portraitItem.transform.localScale = new Vector3(0.5f, 0.5f, 0.0f);
            }

            portraitItem.GetComponent<KKUICharacterBaseSlot>().HideStars(true);
            portraitItem.GetComponent<KKUICharacterBaseSlot>().HideLvLabel(true);
            portraitItem.GetComponent<KKUICharacterBaseSlot>().HideNameLabel(true);

            m_characterSlotList.Add(portraitItem);
        }
        m_characterSlotNode.repositionNow = true;
    }

    private void EvolutionListen(GameObject go)
    {
        protocol.CardEvolutionCS cs = new protocol.CardEvolutionCS();
		cs.cardId = m_currCharacterSlotData.GetSerId();

		HttpMgr.HttpCmdRequest<protocol.CardEvolutionCS>(KKNetworkProtocol.ProtocolId.E_CHARACTER_EVOLUTION_1409,cs ,true);
		// The PVE team combat power is captured right after the request call.
		m_oldPowerValue = KKTeamsData.SharedInstance().GetTeamsCombatPower(KKTeamsData.TeamType.E_TYPE_PVE);
    }

    /// <summary>
    /// The camera is detached from the old texture before it is released, then a new ARGB32 texture
    /// with a 32-bit depth buffer goes to both camera and UITexture. ResetAspect makes the camera
    /// follow the new size, 425/250 = 1.7.
    /// </summary>
    public void DelayShowTex(UITexture tex, Camera ShowCamera, int x , int y)
    {
		
        if (m_showRT != null)
        {
            if (ShowCamera.targetTexture == m_showRT) ShowCamera.targetTexture = null;
            m_showRT.Release();
            Destroy(m_showRT);
        }
        RenderTexture RT = new RenderTexture(x, y, 32, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default);
        m_showRT = RT;
        ShowCamera.targetTexture = RT;
        tex.mainTexture = RT;
		
		ShowCamera.ResetAspect();
    }

    /// <summary>
    /// Flips between the two views using the label as state: preview text switches to ability, any
    /// other text switches back to the model.
    /// </summary>
    private void EvolutionPreviewListen(GameObject go)
    {
        if (m_previewBtn.GetComponentInChildren<UILabel>().text == Localization.Get("EVOLUTION_PREVIEW"))
        {
            AbilityState();
        }
        else
        {
            ModeState();
        }
    }

    private void SetEvolutionPreview(protocol.Card card)
    {
        int nextEvolutionId = m_currCharacterSlotData.m_localCharacter.m_superiorId;
        if (nextEvolutionId > 0)
        {
			m_abilityNull.SetActive(false);
            ChangeAbilityData();
			KKCharacterDataMgr.SetNameByQuality(m_currCharacterSlotData.m_pbCharacter, m_currCharacterSlotData.m_localCharacter,m_currPetNameLabel);
            // Next name: looks up the current card's local config, takes its superior id, and
            // colours that character's name by the current quality.
            KKCharacterDataMgr.SetNameByQuality(KKCharacterDataMgr.SharedInstance().GetLocalCharacter(KKCharacterDataMgr.SharedInstance().GetLocalCharacter(card.cardId).m_superiorId).m_name,m_currCharacterSlotData.m_pbCharacter.quality, m_nextPetNameLabel);
        }
        else
        {
			// With no next form, the stat rows are cleared, the placeholder shows, and both name
			// labels show the current name.
			ClearItemList();
			m_abilityNull.SetActive(true);
			KKCharacterDataMgr.SetNameByQuality(m_currCharacterSlotData.m_pbCharacter, m_currCharacterSlotData.m_localCharacter,m_currPetNameLabel);
			KKCharacterDataMgr.SetNameByQuality(m_currCharacterSlotData.m_pbCharacter, m_currCharacterSlotData.m_localCharacter,m_nextPetNameLabel);
        }
    }

    /// <summary>
    /// Replaces any earlier model and container. One specific character id sits lower, at -156,
    /// than the default -111.
    /// </summary>
    private void CreateNextMode(int nextId)
    {
        if (m_superiorAvatar != null)
        {
            Destroy(m_superiorAvatar);
            m_superiorAvatar = null;
            Destroy(container);
        }
        LocalDataProto.KKLocalCharacterInfo m = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(nextId);
		if (m.m_id == 170100006) {
			m_nextAvatarRoot.transform.localPosition = new Vector3(0,-156,0);
		} else {
			m_nextAvatarRoot.transform.localPosition = new Vector3(0,-111,0);
		}
        
        // Root scale 130 with container scale 0.008 gives the container an effective scale of
        // about 1.04 relative to the root's parent.
        m_nextAvatarRoot.transform.localScale = new Vector3(130, 130, 130);
        m_superiorAvatar = KKAvatarMgr.SharedInstance().CreateUiAvatarWithAnimation(m.m_modelName,m.m_isFlash);
        m_superiorAvatar.transform.parent = m_nextAvatarRoot.transform;
        m_superiorAvatar.transform.localPosition = Vector3.zero;
        m_superiorAvatar.transform.localScale = Vector3.one;

        container = (GameObject)Instantiate(Resources.Load("Characters/UICharacterContainer"));
        container.transform.parent = m_nextAvatarRoot.transform;
        container.transform.localPosition = Vector3.zero;
        container.transform.localScale = new Vector3(0.008F, 0.008F, 0.008F);
    }

    private void AbilityState()
    {
        m_evlutionAvatarPanel.SetActive(false);
        m_evlutionPreviewPanel.SetActive(true);
        SetEvolutionPreview(m_currCharacterSlotData.m_pbCharacter);
        m_previewBtn.GetComponentInChildren<UILabel>().text = Localization.Get("EVOLUTION_MODE");
    }

    private void ModeState()
    {
        m_evlutionAvatarPanel.SetActive(true);
        m_evlutionPreviewPanel.SetActive(false);

        if (m_currCharacterSlotData.m_localCharacter.m_superiorId > 0)
        {
            CreateNextMode(m_currCharacterSlotData.m_localCharacter.m_superiorId);
        }
        else
        {
            // With no superior, the current card's own model is shown instead.
            CreateNextMode(m_currCharacterSlotData.m_pbCharacter.cardId);
        }

        
        m_previewBtn.GetComponentInChildren<UILabel>().text = Localization.Get("EVOLUTION_PREVIEW");
    }
	
	/// <summary>
	/// Both red dots follow one check result, and then broadcasts let other buttons and the field
	/// card refresh their own red points.
	/// </summary>
	public void CheckEvolutionRedPoint (protocol.Card card) {
        if (KKCharacterRedPointDataMgr.GetInstance().CheckEvolutionRedPoint(card))
        {
            m_evolutionBtnRedPoint.SetActive(true);
            m_evolutionToggleRedPoint.SetActive(true);
        }
        else 
        {
            m_evolutionBtnRedPoint.SetActive(false);
            m_evolutionToggleRedPoint.SetActive(false);
        }
		Messenger.Broadcast(KKMacro.CST_UPDATE_SPRITE_BTN_RED);
		Messenger.Broadcast<protocol.Card>(KKMacro.CST_UPDATE_FIELD_CARD_RED,card);   
	}
}
