/*
 * List entry that links to one destination and opens it when clicked. Create takes an NPC id.
 * Three fixed ids stand for special features and get a fixed label and icon; they are always
 * unlocked. Any other id is looked up as an NPC and then as that NPC's area to fill the labels and
 * icon. The lock state set in Create decides whether the entry is greyed out and whether OnClick
 * opens the destination or shows a locked message.
 */
using UnityEngine;
using LocalDataProto;
using protocol;
using KKNetworkProtocol;

public class KKShowInfoItem : MonoBehaviour {

	public UISprite m_areaIcon;
	public UISprite m_iconBg;
	public UISprite m_itemBg;
	public UILabel m_areaNameLabel;
	public UILabel m_npcNameLabel;

	private KKLocalPMAreaInfo m_areaInfo;
	private KKLocalNpc m_npcInfo;
	private int m_npcId;

	public LOCKTYPE m_lockType;
	public enum LOCKTYPE {
		E_LOCK,
		E_UNLOCK,
	}

	public void Create(int npcId) {
		m_npcId = npcId; 
		// The special branches leave m_npcInfo null and m_npcNameLabel untouched. OnClick never
		// reads m_npcInfo for these ids because it tests the id first.
		if (npcId == 400000001) {//四王
			m_areaNameLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
			m_areaNameLabel.text = Localization.Get("PVE_FOUR");
			m_areaIcon.spriteName = npcId.ToString();
			m_areaIcon.MakePixelPerfect ();
			m_lockType = LOCKTYPE.E_UNLOCK;

		} else if (npcId == 400000002) {//彩蛋
			m_areaNameLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
			m_areaNameLabel.text = Localization.Get("CAPSULE_EGG");
			m_areaIcon.spriteName = npcId.ToString();
			m_areaIcon.MakePixelPerfect ();
			m_lockType = LOCKTYPE.E_UNLOCK;

		} else if (npcId == 400000003) {//竞技场
			m_areaNameLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
			m_areaNameLabel.text = Localization.Get("ACTIVITY_TITLE_128");
			m_areaIcon.spriteName = "SH_Icon_Champion";
			m_areaIcon.MakePixelPerfect ();
			m_lockType = LOCKTYPE.E_UNLOCK;

		} else {
			KKLocalNpc npcInfo = KKSceneDataMgr.SharedInstance().GetNpcInfo(npcId);
			KKLocalPMAreaInfo areaInfo = KKSceneDataMgr.SharedInstance().GetAreaInfo(npcInfo.m_areaId);

			m_areaInfo = areaInfo;
			m_npcInfo = npcInfo;
			m_areaNameLabel.text = areaInfo.m_areaName + " :";
			m_npcNameLabel.text = npcInfo.m_name;
			m_areaIcon.spriteName = areaInfo.m_areaIcon;
			m_areaIcon.MakePixelPerfect();
			
			// Both the area's chapter and the NPC itself must be unlocked; either one still locked
			// greys the icon, icon background and entry background.
			if (KKInstanceDataMgr.SharedInstance().IsChapterUnLock(m_areaInfo.m_id) &&
			    KKInstanceDataMgr.SharedInstance().IsNpcUnLock(m_npcInfo.m_id)) {
				m_lockType = LOCKTYPE.E_UNLOCK;
			}
			else {
				m_areaIcon.SetGray();
				m_iconBg.SetGray();
				m_itemBg.SetGray();
				m_lockType = LOCKTYPE.E_LOCK;
			}
		}
	}

	/// <summary>
	/// Unity sends OnClick to this object. Before a destination opens, the item-info window is
	/// hidden if it exists, and only otherwise the backpack window.
	/// </summary>
	private void OnClick() {
		if (m_lockType == LOCKTYPE.E_UNLOCK) {
			if (KKShowItemInfoWindow.GetInstance() != null) {
				KKShowItemInfoWindow.GetInstance().gameObject.SetActive(false);
			}
			else if (KKBackpackWindow.GetInstance() != null) {
				KKBackpackWindow.GetInstance().gameObject.SetActive(false);
			}
			if (m_npcId == 400000001) {
				KKSingleton<KKUIDataMgr>.Instance.OpenUI(OpenUIStyle.OPENUI_FOURKINGS);
			} else if (m_npcId == 400000002) {
				KKSingleton<KKUIDataMgr>.Instance.OpenUI(OpenUIStyle.OPENUI_EGG);
			} else if (m_npcId == 400000003) {
				KKSingleton<KKUISystem>.Instance.ShowUI("KKActivity");
			}
			else {
				KKInstancePrepareWindow.Create(m_npcInfo);
			}
		}
		else {
			KKPopupWindow.ShowPopupWindow(Localization.Get("LOCK_CHAPTER"));
		}
	}
}
