/*
 * Runs a breeding screen where the player picks one male and one female copy of the same card and
 * sends them to the server to get a new card. Show sets up the clip state and calls
 * SetCharacterPb, which lists every unlocked card not used in the PVE team, a training slot or the
 * arena team. AddExchangePet and the two remove methods keep the chosen avatars, their check marks
 * and the visible list in step through m_leftExchangeSlotList, m_manSlot and m_womanSlot.
 * ExchangeListen sends the two chosen serial ids. CultivateSucc then plays the breeding effect,
 * removes both used cards, rebuilds the list and offers the new card.
 */
using System.Collections.Generic;
using UnityEngine;
using protocol;

public class KKCharacterCultivatePanel : MonoBehaviour {
    /// <summary>
    /// Template cloned once for each card in the right-hand list.
    /// </summary>
    public KKUICharacterBaseSlot    m_exchangeSlot;
    /// <summary>
    /// Template cloned by SetAvatar for each chosen card shown under the man or woman avatar root.
    /// </summary>
    public KKUICharacterBaseSlot    m_leftExchangeSlot;
    public GameObject           m_petsNode;
    public UIGrid               m_petEmptyNode;
    public UIPanel              m_clipPanel;
    public GameObject           m_selfChooseBtn;
    public GameObject           m_confirmExchangeBtn;
    public KKCharacterExchangeWindow    m_exchangeWindow;
    public GameObject           m_manAvatarRoot;
    public GameObject           m_womanAvatarRoot;
    public UILabel              m_remainCultivateTimesLabel;
    public GameObject           m_heartEffNode;
    public GameObject           m_emptySlot;
    public GameObject           m_questBtn;
    /// <summary>
    /// Right-hand card items built by SetCharacterPb, in the same order as the filtered card list.
    /// </summary>
    private List<GameObject>    m_petItemList = new List<GameObject>();
    /// <summary>
    /// Chosen avatars in the order they were picked, at most one per gender. The count (0, 1 or 2)
    /// decides what the selection handlers do.
    /// </summary>
    private List<GameObject>    m_leftExchangeSlotList = new List<GameObject>();
    private List<KKUICharacterBaseSlot> m_selfSlotList = new List<KKUICharacterBaseSlot>();
    /// <summary>
    /// Avatar objects for the chosen male and female. AddExchangePet only fills a gender whose
    /// field compares equal to null.
    /// </summary>
    private GameObject          m_manSlot;
    private GameObject          m_womanSlot;
    /// <summary>
    /// Card received from the last successful breeding, kept so CancelGet can remove it.
    /// </summary>
    private protocol.Card        m_cardInfo;
    /// <summary>
    /// Clip offset and position that DelayClipPanel restores each time it resets the scroll view.
    /// </summary>
    private Vector2             m_clipOffset;
    private Vector3             m_clipPos;

    void Start () {
        // Wires the auto-pick, confirm and rules buttons to their handlers.
        UIEventListener.Get(m_selfChooseBtn).onClick = SelfChooseListen;
        UIEventListener.Get(m_confirmExchangeBtn).onClick = ExchangeListen;
        UIEventListener.Get(m_questBtn).onClick = OpenQuestPanel;
    }

    public void Show()
    {
        m_clipOffset = Vector2.zero;
        m_clipPos = new Vector3(347, -17, 0);
        // Tells the shared exchange window that this panel's cultivate mode is active.
        m_exchangeWindow.m_exchangeType = KKCharacterExchangeWindow.ExchangeType.E_CULTIVATE;

        SetCharacterPb();
        // Shows how many cultivations are left, taken from the exchange data cached on the client.
        m_remainCultivateTimesLabel.text = string.Format(Localization.Get("REMAIN_CULTIVATE_TIMES"), KKCharacterExchangeData.GetInstance().m_exchangeInfo.shiningLeftTimes);
    }

    /// <summary>
    /// Destroys both the right-hand items and any chosen avatars, so a rebuild starts with nothing
    /// selected.
    /// </summary>
    private void ClearPetItemList()
    {
        for (int i = 0; i < m_petItemList.Count; ++i)
        {
            // DestroyImmediate removes the children at once, so the grid laid out later in this
            // rebuild no longer counts them.
            DestroyImmediate(m_petItemList[i]);
        }
        m_petItemList.Clear();

        for (int i = 0; i < m_leftExchangeSlotList.Count; ++i)
        {
            DestroyImmediate(m_leftExchangeSlotList[i]);
        }
        m_leftExchangeSlotList.Clear();
    }

    /// <summary>
    /// Rebuilds the right-hand list. It keeps unlocked cards, then removes those in the PVE team,
    /// in training slots or in the arena team. Each removal adds the matches to rightArray and then
    /// deletes from characterList every card whose id appears there.
    /// </summary>
    private void SetCharacterPb()
    {
        ClearPetItemList();

        List<protocol.Card> characterList = new List<protocol.Card>();
        for (int i = 0; i < KKCharacterDataMgr.SharedInstance().GetPbCharacterList().Count; i++)
        {
            if (KKCharacterDataMgr.SharedInstance().GetPbCharacterList()[i].locked == false)
            {
                characterList.Add(KKCharacterDataMgr.SharedInstance().GetPbCharacterList()[i]);
            }
        }

        //去掉上阵
        KKTeamsData.TeamInfo teamInfo = KKTeamsData.SharedInstance().GetPveTeamInfo();
        List<Card> teamList = new List<Card>();
        for (int i = 0; i < teamInfo.m_heroList.Count; i++)
        {
            // Only entries with an id above zero are looked up as cards.
            long cardId = teamInfo.m_heroList[i + 1];
            if (cardId > 0)
            {
                teamList.Add(KKCharacterDataMgr.SharedInstance().GetPbCharacter(cardId));
            }
        }

        List<Card> rightArray = new List<Card>();
        for (int i = 0; i < characterList.Count; i++)
        {
            for (int j = 0; j < teamList.Count; j++)
            {
                if (characterList[i].id == teamList[j].id)
                {
                    rightArray.Add(characterList[i]);
                }
            }
        }

        // Walks backwards so RemoveAt does not shift cards that have not been checked yet. The
        // break stops after the first match, so a card listed twice in rightArray is still removed
        // only once.
        for (int i = characterList.Count - 1; i >= 0; i--)
        {
            for (int j = 0; j < rightArray.Count; j++)
            {
                if (characterList[i].id == rightArray[j].id)
                {
                    characterList.RemoveAt(i);
                    break;
                }
            }
        }

        //去掉训练位的卡牌
        List<Card> trainingCard = KKSingleton<KKUIDataMgr>.Instance.GetTrainingCards();

        for (int i = 0; i < characterList.Count; i++)
        {
            for (int j = 0; j < trainingCard.Count; j++)
            {
                if (characterList[i].id == trainingCard[j].id)
                {
                    rightArray.Add(characterList[i]);
                }
            }
        }

        for (int i = characterList.Count - 1; i >= 0; i--)
        {
            for (int j = 0; j < rightArray.Count; j++)
            {
                if (characterList[i].id == rightArray[j].id)
                {
                    characterList.RemoveAt(i);
                    break;
                }
            }
        }

        //去掉竞技场上阵卡牌
        List<Card> pvpCardList = new List<Card>();
        for (int i = 0; i < KKTeamsData.SharedInstance().GetRealPvpTeamCardList().Count; ++i)
        {
            pvpCardList.Add(KKTeamsData.SharedInstance().GetRealPvpTeamCardList()[i]);
        }

        for (int i = 0; i < characterList.Count; i++)
        {
            for (int j = 0; j < pvpCardList.Count; j++)
            {
                if (characterList[i].id == pvpCardList[j].id)
                {
                    rightArray.Add(characterList[i]);
                }
            }
        }

        for (int i = characterList.Count - 1; i >= 0; i--)
        {
            for (int j = 0; j < rightArray.Count; j++)
            {
                if (characterList[i].id == rightArray[j].id)
                {
                    characterList.RemoveAt(i);
                    break;
                }
            }
        }

        if (characterList.Count > 0)
        {
            for (int i = 0; i < characterList.Count; i++)
            {
                GameObject item = GameObject.Instantiate(m_exchangeSlot.gameObject) as GameObject;
                item.transform.parent = m_petsNode.transform;
                item.transform.localPosition = Vector3.zero;
                // Right-hand items are drawn at 0.85 scale, and the gender badge below at 0.25
                // after MakePixelPerfect sets its native size.
                item.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);
                item.SetActive(true);

                KKUICharacterBaseSlot charSlot = item.GetComponent<KKUICharacterBaseSlot>();
                charSlot.Create(characterList[i]);

                KKUICharacterExchangeSlot exchangeSlot = item.GetComponent<KKUICharacterExchangeSlot>();
                exchangeSlot.m_sexBg.gameObject.SetActive(true);
                // Loads the gender badge texture from Resources, picked by the card's gender
                // value.
                exchangeSlot.m_sexBg.mainTexture = Resources.Load(string.Format("Texture/Character/{0}", "character_sex0" + characterList[i].gender)) as Texture2D;
                exchangeSlot.m_sexBg.MakePixelPerfect();
                exchangeSlot.m_sexBg.transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);

                charSlot.HideNameLabel(true);
                m_petItemList.Add(item);
            }

            // Resets the scroll view only when cards were added.
            DelayClipPanel();
        }

        if (m_petEmptyNode.transform.GetChildCount() > 0)
        {
            NGUITools.DestroyChildren(m_petEmptyNode.transform);
        }

        // Always puts 20 placeholder slots in the background grid, whatever the number of cards.
        for (int i = 0; i < 20; i++)
        {
            GameObject item = GameObject.Instantiate(m_emptySlot) as GameObject;
            item.transform.parent = m_petEmptyNode.transform;
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = new Vector3(0.85f, 0.85f, 0f);
            item.SetActive(true);
        }
        m_petEmptyNode.repositionNow = true;
    }

    /// <summary>
    /// With nothing chosen, it clicks both cards of the first pair GetSelfChooseList finds, or
    /// shows a popup when there is no pair. With one chosen, it clicks the first visible item whose
    /// gender differs from the chosen one. ChooseRelevantSlot has already hidden the items of other
    /// cards. With two chosen, it reports that the maximum is reached.
    /// </summary>
    private void SelfChooseListen(GameObject go)
    {
        if (m_leftExchangeSlotList.Count == 0)
        {
            List<KKUICharacterBaseSlot> slotList = GetSelfChooseList();
            if (slotList.Count > 0)
            {
                for (int i = 0; i < slotList.Count; i++)
                {
                    slotList[i].GetComponent<KKUICharacterExchangeSlot>().ClickHandler();
                }
            }
            else
            {
                KKPopupWindow.ShowPopupWindow(Localization.Get("NO_CULTIVATA"));
            }
        }
        else if (m_leftExchangeSlotList.Count == 1)
        {
            for (int i = 0; i < m_petItemList.Count; i++)
            {
                KKUICharacterBaseSlot targetSlot = m_leftExchangeSlotList[0].GetComponent<KKUICharacterBaseSlot>();
                KKUICharacterBaseSlot leftSlot = m_petItemList[i].GetComponent<KKUICharacterBaseSlot>();
                // The chosen card's own item stays visible but fails the gender test, so it is
                // never clicked again.
                if (m_petItemList[i].gameObject.active && targetSlot.m_itemData.m_pbCharacter.gender != leftSlot.m_itemData.m_pbCharacter.gender)
                {
                    leftSlot.GetComponent<KKUICharacterExchangeSlot>().ClickHandler();
                    break;
                }
            }
        }
        else
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("CULTIVATE_MAX"));
        }
    }

    /// <summary>
    /// Finds the first two items with the same card id and different genders, scanning every pair
    /// in list order. The first of the two can be either gender. It returns an empty list if
    /// nothing is chosen yet and no pair exists, or if a card is already chosen.
    /// </summary>
    private List<KKUICharacterBaseSlot> GetSelfChooseList()
    {
        List<KKUICharacterBaseSlot> slotList = new List<KKUICharacterBaseSlot>();
        if (m_leftExchangeSlotList.Count == 0)
        {
            for (int i = 0; i < m_petItemList.Count; i++)
            {
                KKUICharacterBaseSlot manSlot = m_petItemList[i].GetComponent<KKUICharacterBaseSlot>();
                for (int j = 0; j < m_petItemList.Count; j++)
                {
                    KKUICharacterBaseSlot womanSlot = m_petItemList[j].GetComponent<KKUICharacterBaseSlot>();
                    if (manSlot.GetCardId()==womanSlot.GetCardId() && manSlot.m_itemData.m_pbCharacter.gender != womanSlot.m_itemData.m_pbCharacter.gender)
                    {
                        slotList.Add(manSlot);
                        slotList.Add(womanSlot);
                        return slotList;
                    }
                }
            }
        }
        return slotList;
    }

    /// <summary>
    /// Sends the request only when exactly two avatars are chosen. Their serial ids go in the order
    /// they were picked.
    /// </summary>
    private void ExchangeListen(GameObject go)
    {
        if (m_leftExchangeSlotList.Count == 2)
        {
            protocol.ordinaryExchangeCS cs = new protocol.ordinaryExchangeCS();
            for (int i = 0; i < m_leftExchangeSlotList.Count; ++i)
            {
                cs.petIds.Add(m_leftExchangeSlotList[i].GetComponent<KKUICharacterBaseSlot>().GetItemSerId());
            }
            cs.type = (int)protocol.exchangeSysType.EXCHANGE_TYPE_BAOLUD;
            HttpMgr.HttpCmdRequest<protocol.ordinaryExchangeCS>(KKNetworkProtocol.ProtocolId.E_ORDINARY_EXCHANGE_2101, cs, true);
        }
        else
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("PLEASE_ADD_TWO"));
        }
    }

    private void OpenQuestPanel(GameObject go)
    {
        m_exchangeWindow.OpenQuestPanel(Localization.Get("CULTIVATE_RULE"), Localization.Get("PET_CULTIVATE_RULE"));
    }

    /// <summary>
    /// Called when a chosen avatar is removed. It destroys the avatar with the same serial id,
    /// clears the check mark on the matching right-hand item, and filters the list again from what
    /// is left.
    /// </summary>
    public void LeftRemoveExchangePet(KKUICharacterBaseSlot slot)
    {
        for (int i = 0; i < m_leftExchangeSlotList.Count; ++i)
        {
            if (slot.GetItemSerId() == m_leftExchangeSlotList[i].GetComponent<KKUICharacterBaseSlot>().GetItemSerId())
            {
                GameObject.Destroy(m_leftExchangeSlotList[i]);
                // Removing while looping is safe here only because the loop breaks right after.
                m_leftExchangeSlotList.Remove(m_leftExchangeSlotList[i]);
                break;
            }
        }

        for (int i = 0; i < m_petItemList.Count; i++)
        {
            if (slot.GetItemSerId() == m_petItemList[i].GetComponent<KKUICharacterBaseSlot>().GetItemSerId())
            {
                m_petItemList[i].GetComponent<KKUICharacterExchangeSlot>().m_checkBg.SetActive(false);
                break;
            }
        }

        // With nothing chosen, every card shows again. With one left, the list shows that card's
        // own item and the items with the removed card's id whose gender differs from it. Example:
        // after picking male and female copies of card 5 and removing the female, every female
        // copy of card 5 shows again.
        if (m_leftExchangeSlotList.Count == 0)
        {
            for (int i = 0; i < m_petItemList.Count; i++)
            {
                m_petItemList[i].SetActive(true);
            }
        }
        else if (m_leftExchangeSlotList.Count == 1)
        {
            for (int i = 0; i < m_petItemList.Count; i++)
            {
                KKUICharacterBaseSlot itemSlot = m_petItemList[i].GetComponent<KKUICharacterBaseSlot>();
                KKUICharacterBaseSlot leftSlot = m_leftExchangeSlotList[0].GetComponent<KKUICharacterBaseSlot>();

                if (itemSlot.GetItemSerId()==leftSlot.GetItemSerId() || 
                    (itemSlot.GetCardId()==slot.GetCardId()&&itemSlot.m_itemData.m_pbCharacter.gender != leftSlot.m_itemData.m_pbCharacter.gender))
                {
                    m_petItemList[i].SetActive(true);
                }
                else
                {
                    m_petItemList[i].SetActive(false);
                }
            }
        }
        DelayClipPanel();
    }

    /// <summary>
    /// Does the same as LeftRemoveExchangePet, but clears the check mark on the slot passed in
    /// rather than finding its right-hand item.
    /// </summary>
    public void RemoveExchangePet(KKUICharacterBaseSlot slot)
    {
        for (int i = 0; i < m_leftExchangeSlotList.Count; ++i)
        {
            if (slot.GetItemSerId() == m_leftExchangeSlotList[i].GetComponent<KKUICharacterBaseSlot>().GetItemSerId())
            {
                GameObject.Destroy(m_leftExchangeSlotList[i]);
                m_leftExchangeSlotList.Remove(m_leftExchangeSlotList[i]);
                slot.gameObject.GetComponent<KKUICharacterExchangeSlot>().m_checkBg.SetActive(false);
                break;
            }
        }

        if (m_leftExchangeSlotList.Count == 0)
        {
            for (int i = 0; i < m_petItemList.Count; i++)
            {
                m_petItemList[i].SetActive(true);
            }
        }
        else if (m_leftExchangeSlotList.Count == 1)
        {
            for (int i = 0; i < m_petItemList.Count; i++)
            {
                KKUICharacterBaseSlot itemSlot = m_petItemList[i].GetComponent<KKUICharacterBaseSlot>();
                KKUICharacterBaseSlot leftSlot = m_leftExchangeSlotList[0].GetComponent<KKUICharacterBaseSlot>();

                if (itemSlot.GetItemSerId()==leftSlot.GetItemSerId() ||
                    (itemSlot.GetCardId()==slot.GetCardId() && itemSlot.m_itemData.m_pbCharacter.gender != leftSlot.m_itemData.m_pbCharacter.gender))
                {
                    m_petItemList[i].SetActive(true);
                }
                else
                {
                    m_petItemList[i].SetActive(false);
                }
            }
        }
        DelayClipPanel();
    }

    /// <summary>
    /// Allows one chosen card per gender. The first pick also narrows the list through
    /// ChooseRelevantSlot. The second pick leaves the list as it is, so both chosen items stay
    /// marked.
    /// </summary>
    public void AddExchangePet(KKUICharacterBaseSlot slot)
    {
        if (slot.m_itemData.m_pbCharacter.gender == Sex.MALE)
        {
            // A Unity object reference compares equal to null after the object is destroyed, so
            // this test also passes once an earlier avatar has been destroyed.
            if (m_manSlot == null)
            {
                slot.GetComponent<KKUICharacterExchangeSlot>().m_checkBg.SetActive(true);
                m_manSlot = SetAvatar(slot.m_itemData.m_pbCharacter, m_manAvatarRoot);

                if (m_womanSlot==null)
                {
                    ChooseRelevantSlot(slot.m_itemData.m_pbCharacter);
                }
            }
            else
            {
                KKPopupWindow.ShowPopupWindow(Localization.Get("MAN_SPRITE"));
            }
        }
        else
        {
            if (m_womanSlot == null)
            {
                slot.GetComponent<KKUICharacterExchangeSlot>().m_checkBg.SetActive(true);
                m_womanSlot = SetAvatar(slot.m_itemData.m_pbCharacter, m_womanAvatarRoot);
                if (m_manSlot == null)
                {
                    ChooseRelevantSlot(slot.m_itemData.m_pbCharacter);
                }
            }
            else
            {
                KKPopupWindow.ShowPopupWindow(Localization.Get("WOMAN_SPRITE"));
            }
        }
    }

    /// <summary>
    /// Shows only the items that could pair with the card: the same card id with the other gender,
    /// plus the card's own item matched by serial id. Here id is the serial id of the copy and
    /// cardId is the card type.
    /// </summary>
    private void ChooseRelevantSlot(protocol.Card card)
    {
        for (int i = 0; i < m_petItemList.Count; i++)
        {
            KKUICharacterExchangeSlot slot = m_petItemList[i].GetComponent<KKUICharacterExchangeSlot>();
            if ((slot.GetCardId() == card.cardId && slot.m_itemData.m_pbCharacter.gender != card.gender)
                || card.id==slot.GetItemSerId())
            {
                m_petItemList[i].SetActive(true);
            }
            else
            {
                m_petItemList[i].SetActive(false);
            }
        }
        DelayClipPanel();
    }

    /// <summary>
    /// Clones the avatar template under the given root, fills it from the card, adds it to
    /// m_leftExchangeSlotList and plays the put-in effect for its gender. The clone is returned so
    /// the caller can store it as the man or woman slot.
    /// </summary>
    private GameObject SetAvatar(protocol.Card card, GameObject parent)
    {
        GameObject item = GameObject.Instantiate(m_leftExchangeSlot.gameObject) as GameObject;
        item.transform.parent = parent.transform;
        item.transform.localPosition = Vector3.zero;
        item.transform.localScale = Vector3.one;
        item.SetActive(true);

        item.GetComponent<KKUICharacterBaseSlot>().Create(card);

        KKUIExchangedSlot exchangeSlot = item.GetComponent<KKUIExchangedSlot>();
        exchangeSlot.m_sexBg.gameObject.SetActive(true);
        exchangeSlot.m_sexBg.mainTexture = Resources.Load(string.Format("Texture/Character/{0}", "character_sex0" + card.gender)) as Texture2D;
        exchangeSlot.m_sexBg.MakePixelPerfect();
        exchangeSlot.m_sexBg.transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);

        // Colours the avatar's name label by the card's quality, using the local character data
        // that Create set up.
        KKCharacterDataMgr.SetNameByQuality(card, exchangeSlot.m_itemData.m_localCharacter, exchangeSlot.m_nameLabel);

        exchangeSlot.HideNameLabel(true);
        m_leftExchangeSlotList.Add(item);

        if (exchangeSlot.m_itemData.m_pbCharacter.gender == Sex.MALE)
        {
            GameObject eff = KKEffectProperty.CreateUiEffect(item.transform, "Effects/UI/PM_Eff_UIEff_PmShiningBreed_PutInMale");
        }
        else
        {
            GameObject eff = KKEffectProperty.CreateUiEffect(item.transform, "Effects/UI/PM_Eff_UIEff_PmShiningBreed_PutInFemale");
        }
        return item;
    }

    /// <summary>
    /// Tells the caller whether the slot's serial id is one of the chosen avatars.
    /// </summary>
    public bool IsExchangeSameSlot(KKUICharacterBaseSlot slot)
    {
        for (int i = 0; i < m_leftExchangeSlotList.Count; ++i)
        {
            if (m_leftExchangeSlotList[i].GetComponent<KKUICharacterBaseSlot>().GetItemSerId() == slot.GetItemSerId())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Deletes any running SpringPanel first so its spring motion does not overwrite the reset,
    /// then asks the grid to lay out again and puts the clip back to the values stored in Show.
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

    /// <summary>
    /// Called with the server's answer after a successful exchange. It runs the effect sequence as
    /// a coroutine.
    /// </summary>
    public void CultivateSucc(protocol.ordinaryExchangeSC instance)
    {
        StartCoroutine(AddCultivateEffSucc(instance));
    }

    System.Collections.IEnumerator AddCultivateEffSucc(protocol.ordinaryExchangeSC instance)
    {
        // Locks input for 5 seconds, which covers the 3 second effect below.
        KKLockScreenWindow.Create(5f);

        GameObject eff = KKEffectProperty.CreateUiEffect(m_heartEffNode.transform, "Effects/Common/PM_Eff_UIEff_PmShiningBreed_Breeding");

        yield return new UnityEngine.WaitForSeconds(3);
        GameObject.Destroy(eff);

        // The used cards must be removed before SetCharacterPb, because that rebuild destroys and
        // clears m_leftExchangeSlotList.
        for (int i = 0; i < m_leftExchangeSlotList.Count; ++i)
        {
            KKCharacterDataMgr.SharedInstance().RemovePbCard(m_leftExchangeSlotList[i].GetComponent<KKUICharacterBaseSlot>().GetItemSerId());
        }

        SetCharacterPb();

        // Looks up the new card by the id the server returned and keeps it for CancelGet.
        protocol.Card card = KKCharacterDataMgr.SharedInstance().GetPbCard(instance.getPetId);
        m_cardInfo = card;
        LocalDataProto.KKLocalCharacterInfo info = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(instance.getPetId);
        KKLockScreenWindow.Hide();
        // Shows the window for the new card, with CancelGet as its callback.
        KKGetCharacterWindow.Create(card, info.m_name, null, CancelGet);

        // Stores the remaining count the server sent, then shows it.
        KKCharacterExchangeData.GetInstance().ChangeShiningLeftTimes(instance.shiningLeftTimes);
        m_remainCultivateTimesLabel.text = string.Format(Localization.Get("REMAIN_CULTIVATE_TIMES"), KKCharacterExchangeData.GetInstance().m_exchangeInfo.shiningLeftTimes);
    }

    /// <summary>
    /// Removes the new card from local data and rebuilds the list so it no longer appears.
    /// </summary>
    private void CancelGet()
    {
        KKCharacterDataMgr.SharedInstance().RemovePbCard(m_cardInfo.id);
        SetCharacterPb();
    }
}
