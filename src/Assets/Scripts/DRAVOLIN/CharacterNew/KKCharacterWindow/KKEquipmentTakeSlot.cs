/*
 * An equipment slot that, when clicked, opens KKChooseEquipmentWindow for the card and index given
 * to SetInfo. Index 1 opens the fruit list with LeftTakeFinish as the confirm callback; any other
 * index opens the carry list with RightTakeFinish.
 */
using UnityEngine;
using protocol;
using KKNetworkProtocol;

public class KKEquipmentTakeSlot : KKUIItemBaseSlot {


	private  Card    m_cardInfo;
	private  int     m_itemIndex;


	//新增加的字段
	public KKCharacterShowPanel m_showPanel;

	public void SetInfo(Card card,int itemIndex){

		m_cardInfo    = card;
		m_itemIndex   = itemIndex;

	}

	public override void ClickHandler(){
		
		if (m_itemIndex == 1) {
			KKChooseEquipmentWindow.Create(KKChooseEquipmentWindow.EquipmentType.E_FRUIT, m_showPanel.LeftTakeFinish, null, m_cardInfo,m_itemIndex);
		} else {
			KKChooseEquipmentWindow.Create(KKChooseEquipmentWindow.EquipmentType.E_CARRY_ITEM, m_showPanel.RightTakeFinish, null, m_cardInfo,m_itemIndex);
		}
		
	}

}
