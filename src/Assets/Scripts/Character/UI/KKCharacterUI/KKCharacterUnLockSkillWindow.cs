/*
 * Runs the replace-skill flow after a level-up, one unlocked skill at a time.
 * KKCharacterUnLockSkillData.IsUnLockSkill finds skills the level-up unlocked that a four-skill
 * card lacks, and opens KKCharacterUnLockSkillWindow with that queue. The window shows a
 * KKCharacterSkillUnlockSkillItem for the head of the queue. After a successful study-skill reply
 * it shows the next skill, or broadcasts the updated card, calls the finish callback and destroys
 * itself. KKCharacterLevelUpUnlockSkill processes a list of characters in turn, waiting for each
 * window's callback before checking the next.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using protocol;

using LocalDataProto;

public class KKCharacterUnLockSkillWindow : MonoBehaviour {

	public GameObject m_replaceItem;
	public GameObject m_replaceNode;

	public Card m_cardInfo;

	/// <summary>
	/// Assigned in Start and cleared in OnDestroy; GetInstance returns it.
	/// </summary>
	private static KKCharacterUnLockSkillWindow m_self;

	public Callback m_finishBack;

	/// <summary>
	/// Skills still waiting to be shown; the skill currently on screen has already been removed.
	/// </summary>
	public List<KKLocalCharacterGrowSkillInfo> m_unLockSkillList = new List<KKLocalCharacterGrowSkillInfo> ();

	public static KKCharacterUnLockSkillWindow GetInstance() {
		if (m_self == null) {
			m_self = new KKCharacterUnLockSkillWindow ();
		}
		return m_self;
	}

	void Start () {
		m_self = this;
	}

	void OnDestroy () {
		m_self = null;
	}

	void OnEnable () {
		Messenger.AddListener <KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
	}

	void OnDisable () {
		Messenger.RemoveListener <KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
	}

	/// <summary>
	/// Loads the window prefab from Resources, places it, and starts the queue.
	/// </summary>
	public static void Create (Card card, List<KKLocalCharacterGrowSkillInfo> unLockList, Callback finishUnLockSkill) {
		GameObject skillWindow = (GameObject)GameObject.Instantiate (Resources.Load("Characters/UnLockSkillWindow_UI Root"));
		skillWindow.transform.localPosition = new Vector3 (0, 500, -200);
		skillWindow.transform.localScale = Vector3.one;
		skillWindow.GetComponent<KKCharacterUnLockSkillWindow> ().Show (card, unLockList, finishUnLockSkill);
	}

	/// <summary>
	/// Copies the caller's list, so the removals in SetNextUnLockSkill leave the caller's list
	/// unchanged.
	/// </summary>
	private void Show (Card card, List<KKLocalCharacterGrowSkillInfo> unLockSkillList, Callback finishUnLockSkill) {
		m_finishBack = finishUnLockSkill;
		m_cardInfo = card;
		for (int i = 0; i < unLockSkillList.Count; i++) {
			m_unLockSkillList.Add (unLockSkillList [i]);
		}
		SetNextUnLockSkill (m_cardInfo);
	}

	/// <summary>
	/// Requires a non-empty queue. Shows the head skill, then removes it, so Count tells whether
	/// more remain after the current one.
	/// </summary>
	public void SetNextUnLockSkill (Card card) {
		m_cardInfo = card;
		GameObject skillItem = Object.Instantiate (m_replaceItem) as GameObject;
		skillItem.transform.parent = m_replaceNode.transform;
		skillItem.transform.localPosition = Vector3.zero;
		skillItem.transform.localScale = Vector3.one;
		skillItem.GetComponent<KKCharacterSkillUnlockSkillItem> ().Show (card, m_unLockSkillList [0].m_skillId);
		skillItem.SetActive (true);
		m_unLockSkillList.Remove (m_unLockSkillList [0]);
	}

	/// <summary>
	/// Reacts only to the study-skill reply while the window is enabled. A non-zero code shows the
	/// server error and leaves the current item open.
	/// </summary>
	void NetworkProc (KKNetworkProtocol.KKProtocol.RspMsgCntx msgCntx) {
		switch (msgCntx.msgType) {
		case KKNetworkProtocol.ProtocolId.E_STUDY_SKILL_1423:
			if (msgCntx.code == 0) {
				CardStudySkillSC sc = new CardStudySkillSC ();
				KKNetworkProtocol.KKProtocol.PBDeserialize<CardStudySkillSC> (sc, msgCntx.cmd);

				// Moves to the next step after 0.1 seconds.
				Invoke("DelaySetNextUnLockSkill", 0.1f);
			} else {
				ErrSC msg = KKNetworkProtocol.KKProtocol.GetErrorMsg (msgCntx.cmd);
				KKPopupWindow.ShowPopupWindow(msg.msg);
			}
			break;
		default:	
			break;
		}
	}

	/// <summary>
	/// Destroys the current item through its static reference. The next skill is shown for
	/// m_updateCardInfo, the card data held by KKCharacterUnLockSkillData.
	/// </summary>
	void DelaySetNextUnLockSkill () {
		if (m_unLockSkillList.Count > 0) {
			Destroy(KKCharacterSkillUnlockSkillItem.m_self.gameObject);
			GetInstance().SetNextUnLockSkill(KKCharacterUnLockSkillData.GetInstance().m_updateCardInfo);
		} else {
			if (KKCharacterWindow.GetInstance () != null) {
				Messenger.Broadcast<Card> (KKMacro.CST_CHARACTER_EAT_EXP, KKCharacterUnLockSkillData.GetInstance().m_updateCardInfo);
			}
			if (m_finishBack != null) {
				m_finishBack ();
			}

			Destroy (this.gameObject);
		}
	}
}

public class KKCharacterUnLockSkillData {

	private static KKCharacterUnLockSkillData m_self;

	public List<KKLocalCharacterGrowSkillInfo> unLockSkillIdList = new List<KKLocalCharacterGrowSkillInfo>();

	/// <summary>
	/// Read by the window and the item when they move on or finish; not assigned in the shown code.
	/// </summary>
	public Card m_updateCardInfo;

	public static KKCharacterUnLockSkillData GetInstance() {
		if (m_self == null) {
			m_self = new KKCharacterUnLockSkillData();
		}
		return m_self;
	}

	/// <summary>
	/// Only a card with exactly four skills can open the window. Unlocked skills the card already
	/// has are dropped. Example: unlocks [A,B] and the card holds B. At i=1, B is removed and i--
	/// keeps the index on the next element, leaving [A]; the window opens and the method returns
	/// true.
	/// </summary>
	public static bool IsUnLockSkill (int oldCardLv, Card card, Callback finishUnLockSkill) {
		List<KKLocalCharacterGrowSkillInfo> tmpUnLockSkillInfoList = KKCharacterDataMgr.SharedInstance().GetUnLockCardLevelUpSkillList (oldCardLv, card);
		if (KKCharacterDataMgr.SortSkill(card.skills).Count == 4) {
			for (int i = 0; i < tmpUnLockSkillInfoList.Count; i++) {
				for (int j = 0; j < KKCharacterDataMgr.SortSkill(card.skills).Count; j++) {
					if (tmpUnLockSkillInfoList[i].m_skillId == KKCharacterDataMgr.SortSkill(card.skills) [j].skillId) {
						tmpUnLockSkillInfoList.Remove(tmpUnLockSkillInfoList[i]);
						i--;
						break;
					}
				}
			}
			if (tmpUnLockSkillInfoList.Count > 0) {
				KKCharacterUnLockSkillWindow.Create(card, tmpUnLockSkillInfoList, finishUnLockSkill);
				return true;
			}

		} else {
			return false;
		}
		return false;
	}

	public static bool IsUnLockSkill (List<int> oldCardLvList, List<Card> cardList, Callback finishUnLockSkill) {

		return false;
	}
}

public class KKCharacterLevelUpUnlockSkill : MonoBehaviour {
	
	/// <summary>
	/// Pairs a card with its level before the level-up.
	/// </summary>
	public class CharacterInfo {
		public int m_oldLv;
		public Card m_cardInfo;
	}

	private bool m_isReplaceSkillFinished;

	public void Init(List<CharacterInfo> characterList) {
		StartCoroutine (CheckAndDoNow (characterList));
	}
	
	/// <summary>
	/// For each character, if a window opened, polls once per frame until ReplaceSkillFinishedCB
	/// sets the flag. After the last character it destroys its own host object.
	/// </summary>
	IEnumerator CheckAndDoNow (List<CharacterInfo> characterList) {
		int index = 0;
		while (index < characterList.Count) {
			if (KKCharacterUnLockSkillData.IsUnLockSkill(characterList[index].m_oldLv, characterList[index].m_cardInfo, new Callback(ReplaceSkillFinishedCB))) {
				m_isReplaceSkillFinished = false;
				while (true) {
					if (m_isReplaceSkillFinished) {
						break;
					}
					yield return null;
				}
			}
			index ++;
		}
		Destroy (gameObject);
	}

	private void ReplaceSkillFinishedCB() {
		m_isReplaceSkillFinished = true;
	}

	/// <summary>
	/// Creates an empty GameObject only to host the coroutine.
	/// </summary>
	public static void CheckAndDoReplaceSkill(List<CharacterInfo> characterList) {
		GameObject go = new GameObject();
		go.transform.position = Vector3.one;
		KKCharacterLevelUpUnlockSkill skill = go.AddComponent <KKCharacterLevelUpUnlockSkill>();
		skill.Init(characterList);
	}
}
