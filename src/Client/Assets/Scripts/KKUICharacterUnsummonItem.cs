/*
 * Represents one character the player has not summoned yet. Show builds a handbook slot icon from
 * the local character info, keeps its item data, and fills the name, rarity sprite and piece
 * progress. UpdatePieces compares owned summon pieces with the required count and enables the
 * summon button only once the slider reaches 1. The summon button sends a summon request for the
 * character's model id. The background opens a character window for a constructed 6-star, level 90
 * card, and Create instantiates the prefab under a parent.
 */
using UnityEngine;
using protocol;


public class KKUICharacterUnsummonItem : MonoBehaviour
{

	public UILabel m_nameLabel;
	public UILabel m_pieceLabel;
	public UISlider m_slider;
	public GameObject m_summonBtn;
	public UISprite m_rareSprite;
	public GameObject m_bgCollider;

	/// <summary>
	/// Set by Show. The click handlers and UpdatePieces read it.
	/// </summary>
	public KKUICharacterBaseItem m_characterSlotData = null;
    public KKUICharacterBaseSlot m_slotCS = null;

	/// <summary>
	/// Static, so it holds the model id of the most recent summon request from any instance.
	/// </summary>
	public static int m_staCurrSummonId = 0;
	
	void Awake()
	{
		UIEventListener.Get(m_summonBtn).onClick = DoSummonEvent;

		UIEventListener.Get(m_bgCollider).onClick = BgOnClick;		
	}

    void OnEnable()
    {
    }

	void BgOnClick(GameObject go)
	{
		if (m_characterSlotData != null)
		{
			// 这里需要打开单独一个卡片详情界面
			// 直接构造6星的角色显示
			KKUICharacterBaseItem itemData = new KKUICharacterBaseItem();
			// The window shows the character returned by GetLocalHighestCharacter, which is not
			// necessarily the one in this row.
			LocalDataProto.KKLocalCharacterInfo localData = KKCharacterDataMgr.SharedInstance().GetLocalHighestCharacter(m_characterSlotData.m_localCharacter);
			protocol.Card myCard = new protocol.Card();
			myCard.cardId = localData.m_id;
			myCard.id = localData.m_id + 100;
			myCard.star = 6;
			myCard.level = 90; // 满级
			itemData.m_localCharacter = localData;
			itemData.m_pbCharacter = myCard;
			itemData.m_eSlotType = KKUICharacterBaseSlot.SlotType.E_TYPE_HANDBOOK;
			KKCharacterWindow.Create(itemData, null, false, false);
		}
	}

	/// <summary>
	/// 0-4星限定精灵的稀有度不同
	/// </summary>
	/// <returns>The rare.</returns>
	public int GetRare()
	{
		// Without item data the rarity is 0.
		if (m_characterSlotData != null)
		{
			return m_characterSlotData.GetRare();
		}

		return 0;
	}

    public int GetSummonStar()
    {
        if (m_characterSlotData != null)
        {
            return m_characterSlotData.m_localCharacter.m_summonStar;
        }
        return 0;
    }

	void DoSummonEvent(GameObject go)
	{
		SummonCardCS cs = new SummonCardCS();
		// Requires Show to have set m_characterSlotData. The id is stored in the static field
		// before the request is sent.
		cs.cardModelId = m_characterSlotData.m_localCharacter.m_id;
		m_staCurrSummonId = cs.cardModelId;
		HttpMgr.HttpCmdWaitingRequest<SummonCardCS>(KKNetworkProtocol.ProtocolId.E_CHARACTER_SUMMON_1408, cs);
	}

	public void Show(LocalDataProto.KKLocalCharacterInfo info)
	{
		// 愿望角色卡槽
        GameObject soltGo = GameObject.Instantiate(Resources.Load("Characters/UICharacterHandbookSlot")) as GameObject;
        soltGo.transform.parent = transform;
        soltGo.transform.localScale = Vector3.one;
        soltGo.transform.localPosition = new Vector3(-134, 6, 0);
        KKUICharacterHandbookSlot slot = soltGo.GetComponent<KKUICharacterHandbookSlot>();
		KKUICharacterBaseItem slotData = new KKUICharacterBaseItem();
		protocol.Card card = new protocol.Card();
		card.cardId = info.m_id;
		// The icon uses level 1 at the character's summon star.
		card.level = 1;
		card.star = info.m_summonStar;
		slotData.m_pbCharacter = card;
		slotData.m_localCharacter = info;
        slot.m_itemData = slotData;
		slot.m_slotIndex = 0;
		slot.CreateIconSet();
        slot.HideNameLabel(true);
		m_slotCS = slot;
		m_characterSlotData = slot.m_itemData;

		m_nameLabel.text = KKCharacterDataMgr.GetNameByQuality(slot.m_itemData.m_localCharacter);
        m_rareSprite.spriteName = string.Format("rare_{0}", info.m_rare);
        KKUtils.SetBoxColliderUsable(soltGo.transform, false);

		UpdatePieces();
	}

	public void UpdatePieces()
	{
		if (m_characterSlotData == null)
		{
			return;
		}

		ItemMsg itemInfo = KKItemDataMgr.SharedInstance().GetPbItemInfo(m_characterSlotData.m_localCharacter.m_summonItemId);
		if (itemInfo != null)
		{
            m_pieceLabel.text = string.Format(Localization.Get("PIECE_EX"), itemInfo.itemCount, m_characterSlotData.m_localCharacter.m_summonItemCount);
            // Example: 30 owned of 50 needed passes 30 and 50 to PIECE_EX and sets the slider to
            // 0.6, so the button stays disabled. Owning 50 or more gives at least 1 and enables
            // it.
            m_slider.value = (float)itemInfo.itemCount / (float)m_characterSlotData.m_localCharacter.m_summonItemCount;
		}
		else
		{
            // A missing item record counts as zero pieces.
            m_pieceLabel.text = string.Format(Localization.Get("PIECE_EX"), 0, m_characterSlotData.m_localCharacter.m_summonItemCount);
			m_slider.value = 0;
		}

		// 如果解锁精灵的对应的精灵碎片收集满，则解锁按钮可点击，否则置灰
		if (m_slider.value >= 1)
		{
            UIButton.SetUIButtonUsable(m_summonBtn, true);
		}
		else
		{
            UIButton.SetUIButtonUsable(m_summonBtn, false);
		}
	}

    public static KKUICharacterUnsummonItem Create(Transform parent, string goName)
    {
        GameObject goRoot = GameObject.Instantiate(Resources.Load("Characters/UnSummonCharacterItem")) as GameObject;
        goRoot.name = goName;
        goRoot.transform.parent = parent;
        goRoot.transform.localScale = Vector3.one;
        return goRoot.GetComponent<KKUICharacterUnsummonItem>();
    }
}
