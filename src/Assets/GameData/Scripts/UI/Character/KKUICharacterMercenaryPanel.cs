/*
 * Fills a UIGrid with one mercenary slot per local character. Each slot gets a data item pairing
 * the local info with a new Card that holds only the character's id, and the grid is then asked to
 * reposition.
 */
using LocalDataProto;
using protocol;

using System.Collections.Generic;
using UnityEngine;

public class KKUICharacterMercenaryPanel : MonoBehaviour
{
	public UIGrid m_gridCS;

	private void Start()
	{
		Show();
	}

	public void Show()
	{
		List <KKLocalCharacterInfo> characterList = KKCharacterDataMgr.SharedInstance().GetLocalCharacterList();

		for (int i = 0; i < characterList.Count; ++i)
		{
			GameObject go = Instantiate(Resources.Load("Characters/UICharacterMercenarySlot")) as GameObject;

			go.name = string.Format("slot{0}", i.ToString("d2"));
			go.transform.parent = m_gridCS.transform;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;

			KKUICharacterMercenarySlot slotCS = go.GetComponent<KKUICharacterMercenarySlot>();
			KKUICharacterBaseItem dataItem = new KKUICharacterBaseItem();

			// Only cardId is set on this Card, taken from the local m_id.
			Card serverCharacter = new Card();
			serverCharacter.cardId = characterList[i].m_id;

			dataItem.m_pbCharacter = serverCharacter;
			dataItem.m_localCharacter = characterList[i];
			slotCS.m_itemData = dataItem;
			slotCS.m_slotIndex = i;
			slotCS.CreateIconSet();
		}

		// NGUI lays out the new children on the grid's next update.
		m_gridCS.repositionNow = true;
	}
}
