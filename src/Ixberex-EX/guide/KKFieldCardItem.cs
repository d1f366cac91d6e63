/*
 * Shows one card in the field-state card row as HP and experience bars, or as an empty placeholder
 * when there is no card. After a horizontal drag it rebuilds the PVE formation from the row order
 * and sends it to the server. Show sets the card and picks the state, and two Messenger events
 * refresh the bars later. The drag overrides of NGUI's UIDragDropItem work in order: start records
 * the position and detaches the item, move slides it sideways, and release reparents it and may
 * snap it back. OnDragEnd then runs DelayDrag, which reads the grid children in their sorted order
 * to build a six-entry id list.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LocalDataProto;
using protocol;
public class KKFieldCardItem : UIDragDropItem
{
    public enum CARDTYPE
    {
        E_NONE = 0,
        E_HAVE
    }

    public GameObject m_noneCardState;
    public GameObject m_haveCardState;

    public KKUICharacterBaseSlot m_petSlot;
    public UISlider m_hpProgress;
    public UISlider m_expProgress;
    /// <summary>
    /// A null value marks an empty slot, and every display and click branch below tests it.
    /// </summary>
    public protocol.Card m_cardInfo = null;
    /// <summary>
    /// Local position at drag start, put back when IsDragDropRelease finds the item was dropped to
    /// the right of a locked slot.
    /// </summary>
    private Vector3 m_oldTransform;
    public CARDTYPE m_cardType = CARDTYPE.E_NONE;
    /// <summary>
    /// Rebuilt on each DelayDrag as one piece per slot. Each piece is an id with a trailing comma,
    /// except the last, so joining them gives a comma-separated list.
    /// </summary>
    private List<Formation> m_pveFormation = new List<Formation>();
    Transform m_mTrans;

    protected override void Awake()
    {
        base.Awake();
        
        // Both subscriptions are paired with removals in OnDestroy, so a destroyed item gets no
        // callbacks. UpdateCardItem ignores the list it is passed.
        Messenger.AddListener<List<Card>>(KKMacro.CST_RECOVER_FIELD, UpdateCardItem);
        Messenger.AddListener(KKMacro.CST_BATTLE_CLOSE_SCENE, UpdateCard);
    }

    void OnDestroy()
    {
        Messenger.RemoveListener<List<Card>>(KKMacro.CST_RECOVER_FIELD, UpdateCardItem);
        Messenger.RemoveListener(KKMacro.CST_BATTLE_CLOSE_SCENE, UpdateCard); 
    }

    void UpdateCardItem(List<Card> list)
    {
        if (m_cardInfo != null)
        {
            m_petSlot.UpdateIconSet();

            UpdateDataInfos();
        }
    }

    void UpdateDataInfos()
    {
        m_petSlot.HideNameLabel(true);
        if (m_cardInfo != null)
        {
            KKLocalCharacterInfo charData = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(m_cardInfo.cardId);
            KKCharacterAbility characterAbility = KKCharacterDataMgr.GetCharacterAbility(m_cardInfo, charData);
            // The casts give a fraction rather than integer division: hp 150 against a maximum of
            // 300 gives 0.5, where integer division would give 0.
            m_hpProgress.value =(float) m_cardInfo.hp / (float)characterAbility.m_hp;
            KKCharacterDataMgr.SetHpSlider(m_hpProgress, m_hpProgress.value);

            // Experience is shown as a fraction of the experience needed for the card's current
            // level.
            m_expProgress.value = (float)m_cardInfo.exp / (float)KKCharacterDataMgr.SharedInstance().GetCurrLvNeedExp(m_cardInfo.level);
        }
        else
        {
            // An empty slot cannot be dragged. It is also marked cloneOnDrag, so a release
            // destroys the dragged object instead of placing it.
            m_cardType = CARDTYPE.E_NONE;
            ShowState(m_cardType);

            this.interactable = false;
            this.cloneOnDrag = true;
            this.mDragging = false;

            m_petSlot.gameObject.SetActive(false);
        }
        // Runs for both states; an empty slot passes null.
        GetComponent<KKCheckFieldCardBtnMgr>().UpdateRedPoint(m_cardInfo);
    }

    void UpdateCard()
    {
        if (m_cardInfo != null)
        {
            m_petSlot.UpdateIconSet();
            m_petSlot.HideNameLabel(true);

            UpdateDataInfos();
        }
    }

    /// <summary>
    /// With dragable false, the UIDragScrollView component is destroyed for good, so this item no
    /// longer scrolls its parent view. A null card falls through to UpdateDataInfos, which switches
    /// the item to the empty state.
    /// </summary>
    public void Show(protocol.Card card, bool dragable)
    {
        m_cardInfo = card;
        this.interactable = dragable;
        if (!dragable)
        {
            Destroy(this.GetComponent<UIDragScrollView>());
        }

        if (m_cardInfo != null)
        {
            m_cardType = CARDTYPE.E_HAVE;
            ShowState(m_cardType);

            m_petSlot.Create(m_cardInfo);
            m_petSlot.HideNameLabel(true);
        }
        UpdateDataInfos();
    }
    private void ShowState(CARDTYPE type)
    {
        if (type == CARDTYPE.E_NONE)
        {
            m_noneCardState.SetActive(true);
            m_haveCardState.SetActive(false);
        }
        else
        {
            m_noneCardState.SetActive(false);
            m_haveCardState.SetActive(true);
        }
    }

    /// <summary>
    /// An empty slot opens the ElfCenter UI. A filled slot gathers every card in the row with a
    /// nonzero cardId, in child order, and opens the character window on this card.
    /// </summary>
    void OnClick()
    {
        if (m_cardType == CARDTYPE.E_NONE)
        {
            KKSingleton<KKUISystem>.Instance.ShowUI("ElfCenter");
        }
        else
        {
            List<Card> cardList = new List<Card>();
            for (int i = 0; i < KKFieldStatePanel.GetInstance().m_cardItemNode.GetChildList().Count; i++)
            {
                if (KKFieldStatePanel.GetInstance().m_cardItemNode.GetChildList()[i].GetComponent<KKFieldCardItem>() != null)
                {
                    if (KKFieldStatePanel.GetInstance().m_cardItemNode.GetChildList()[i].GetComponent<KKFieldCardItem>().m_cardInfo != null)
                    {
                        if (KKFieldStatePanel.GetInstance().m_cardItemNode.GetChildList()[i].GetComponent<KKFieldCardItem>().m_cardInfo.cardId != 0)
                        {
                            cardList.Add(KKFieldStatePanel.GetInstance().m_cardItemNode.GetChildList()[i].GetComponent<KKFieldCardItem>().m_cardInfo);
                        }
                    }
                }
            }

            KKCharacterWindow.Create(cardList, m_cardInfo, KKCharacterWindow.EnterType.E_SPRITE);
        }
        KKFieldStatePanel.GetInstance().DelayCardNode();
    }

    protected override void OnDragDropMove(Vector2 delta)
    {
        // Movement is kept to the x axis and tripled: a delta of (4, 7) moves the item by (12, 0).
        delta = new Vector2(3f * delta.x, 0);
        mTrans.localPosition += (Vector3)delta;
    }

    protected override void OnDragDropStart()
    {
        // Recorded before reparenting, so this is relative to the original parent. Release
        // reparents back before any restore uses it.
        m_oldTransform = this.transform.localPosition;

        if (!draggedItems.Contains(this)) draggedItems.Add(this);

        if (mDragScrollView != null) mDragScrollView.enabled = false;

        // Only the first of button, collider or 2D collider that exists is disabled, so the item
        // ignores clicks while dragged. Release re-enables the same one.
        if (mButton != null)
        {
            mButton.isEnabled = false;
        }
        else
        {
            if (mCollider != null)
            {
                mCollider.enabled = false;
            }
            else
            {
                if (mCollider2D != null) mCollider2D.enabled = false;
            }
        }

        mParent = mTrans.parent;
        mRoot = NGUITools.FindInParents<UIRoot>(mParent);
        mGrid = NGUITools.FindInParents<UIGrid>(mParent);
        mTable = NGUITools.FindInParents<UITable>(mParent);

        // Moving the item under the drag root takes it out of the grid. Zeroing z keeps it on the
        // UI plane.
        if (UIDragDropRoot.root != null)
        {
            mTrans.parent = UIDragDropRoot.root;
        }
        Vector3 pos = mTrans.localPosition;
        pos.z = 0f;
        mTrans.localPosition = pos;

        // Tweens and springs are stopped so they don't pull the item away from the pointer.
        TweenPosition tweenPos = GetComponent<TweenPosition>();
        if (tweenPos != null) tweenPos.enabled = false;

        SpringPosition sp = GetComponent<SpringPosition>();
        if (sp != null) sp.enabled = false;

        NGUITools.MarkParentAsChanged(gameObject);

        // Repositioning lets the remaining items close the gap left by the lifted item.
        if (mTable != null) mTable.repositionNow = true;
        if (mGrid != null) mGrid.repositionNow = true;

        // Horizontal sorting orders the grid children by x position. This is what turns the drop
        // position into a new child order, which DelayDrag then reads as the formation.
        KKFieldStatePanel.GetInstance().m_cardItemNode.sorting = UIGrid.Sorting.Horizontal;
        KKFieldStatePanel.GetInstance().m_cardItemNode.animateSmoothly = true;
    }

    protected override void OnDragDropRelease(GameObject surface)
    {
        // A clone-on-drag item, the empty-slot case, is simply destroyed on release.
        if (!cloneOnDrag)
        {
            if (mButton != null)
            {
                mButton.isEnabled = true;
            }
            else
            {
                if (mCollider != null)
                {
                    mCollider.enabled = true;
                }
                else if (mCollider2D != null) mCollider2D.enabled = true;
            }

            UIDragDropContainer container = surface ? NGUITools.FindInParents<UIDragDropContainer>(surface) : null;

            if (container != null)
            {
                mTrans.parent = (container.reparentTarget != null) ? container.reparentTarget : container.transform;
                Vector3 pos = mTrans.localPosition;
                pos.z = 0f;
                mTrans.localPosition = pos;
            }
            else
            {
                mTrans.parent = mParent;
            }

            mParent = mTrans.parent;
            m_mTrans = mParent;
            // A drop to the right of a locked slot restores the start position, so sorting puts
            // the item back where it was.
            if (IsDragDropRelease())
            {
                mTrans.transform.localPosition = m_oldTransform;
            }

            mGrid = NGUITools.FindInParents<UIGrid>(mParent);
            mTable = NGUITools.FindInParents<UITable>(mParent);

            if (mDragScrollView != null)
            {
                StartCoroutine(EnableDragScrollView());

            }


            NGUITools.MarkParentAsChanged(gameObject);

            if (mTable != null) mTable.repositionNow = true;
            if (mGrid != null) mGrid.repositionNow = true;

            // Finishes the base class drag-drop cleanup after the item has been reparented and the
            // layouts flagged.
            OnDragDropEnd();
        }
        else NGUITools.Destroy(gameObject);
    }

    void DelayDrag()
    {
        // Items set as not draggable never rebuild or send a formation.
        if (interactable == false) return;
        if (IsDragDropRelease())
        {
            mTrans.transform.localPosition = m_oldTransform;
        }
        // For example, with four cards of ids 11 to 14 and a count of 4, the pieces are "11,",
        // "12,", "13,", "14,", then padding adds "0," and "0". The joined info is
        // "11,12,13,14,0,0".
        m_pveFormation.Clear();
        for (int i = 0; i < KKFieldStatePanel.GetInstance().m_cardItemNode.GetChildList().Count; i++)
        {
            if (KKFieldStatePanel.GetInstance().m_cardItemNode.GetChildList()[i].GetComponent<KKFieldCardItem>() != null)
            {
                if (KKFieldStatePanel.GetInstance().m_cardItemNode.GetChildList()[i].GetComponent<KKFieldCardItem>().m_cardInfo != null)
                {
                    // Team slots are numbered from 1, so child i goes into slot i + 1.
                    KKTeamsData.SharedInstance().UpdateCacheData(KKTeamsData.TeamType.E_TYPE_PVE, i + 1, KKFieldStatePanel.GetInstance().m_cardItemNode.GetChildList()[i].GetComponent<KKFieldCardItem>().m_cardInfo.id);
                    AddPveTeamInfo(KKFieldStatePanel.GetInstance().m_cardItemNode.GetChildList()[i].GetComponent<KKFieldCardItem>().m_cardInfo.id, i);
                }
            }
        }

        KKFieldStatePanel kkFS = KKFieldStatePanel.GetInstance();
        // The padding count comes from m_haveCardItemList, not from the number of pieces added
        // above. The two must match, or the six reads below will not line up with six pieces.
        if (kkFS.m_haveCardItemList.Count != 6)
        {
            for (int i = kkFS.m_haveCardItemList.Count; i < 6; i++)
            {
                Formation cs = new Formation();
                cs.type = 1;
                // Only the sixth entry omits the trailing comma.
                if (i != 6 - 1)
                    cs.info = 0 + ",";
                else
                    cs.info = 0 + string.Empty;
                m_pveFormation.Add(cs);
            }
        }

        //发送到服务器
        protocol.UpdateFormationCS cs_updateFormation = new protocol.UpdateFormationCS();
        protocol.Formation cs_formation = new protocol.Formation();
        cs_formation.type = 1;
        // Reads exactly six pieces, so m_pveFormation must hold at least six by this point.
        cs_formation.info = m_pveFormation[0].info + m_pveFormation[1].info + m_pveFormation[2].info + m_pveFormation[3].info + m_pveFormation[4].info + m_pveFormation[5].info;
        cs_updateFormation.formations.Add(cs_formation);
        HttpMgr.HttpCmdRequest<UpdateFormationCS>(KKNetworkProtocol.ProtocolId.E_UPDATE_FORMATION_1502, cs_updateFormation, true);
    }

    /// <summary>
    /// When the row is not full, zeros always follow, so every id keeps its comma. When the row is
    /// full, the piece at the last index drops the comma.
    /// </summary>
    void AddPveTeamInfo(long serdId, int index)
    {
        KKFieldStatePanel kkFS = KKFieldStatePanel.GetInstance();
        if (kkFS.m_haveCardItemList.Count != 6)
        {
            Formation cs = new Formation();
            cs.type = 1;
            cs.info = serdId + ",";
            m_pveFormation.Add(cs);
        }
        else
        {
            Formation cs = new Formation();
            cs.type = 1;
            if (index != kkFS.m_haveCardItemList.Count - 1)
                cs.info = serdId + ",";
            else
                cs.info = serdId + string.Empty;
            m_pveFormation.Add(cs);
        }
    }

    protected override void OnDragEnd()
    {
        base.OnDragEnd();
        DelayDrag();
    }

    /// <summary>
    /// Returns true if this item's x is greater than that of any non-interactable item in
    /// m_cardItemList. For example, a locked slot at x = 400 and a drop at x = 450 returns true.
    /// </summary>
    bool IsDragDropRelease()
    {

        for (int i = 0; i < KKFieldStatePanel.GetInstance().m_cardItemList.Count; i++)
        {
            if (KKFieldStatePanel.GetInstance().m_cardItemList[i].GetComponent<KKFieldCardItem>() != null)
            {
                if (!KKFieldStatePanel.GetInstance().m_cardItemList[i].GetComponent<KKFieldCardItem>().interactable)
                {
                    if (this.gameObject.transform.localPosition.x > KKFieldStatePanel.GetInstance().m_cardItemList[i].transform.localPosition.x)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }
}
