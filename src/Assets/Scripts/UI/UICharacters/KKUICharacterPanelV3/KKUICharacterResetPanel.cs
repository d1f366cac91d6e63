/*
 * Drives a panel where a character's six ability values are rerolled. Clicking an ability label
 * locks or unlocks it, up to five locks, and rebuilds the cost grid from the reset config for the
 * next reset count plus a lock-cost tier. The reset button sends the card id and locked ids only
 * when the stored costs pass the currency checks. Show fills the ability radar from the card in
 * reset mode and clears locks only on a first show. Other methods spawn self-destroying UI
 * effects, write ability values into labels in a fixed index order and sync red-dot markers.
 */
using System.Collections.Generic;
using UnityEngine;

public class KKUICharacterResetPanel : MonoBehaviour
{
    /// <summary>
    /// Cost slots made by UpdateResetNeedMatsItems; ClearResetItemList destroys and empties them
    /// before every rebuild so old slots do not pile up under the grid.
    /// </summary>
    private List<GameObject> m_resetItemList = new List<GameObject>();
    public UIGrid m_resetItemNode;
    public UILabel m_resetTimesLabel;
    public GameObject m_resetBtn;
    public KKCharacterWindow m_characterWindow;
    public KKUICharacterBaseItem m_characterSlotData;
    public GameObject m_matItemPrefab;
    public GameObject m_meshNode;
    public GameObject m_effFinish;
    public GameObject m_abilityMode;
    public GameObject m_copyBtn;
    private Callback m_finishCallBack;
    public KKCharacterCopyValue m_copyValue;
    public UILabel m_hpLabel;
    public UILabel m_magAttLabel;
    public UILabel m_magdefLabel;
    public UILabel m_speedLabel;
    public UILabel m_phydefLabel;
    public UILabel m_phyAttLabel;
    /// <summary>
    /// Snapshot of the PVE team power, set only when ResetListen sends a reset request.
    /// </summary>
    public int m_oldPowerValue;

    public GameObject m_resetBtnRedPoint;
    public GameObject m_resetToggleRedPoint;

    private int m_costGoldNum = 0;    //改造需要金币
    private int m_costCrystal = 0;    //改造需要晶石

    public List<int> m_abilityList = new List<int>();      //六维值
    /// <summary>
    /// Holds ability type values as ints with no duplicates, since AddLockAttr removes an id that
    /// is already present instead of adding it again; its Count picks the lock-cost tier.
    /// </summary>
    private List<int> m_lockIdList = new List<int>();   //锁定的数值列表

    /// <summary>
    /// With five of six locked at least one ability stays rerollable; reaching the cap greys out
    /// the rest.
    /// </summary>
    private const int CST_MAX_LOCK_COUNT = 5;

    void Start()
    {
        // Each of the six labels toggles the lock on its own ability through AddLockAttr.
        UIEventListener.Get(m_resetBtn).onClick = this.ResetListen;
        UIEventListener.Get(m_copyBtn).onClick = this.CopyListen;
        UIEventListener.Get(m_hpLabel.gameObject).onClick = this.HpOnLockEvent;
        UIEventListener.Get(m_phyAttLabel.gameObject).onClick = this.PhyAtkOnLockEvent;
        UIEventListener.Get(m_phydefLabel.gameObject).onClick = this.PhyDefOnLockEvent;
        UIEventListener.Get(m_magAttLabel.gameObject).onClick = this.MagAtkOnLockEvent;
        UIEventListener.Get(m_magdefLabel.gameObject).onClick = this.MagDefOnLockEvent;
        UIEventListener.Get(m_speedLabel.gameObject).onClick = this.SpeedOnLockEvent;

    }

    private void HpOnLockEvent(GameObject go) 
    {
        AddLockAttr(KKCharacterDataMgr.PBCardAblityType.E_HP);
    }

    private void PhyAtkOnLockEvent(GameObject go) 
    {
        AddLockAttr(KKCharacterDataMgr.PBCardAblityType.E_PHYDMG);
    }

    private void PhyDefOnLockEvent(GameObject go) 
    {
        AddLockAttr(KKCharacterDataMgr.PBCardAblityType.E_PHYDEF);
    }

    private void MagAtkOnLockEvent(GameObject go) 
    {
        AddLockAttr(KKCharacterDataMgr.PBCardAblityType.E_SPECIAL_DMG);
    }

    private void MagDefOnLockEvent(GameObject go) 
    { 
        AddLockAttr(KKCharacterDataMgr.PBCardAblityType.E_SPECIAL_DEF);
    }

    private void SpeedOnLockEvent(GameObject go) 
    { 
        AddLockAttr(KKCharacterDataMgr.PBCardAblityType.E_SPEED);
    }

    private bool IsAttrLocked(KKCharacterDataMgr.PBCardAblityType attrType) 
    {
        for (int i = 0; i < m_lockIdList.Count; i++) 
        {
            if (m_lockIdList[i] == (int)(attrType)) 
            {
                return true;
            }
        }

        return false;
    }


    /// <summary>
    /// Finds the child named LockSprite under the matching label; MakePixelPerfect resizes it to
    /// the new sprite's native size.
    /// </summary>
    private void SetAttrLockSprite(KKCharacterDataMgr.PBCardAblityType abilityType, string spriteName)
    {
        UISprite uiSprite = null;

        switch (abilityType)
        {
            case KKCharacterDataMgr.PBCardAblityType.E_HP: 
            uiSprite = m_hpLabel.transform.FindChild("LockSprite").GetComponent<UISprite>();
            break;
            case KKCharacterDataMgr.PBCardAblityType.E_PHYDMG:
            uiSprite = m_phyAttLabel.transform.FindChild("LockSprite").GetComponent<UISprite>();
            break;
            case KKCharacterDataMgr.PBCardAblityType.E_PHYDEF:
            uiSprite = m_phydefLabel.transform.FindChild("LockSprite").GetComponent<UISprite>();
            break;
            case KKCharacterDataMgr.PBCardAblityType.E_SPECIAL_DMG:
            uiSprite = m_magAttLabel.transform.FindChild("LockSprite").GetComponent<UISprite>();
            break;
            case KKCharacterDataMgr.PBCardAblityType.E_SPECIAL_DEF:
            uiSprite = m_magdefLabel.transform.FindChild("LockSprite").GetComponent<UISprite>();
            break;
            case KKCharacterDataMgr.PBCardAblityType.E_SPEED:
            uiSprite = m_speedLabel.transform.FindChild("LockSprite").GetComponent<UISprite>();
            break;
        }

        uiSprite.spriteName = spriteName;
        uiSprite.MakePixelPerfect();
    }

    /// <summary>
    /// Only unlocked abilities change, so locked ones keep their locked sprite; true greys them out
    /// at the cap, false restores the plain unlocked sprite.
    /// </summary>
    private void InvalidOtherUnlockAttrs(bool isInvalid) 
    {
        for (int i = 0; i < 6; i++)
        {
            // Loop index 0 to 5 becomes ability values 1 to 6.
            KKCharacterDataMgr.PBCardAblityType _ability = (KKCharacterDataMgr.PBCardAblityType)(i+1);

            if (!IsAttrLocked(_ability))
            {
                if (isInvalid)
                {
                    SetAttrLockSprite(_ability, "invalid_lock");
                }
                else 
                {
                    SetAttrLockSprite(_ability, "unlock");
                }
            }
        }
    }

    /// <summary>
    /// Toggles a lock and refreshes costs; returns true only when a new lock was added.
    /// </summary>
    private bool AddLockAttr(KKCharacterDataMgr.PBCardAblityType abilityType)
    {
        if (IsAttrLocked(abilityType))
        {
            // The removed ability now counts as unlocked, so the refresh below resets its sprite
            // too and also clears any greyed state left from being at the cap.
            m_lockIdList.Remove((int)(abilityType));
            InvalidOtherUnlockAttrs(false);
            UpdateResetNeedMatsItems();

            return false;
        }

        // Example: with five locked, clicking a sixth only shows the tip; locks, sprites and costs
        // stay as they were.
        if (m_lockIdList.Count >= CST_MAX_LOCK_COUNT)
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("RESET_TIP_02"));
            return false;
        }

        m_lockIdList.Add((int)(abilityType));
        SetAttrLockSprite(abilityType, "locked");

        // Example: the fifth lock greys out the single ability still unlocked.
        if (m_lockIdList.Count >= CST_MAX_LOCK_COUNT) 
        {
            InvalidOtherUnlockAttrs(true);
        }
        
        UpdateResetNeedMatsItems();

        return true;
    }

    private void ClearResetItemList()
    {
        for (int i = 0; i < m_resetItemList.Count; i++)
        {
            // DestroyImmediate removes the slots at once rather than at the end of the frame.
            DestroyImmediate(m_resetItemList[i]);
        }
        m_resetItemList.Clear();
    }

    private void UpdateResetNeedMatsItems()
    {
        List<LocalDataProto.KKLocalCharacterResetInfo.ResetItem> _itemList = new List<LocalDataProto.KKLocalCharacterResetInfo.ResetItem>();
        
        // Config for the coming reset: a card reset three times asks for entry four.
        LocalDataProto.KKLocalCharacterResetInfo _restInfo = KKCharacterDataMgr.SharedInstance().GetResetItemListInfo(m_characterSlotData.m_pbCharacter.individualAbilityResetTimes + 1);
        _itemList.AddRange(_restInfo.m_resetItemList);

        // Base items are always listed; one lock adds m_lockItemList[0], five locks add
        // m_lockItemList[4].
        if (m_lockIdList.Count > 0)
        {
            _itemList.Add(_restInfo.m_lockItemList[m_lockIdList.Count - 1]);
        }

        ClearResetItemList();
        if (_itemList.Count > 0)
        {
            for (int i = 0; i < _itemList.Count; i++ )
            {
                GameObject _item = GameObject.Instantiate(m_matItemPrefab) as GameObject;
                _item.transform.parent = m_resetItemNode.transform;
                _item.transform.localPosition = Vector3.zero;
                _item.transform.localScale = Vector3.one;
                _item.SetActive(true);

                KKUIBreakMatSlot uiSlot = _item.GetComponent<KKUIBreakMatSlot>();

                // An item the player lacks gets a placeholder with count 0 so the slot still shows
                // the required amount.
                protocol.ItemMsg _pbItem = KKItemDataMgr.SharedInstance().GetPbItemInfo(_itemList[i].m_itemId);
                if (_pbItem != null)
                {
                    uiSlot.Create(_pbItem, _itemList[i].m_itemAmount);
                    // Amounts of these two ids become the costs ResetListen checks; other items
                    // are only displayed.
                    if (_itemList[i].m_itemId == 100000001)
                    {
                        m_costGoldNum = _itemList[i].m_itemAmount;
                    }
                    if (_itemList[i].m_itemId == 100000002)
                    {
                        m_costCrystal = _itemList[i].m_itemAmount;
                    }
                }
                else 
                {
                    _pbItem = new protocol.ItemMsg();
                    _pbItem.itemId = _itemList[i].m_itemId;
                    _pbItem.itemCount = 0;
                    uiSlot.Create(_pbItem, _itemList[i].m_itemAmount);
                    if (_itemList[i].m_itemId == 100000001)
                    {
                        m_costGoldNum = _itemList[i].m_itemAmount;
                    }
                    if (_itemList[i].m_itemId == 100000002)
                    {
                        m_costCrystal = _itemList[i].m_itemAmount;
                    }
                }
                m_resetItemList.Add(_item);
            }
            // Tells the grid to lay out the new children on its next update.
            m_resetItemNode.repositionNow = true;
        }
    }

    /// <summary>
    /// Refreshes the current character while keeping the existing locks.
    /// </summary>
    public void Show() 
    {
        Show(m_characterSlotData, false);
    }

    /// <summary>
    /// With the default isFirstShow of true, a newly shown character starts with no locks and every
    /// lock sprite unlocked.
    /// </summary>
    public void Show(KKUICharacterBaseItem characterSlotData, bool isFirstShow = true)
    {
        m_characterSlotData = characterSlotData;

        if (isFirstShow)
        {
            m_lockIdList.Clear();
            InvalidOtherUnlockAttrs(false);
        }
        UpdateResetNeedMatsItems();
        // Outside reset mode the radar is left as is; here the mesh list is replaced by a copy of
        // m_abilityList and SetAbilityPoint redraws it.
        if (m_characterWindow.m_resetType == KKCharacterWindow.ResetType.E_RESET)
        {
            SetAbilityList();
            m_meshNode.GetComponent<KKUICharacterDrawAblityLine>().m_abilityList.Clear();
            for (int i = 0; i < m_abilityList.Count; i++)
            {
                m_meshNode.GetComponent<KKUICharacterDrawAblityLine>().m_abilityList.Add(m_abilityList[i]);
            }
            m_meshNode.GetComponent<KKUICharacterDrawAblityLine>().SetAbilityPoint();
        }
    }

    /// <summary>
    /// Order is HP, special damage, special defence, speed, physical defence, physical damage, the
    /// same indices SetAbilityLabel reads.
    /// </summary>
    public void SetAbilityList()
    {
        protocol.Card _card = m_characterSlotData.m_pbCharacter;
        m_abilityList.Clear();
        m_abilityList.Add(KKCharacterDataMgr.SharedInstance().GetPbCardAblity(_card, KKCharacterDataMgr.PBCardAblityType.E_HP));
        m_abilityList.Add(KKCharacterDataMgr.SharedInstance().GetPbCardAblity(_card, KKCharacterDataMgr.PBCardAblityType.E_SPECIAL_DMG));
        m_abilityList.Add(KKCharacterDataMgr.SharedInstance().GetPbCardAblity(_card, KKCharacterDataMgr.PBCardAblityType.E_SPECIAL_DEF));
        m_abilityList.Add(KKCharacterDataMgr.SharedInstance().GetPbCardAblity(_card, KKCharacterDataMgr.PBCardAblityType.E_SPEED));
        m_abilityList.Add(KKCharacterDataMgr.SharedInstance().GetPbCardAblity(_card, KKCharacterDataMgr.PBCardAblityType.E_PHYDEF));
        m_abilityList.Add(KKCharacterDataMgr.SharedInstance().GetPbCardAblity(_card, KKCharacterDataMgr.PBCardAblityType.E_PHYDMG));
    }

    private void ResetListen(GameObject go)
    {
        // Both costs come from the last UpdateResetNeedMatsItems; if either check fails the click
        // does nothing here.
        if (KKItemDataMgr.IsCostGoldEnough(m_costGoldNum) && KKItemDataMgr.IsCrystalEnough(m_costCrystal))
        {
            protocol.CardResetIndividualAbilityCS _cs = new protocol.CardResetIndividualAbilityCS();
            _cs.cardId = m_characterSlotData.GetSerId();
            // Locked abilities are sent as their ability type int values.
            _cs.lockAttrs.AddRange(m_lockIdList);
            HttpMgr.HttpCmdRequest<protocol.CardResetIndividualAbilityCS>(KKNetworkProtocol.ProtocolId.E_CHARACTER_RESET_1410, _cs, true);
            // Power is read when the request is issued.
            m_oldPowerValue = KKTeamsData.SharedInstance().GetTeamsCombatPower(KKTeamsData.TeamType.E_TYPE_PVE);
        }
    }

    private void CopyListen(GameObject go)
    {
        // Swaps the ability view for the copy-value view.
        m_abilityMode.SetActive(false);
        m_copyValue.gameObject.SetActive(true);
        m_copyValue.gameObject.GetComponent<KKCharacterCopyValue>().Show();
    }

    /// <summary>
    /// The callback runs right after the effect is spawned, not when it expires.
    /// </summary>
    public void AddResetEff(Callback finishCallBack)
    {
        m_finishCallBack = finishCallBack;
        AddRight();
    }
    
    /// <summary>
    /// Moves the effect along a three-point path ending at m_effFinish in 0.4 s and destroys it at
    /// 0.5 s. Example: with a horizontal gap of 2, the first point's x is drawn from -0.4 to 2, the
    /// second from 0.8 to 1.6.
    /// </summary>
    private void EffFly(GameObject m_finishFlyEffect) 
    { 
        List<Vector3> pos = new List<Vector3>();
        Vector3 _startPos = m_effFinish.transform.position;
        pos.Add(new Vector3(Random.Range((_startPos.x - m_finishFlyEffect.transform.position.x) * -0.2f, (_startPos.x - m_finishFlyEffect.transform.position.x) * 1), m_finishFlyEffect.transform.position.y + 0.8f, 0));
        pos.Add(new Vector3(Random.Range((_startPos.x - m_finishFlyEffect.transform.position.x) * 0.4f, (_startPos.x - m_finishFlyEffect.transform.position.x) * 0.8f), Random.Range(m_finishFlyEffect.transform.position.y + 0.8f, m_finishFlyEffect.transform.position.y + 1.5f), 0));
        pos.Add(_startPos);
        iTween.MoveTo(m_finishFlyEffect, iTween.Hash("path", pos.ToArray(), "time", 0.4f, "easetype", iTween.EaseType.linear));

        KKGOKillSelf.Create(m_finishFlyEffect, 0.5f);      
    }

    private void AddLeftEff()
    {
        GameObject l_effLeft = KKEffectProperty.CreateUiEffect(this.gameObject.transform, "Effects/UI/PM_Eff_UIEff_PmUI_Individual04");
        l_effLeft.transform.localPosition = new Vector3(-634, 79, 0);
        KKGOKillSelf.Create(l_effLeft, 2f);

        // Invoke looks the method up by name, so renaming AddRight stops this call; the right
        // effect follows half a second after the left.
        Invoke("AddRight", 0.5f);
    }

    /// <summary>
    /// m_finishCallBack is not cleared after it runs, so any later AddRight call runs the same
    /// callback again.
    /// </summary>
    private void AddRight()
    {
        AddResetEff(m_abilityMode);
        
        if (m_finishCallBack != null) 
        {
            m_finishCallBack();
        }
    }
    public void AddResetEff(GameObject parent)
    {
        // Effect sits at a fixed local position under the given parent and is destroyed after 0.8
        // s.
        GameObject r_effRight = KKEffectProperty.CreateUiEffect(parent.transform, "Effects/UI/PM_Eff_UIEff_PmUI_Individual03");
        r_effRight.transform.localPosition = new Vector3(-205, 154, 0);
        KKGOKillSelf.Create(r_effRight, 0.8f);
    }


    /// <summary>
    /// The list needs at least six entries in SetAbilityList's order, or indexing throws.
    /// </summary>
    public void SetAbilityLabel(List<int> list)
    {
        m_hpLabel.text = list[0].ToString();
        m_magAttLabel.text = list[1].ToString();
        m_magdefLabel.text = list[2].ToString();
        m_speedLabel.text = list[3].ToString();
        m_phydefLabel.text = list[4].ToString();
        m_phyAttLabel.text = list[5].ToString();
    }

    public void CheckResetRedPoint(protocol.Card card)
    {
        // Both red dots follow one flag; the two broadcasts fire either way so other views can
        // refresh.
        bool show = KKCharacterRedPointDataMgr.GetInstance().CheckSelfValueRedPoint(card);
        if (show)
        {
            m_resetBtnRedPoint.SetActive(true);
            m_resetToggleRedPoint.SetActive(true);
        }
        else
        {
            m_resetBtnRedPoint.SetActive(false);
            m_resetToggleRedPoint.SetActive(false);
        }

        Messenger.Broadcast(KKMacro.CST_UPDATE_SPRITE_BTN_RED);
        Messenger.Broadcast<protocol.Card>(KKMacro.CST_UPDATE_FIELD_CARD_RED, card);
    }
}
