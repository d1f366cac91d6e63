/*
 * Base list row that shows a character slot with a name, HP bar and HP text. NGUI's OnClick
 * message is forwarded to the virtual OnClickHandler, so subclasses decide what a click does. Show
 * must run before SetStatusSprite, since Show creates m_slotCS.
 */
using protocol;
using UnityEngine;

public class KKUICharacterListItem : MonoBehaviour
{
	public Transform m_slotsRoot;
	public KKUICharacterBaseSlot m_slotCS;
	public UILabel m_nameLabel;
	public UISlider	m_hpBarSprite;
	public UILabel m_hpLabel;

    public virtual void OnClickHandler()
    {
		
	}

	void OnClick()
	{
		OnClickHandler();
	}

	public void Show(Card cardInfo)
	{
		m_slotCS = KKUICharacterBaseSlot.Create(cardInfo, m_slotsRoot);
	}

	public virtual void Show(KKCharacterEntity entity)
	{
		m_slotCS = KKUICharacterBaseSlot.Create(entity.m_cardInfo, m_slotsRoot);
		// The slot's own collider is turned off, so clicks land on this row instead of on the
		// slot.
		KKUtils.SetBoxColliderUsable(m_slotCS.transform, false);
		m_slotCS.HideNameLabel(true);
		KKCharacterDataMgr.SetNameByQuality(entity.m_characterName, m_slotCS.GetQuality(), m_nameLabel);
        m_hpBarSprite.value = entity.GetHpLeftPercent();
        KKCharacterDataMgr.SetHpSlider(m_hpBarSprite, entity.GetHpLeftPercent());
        // Text reads current over default HP, e.g. 35/120.
        m_hpLabel.text = string.Format("{0}/{1}", entity.GetCurrHp(), entity.GetDefaultHp());
    }

	public void SetStatusSprite(string spriteName)
	{
		m_slotCS.SetStatusSprite(spriteName);
	}

	public static KKUICharacterListItem Create(Card cardInfo, Transform parent)
	{
		GameObject go = Instantiate(Resources.Load("Characters/UICharacterListItem")) as GameObject;

		go.transform.parent = parent;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;

		KKUICharacterListItem scriptItem = go.GetComponent<KKUICharacterListItem>();

		scriptItem.Show(cardInfo);

		return scriptItem;
	}
}
