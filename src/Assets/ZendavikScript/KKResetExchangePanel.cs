/*
 * Drives the reset-exchange screen, where three owned cards, one per card id in the exchange item,
 * are picked and sent in one request. Each add button opens a chooser filled with matching owned
 * cards that are not in training, the PvE team or the PvP team. AddSelectCard then fills the slot
 * whose button opened the chooser. The IsAddActive flags record which slots still show the faded
 * template card, and SetBtnActive redraws from them. ExchangeSucc drops the second and third cards
 * from local data, resets every slot and shows the personality of the first slot's card.
 */
using UnityEngine;
using System.Collections.Generic;

public class KKResetExchangePanel : MonoBehaviour {
	public GameObject m_backBtn;
	public GameObject m_exchangeBtn;
	public GameObject m_avatarRoot;
	public UILabel m_nameLabel;
	/// <summary>
	/// Built by the reset panel; OpenChooseCardPanel destroys it and CloseChooseCardPanel builds it
	/// again.
	/// </summary>
	private GameObject m_avatar;
	public KKUICharacterBaseSlot m_characterSlot01;
	public KKUICharacterBaseSlot m_characterSlot02;
	public KKUICharacterBaseSlot m_characterSlot03;
	public KKCharacterExchangeWindow m_exchangeWindow;
	public GameObject m_addShowBtn01;
	public GameObject m_addShowBtn02;
	public GameObject m_addShowBtn03;

	public KKUICharacterBaseSlot m_addSlot01;
	public KKUICharacterBaseSlot m_addSlot02;
	public KKUICharacterBaseSlot m_addSlot03;
	/// <summary>
	/// True means the slot shows its add button and template card, false means a picked card fills
	/// it. Show with isFirst and ExchangeSucc set all three back to true.
	/// </summary>
	public bool IsAddActive01 = true;
	public bool IsAddActive02 = true;
	public bool IsAddActive03 = true;

	private protocol.staticExchangeItem m_exchangeItem;

	public enum AddType {
		E_ADD01,
		E_ADD02,
		E_ADD03
	}
	public GameObject m_chooseCardPanel;
	public UIGrid m_cardNode;
	public GameObject m_closeCardBtn;
	public KKUICharacterBaseSlot m_chooseCardSlot;
	public GameObject m_refreshBtn01;
	public GameObject m_refreshBtn02;
	public UISprite m_refreshIcon01;
	public UISprite m_refreshIcon02;
	public UILabel m_personallyLabel;
	public UIGrid  m_personallyGrid;
	/// <summary>
	/// The card whose personality is shown. It is null until slot 1 gets a pick or an exchange
	/// request is sent.
	/// </summary>
	private protocol.Card m_currExchangeCardInfo;
	/// <summary>
	/// The slot the open chooser will fill; OpenChooseCardPanel sets it and AddSelectCard reads it.
	/// </summary>
	public AddType m_addType;
	private List<KKCharacterItem> m_personallyItemList = new List<KKCharacterItem>();

	void Start () {
		UIEventListener.Get(m_backBtn).onClick = new UIEventListener.VoidDelegate(BackListen);
		UIEventListener.Get(m_exchangeBtn).onClick = new UIEventListener.VoidDelegate(ExchangeListen);
		UIEventListener.Get(m_addShowBtn01).onClick = new UIEventListener.VoidDelegate(AddShowListen01);
		UIEventListener.Get(m_addShowBtn02).onClick = new UIEventListener.VoidDelegate(AddShowListen02);
		UIEventListener.Get(m_addShowBtn03).onClick = new UIEventListener.VoidDelegate(AddShowListen03);
		UIEventListener.Get(m_closeCardBtn).onClick = new UIEventListener.VoidDelegate(CloseChooseCardPanel);
		UIEventListener.Get(m_refreshBtn01).onClick = new UIEventListener.VoidDelegate(RefreshListen01);
		UIEventListener.Get(m_refreshBtn02).onClick = new UIEventListener.VoidDelegate(RefreshListen02);

		// Builds two hidden personality items once; ShowPersonallyPanel fills them by index, so at
		// most two entries are ever shown.
		for (int i = 0; i < 2; i++) {
			GameObject itemObj = (GameObject)GameObject.Instantiate(Resources.Load("Characters/characterItem"));
			itemObj.transform.parent = m_personallyGrid.transform;
			itemObj.transform.localPosition = Vector3.zero;
			itemObj.transform.localScale = Vector3.one;
			KKCharacterItem personallyItem = itemObj.GetComponent<KKCharacterItem> ();
			itemObj.SetActive (false);
			m_personallyItemList.Add (personallyItem);
		}
		// With no card recorded yet, this only sets the label for personality 0 and leaves both
		// items hidden.
		ShowPersonallyPanel (0);
	}

	public void Show(protocol.staticExchangeItem exchangeItem, bool isFirst) {
		// Without isFirst the flags keep earlier picks, so slots filled before stay filled.
		if (isFirst) {
			IsAddActive01 = true;
			IsAddActive02 = true;
			IsAddActive03 = true;
		}
		m_exchangeItem = exchangeItem;
		gameObject.SetActive (true);
		m_avatar = m_exchangeWindow.m_resetPanel.SetAvatar (exchangeItem.targetId, m_avatarRoot, m_nameLabel, exchangeItem.type);
		SetBtnActive ();
		SetExpend ();
	}

	private void SetExpend() {
		m_refreshBtn01.GetComponentInChildren<UILabel> ().text = string.Format (Localization.Get ("EXPEND_REFRESH"), m_exchangeItem.refreshSingleCostNum);
		m_refreshBtn02.GetComponentInChildren<UILabel> ().text = string.Format (Localization.Get ("EXPEND_REFRESH"), m_exchangeItem.refreshSingleCostNum);
		// Only for this cost item id are both icons switched to the crystal sprite; otherwise they
		// keep their current sprite.
		if (m_exchangeItem.refreshSingleCostItemId == 100000002) {
			m_refreshIcon01.spriteName = "common_icon_crystal";
			m_refreshIcon02.spriteName = "common_icon_crystal";
		}
	}

	/// <summary>
	/// Reads cardIds[0] to cardIds[2], so the exchange item needs at least three card ids. A true
	/// flag shows the add button with the template card at 0.58 alpha and hides the picked slot. A
	/// false flag only shows the picked slot and leaves the add button as AddSelectCard set it.
	/// </summary>
	private void SetBtnActive() {
		if (IsAddActive01) {
			m_addShowBtn01.SetActive (true);
			m_addSlot01.Create (m_exchangeItem.cardIds [0]);
			m_addSlot01.HideLvLabel (true);
			m_addSlot01.GetIconSetCS ().m_nameLabel.fontSize = 40;
			m_addSlot01.GetIconSetCS ().m_nameLabel.width = 200;
			m_addSlot01.GetIconSetCS ().m_nameLabel.height = 25;
			m_addSlot01.GetIconSetCS ().m_iconSprite.color = new Color (1, 1, 1, 0.58f);
			m_characterSlot01.gameObject.SetActive (false);
		} else {
			m_characterSlot01.gameObject.SetActive (true);
		}
		if (IsAddActive02) {
			m_addShowBtn02.SetActive (true);
			m_addSlot02.Create (m_exchangeItem.cardIds [1]);
			m_addSlot02.HideLvLabel (true);
			m_addSlot02.GetIconSetCS ().m_nameLabel.fontSize = 40;
			m_addSlot02.GetIconSetCS ().m_nameLabel.width = 200;
			m_addSlot02.GetIconSetCS ().m_nameLabel.height = 25;
			m_addSlot02.GetIconSetCS ().m_iconSprite.color = new Color (1, 1, 1, 0.58f);
			m_characterSlot02.gameObject.SetActive (false);
		} else {
			m_characterSlot02.gameObject.SetActive (true);
		}
		if (IsAddActive03) {
			m_addShowBtn03.SetActive (true);
			m_addSlot03.Create (m_exchangeItem.cardIds [2]);
			m_addSlot03.HideLvLabel (true);
			m_addSlot03.GetIconSetCS ().m_nameLabel.fontSize = 40;
			m_addSlot03.GetIconSetCS ().m_nameLabel.width = 200;
			m_addSlot03.GetIconSetCS ().m_nameLabel.height = 25;
			m_addSlot03.GetIconSetCS ().m_iconSprite.color = new Color (1, 1, 1, 0.58f);
			m_characterSlot03.gameObject.SetActive (false);
		} else {
			m_characterSlot03.gameObject.SetActive (true);
		}
	}

	private void BackListen(GameObject go) {
		m_exchangeWindow.m_resetPanel.Show ();
		gameObject.SetActive (false);
	}

	private void ExchangeListen(GameObject go) {
		// activeInHierarchy means all three picked slots must be visible. If any slot still shows
		// its add button, only the popup appears and nothing is sent.
		if (m_characterSlot01.gameObject.activeInHierarchy && m_characterSlot02.gameObject.activeInHierarchy && m_characterSlot03.gameObject.activeInHierarchy) {
			// Kept so DelayToShowPersonally can show this card's personality after ExchangeSucc
			// runs.
			m_currExchangeCardInfo = m_characterSlot01.m_itemData.m_pbCharacter;
			List<long> exchangeList = new List<long> ();
			exchangeList.Add (m_characterSlot01.GetItemSerId ());
			exchangeList.Add (m_characterSlot02.GetItemSerId ());
			exchangeList.Add (m_characterSlot03.GetItemSerId ());
			protocol.staticExchangeCS cs = new protocol.staticExchangeCS ();
			// petId
			for (int i = 0; i < exchangeList.Count; i++) {
				cs.petIds.Add (exchangeList [i]);
			}
			//exchangeItemId
			cs.itemId = (int)KKCharacterExchangeData.GetInstance ().m_resetType;
			//请求换血
			HttpMgr.HttpCmdRequest<protocol.staticExchangeCS> (KKNetworkProtocol.ProtocolId.E_RESET_EXCHANGE_2102, cs, true);
		} else {
			KKPopupWindow.ShowPopupWindow (Localization.Get ("PLEASE_CHOOSE_PET"));
			return;
		}
	}

	public void ExchangeSucc() {
		// Only the second and third cards leave local data; the first stays.
		KKCharacterDataMgr.SharedInstance ().RemovePbCard (m_characterSlot02.GetItemSerId ());
		KKCharacterDataMgr.SharedInstance ().RemovePbCard (m_characterSlot03.GetItemSerId ());
		IsAddActive01 = true;
		IsAddActive02 = true;
		IsAddActive03 = true;
		SetBtnActive ();
		KKPopupWindow.ShowPopupWindow (Localization.Get ("EXCHANGE_SUCC"));
		// The effect colour follows exchangeItem.type 1, 2 or 3; any other type plays no effect.
		switch (m_exchangeItem.type) {
		case 1:
			GameObject eff01 = KKEffectProperty.CreateUiEffect (m_avatarRoot.transform, "Effects/UI/PM_Eff_UIEff_PmStaticExchange_GreenAppear");
			break;
		case 2:
			GameObject eff02 = KKEffectProperty.CreateUiEffect (m_avatarRoot.transform, "Effects/UI/PM_Eff_UIEff_PmStaticExchange_BlueAppear");
			break;
		case 3:
			GameObject eff03 = KKEffectProperty.CreateUiEffect (m_avatarRoot.transform, "Effects/UI/PM_Eff_UIEff_PmStaticExchange_PurpleAppear");
			break;
		default:
			break;
		}
		// Invoke finds the method by its name string, so renaming DelayToShowPersonally silently
		// stops this update.
		this.Invoke ("DelayToShowPersonally", 0.01f);
	}

	private void DelayToShowPersonally() {
		ShowPersonallyPanel (m_currExchangeCardInfo.personalityId);
	}

	public void AddShowListen01(GameObject go) {
		OpenChooseCardPanel (m_exchangeItem.cardIds [0], AddType.E_ADD01);
	}

	public void AddShowListen02(GameObject go) {
		OpenChooseCardPanel (m_exchangeItem.cardIds [1], AddType.E_ADD02);
	}

	public void AddShowListen03(GameObject go) {
		OpenChooseCardPanel (m_exchangeItem.cardIds [2], AddType.E_ADD03);
	}

	/// <summary>
	/// AddSelectCard also calls this, passing null. Rebuilding the avatar undoes the Destroy done
	/// when the chooser opened.
	/// </summary>
	public void CloseChooseCardPanel(GameObject go) {
		m_avatar = m_exchangeWindow.m_resetPanel.SetAvatar (m_exchangeItem.targetId, m_avatarRoot, m_nameLabel, m_exchangeItem.type);
		m_chooseCardPanel.SetActive (false);
	}

	/// <summary>
	/// Requests a single refresh with singleTypeId 1 and marks slot 2 to show its add button on the
	/// next SetBtnActive. The flag changes when the request is sent, not when the reply arrives.
	/// </summary>
	private void RefreshListen01(GameObject go) {
		m_exchangeWindow.m_refreshType = KKCharacterExchangeWindow.RefreshType.E_REFRESH_SINGLE;
		protocol.staticExchangeRefreshCS cs = new protocol.staticExchangeRefreshCS ();
		cs.type = 2;
		cs.typeId = m_exchangeItem.type;
		cs.singleTypeId = 1;
		HttpMgr.HttpCmdRequest<protocol.staticExchangeRefreshCS> (KKNetworkProtocol.ProtocolId.E_REFRESH_EXCHANGE_2103, cs, true);
		IsAddActive02 = true;
	}

	/// <summary>
	/// Same request with singleTypeId 2, marking slot 3 instead.
	/// </summary>
	private void RefreshListen02(GameObject go) {
		m_exchangeWindow.m_refreshType = KKCharacterExchangeWindow.RefreshType.E_REFRESH_SINGLE;
		protocol.staticExchangeRefreshCS cs = new protocol.staticExchangeRefreshCS ();
		cs.type = 2;
		cs.typeId = m_exchangeItem.type;
		cs.singleTypeId = 2;
		HttpMgr.HttpCmdRequest<protocol.staticExchangeRefreshCS> (KKNetworkProtocol.ProtocolId.E_REFRESH_EXCHANGE_2103, cs, true);
		IsAddActive03 = true;
	}

	/// <summary>
	/// Builds the candidates in stages: first the owned cards with the given cardId, then removes
	/// those in training, in the PvE team and in the real PvP team. removeCardList grows across the
	/// stages and each removal pass checks all of it. Example: owned A, B and C with this cardId,
	/// where A is training and B is in the PvE team, leaves only C.
	/// </summary>
	private void OpenChooseCardPanel(int cardId, AddType type) {
		m_addType = type;
		List<protocol.Card> cardList = new List<protocol.Card> ();
		for (int i = 0; i < KKCharacterDataMgr.SharedInstance().GetPbCharacterList().Count; i++) {
			if (KKCharacterDataMgr.SharedInstance().GetPbCharacterList()[i].cardId == cardId) {
				cardList.Add(KKCharacterDataMgr.SharedInstance().GetPbCharacterList()[i]);
			}
		}
		//fight team
		KKTeamsData.TeamInfo fightTeamInfo = KKTeamsData.SharedInstance().GetPveTeamInfo();
		List<protocol.Card> fightTeamCardList = new List<protocol.Card>();
		for (int i=0; i<fightTeamInfo.m_heroList.Count; i++) {
			long id = fightTeamInfo.m_heroList [i + 1];
			if(id > 0)
				fightTeamCardList.Add(KKCharacterDataMgr.SharedInstance().GetPbCharacter(id));
		}
		// 存在等待删除列表里的card
		List<protocol.Card> removeCardList = new List<protocol.Card>();

		//trainingcard
		List<protocol.Card> trainingCardList = KKSingleton<KKUIDataMgr>.Instance.GetTrainingCards ();
		for (int i=0; i<cardList.Count; i++) {
			for(int j=0;j<trainingCardList.Count;j++)
			{
				if(cardList[i].id == trainingCardList[j].id)
				{
					removeCardList.Add(cardList[i]);
				}
			}
		}
		// Walks backwards so removing an element does not shift the ones still to be checked.
		for(int i=cardList.Count-1;i>=0;i--)
		{
			for(int j=0;j<removeCardList.Count;j++)
			{
				if(cardList[i].id == removeCardList[j].id)
				{
					cardList.Remove(cardList[i]);
					break;
				}
			}
		}

		for (int i=0; i<cardList.Count; i++) {
			for(int j=0;j<fightTeamCardList.Count;j++)
			{
				if(cardList[i].id == fightTeamCardList[j].id)
				{
					removeCardList.Add(cardList[i]);
				}
			}
		}
		for(int i=cardList.Count-1;i>=0;i--)
		{
			for(int j=0;j<removeCardList.Count;j++)
			{
				if(cardList[i].id == removeCardList[j].id)
				{
					cardList.Remove(cardList[i]);
					break;
				}
			}
		}
		//pvp team
		List<protocol.Card> pvpTeamCardList = new List<protocol.Card>();
		for (int i=0; i<KKTeamsData.SharedInstance().GetRealPvpTeamCardList().Count; i++) {
			pvpTeamCardList.Add(KKTeamsData.SharedInstance().GetRealPvpTeamCardList()[i]);
		}
		for (int i=0; i<cardList.Count; i++) {
			for(int j=0;j<pvpTeamCardList.Count;j++)
			{
				if(cardList[i].id == pvpTeamCardList[j].id)
				{
					removeCardList.Add(cardList[i]);
				}
			}
		}
		for(int i=cardList.Count-1;i>=0;i--)
		{
			for(int j=0;j<removeCardList.Count;j++)
			{
				if(cardList[i].id == removeCardList[j].id)
				{
					cardList.Remove(cardList[i]);
					break;
				}
			}
		}
		// With no candidates only a popup shows, and the avatar and the chooser stay as they were.
		if (cardList.Count > 0) {
			Destroy(m_avatar);
			m_chooseCardPanel.SetActive (true);
			// Clears the cards from the previous opening before adding the new ones.
			if (m_cardNode.transform.GetChildCount () != 0) {
				NGUITools.DestroyChildren (m_cardNode.transform);
			}
			for (int i = 0; i < cardList.Count; i++) {
				// Each candidate is a copy of the template slot, activated and scaled to 0.85.
				GameObject chooseCardObj = GameObject.Instantiate<GameObject> (m_chooseCardSlot.gameObject);
				chooseCardObj.transform.parent = m_cardNode.transform;
				chooseCardObj.transform.localPosition = Vector3.zero;
				chooseCardObj.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);
				chooseCardObj.SetActive (true);
				KKUICharacterBaseSlot slot = chooseCardObj.GetComponent<KKUICharacterBaseSlot> ();
				slot.Create (cardList [i]);
				slot.HideNameLabel (true);
			}
			// Makes the UIGrid lay out the newly added children.
			m_cardNode.repositionNow = true;
		} else {
			KKPopupWindow.ShowPopupWindow (Localization.Get ("NO_CHOOSE_CARD"));
		}
	}

	/// <summary>
	/// The label always updates. The items show only when a card is recorded, the id is nonzero and
	/// the card's item list is not empty, and each item shows itemList at its own index.
	/// </summary>
	private void ShowPersonallyPanel(int personallyId) {
		m_personallyLabel.transform.parent.gameObject.SetActive (true);
		// The key is built from the id, so 3 gives ELFPOKEINDEX_TYPE_3.
		string type = Localization.Get (string.Format ("ELFPOKEINDEX_TYPE_{0}", personallyId));
		m_personallyLabel.text = string.Format ("{0} {1}", Localization.Get ("CURR_PERSONALLY"), type);
		if (m_currExchangeCardInfo != null) {
			List<KKCharacterItemData> itemList = KKCharacterDataMgr.SharedInstance ().GetCharacterItemList (m_currExchangeCardInfo);
			for (int i = 0; i < m_personallyItemList.Count; i++) {
				if (personallyId == 0) {
					m_personallyItemList[i].gameObject.SetActive(false);
				} else {
					if (itemList.Count > 0) {
						m_personallyItemList[i].gameObject.SetActive(true);
						m_personallyItemList[i].Show(itemList[i]);
					} else {
						m_personallyItemList[i].gameObject.SetActive(false);
					}
				}
			}
		}
	}

	public void AddSelectCard(protocol.Card card) {
		// Only slot 1 records the card and refreshes the personality panel; slots 2 and 3 are only
		// filled and closed.
		switch (m_addType) {
		case AddType.E_ADD01:
			m_addShowBtn01.SetActive (false);
			m_characterSlot01.gameObject.SetActive (true);
			m_characterSlot01.GetComponent<KKUICharacterBaseSlot> ().Create (card);
			m_characterSlot01.GetComponent<KKUICharacterBaseSlot> ().HideNameLabel (true);
			CloseChooseCardPanel (null);
			IsAddActive01 = false;
			m_currExchangeCardInfo = card;
			ShowPersonallyPanel (card.personalityId);
			break;
		case AddType.E_ADD02:
			m_addShowBtn02.SetActive (false);
			m_characterSlot02.gameObject.SetActive (true);
			m_characterSlot02.GetComponent<KKUICharacterBaseSlot> ().Create (card);
			m_characterSlot02.GetComponent<KKUICharacterBaseSlot> ().HideNameLabel (true);
			CloseChooseCardPanel (null);
			IsAddActive02 = false;
			break;
		case AddType.E_ADD03:
			m_addShowBtn03.SetActive (false);
			m_characterSlot03.gameObject.SetActive (true);
			m_characterSlot03.GetComponent<KKUICharacterBaseSlot> ().Create (card);
			m_characterSlot03.GetComponent<KKUICharacterBaseSlot> ().HideNameLabel (true);
			CloseChooseCardPanel (null);
			IsAddActive03 = false;
			break;
		}
	}
}
