/*
 * List row for choosing which battle character an item is used on, or which character to switch in
 * when no item is given. Create loads the prefab, places it under the parent and calls Show. Show
 * fills the base row, sets the status icon and, when an enemy is given, sets an up or down arrow
 * from element matchups. A click then does one of three things: it uses the item at once, hands
 * off to the enclosing window's skill panel, or shows a tip. Using the item destroys the whole
 * window root.
 */
using KKNetworkProtocol;
using LocalDataProto;
using protocol;
using UnityEngine;

public class KKUICharacterItemUsingListItem : KKUICharacterListItem
{
	private KKCharacterEntity m_currEntity;
	private KKUIItemBaseItem m_currItemInfo;
	private KKCharacterEntity m_enemyEntity;
	private KKCharacterEntity m_batonEntity;
	public UISprite m_upDownSprite;

    public override void OnClickHandler()
    {
        // With an item, the action depends on the item's battle use type; E_BATTLE and unknown
        // types do nothing.
        if (m_currItemInfo != null)
        {
                KKItem.BattleUseType useType = (KKItem.BattleUseType)m_currItemInfo.m_localItem.m_useType;

                
                switch (useType)
                {
                    case KKItem.BattleUseType.E_HP_PP:
                        // The item is used straight away when the HP cover type is positive or the
                        // PP cover type is 2; otherwise the root window's skill panel is opened
                        // with this entity and item, and the flow continues there.
                        if (m_currItemInfo.m_localItem.m_medicineEffectInfo.m_hpCoverType > 0 || 
                            m_currItemInfo.m_localItem.m_medicineEffectInfo.m_ppCoverType == 2)
                        {
                            m_currEntity.UseItem(m_currItemInfo, KKItem.BattleUseType.E_HP_PP);
                            Destroy(transform.root.gameObject);
                        }
                        else
                        {
                            KKUICharacterUseItemWindow window = transform.root.GetComponent<KKUICharacterUseItemWindow>();
                            window.ShowSkillPanel(m_currEntity, m_currItemInfo);
                        }
                        break;
                    case KKItem.BattleUseType.E_STATUS:
                        m_currEntity.UseItem(m_currItemInfo, KKItem.BattleUseType.E_STATUS);
                        Destroy(transform.root.gameObject);
                        break;
                    case KKItem.BattleUseType.E_BATTLE:
                        break;

                    default:
                        break;
                }
        }
		else
		{
            // Without an item the row acts as a switch choice: picking the character already in
            // play only shows a tip.
            if (m_currEntity == KKBattleEntityManager.GetCurrPlayerEntity())
            {
                KKPopupWindow.ShowPopupWindow(Localization.Get("BATTLE_TIP_0019"));
            }
            else
            {
                KKUICharacterChangeWindow window = transform.root.GetComponent<KKUICharacterChangeWindow>();
                window.ShowSkillPanel(m_currEntity, null, m_enemyEntity);
            }
        }
    }

	public void Show(KKCharacterEntity entity, KKUIItemBaseItem itemInfo, KKCharacterEntity enemyEntity)
	{
		base.Show(entity);
		m_currEntity = entity;
		m_currItemInfo = itemInfo;
		m_enemyEntity = enemyEntity;

		// Zero HP gets a fixed status sprite; otherwise the sprite name is built from the debuff
		// id, or is empty when that id is not positive.
		if (entity.GetCurrHp() == 0)
		{
			SetStatusSprite("spe_status_3006");
		}
		else
		{
			int statusId = entity.FindExpceptionDebufferType();
			if (statusId > 0)
				SetStatusSprite(string.Format("spe_status_{0}", statusId));
			else
				SetStatusSprite(string.Empty);
		}

		// Without an enemy the arrow sprite is left in whatever state the prefab has.
		if (m_enemyEntity != null)
		{
			// Both values start at 1, so with no skills, or only class-type-3 skills, the arrow is
			// hidden. checkNeedUp keeps the last factor computed and the loop stops at the first
			// factor above 1; any factor below 1 is kept in checkNeedDown. Example: factors 0.5
			// then 1 end with up=1 and down=0.5, giving arrow_down; factors 1 then 2 stop with
			// up=2, giving arrow_up.
			float checkNeedUp = 1f;
			float checkNeedDown = 1f;

			for (int i = 0; i < m_currEntity.m_activeSkillInfoList.Count; ++i)
			{
				if (m_currEntity.m_activeSkillInfoList[i].m_classType == 3)
				{
					continue;
				}

				checkNeedUp = KKPMElementCntx.GetElementFactor(
					(KKPMElementType)m_currEntity.m_activeSkillInfoList[i].m_elementType,
					m_enemyEntity.GetElement1(),
					m_enemyEntity.GetElement2(),
					m_enemyEntity.IsExistBuffer(KKCharacterBuffer.BuffType.Foresight));

				if (checkNeedUp > 1f)
				{
					break;
				}
				else if (checkNeedUp < 1f)
				{
					checkNeedDown = checkNeedUp;
				}
			}

			m_upDownSprite.gameObject.SetActive(true);

			if (checkNeedUp > 1f)
			{
				m_upDownSprite.spriteName = "arrow_up";
			}
			else if (checkNeedDown < 1f)
			{
				m_upDownSprite.spriteName = "arrow_down";
			}
			else
			{
				m_upDownSprite.gameObject.SetActive(false);
			}
		}
	}

	public static KKUICharacterItemUsingListItem Create(KKCharacterEntity entity, KKUIItemBaseItem itemInfo, Transform parent)
	{
		return Create(entity, itemInfo, parent, null);
	}

	public static KKUICharacterItemUsingListItem Create(KKCharacterEntity entity, KKUIItemBaseItem itemInfo, Transform parent, KKCharacterEntity enemyEntity)
	{
		GameObject go = Instantiate(Resources.Load("Characters/UICharacterItemUsingListItem")) as GameObject;

		go.transform.parent = parent;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		// Lets drags that start on this row move the surrounding NGUI scroll view.
		go.AddComponent<UIDragScrollView>();

		KKUICharacterItemUsingListItem scriptItem = go.GetComponent<KKUICharacterItemUsingListItem>();

		scriptItem.Show(entity, itemInfo, enemyEntity);

		return scriptItem;
	}
}
