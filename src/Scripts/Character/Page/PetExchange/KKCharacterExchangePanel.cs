/*
 * Drives the exchange page, where four owned characters are traded for one new character. Show
 * rebuilds the inventory grid with the unlocked characters that are not training and not in the
 * PVE or PVP teams, and pads it with 20 empty slots. Picking an inventory item places a copy in
 * the first free of four exchange nodes. The self-choose button fills the remaining nodes, and
 * confirm sends the four serial ids to the server. ExchangeSucc then plays a timed effect sequence
 * under a lock screen, drops the traded cards, rebuilds the grid, and shows the received character
 * with a keep-or-cancel window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using protocol;

public class KKCharacterExchangePanel : MonoBehaviour
{
    /// <summary>
    /// This limit equals the number of exchange nodes that AddExchangeNodeList registers, so each
    /// selected character has its own node.
    /// </summary>
    private const int m_exchangeListMax = 4;

    public KKUICharacterBaseSlot m_exchangeSlot;                // 兑换界面库存精灵

    public KKUICharacterBaseSlot m_leftExchangedSlot;           // 加入的被兑换掉的精灵
    public GameObject m_petsNode;                               // 精灵节点
    public UIGrid m_petEmptyNode;                               // 背包中的空守护兽
    public GameObject m_exchangeNode01;
    public GameObject m_exchangeNode02;
    public GameObject m_exchangeNode03;
    public GameObject m_exchangeNode04;
    public GameObject m_selfChooseBtn;                           // 自选按钮
    public GameObject m_confirmExchangeBtn;                     // 确认交换按钮
    public KKCharacterExchangeWindow m_exchangeWindow;

    public GameObject m_avatarRoot;                             // 兑换囧囧
    public UILabel m_nameLabel;                                 // 囧囧名字
    public UITexture m_avatarTexture;

    public Camera m_camera;

    private List<GameObject> m_exchangeNodeList = new List<GameObject>();
    private List<KKUICharacterBaseSlot> m_exchangeSlotList = new List<KKUICharacterBaseSlot>();
    private List<GameObject> m_petItemList = new List<GameObject>();
    /// <summary>
    /// This is a snapshot of the selection count taken in SelfChooseListen. ChoosePbCard uses it to
    /// decide how many automatic clicks to make.
    /// </summary>
    private int m_exchangeSlotListCount = 0;

    public UIPanel m_clipPanel;
    public GameObject m_emptySlot;

    public GameObject m_questBtn;

    protected void Start()
    {
        UIEventListener.Get(m_selfChooseBtn).onClick = SelfChooseListen;
        UIEventListener.Get(m_confirmExchangeBtn).onClick = ExchangeListen;
        UIEventListener.Get(m_questBtn).onClick = QuestListen;

        // The node list is filled once here. AddExchangePet and the success effects both depend on
        // it holding the four nodes in order.
        AddExchangeNodeList();
    }

    private GameObject m_avatar;
    private protocol.Card m_cardInfo;

    private Vector2 m_clipOffset;
    private Vector3 m_clipPos;

    public void Show()
    {
        m_clipOffset = Vector2.zero;
        // These are the reset values for the inventory scroll view, which DelayClipPanel applies
        // after each rebuild.
        m_clipPos = new Vector3(347, -17, 0);

        m_exchangeWindow.m_exchangeType = KKCharacterExchangeWindow.ExchangeType.E_EXCHANGE;
        ClearExchangeNodeList();
        SetCharacterPb();

        m_exchangeWindow.DelayShowTex(m_avatarTexture, m_camera, 536, 480);
    }

    private void ClearExchangeNodeList()
    {
        for (int i = 0; i < m_exchangeSlotList.Count; ++i)
        {
            // DestroyImmediate removes each selected slot at once, so the empty-node checks in
            // AddExchangePet see free nodes right away.
            DestroyImmediate(m_exchangeSlotList[i].gameObject);
        }

        m_exchangeSlotList.Clear();
    }
    private void AddExchangeNodeList()
    {
        m_exchangeNodeList.Add(m_exchangeNode01);
        m_exchangeNodeList.Add(m_exchangeNode02);
        m_exchangeNodeList.Add(m_exchangeNode03);
        m_exchangeNodeList.Add(m_exchangeNode04);
    }

    private void ClearPetItemList()
    {
        for (int i = 0; i < m_petItemList.Count; ++i)
        {
            DestroyImmediate(m_petItemList[i]);
        }

        m_petItemList.Clear();
    }

    private void SetCharacterPb()
    {
        ClearPetItemList();
        
        List<Card> pbCardList = KKCharacterDataMgr.SharedInstance().GetPbCharacterList();

        // 已解锁的守护兽
        List<Card> tempCardList = new List<Card>();
        // Only unlocked cards are candidates. The three filters below then remove cards from this
        // list.
        for (int i = 0; i < pbCardList.Count; ++i)
        {
            if (!pbCardList[i].locked)
            {
                tempCardList.Add(pbCardList[i]);
            }
        }

        // 自动排除PVE上阵的囧囧
        KKTeamsData.TeamInfo teamInfo = KKTeamsData.SharedInstance().GetPveTeamInfo();
        List<Card> inTeamCardList = new List<Card>();
        for (int i = 0; i < teamInfo.m_heroList.Count; ++i)
        {
            long cardId = teamInfo.m_heroList[i + 1];
            if (0 < cardId)
            {
                inTeamCardList.Add(KKCharacterDataMgr.SharedInstance().GetPbCharacter(cardId));
            }
        }

        List<Card> removePetList = new List<Card>();

        // 排除正在训练的精灵
        List<Card> trainyingCardList = KKSingleton<KKUIDataMgr>.Instance.GetTrainingCards();
        // removePetList grows across all three filters. Each removal pass checks against every id
        // gathered so far.
        for (int i = 0; i < tempCardList.Count; ++i)
        {
            for (int j = 0; j < trainyingCardList.Count; ++j)
            {
                if (tempCardList[i].id == trainyingCardList[j].id)
                {
                    removePetList.Add(tempCardList[i]);
                }
            }
        }

        // 删除正在训练的精灵
        for (int i = tempCardList.Count - 1; i >= 0; --i)
        {
            for (int j = 0; j < removePetList.Count; ++j)
            {
                if (tempCardList[i].id == removePetList[j].id)
                {
                    tempCardList.Remove(tempCardList[i]);
                    break;
                }
            }
        }

        // 排除pve上阵囧囧
        for (int i = 0; i < tempCardList.Count; ++i)
        {
            for (int j = 0; j < inTeamCardList.Count; ++j)
            {
                if (tempCardList[i].id == inTeamCardList[j].id)
                {
                    removePetList.Add(tempCardList[i]);
                }
            }
        }

        for (int i = tempCardList.Count - 1; i >= 0; --i)
        {
            for (int j = 0; j < removePetList.Count; ++j)
            {
                if (tempCardList[i].id == removePetList[j].id)
                {
                    tempCardList.Remove(tempCardList[i]);
                    break;
                }
            }
        }

        // 排除PVP上阵的囧囧
        List<Card> pvpCardList = new List<Card>();
        // Each PVP card is copied so that it can be matched by id, like the other filters.
        for (int i = 0; i < KKTeamsData.SharedInstance().GetRealPvpTeamCardList().Count; ++i)
        {
            pvpCardList.Add(KKTeamsData.SharedInstance().GetRealPvpTeamCardList()[i]);
        }
        for (int i = 0; i < tempCardList.Count; ++i)
        {
            for (int j = 0; j < pvpCardList.Count; ++j)
            {
                if (tempCardList[i].id == pvpCardList[j].id)
                {
                    removePetList.Add(tempCardList[i]);
                }
            }
        }

        for (int i = tempCardList.Count - 1; i >= 0; --i)
        {
            for (int j = 0; j < removePetList.Count; ++j)
            {
                if (tempCardList[i].id == removePetList[j].id)
                {
                    tempCardList.Remove(tempCardList[i]);
                    break;
                }
            }
        }

        // Each remaining card gets a slot under m_petsNode at 0.85 scale, with its name label
        // hidden. The grid and scroll view are only repositioned when at least one card exists.
        if (tempCardList.Count > 0)
        {
            for (int i = 0; i < tempCardList.Count; ++i)
            {
                GameObject go = Instantiate(m_exchangeSlot.gameObject);
                go.transform.parent = m_petsNode.transform;
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);
                go.SetActive(true);
                var petItem = go.GetComponent<KKUICharacterBaseSlot>();
                petItem.Create(tempCardList[i]);
                petItem.HideNameLabel(true);
                m_petItemList.Add(go);
            }

            DelayClipPanel();
        }

        // build empty slots
        if (m_petEmptyNode.transform.GetChildCount() > 0)
        {
            NGUITools.DestroyChildren(m_petEmptyNode.transform);
        }

        for (int i = 0; i < 20; ++i)
        {
            GameObject petItem = Instantiate(m_emptySlot) as GameObject;
            petItem.transform.parent = m_petEmptyNode.transform;
            petItem.transform.localPosition = Vector3.zero;
            petItem.transform.localScale = new Vector3(0.85f, 0.85f, 0);
            petItem.SetActive(true);
        }
        m_petEmptyNode.repositionNow = true;
    }

    /// <summary>
    /// Any SpringPanel is removed first so that a running spring movement does not pull the view
    /// away from the reset offset and position.
    /// </summary>
    private void DelayClipPanel()
    {
        if (m_clipPanel.GetComponent<SpringPanel>() != null)
        {
            Destroy(m_clipPanel.GetComponent<SpringPanel>());
        }

        m_petsNode.GetComponent<UIGrid>().repositionNow = true;
        m_clipPanel.clipOffset = m_clipOffset;
        m_clipPanel.transform.localPosition = m_clipPos;
    }

    public void AddExchangePet(KKUICharacterExchangeSlot card)
    {
        // A new selection hides the avatar and name left over from the previous exchange result.
        if (m_avatar != null)
        {
            Destroy(m_avatar);
            m_avatar = null;
            m_nameLabel.text = string.Empty;
        }

        if (m_exchangeSlotList.Count < m_exchangeListMax)
        {
            // The first node with no child gets the copy. Nodes are scanned in order, so a gap
            // left by a removal is refilled before later nodes.
            for (int i = 0; i < m_exchangeNodeList.Count; ++i)
            {
                if (m_exchangeNodeList[i].transform.GetChildCount() == 0)
                {
                    GameObject go = Instantiate(m_leftExchangedSlot.gameObject);
                    go.transform.parent = m_exchangeNodeList[i].transform;
                    go.transform.localPosition = Vector3.zero;
                    go.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
                    go.SetActive(true);
                    var petItem = go.GetComponent<KKUIExchangedSlot>();
                    petItem.Create(card.m_itemData.m_pbCharacter);
                    petItem.HideNameLabel(true);
                    m_exchangeSlotList.Add(petItem);

                    // The check background marks the inventory item as selected. ChoosePbCard
                    // skips items that show it.
                    card.m_checkBg.SetActive(true);

                    GameObject eff = KKEffectProperty.CreateUiEffect(go.transform, "Effects/UI/PM_Eff_UIEff_PmCenter_Store");
                    break;
                }
            }
        }
        else
        {
            // When four characters are already selected, the selection is refused with a popup.
            KKPopupWindow.ShowPopupWindow(Localization.Get("CHOOSE_MAX"));
        }
    }

    public void RemoveExchangePet(KKUICharacterExchangeSlot slot)
    {
        for (int i = 0; i < m_exchangeSlotList.Count; ++i)
        {
            // Slots are matched by serial id. Only the first match is removed, and its inventory
            // item is unmarked.
            if (slot.GetItemSerId() == m_exchangeSlotList[i].GetItemSerId())
            {
                Destroy(m_exchangeSlotList[i].gameObject);
                m_exchangeSlotList.Remove(m_exchangeSlotList[i]);

                slot.m_checkBg.SetActive(false);
                break;
            }
        }
    }

    public void RemoveLeftExchangePet(KKUICharacterBaseSlot slot)
    {
        for (int i = 0; i < m_exchangeSlotList.Count; ++i)
        {
            if (slot.GetItemSerId() == m_exchangeSlotList[i].GetItemSerId())
            {
                Destroy(m_exchangeSlotList[i].gameObject);
                m_exchangeSlotList.Remove(m_exchangeSlotList[i]);
                break;
            }
        }

        // Removing from the exchange side also has to clear the check mark on the matching
        // inventory item, which is found by the same serial id.
        for (int i = 0; i < m_petItemList.Count; ++i)
        {
            KKUICharacterExchangeSlot itemSlot = m_petItemList[i].GetComponent<KKUICharacterExchangeSlot>();
            if (itemSlot.GetItemSerId() == slot.GetItemSerId())
            {
                itemSlot.m_checkBg.SetActive(false);
                break;
            }
        }
    }

    /// <summary>
    /// Returns true when the serial id is already among the selected slots, which allows a
    /// duplicate to be rejected.
    /// </summary>
    public bool IsAddSameSerdId(long serdId)
    {
        for (int i = 0; i < m_exchangeSlotList.Count; ++i)
        {
            if (serdId == m_exchangeSlotList[i].GetItemSerId())
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// This clicks unmarked inventory items in grid order until the free node count is reached. For
    /// example, with one slot already selected, 4 - 1 = 3 items are clicked.
    /// </summary>
    private void ChoosePbCard()
    {
        int index = 0;
        for (int i = 0; i < m_petItemList.Count; ++i)
        {
            KKUICharacterExchangeSlot itemSlot = m_petItemList[i].GetComponent<KKUICharacterExchangeSlot>();
            if (!itemSlot.m_checkBg.active)
            {
                if (index == m_exchangeListMax - m_exchangeSlotListCount)
                {
                    break;
                }
                m_petItemList[i].GetComponent<KKUICharacterExchangeSlot>().ClickHandler();
                index++;
            }
        }
    }

    private void SelfChooseListen(GameObject go)
    {
        if (m_exchangeSlotList.Count < m_exchangeListMax)
        {
            // The count is taken before any clicks, so the target number of clicks stays fixed
            // while the loop runs.
            m_exchangeSlotListCount = m_exchangeSlotList.Count;
            ChoosePbCard();
        }
        else
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("CHOOSE_MAX"));
        }
    }

    private void ExchangeListen(GameObject go)
    {
        // Exactly four selections are required. The request carries their serial ids in node order
        // with type 1, under protocol id 2101.
        if (m_exchangeSlotList.Count == m_exchangeListMax)
        {
            ordinaryExchangeCS instance = new ordinaryExchangeCS();

            for (int i = 0; i < m_exchangeSlotList.Count; ++i)
            {
                instance.petIds.Add(m_exchangeSlotList[i].GetItemSerId());
            }

            instance.type = 1;

            HttpMgr.HttpCmdRequest<ordinaryExchangeCS>(KKNetworkProtocol.ProtocolId.E_ORDINARY_EXCHANGE_2101, instance, true);
        }
        else
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("PLEASE_CHOOSE_MAX"));
        }
    }

    private void QuestListen(GameObject go)
    {
        m_exchangeWindow.OpenQuestPanel(Localization.Get("EXCHANGE_SPRITE_RULE"), Localization.Get("PET_EXCHANGE_RULE"));
    }

    public void ExchangeSucc(ordinaryExchangeSC instance)
    {
        StartCoroutine(AddExchangeSuccEff(instance));
    }
    
    IEnumerator AddExchangeSuccEff(ordinaryExchangeSC instance)
    {
        // The screen is locked for the length of the animation and is only unlocked once the get
        // window is open.
        KKLockScreenWindow.Create(10);
        for (int i = 0; i < m_exchangeNodeList.Count; ++i)
        {
            GameObject eff = KKEffectProperty.CreateUiEffect(m_exchangeNodeList[i].transform, "Effects/UI/PM_Eff_UIEff_PmExchange_UnitTransform");
        }

        // The node effects get 0.5 s before the platform effect starts, and the platform effect
        // gets 2 s before the data changes.
        yield return new WaitForSeconds(0.5f);

        GameObject convertEff = KKEffectProperty.CreateUiEffect(m_avatarRoot.transform, "Effects/UI/PM_Eff_UIEff_PmExchange_PlatformTransfrorm");

        yield return new WaitForSeconds(2f);
  
        // 删除被兑换掉的囧囧
        for (int i = 0; i < m_exchangeSlotList.Count; ++i)
        {
            KKCharacterDataMgr.SharedInstance().RemovePbCard(m_exchangeSlotList[i].GetItemSerId());
        }

        for (int i = 0; i < m_exchangeNodeList.Count; ++i)
        {
            NGUITools.DestroyChildren(m_exchangeNodeList[i].transform);
        }


        ClearExchangeNodeList();
        SetCharacterPb();
        DelayClipPanel();

        // The received card is looked up by the pet id the server returned. It is kept in
        // m_cardInfo so that CancelGet can remove it again.
        Card card = KKCharacterDataMgr.SharedInstance().GetPbCard(instance.getPetId);
        m_cardInfo = card;
        var localData = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(instance.getPetId);

        m_avatar = SetAvatar(card.cardId);
        KKCharacterDataMgr.SetNameByQuality(card, localData, m_nameLabel);
        
        // This polls each frame until the avatar's entry animation from SetAvatar stops, then
        // opens the keep-or-cancel window.
        while (true)
        {
            if (!m_avatar.GetComponent<Animation>().isPlaying)
            {
                KKGetCharacterWindow.Create(card, localData.m_name, ConfirmGet, CancelGet);
                yield return new WaitForSeconds(0.2f);
                KKLockScreenWindow.Hide();
                break;
            }
            yield return null;
        }

    }

    /// <summary>
    /// This plays only the per-node transform effects, with none of the waits or data changes of
    /// the coroutine.
    /// </summary>
    private void AddExchangeSuccEff()
    {
        for (int i = 0; i < m_exchangeNodeList.Count; ++i)
        {
            GameObject eff = KKEffectProperty.CreateUiEffect(m_exchangeNodeList[i].transform, "Effects/UI/PM_Eff_UIEff_PmExchange_UnitTransform");
        }
    }

    /// <summary>
    /// Keeping the card needs only the display cleared, because the card is already in the data
    /// manager.
    /// </summary>
    private void ConfirmGet()
    {
        ClearAvatar();
    }

    /// <summary>
    /// On cancel, the received card is removed by id and the grid is rebuilt without it before the
    /// avatar is cleared.
    /// </summary>
    private void CancelGet()
    {
        KKCharacterDataMgr.SharedInstance().RemovePbCard(m_cardInfo.id);
        SetCharacterPb();

        ClearAvatar();
    }

    private void ClearAvatar()
    {
        if (m_avatarRoot.transform.GetChildCount() != 0)
        {
            NGUITools.DestroyChildren(m_avatarRoot.transform);
        }
        m_nameLabel.text = string.Empty;

    }

    /// <summary>
    /// The root is scaled to 130 and the avatar sits at unit scale under it, so the model is
    /// displayed 130 times larger. The appear effect is placed 0.5 units up in the root's local
    /// space. The animation started here is the one the success coroutine waits on.
    /// </summary>
    private GameObject SetAvatar(int cardId)
    {
        GameObject avatar;
        var localData = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(cardId);

        if (m_avatarRoot.transform.GetChildCount() != 0)
        {
            NGUITools.DestroyChildren(m_avatarRoot.transform);
        }

        m_avatarRoot.transform.localScale = new Vector3(130, 130, 130);
        avatar = KKAvatarMgr.SharedInstance().CreateUiAvatarWithAnimation(localData.m_modelName, localData.m_isFlash);
        avatar.transform.parent = m_avatarRoot.transform;
        avatar.transform.localPosition = Vector3.zero;
        avatar.transform.localScale = Vector3.one;

        GameObject eff = KKEffectProperty.CreateUiEffect(m_avatarRoot.transform, "Effects/UI/PM_Eff_UIEff_PmExchange_PmAppear");
        eff.transform.localPosition = new Vector3(0, 0.5f, 0);

        KKUtils.PlayAnimation(avatar, "speact", false);
        return avatar;
    }

}
