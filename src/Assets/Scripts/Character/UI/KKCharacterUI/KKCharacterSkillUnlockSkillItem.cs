/*
 * Shows one newly unlocked skill next to the card's current skills so the player can pick one to
 * replace. Confirm sends a study-skill request with the chosen replacement id. Cancel either moves
 * on to the next pending unlocked skill or closes the whole unlock window. Start wires both
 * buttons and plays a scale-in animation on m_camera. The static m_self lets the owning window
 * find and destroy the live item after the server replies.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using protocol;

using LocalDataProto;

public class KKCharacterSkillUnlockSkillItem : MonoBehaviour {

	public KKUICharacterReplaceSkillItem m_unLockSkill;
	
	private List<GameObject> m_skillItemList = new List<GameObject>();

	private Card m_cardInfo;


	public GameObject m_skillItem;
	public GameObject m_skillNode;

	public GameObject m_cancelBtn;
	public GameObject m_confirmBtn;

	public KKCharacterUnLockSkillWindow m_unLockSkillWindow;

	public GameObject m_camera;

	private bool m_canClick;

	public UILabel m_replaceLabel;

	/// <summary>
	/// Not assigned in this class; ConfirmListen treats 0 as "no skill chosen yet".
	/// </summary>
	public int m_replaceSkillId;

	private int m_studySkillId;

	/// <summary>
	/// Set in Start and cleared in OnDisable; KKCharacterUnLockSkillWindow.DelaySetNextUnLockSkill
	/// destroys the current item through it.
	/// </summary>
	public static KKCharacterSkillUnlockSkillItem m_self;

	void Start () {
		m_self = this;
		UIEventListener.Get (m_cancelBtn).onClick = CancelListen;
		UIEventListener.Get (m_confirmBtn).onClick = ConfirmListen;
		StartCoroutine ("ShowWindow");
	}

	void OnDisable () {
		m_self = null;
	}


	/// <summary>
	/// Removes any earlier rows, then creates one copy of m_skillItem under m_skillNode for each
	/// skill in the sorted list, and asks the UIGrid to lay them out again.
	/// </summary>
	public void Show(Card card, int unLockSkillId) {
		ClearSkillList ();
		m_cardInfo = card;
		m_studySkillId = unLockSkillId;
		m_unLockSkill.Create (unLockSkillId);
		KKLocalActiveSkillInfo skill = KKSkillDataMgr.SharedInstance().GetActiveSkillInfo(unLockSkillId);
		KKLocalCharacterInfo character = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(card.id);
		// The SKILL_MAX text receives the character name first and the unlocked skill name second.
		m_replaceLabel.text = string.Format (Localization.Get("SKILL_MAX"), character.m_name, skill.m_name);
		for (int i = 0; i < KKCharacterDataMgr.SortSkill (card.skills).Count; i++) {
			GameObject item = Object.Instantiate(m_skillItem) as GameObject;
			item.transform.parent = m_skillNode.transform;
			item.transform.localPosition = Vector3.zero;
			item.transform.localScale = Vector3.one;
			item.SetActive(true);
			KKUICharacterReplaceSkillItem otherSkillItem = item.GetComponent<KKUICharacterReplaceSkillItem>();
			otherSkillItem.Create(KKCharacterDataMgr.SortSkill(card.skills) [i].skillId);
			m_skillItemList.Add(item);
		}
		m_skillNode.GetComponent<UIGrid> ().repositionNow = true;
	}

	void ClearSkillList() {
		for (int i = 0; i < m_skillItemList.Count; i++) {
			// DestroyImmediate removes the old rows at once, before new rows are added to the same
			// grid.
			Object.DestroyImmediate(m_skillItemList[i]);
		}
		m_skillItemList.Clear ();
	}

	/// <summary>
	/// If skills are still queued, only this item is destroyed and the window shows the next one
	/// for its stored card. Otherwise the updated card is broadcast when it exists and a character
	/// window is open, the finish callback runs, and the whole window is destroyed.
	/// </summary>
	void CancelListen (GameObject go) {
		if (m_unLockSkillWindow.m_unLockSkillList.Count > 0) {
			Destroy (this.gameObject);
			KKCharacterUnLockSkillWindow.GetInstance().SetNextUnLockSkill(KKCharacterUnLockSkillWindow.GetInstance().m_cardInfo);
		} else {
			if (KKCharacterWindow.GetInstance () != null) {
				if (KKCharacterUnLockSkillData.GetInstance ().m_updateCardInfo != null) {
					Messenger.Broadcast<Card> (KKMacro.CST_CHARACTER_EAT_EXP, KKCharacterUnLockSkillData.GetInstance ().m_updateCardInfo);
				}
			}
			if (KKCharacterUnLockSkillWindow.GetInstance ().m_finishBack != null) {
				KKCharacterUnLockSkillWindow.GetInstance ().m_finishBack ();
			}
			Destroy (m_unLockSkillWindow.gameObject);
		}
	}

	void ConfirmListen (GameObject go) {
		if (m_replaceSkillId != 0) {
			CardStudySkillCS cs = new CardStudySkillCS ();
			cs.cardId = m_cardInfo.id;
			cs.studySkillId = m_studySkillId;
			cs.replaceSkillId = m_replaceSkillId;
			// The reply arrives through KKCharacterUnLockSkillWindow.NetworkProc.
			HttpMgr.HttpCmdRequest<CardStudySkillCS> (KKNetworkProtocol.ProtocolId.E_STUDY_SKILL_1423, cs, true);
		} else {
			KKPopupWindow.ShowPopupWindow(Localization.Get("PLEASE_REPLACE_SKILL"));
		}
	}

	/// <summary>
	/// Uses realtimeSinceStartup, so the animation is not affected by Time.timeScale. Scale grows
	/// from 0.2 at 8 per second and is clamped at 1.05 after about 0.11 s. It then shrinks at 1 per
	/// second and snaps to 1 after about 0.05 s.
	/// </summary>
	IEnumerator ShowWindow () {
		float elapsedTime = 0;
		float scaleSpeed1 = 8f;
		float scaleSpeed2 = 1f;

		m_camera.transform.localScale = new Vector3 (0.2f, 0.2f, 1f);

		float lastRealTime = 0;
		float deltaTime = 0;
		while (true) {
			lastRealTime = Time.realtimeSinceStartup;
			yield return null;
			deltaTime = Time.realtimeSinceStartup - lastRealTime;
			m_camera.transform.localScale += new Vector3(deltaTime * scaleSpeed1, deltaTime * scaleSpeed1, 1f);
			if (m_camera.transform.localScale.x >= 1.05f) {
				m_camera.transform.localScale = new Vector3(1.05f, 1.05f, 1f);
				break;
			}
		}
		while (true) {
			lastRealTime = Time.realtimeSinceStartup;
			yield return null;
			deltaTime = Time.realtimeSinceStartup - lastRealTime;
			m_camera.transform.localScale -= new Vector3(deltaTime * scaleSpeed2, deltaTime * scaleSpeed2, 1f);
			if (m_camera.transform.localScale.x < 1f) {
				m_camera.transform.localScale = Vector3.one;
				break;
			}
		}
		m_canClick = true;
	}
}
