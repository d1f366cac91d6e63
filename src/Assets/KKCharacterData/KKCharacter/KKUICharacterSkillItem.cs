/*
 * Shows one skill of a card in a character window and handles its upgrade and its vertical drag
 * reordering. Create fills either the unlocked view (class, name, element, power, hit rate, PP) or
 * the locked view. Show and Create set the skill id, level and upgrade condition that DoUpgrade
 * checks before it sends request 1407. NetworkProc receives replies only while the item is
 * enabled, and calls LevelUp when a success reply matches the skill id kept in a static field. The
 * drag overrides move the item on the y axis only, snap it back when it is dropped below a
 * non-interactable slot, and then rebuild the panel's skill order list.
 */
using System;
using UnityEngine;
using KKNetworkProtocol;
using protocol;
using LocalDataProto;

public class KKUICharacterSkillItem : UIDragDropItem
{
    //图片
    public UISprite m_iconSprite;
    //技能id
    [HideInInspector]
    public int m_skillId = 0;
    [HideInInspector]
    public bool m_isPassive = false;

    //技能名字.
    public UILabel m_skillNameLabel = null;
    //技能描述
    public UILabel m_skillDescLabel = null;
    //作用对象
    public UILabel m_targetTypeLabel = null;
    //技能类型
    public UISprite m_skillTypeSprite = null;
    //未解锁图片
    public GameObject m_lockSprite = null;
    //技能等级
    public UILabel m_skillLvLabel = null;
    //升级按钮
    public GameObject m_upgradeBtn = null;
    //升级费用.
    public UILabel m_goldConsumeLabel = null;
    //材料费用.
    public UILabel m_itemConsumeLabel = null;
    // 材料图标.
    public UISprite m_itemIconSprite = null;
    //红点.
    public GameObject m_redPoint = null;
    //content 面板.
    public GameObject m_contentPanel = null;
    //consume面板.
    public GameObject m_consumePanel = null;
    // 是否显示红点.
    public bool m_isShowRedPoint = false;

    private int m_upgradeId = 0;
    /// <summary>
    /// Set by Show; when true, DoUpgrade only shows a "not learned" popup.
    /// </summary>
    private bool m_isGrey = false;

    private KKSkillInfo.SkillType m_skillType = KKSkillInfo.SkillType.E_NONE_SKILL;

    // 当前角色窗口.
    private KKCharacterWindow characterWindow = null;
    // 卡片.
    private Card m_cardInfo = null;
    //升级数值.
    private KKLocalSkillUpgradeValue m_upgradeValue = null;
    //升级条件.
    private KKLocalSkillUpgradeCondInfo m_upgradeCond = null;

    /// <summary>
    /// Level used to pick the upgrade condition and compared against the card level; stays 1 until
    /// Show finds the skill on the card or Create sets it.
    /// </summary>
    private int m_currSkillLv = 1;

    // 技能类型e资源.
    public UISprite m_skillTypeSp;
    // 技能名字挂在者.
    public UILabel m_skillNameLab;
    // 元素背景资源.
    public UISprite m_selfdomBg;
    // 元素名字挂在者.
    public UILabel m_selfdomLabel;
    // 威力Label.
    public UILabel m_powerLabel;
    // 命中Label.
    public UILabel m_hitLabel;
    // pp进度滑动条.
    public UISlider m_ppProgress;
    // pp进度值挂载者.
    public UILabel m_ppNumLabel;
    // 解锁状态容器.
    public GameObject m_lockState;
    // 为解锁状态容器.
    public GameObject m_unLockState;
    // 解锁等级文字挂在者.
    public UILabel m_lockLabel;
    // 解锁技能名字挂在者.
    public UILabel m_lockNameLabel;
    // 问号按钮.
    public GameObject m_questBtn;

    // 留存上次升级 技能id.
    static int m_staCurrUpgradeSkillId = 0;

    /// <summary>
    /// Hooks the upgrade click, takes the current card from the parent KKCharacterWindow, and fills
    /// the NGUI drag fields mTrans, mCollider and mCollider2D that the drag overrides below read.
    /// </summary>
    protected override void Awake()
    {
        if(m_itemIconSprite != null)
        {
            m_itemIconSprite.atlas = KKAtlasResMgr.SharedInstance().GetItemAtlas( 110000022 );
            m_itemIconSprite.spriteName = 110000022.ToString();
        }

        if(m_upgradeBtn != null)
        {
            UIEventListener.Get( m_upgradeBtn ).onClick = DoUpgrade;
        }

        // 当前查看角色窗口.
        characterWindow = GetComponentInParent<KKCharacterWindow>();
        if(characterWindow != null)
        {
            m_cardInfo = characterWindow.m_currCharacterData.GetCardInfo();
        }

        mTrans = transform;
        mCollider = gameObject.GetComponent<Collider>();
        mCollider2D = gameObject.GetComponent<Collider2D>();
        // m_questBtn is used without a null check, so the prefab must assign it.
        UIEventListener.Get(m_questBtn).onClick = QuestListen;
    }

    /// <summary>
    /// Subscribing on enable and unsubscribing on disable means only active items react to network
    /// replies.
    /// </summary>
    protected override void OnEnable ()
	{
		Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
	}
	
	protected override void OnDisable()
	{
		Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }

    /// <summary>
    /// Uses the locked skill if Create was given one, otherwise the unlocked skill; one of the two
    /// must have been set by Create before a click.
    /// </summary>
    void QuestListen(GameObject go)
    {
        KKLocalActiveSkillInfo skillInfo;
        if(m_lockSkill == null)
        {
            skillInfo = KKSkillDataMgr.SharedInstance().GetActiveSkillInfo(m_skill.skillId);
        }
        else
        {
            skillInfo = KKSkillDataMgr.SharedInstance().GetActiveSkillInfo(m_lockSkill.skillId);
        }
        KKQueryWindow.ShowQueryWindow(skillInfo.m_name, skillInfo.m_desc, Localization.Get("CLOSE"), null, null, null, true);
    }

	private void DoUpgrade (GameObject go)
	{
        if(m_isGrey)
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("SKILL_NOT_LEARN_1"));
            return;
        }
        // Skill level is capped by card level: with a card at level 20, a skill at 19 may upgrade,
        // while a skill at 20 gets the "level full" popup.
        if(m_currSkillLv < m_cardInfo.level)
        {
            // Entry 1 of the cost list is the gold cost and entry 0 the material, so m_upgradeCond
            // must hold at least two entries; UpdateSkillInfo must have run first.
            if(m_upgradeCond.m_costItemList[1].m_itemCount > KKPlayer.sharedInstance().GetGold())
            {
                KKPopupWindow.ShowPopupWindow(Localization.Get("GOLD_NOT_ENOUGH"));
                return;
            }
            // The material is checked only when its id is positive, so a zero id means gold is the
            // only cost.
            if(m_upgradeCond.m_costItemList[0].m_itemId > 0)
            {
                ItemMsg itemMsg = KKItemDataMgr.SharedInstance().GetPbItemInfo(m_upgradeCond.m_costItemList[0].m_itemId);
                // A null item record counts as owning none of the material.
                if(itemMsg == null || m_upgradeCond.m_costItemList[0].m_itemCount > itemMsg.itemCount)
                {
                    KKPopupWindow.ShowPopupWindow(Localization.Get("MAT_NOT_ENOUGH"));
                    return;
                }
            }
            // 向服务器发送请求.
            m_staCurrUpgradeSkillId = m_skillId;
            // The id goes into a static field shared by all items, so each item's NetworkProc can
            // tell whether the 1407 reply is for it; a click on another item before the reply
            // overwrites it.
            CardUpSkillsCS upgradeSkillsCS = new CardUpSkillsCS();
            upgradeSkillsCS.cardId = m_cardInfo.id;
            upgradeSkillsCS.skillIds.Add( m_skillId );
            // 发送升级技能消息请求.
		    HttpMgr.HttpCmdWaitingRequest(ProtocolId.E_CHARACTER_UPGRADE_SKILL_1407, upgradeSkillsCS);

            // 播放升级成功特效.
		    GameObject go1 = KKEffectProperty.CreateUiEffect(go.transform, "Effects/UI/SH_Eff_UI_PetUI_CombineSkillIncreaseBtn");
            // The button effect is destroyed after one second.
            KKGOKillSelf.Create(go1, 1f);

            // 锁住屏幕,不允许操作.
            KKLockScreenWindow.Create(0.6f);
        }
        else
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("COMMON_SKILL_LV_FULL"));
        }
	}
    /// <summary>
    /// The condition is looked up by level alone, so every skill at the same level gets the same
    /// cost.
    /// </summary>
    void UpdateSkillInfo()
    {
        m_upgradeCond = KKSkillDataMgr.SharedInstance().GetSkillUpgradeCondInfo(m_currSkillLv);
    }

	public void Show(int skillId, KKSkillInfo.SkillType skillType, int skillLv, Card cardInfo)
    {
        Show(skillId, skillType, skillLv, false, cardInfo);
	}
	/// <summary>
	/// With a null card, only the icon, id and grey flag change, and level, type and condition keep
	/// their old values. If the card lacks the skill, m_currSkillLv also keeps its previous value.
	/// m_isPassive is only ever set to true here, never back to false.
	/// </summary>
	public void Show (int skillId, KKSkillInfo.SkillType skillType, int skillLv, bool isGrey, Card cardInfo)
	{
        // 显示技能图片.
        m_iconSprite.spriteName = skillId.ToString();
        m_skillId = skillId;
		m_isGrey = isGrey;
        m_cardInfo = cardInfo;
        if(cardInfo == null)
        {
            return;
        }
        for (int i = 0; i < m_cardInfo.skills.Count; i++)
        {
            if(m_cardInfo.skills[i].skillId == m_skillId)
            {
                m_currSkillLv = m_cardInfo.skills[i].level;
                break;
            }
        }
        m_skillType = skillType;

        if(skillType == KKSkillInfo.SkillType.E_PASSIVE_SKILL)
        {
            m_isPassive = true;
        }
        // 名字, 描述, 图片.
        UpdateSkillInfo();
	}

    /// <summary>
    /// Moves the content panel to a fixed offset so it fills the space left by the hidden button
    /// and cost panel.
    /// </summary>
    public void HideUpgradePanel()
    {
        m_contentPanel.transform.localPosition = new Vector3(15.0f, -16.0f, 0.0f);
        m_upgradeBtn.SetActive(false);
        m_consumePanel.SetActive(false);
    }

    bool CheckRedPoint()
    {
        return CheckRedPoint(m_cardInfo);
    }

    public bool CheckRedPoint(Card cardInfo)
    {
        return false;
    }

    /// <summary>
    /// Raises both the local level and the matching level on the card, so the cached card agrees
    /// with the server without a reload. Old combat power is taken before the card changes; the new
    /// value reuses that same ability object with the updated card.
    /// </summary>
    void LevelUp()
    {
        m_currSkillLv++;
        KKLocalCharacterInfo localCharacterInfo = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(m_cardInfo.cardId);
        KKCharacterAbility oldCharacterAbility = KKCharacterDataMgr.GetCharacterAbility(m_cardInfo, localCharacterInfo);
        int oldAbility = KKCharacterDataMgr.GetCombatPowerValue(oldCharacterAbility, m_cardInfo);

        // 更新技能等级.
        for (int i = 0; i < m_cardInfo.skills.Count; i++)
        {
            if(m_cardInfo.skills[i].skillId == m_skillId)
            {
                m_cardInfo.skills[i].level ++;
                break;
            }
        }
        UpdateSkillInfo();
        
        // 播放名字闪烁特效.
        GameObject nameEffectObj = KKEffectProperty.CreateUiEffect(m_iconSprite.transform, "Effects/UI/SH_Eff_UI_PetUI_CombineSkillIncreaseIcon");
        KKGOKillSelf.Create(nameEffectObj, 1f);
        // 战力提升界面.

        KKCombatPowerUpdateWindow.Create(oldAbility, KKCharacterDataMgr.GetCombatPowerValue(oldCharacterAbility, m_cardInfo));
    }



    // 网络协议.
    void NetworkProc(KKProtocol.RspMsgCntx msgCntx)
    {
        // Every enabled item receives every reply; for 1407 only the item whose id equals the
        // stored static id levels up.
        switch (msgCntx.msgType)
        {
            case ProtocolId.E_CHARACTER_UPGRADE_SKILL_1407:	// 升级技能 1407.
                if(msgCntx.code != 0)
			    {
				    ErrSC errMsg = KKProtocol.GetErrorMsg(msgCntx.cmd);
				    KKPopupWindow.ShowPopupWindow(errMsg.msg);
			    }
			    else
			    {
                    // 是上次点击未完成的技能升级消息.
                    if(m_staCurrUpgradeSkillId == m_skillId)
                    {
                        LevelUp();
                    }
			    }
                break;
            case ProtocolId.E_UPDATE_BACKPACK_7002:            // 背包物品更新.
			    if(msgCntx.code == 0)
			    {
                    CheckRedPoint();
			    }
                break;
            default:
                break;
        }
    }


    /// <summary>
    /// Only one of these is set per item: m_skill for an unlocked skill, m_lockSkill for a locked
    /// one. DelayDrag relies on m_skill being non-null to pick out unlocked items.
    /// </summary>
    private protocol.Skill m_skill;
    private protocol.Skill m_lockSkill;
    /// <summary>
    /// Both branches read the active skill table entry for skill.skillId.
    /// </summary>
    public void Create(protocol.Skill skill, bool locked, int lockLv)
    {
        KKLocalActiveSkillInfo skillInfo = KKSkillDataMgr.SharedInstance().GetActiveSkillInfo(skill.skillId);
        if(!locked)
        {
            m_skill = skill;
            m_skillId = skill.skillId;
            m_currSkillLv = skill.level;
            // Level is set before UpdateSkillInfo so the condition matches this skill's level.
            UpdateSkillInfo();
            // Toggling the two containers shows either the full skill view or the lock view, never
            // both.
            m_lockState.SetActive(false);
            m_unLockState.SetActive(true);
            // 技能级别.
            m_skillTypeSp.spriteName = "skill_class_" + skillInfo.m_classType;

            // 技能名.
            m_skillNameLab.text = skillInfo.m_name;

            // 元素.
            m_selfdomBg.spriteName = "element_type_" + skillInfo.m_elementType;

            // 元素类型.
            m_selfdomLabel.text = Localization.Get(string.Format("ELEMENT_TYPE_EX_{0}", skillInfo.m_elementType));

            // 威力.
            m_powerLabel.text = skillInfo.m_power.ToString();

            // 命中.
            m_hitLabel.text = (skillInfo.m_hitRate * 100f) + "%";

            // 显示技能PP.
            m_ppNumLabel.text = skill.pp + "/" + skillInfo.m_ppVal;
            
            // PP进度条.
            m_ppProgress.value = ((float)skill.pp / (float)skillInfo.m_ppVal);
        }
        else
        {
            m_lockSkill = skill;
            m_lockState.SetActive(true);
            m_unLockState.SetActive(false);

            m_lockNameLabel.text = skillInfo.m_name;
            m_lockLabel.text = string.Format(Localization.Get("LOCK_SKILL"), lockLv);

            // A non-interactable item acts as a barrier in IsDragDropRelease, and cloneOnDrag
            // makes OnDragDropRelease destroy the released object instead of placing it.
            interactable = false;
            cloneOnDrag = true;
            mDragging = false;
        }
    }

    /// <summary>
    /// Local position at drag start, restored when IsDragDropRelease rejects the drop.
    /// </summary>
    Vector3 m_oldTransform = Vector3.zero;
	protected override void OnDragDropMove(Vector2 delta)
	{
        // The x part of the drag is dropped, so the item moves only vertically.
        delta = new Vector2(0, delta.y);
		mTrans.localPosition += (Vector3)delta;
	}
    /// <summary>
    /// Follows the base class start logic, then switches the skill grid to vertical, smoothly
    /// animated sorting so the other items slide into place. It requires characterWindow, found in
    /// Awake, to be non-null.
    /// </summary>
    protected override void OnDragDropStart()
    {
        m_oldTransform = transform.localPosition;
        // Add this item to the list of dragged objects
		if (!draggedItems.Contains(this)) draggedItems.Add(this);

		// Disable the drag scroll view
		if (mDragScrollView != null) mDragScrollView.enabled = false;

		// Disable the collider so that it doesn't intercept events
		if (mButton != null)
		{
			mButton.isEnabled = false;
		}
		else if (mCollider != null)
		{
			mCollider.enabled = false;
		}
		else if (mCollider2D != null)
		{
			mCollider2D.enabled = false;
		}

		// Remember the original parent
		mParent = mTrans.parent;

		// Find the necessary scope
		mRoot = NGUITools.FindInParents<UIRoot>(mParent);
		mGrid = NGUITools.FindInParents<UIGrid>(mParent);
		mTable = NGUITools.FindInParents<UITable>(mParent);

		// Re-parent the item
		if (UIDragDropRoot.root != null) mTrans.parent = UIDragDropRoot.root;

		// Don't let the item go outside of the root
		Vector3 pos = mTrans.localPosition;
		// Z is zeroed so the re-parented item stays in the root's drawing plane.
		pos.z = 0f;
		mTrans.localPosition = pos;

		// Disable the tween and spring position components
		TweenPosition tp = GetComponent<TweenPosition>();
		if (tp != null) tp.enabled = false;
		SpringPosition sp = GetComponent<SpringPosition>();
		if (sp != null) sp.enabled = false;

		// Notify the table and grid of the change
		NGUITools.MarkParentAsChanged(gameObject);

		if (mTable != null) mTable.repositionNow = true;
		if (mGrid != null) mGrid.repositionNow = true;

        characterWindow.m_skillPanel.m_skillItemGrid.sorting = UIGrid.Sorting.Vertical;
        characterWindow.m_skillPanel.m_skillItemGrid.animateSmoothly = true;
    }

	/// <summary>
	/// Non-clone items get their collider back and are placed in the drop container or returned to
	/// their old parent; clones are destroyed.
	/// </summary>
	protected override void OnDragDropRelease(GameObject surface)
	{
		if (!cloneOnDrag)
		{
			// Re-enable the collider
			if (mButton != null)
			{
				mButton.isEnabled = true;
			}
			else if (mCollider != null)
			{
				mCollider.enabled = true;
			}
			else if (mCollider2D != null)
			{
				mCollider2D.enabled = true;
			}

			// Is there a droppable container?
			UIDragDropContainer container = surface ? NGUITools.FindInParents<UIDragDropContainer>(surface) : null;

			if (container != null)
			{
				// Container found -- parent this object to the container
				mTrans.parent = (container.reparentTarget != null) ? container.reparentTarget : container.transform;
				Vector3 pos = mTrans.localPosition;
				pos.z = 0f;
				mTrans.localPosition = pos;
			}
			else
			{
				// No valid container under the mouse -- revert the item's parent
				mTrans.parent = mParent;
			}

			// Update the parent and the grid
			mParent = mTrans.parent;
            // The snap back comes after the parent is restored and before the grid repositions, so
            // the grid sees the original spot.
            if(IsDragDropRelease())
            {
                this.transform.localPosition = m_oldTransform;
            }
			mGrid = NGUITools.FindInParents<UIGrid>(mParent);
			mTable = NGUITools.FindInParents<UITable>(mParent);

			// Re-enable the drag scroll view
			if (mDragScrollView != null) StartCoroutine(EnableDragScrollView());

			// Notify the table and grid of the change
			NGUITools.MarkParentAsChanged(gameObject);
			if (mTable != null) mTable.repositionNow = true;
			if (mGrid != null) mGrid.repositionNow = true;

			// Notify the widget that the parent has changed
			OnDragDropEnd();
		}
		else
		{
			NGUITools.Destroy(gameObject);
		}
        // Runs on both branches, so the order list reflects the grid after every release.
        DelayDrag();
    }

    /// <summary>
    /// Rebuilds the sorted skill id list from the grid's child order. Children without m_skill are
    /// skipped, so children [101, locked, 205] give [101, 205]. Every grid child must carry this
    /// component.
    /// </summary>
    void DelayDrag()
    {
        // 记录未使用技能位置.
        characterWindow.m_skillPanel.m_sortSkillIdList.Clear();
        for (int i = 0; i < characterWindow.m_skillPanel.m_skillItemGrid.GetChildList().Count; i++)
        {
            if(characterWindow.m_skillPanel.m_skillItemGrid.GetChildList()[i].GetComponent<KKUICharacterSkillItem>().m_skill != null)
            {
                characterWindow.m_skillPanel.m_sortSkillIdList.Add(characterWindow.m_skillPanel.m_skillItemGrid.GetChildList()[i].GetComponent<KKUICharacterSkillItem>().m_skill.skillId);
            }
        }
    }

    /// <summary>
    /// True when this item's local y is below any non-interactable item in the using list: with a
    /// locked item at y -200, a drop at -250 returns true and the item goes back to its start
    /// position.
    /// </summary>
    bool IsDragDropRelease()
    {

        for (int i = 0; i < characterWindow.m_skillPanel.m_usingSkillItemList.Count; i++)
        {
            if(!characterWindow.m_skillPanel.m_usingSkillItemList[i].GetComponent<KKUICharacterSkillItem>().interactable)
            {
                if(gameObject.transform.localPosition.y < characterWindow.m_skillPanel.m_usingSkillItemList[i].transform.localPosition.y)
                {
                    return true;
                }
            }
        }
        return false;
    }
}
