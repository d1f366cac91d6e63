/*
 * One card in the character window's selection list. Create fills it from a Card: it checks
 * whether the player's follow id list contains the card's id and computes its red point. While
 * enabled, it listens for three broadcasts (red point refresh, follow change and character
 * change), and each handler acts only when the id matches m_cardSerdId. A click first broadcasts
 * the item. If the skill panel holds a reordered skill list, the click sends the reorder request
 * and returns without switching; otherwise it marks this card chosen among its siblings and shows
 * it in the window.
 */
using KKNetworkProtocol;
using protocol;
using UnityEngine;

// 精灵界面左侧出战列表里的一张卡：点击切换当前显示的精灵
public class KKUIChooseCardItem : MonoBehaviour
{
    public KKUICharacterBaseSlot m_characterSlot;
    public GameObject m_chooseSprite;   // 选中框
    public GameObject m_followSprite;   // 跟随标记
    public GameObject m_redPoint;

    [HideInInspector]
    public Card m_characterBaseItem;
    [HideInInspector]
    public long m_cardSerdId;
    [HideInInspector]
    public bool m_followPet;

    void Awake()
    {
        // Set in Awake rather than OnEnable, so the click handler is assigned once per object
        // however often it is enabled.
        UIEventListener.Get(gameObject).onClick = OnChooseClick;
    }

    void OnEnable()
    {
        // These subscriptions pair with the removals in OnDisable, so a hidden item receives none
        // of the three broadcasts.
        Messenger.AddListener<Card>(KKMacro.CST_UPDATE_CHOOSECARDITEM_REDPOINT, UpdateRedPoint);
        Messenger.AddListener<long, bool>(KKMacro.CST_CHARACTER_FOLLOW_PET, FollowPetChanged);
        Messenger.AddListener<long>(KKMacro.CST_CHARACTER_CHANGE_SUCC, CharacterChanged);
    }

    void OnDisable()
    {
        Messenger.RemoveListener<Card>(KKMacro.CST_UPDATE_CHOOSECARDITEM_REDPOINT, UpdateRedPoint);
        Messenger.RemoveListener<long, bool>(KKMacro.CST_CHARACTER_FOLLOW_PET, FollowPetChanged);
        Messenger.RemoveListener<long>(KKMacro.CST_CHARACTER_CHANGE_SUCC, CharacterChanged);
    }

    public void Create(Card card)
    {
        m_characterBaseItem = card;
        m_cardSerdId = card.id;
        m_characterSlot.Create(card);
        // True when this card's id is in the player's follow list; the follow marker mirrors it
        // right away.
        m_followPet = KKPlayer.sharedInstance().GetPetFollowSerdId().Contains(card.id);
        m_followSprite.SetActive(m_followPet);
        m_chooseSprite.SetActive(false);
        UpdateRedPoint(card);
    }

    // 选中自己，取消同列表其它卡的选中
    public void ChooseState()
    {
        // The parent's children include this item, so the loop turns on the frame for this card
        // and turns it off for every other card under the same parent.
        KKUIChooseCardItem[] items = transform.parent.GetComponentsInChildren<KKUIChooseCardItem>();
        for (int i = 0; i < items.Length; i++)
        {
            items[i].m_chooseSprite.SetActive(items[i] == this);
        }
    }

    private void OnChooseClick(GameObject go)
    {
        KKCharacterWindow window = KKCharacterWindow.GetInstance();
        // Broadcast before the reorder check, so listeners hear about the click even when the
        // switch is deferred.
        Messenger.Broadcast<KKUIChooseCardItem>(KKMacro.CST_CHOOSEiTEM_SORT_SKILL, this);

        // 当前精灵调整过技能顺序：先保存，回包后再切换（见 KKCharacterWindow.DelaySortSkill）
        if (window.m_skillPanel.m_sortSkillIdList.Count > 0)
        {
            SwapSkillOrderCS msg = new SwapSkillOrderCS();
            msg.cardId = window.m_skillPanel.m_currCharacterSlotData.GetSerId();
            msg.skillId.AddRange(window.m_skillPanel.m_sortSkillIdList);
            // Marks the pending reorder request as coming from a card switch; the early return
            // leaves the chosen frame and the window unchanged for now.
            window.m_sortSkillType = KKCharacterWindow.SortSkillType.E_CHANGE;
            HttpMgr.HttpCmdRequest<SwapSkillOrderCS>(ProtocolId.E_SORT_SKILL_1425, msg, true);
            return;
        }

        ChooseState();
        window.Show(m_characterSlot.m_itemData, m_followPet);
    }

    private void UpdateRedPoint(Card card)
    {
        // The broadcast can carry any card or null; only the item whose stored id matches
        // refreshes its red point.
        if (card != null && card.id == m_cardSerdId)
        {
            m_redPoint.SetActive(KKCharacterRedPointDataMgr.GetInstance().CheckChooseCardItemRedPoint(card));
        }
    }

    // 同时只有一只精灵跟随
    private void FollowPetChanged(long serId, bool follow)
    {
        // Example: card A is following and card B is chosen, so (B.id, true) arrives. B sets true,
        // A sets false and the rest stay false. (X, false) changes only X.
        if (serId == m_cardSerdId)
        {
            m_followPet = follow;
        }
        else if (follow)
        {
            m_followPet = false;
        }
        m_followSprite.SetActive(m_followPet);
    }

    private void CharacterChanged(long serId)
    {
        // Only the matching item refreshes its icon, and its red point is recomputed from the Card
        // stored in Create.
        if (serId == m_cardSerdId)
        {
            m_characterSlot.UpdateIconSet();
            UpdateRedPoint(m_characterBaseItem);
        }
    }
}
