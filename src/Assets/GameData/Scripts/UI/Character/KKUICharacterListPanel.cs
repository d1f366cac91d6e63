/*
 * Builds the character collection screen. The first block is a two-column list of summoned cards
 * from the server list. Under a second title come unsummoned local characters that have a summon
 * item and no matching card yet. Show fills m_summonedItemList and m_unsummonItemList and records
 * each shown card's id in m_existCharacterKeyList, which IsCollected checks. ResetAllItemsPosition
 * then sorts both lists, lays them out, and updates the count and the red point. While enabled the
 * panel listens for network replies; a successful summon moves the matching entry from the
 * unsummoned list into the summoned one and opens the drop window.
 */
using KKNetworkProtocol;
using LocalDataProto;
using protocol;

using System.Collections.Generic;
using UnityEngine;

public class KKUICharacterListPanel : MonoBehaviour
{
	public Transform m_colletedTitleTrans;
	public Transform m_uncolletedTitleTrans;
	public UILabel	m_amountLabel;
    public GameObject m_redPoint;
    /// <summary>
    /// When set, Start scrolls the panel so the unsummoned title sits at the top.
    /// </summary>
    public bool directToUnsummon = false;

    private UIPanel m_uiPanel;
    /// <summary>
    /// Ids returned by each summoned item's Show; they are compared against local m_cid values so
    /// already owned characters get no unsummoned entry.
    /// </summary>
    private List<int> m_existCharacterKeyList = new List<int>();
    private List<KKUICharacterSummonedItem> m_summonedItemList = new List<KKUICharacterSummonedItem>();
    private List<KKUICharacterUnsummonItem> m_unsummonItemList = new List<KKUICharacterUnsummonItem>();

    /// <summary>
    /// Unity calls OnEnable before Start, so the first OnEnable lays out still-empty lists and Show
    /// fills them here.
    /// </summary>
    private void Start()
    {
        // The scrolling panel is two levels above the unsummoned title.
        m_uiPanel = m_uncolletedTitleTrans.parent.parent.GetComponent<UIPanel>();

        Show();

        if (directToUnsummon == true)
        {
            // Panel position and clipOffset are shifted in opposite directions so the clip region
            // follows the content; with the title at y -498, the panel moves up 498 and
            // clipOffset.y becomes -498.
            m_uiPanel.transform.localPosition =
                new Vector3(0, m_uiPanel.transform.localPosition.y - m_uncolletedTitleTrans.localPosition.y, 0);
            m_uiPanel.clipOffset = new Vector2 (0.0f, m_uncolletedTitleTrans.localPosition.y);
        }
    }

    private void OnEnable()
    {
        // 网络
        Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);

        // Each time the panel is shown again, unfinished unsummoned entries refresh their pieces
        // and both blocks are re-sorted and re-laid out.
        UpdateUnsummonItemPieces ();
		ResetAllItemsPosition();
    }

    private void OnDisable()
    {
        // Pairs with the registration in OnEnable, so a hidden panel no longer handles replies.
        Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }

    /// <summary>
    /// Linear scan of the ids collected by Show.
    /// </summary>
    private bool IsCollected(int key)
    {
        for (int i = 0; i < m_existCharacterKeyList.Count; ++i)
        {
            if (key == m_existCharacterKeyList[i])
            {
                return true;
            }
        }

        return false;
    }

    public void Show()
	{
		List <Card> characterList = KKCharacterDataMgr.SharedInstance().GetPbCharacterList();
        float y = 0;

		// Only the id list is reset here; the two item lists are appended to.
		m_existCharacterKeyList.Clear();

		if (characterList.Count > 0)
		{
			for (int i = 0; i < characterList.Count; ++i)
			{
			    if (KKCharacterDataMgr.IsImprMat(characterList[i]))   // 属性玉、神灵玉不用显示
			        continue;

				// Names use the card's index in the server list padded to three digits, e.g. index
				// 7 gives SummonedItem007.
				KKUICharacterSummonedItem scriptItem = KKUICharacterSummonedItem.Create(characterList[i], m_colletedTitleTrans.transform.parent, string.Format("SummonedItem{0}", i.ToString("d3")));
				m_summonedItemList.Add(scriptItem);
				// The id returned here is what IsCollected later matches against local m_cid
				// values.
				int uid = scriptItem.Show(characterList[i]);
				m_existCharacterKeyList.Add(uid);
			}

            m_uncolletedTitleTrans.localPosition = new Vector3(0f, -198 - y, 0f);
        }
		else
		{
			m_colletedTitleTrans.gameObject.SetActive(false);
			m_uncolletedTitleTrans.localPosition = Vector3.zero;
		}

		List <KKLocalCharacterInfo> characterIDList = KKCharacterDataMgr.SharedInstance().GetLocalCharacterList();

		bool isShowInitY = false;
		float initY = m_uncolletedTitleTrans.localPosition.y - 102f;
		int unsummonItemCount = 0;
		for (int i = 0; i < characterIDList.Count; ++i)
		{
			// Only local characters with a summon item and no owned card get an unsummoned entry.
			// Both kinds of row are parented under the collected title's parent, and their
			// placement is left to ResetAllItemsPosition.
			if (characterIDList[i].m_summonItemId > 0 && IsCollected(characterIDList[i].m_cid) == false)
			{
				KKUICharacterUnsummonItem scriptItem = KKUICharacterUnsummonItem.Create(m_colletedTitleTrans.transform.parent, string.Format("UnsummonItem{0}", i.ToString("d3")));
				scriptItem.Show(characterIDList[i]);
				isShowInitY = true;
				++unsummonItemCount;
                m_unsummonItemList.Add(scriptItem);
			}
		}

	    ResetAllItemsPosition();
    }

    /// <summary>
    /// Runs after a successful summon reply, and the static m_staCurrSummonId selects the card. The
    /// first unsummoned entry with that card id is destroyed and removed; the break stops the loop
    /// from reading past the removed index.
    /// </summary>
    public void DoSummonSuccProc()
    {
        // 删除UnsummonItem
        for (int i = 0; i < m_unsummonItemList.Count; ++i)
        {
            if (m_unsummonItemList[i].m_characterSlotData.GetCardId() == KKUICharacterUnsummonItem.m_staCurrSummonId)
            {
                Destroy(m_unsummonItemList[i].gameObject);
                m_unsummonItemList.RemoveAt(i);
                break;
            }
        }

        // 增加到CollectedItem中
        List<protocol.Card> characterList = KKCharacterDataMgr.SharedInstance().GetPbCharacterList();
        Card kkItemData = null;
        // Searching from the end picks the last server card with the summoned id, and its index
        // also names the new row.
        for (int i = characterList.Count - 1; i >= 0; --i)
        {

            if (characterList[i].cardId == KKUICharacterUnsummonItem.m_staCurrSummonId)
            {
                KKUICharacterSummonedItem scriptItem = KKUICharacterSummonedItem.Create(characterList[i], m_colletedTitleTrans.transform.parent, string.Format("SummonedItem{0}", i.ToString("d3")));
                m_summonedItemList.Add(scriptItem);
                scriptItem.Show(characterList[i]);

                kkItemData = characterList[i];
                break;
            }
        }

        // Both blocks are re-sorted and re-laid out before the drop window is opened for the new
        // card.
        ResetAllItemsPosition();

        KKCharacterDropWindow.Create(kkItemData.cardId);
    }

    /// <summary>
    /// Entries whose progress slider is already full are skipped; the rest recompute their pieces.
    /// </summary>
    private void UpdateUnsummonItemPieces ()
    {
        for (int i = 0; i < m_unsummonItemList.Count; ++i)
        {
            if (m_unsummonItemList[i].m_slider.value < 1.0f)
            {
                m_unsummonItemList[i].UpdatePieces();
            }
        }
    }

	/// <summary>
	/// Swap sort, highest first: for each position i, every later j that ranks higher is swapped
	/// in. The order is level descending, then star descending, then rare ascending, then quality
	/// descending. On a full tie the swap happens whenever the item at i has an icon sprite name
	/// containing Monster. Because j starts at i, each pass also compares an item with itself,
	/// which leaves the list unchanged. Example: levels 3,5,4 become 5,3,4 after i=0 and 5,4,3
	/// after i=1.
	/// </summary>
	private void SortSummonedItems()
	{
		for (int i = 0; i < m_summonedItemList.Count - 1; ++i)
		{
			for (int j = i; j < m_summonedItemList.Count; ++j)
			{
				if (m_summonedItemList[i].GetLv() < m_summonedItemList[j].GetLv())
				{
					KKUICharacterSummonedItem scriptItem = m_summonedItemList[i];

					m_summonedItemList[i] = m_summonedItemList[j];
					m_summonedItemList[j] = scriptItem;
				}
				else if (m_summonedItemList[i].GetLv() == m_summonedItemList[j].GetLv())
				{
                    if (m_summonedItemList[i].GetStar() < m_summonedItemList[j].GetStar())
					{
						KKUICharacterSummonedItem scriptItem = m_summonedItemList[i];

						m_summonedItemList[i] = m_summonedItemList[j];
						m_summonedItemList[j] = scriptItem;
					}
					else if (m_summonedItemList[i].GetStar() == m_summonedItemList[j].GetStar())
					{
						if (m_summonedItemList[i].GetRare() > m_summonedItemList[j].GetRare())
						{
							KKUICharacterSummonedItem scriptItem = m_summonedItemList[i];

							m_summonedItemList[i] = m_summonedItemList[j];
							m_summonedItemList[j] = scriptItem;
						}
						else if (m_summonedItemList[i].GetRare() == m_summonedItemList[j].GetRare())
						{
							if (m_summonedItemList[i].GetQuality() < m_summonedItemList[j].GetQuality())
							{
								KKUICharacterSummonedItem scriptItem = m_summonedItemList[i];

								m_summonedItemList[i] = m_summonedItemList[j];
								m_summonedItemList[j] = scriptItem;
							}
							else if (m_summonedItemList[i].GetQuality() == m_summonedItemList[j].GetQuality())
                            {
                                if (m_summonedItemList[i].m_slotCS.GetIconSprite().spriteName.Contains("Monster"))
								{
									KKUICharacterSummonedItem scriptItem = m_summonedItemList[i];

									m_summonedItemList[i] = m_summonedItemList[j];
									m_summonedItemList[j] = scriptItem;
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Same swap sort for unsummoned entries: a fuller progress slider first, then lower rare, then
	/// higher summon star, then the Monster icon tie rule.
	/// </summary>
	private void SortUnsummonItems()
	{
		for (int i = 0; i < m_unsummonItemList.Count - 1; ++i)
		{
			for (int j = i; j < m_unsummonItemList.Count; ++j)
			{
				if (m_unsummonItemList[i].m_slider.value < m_unsummonItemList[j].m_slider.value)
				{
					KKUICharacterUnsummonItem scriptItem = m_unsummonItemList[i];

					m_unsummonItemList[i] = m_unsummonItemList[j];
					m_unsummonItemList[j] = scriptItem;
				}
				else if (m_unsummonItemList[i].m_slider.value == m_unsummonItemList[j].m_slider.value)
				{
					if (m_unsummonItemList[i].GetRare() > m_unsummonItemList[j].GetRare())
					{
						KKUICharacterUnsummonItem scriptItem = m_unsummonItemList[i];

						m_unsummonItemList[i] = m_unsummonItemList[j];
						m_unsummonItemList[j] = scriptItem;
					}
                    else if (m_unsummonItemList[i].GetRare() == m_unsummonItemList[j].GetRare())
                    {
                        if (m_unsummonItemList[i].GetSummonStar() < m_unsummonItemList[j].GetSummonStar())
                        {
                            KKUICharacterUnsummonItem scriptItem = m_unsummonItemList[i];

                            m_unsummonItemList[i] = m_unsummonItemList[j];
                            m_unsummonItemList[j] = scriptItem;
                        }
                        else if (m_unsummonItemList[i].GetSummonStar() == m_unsummonItemList[j].GetSummonStar())
                        {
                            if (m_unsummonItemList[i].m_slotCS.GetIconSprite().spriteName.Contains("Monster"))
                            {
                                KKUICharacterUnsummonItem scriptItem = m_unsummonItemList[i];

                                m_unsummonItemList[i] = m_unsummonItemList[j];
                                m_unsummonItemList[j] = scriptItem;
                            }
                        }
                    }
				}
			}
		}
	}

    /// <summary>
    /// Sorts both blocks and places them in two columns at x ±196, with rows 150 apart. Summoned
    /// rows start at -98, and y ends at the last row's offset. The unsummoned title therefore sits
    /// 100 below the last summoned row, and unsummoned rows start 102 below the title. Example:
    /// five summoned items give rows at -98, -248 and -398, the title at -498, and unsummoned rows
    /// at -600, -750 and so on.
    /// </summary>
    private void ResetAllItemsPosition()
    {
        float y = 0;
        if (m_summonedItemList.Count > 0)
        {
            SortSummonedItems();
            for (int i = 0; i < m_summonedItemList.Count; ++i)
            {
                // Integer division pairs indexes into rows: 0 and 1 share row 0, 2 and 3 share row
                // 1; even indexes go left, odd go right.
                y = (i / 2) * 150f;

                if (i % 2 == 0)
                {
                    m_summonedItemList[i].gameObject.transform.localPosition = new Vector3(-196f, -98 - y, 0f);
                }
                else
                {
                    m_summonedItemList[i].gameObject.transform.localPosition = new Vector3(196f, -98 - y, 0f);
                }
            }

            m_uncolletedTitleTrans.localPosition = new Vector3(0f, -198 - y, 0f);
            m_colletedTitleTrans.gameObject.SetActive(true);
        }
        else
        {
            // With nothing summoned the collected title is hidden and the unsummoned title moves
            // to the top.
            m_colletedTitleTrans.gameObject.SetActive(false);
            m_uncolletedTitleTrans.localPosition = Vector3.zero;
        }

        float initY = m_uncolletedTitleTrans.localPosition.y - 102f;

        if (m_unsummonItemList.Count > 0)
        {
            SortUnsummonItems();

            for (int i = 0; i < m_unsummonItemList.Count; ++i)
            {
                y = initY - (i / 2) * 150f;

                if (i % 2 == 0)
                {
                    m_unsummonItemList[i].transform.localPosition = new Vector3(-196f, y, 0);
                }
                else
                {
                    m_unsummonItemList[i].transform.localPosition = new Vector3(196f, y, 0f);
                }
            }

            m_uncolletedTitleTrans.gameObject.SetActive(true);
        }
        else
        {
            m_uncolletedTitleTrans.gameObject.SetActive(false);
        }

        // Shows the owned count over owned plus unowned, e.g. 5/12.
        m_amountLabel.text = string.Format("{0}/{1}", m_summonedItemList.Count, m_summonedItemList.Count + m_unsummonItemList.Count);
        UpdateRedPoint();
    }

    /// <summary>
    /// The panel's red point is on when any summoned slot shows its own red point or any unsummoned
    /// entry's slider is full.
    /// </summary>
    private void UpdateRedPoint()
    {
        for (int i = 0; i < m_summonedItemList.Count; ++i)
        {
            if (m_summonedItemList[i].m_slotCS.m_redPoint.activeSelf == true)
            {
                m_redPoint.SetActive(true);
                return;
            }
        }
        for (int i = 0; i < m_unsummonItemList.Count; ++i)
        {
            if (m_unsummonItemList[i].m_slider.value >= 1.0f)
            {
                m_redPoint.SetActive(true);
                return;
            }
        }
        m_redPoint.SetActive(false);
    }

    /// <summary>
    /// Only the summon reply is handled; a nonzero code shows the server's error text.
    /// </summary>
    private void NetworkProc(KKProtocol.RspMsgCntx msgCntx)
    {
        switch (msgCntx.msgType)
        {
            case ProtocolId.E_CHARACTER_SUMMON_1408:
                if (msgCntx.code != 0)
                {
                    ErrSC kkErrMsg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(kkErrMsg.msg);
                }
                else
                {
                    // Invoke looks the method up by name 0.01 seconds later, so renaming
                    // DoSummonSuccProc breaks this call without a compile error.
                    Invoke("DoSummonSuccProc", 0.01f);
                }
                break;
            default:
                break;
        }
    }
}
