/*
 * Shows a window where the player picks cards of one kind to hand in for a task. Create loads the
 * prefab and calls Show, which fills the grid with the player's cards of the given cardId after
 * removing any card that sits in the PvE team or the real PvP team. Confirm passes the ids in
 * m_cardSerdIdList to KKTaskController.CompleteTask with the main task's data, and cancel puts the
 * player state back to Normal; both then destroy the window.
 */
using UnityEngine;
using System.Collections.Generic;
using protocol;
using TorvoNia;

/// <summary>
/// 提交精灵界面
/// </summary>
public class KKTaskSubmitWindow : MonoBehaviour {

	public GameObject m_cardItem;	//卡片原型
	public UIGrid m_cardItemNode;	//卡片展示父节点
	public UILabel m_submitNumLabel;	//提交精灵数量
	public GameObject m_cancelBtn;	//取消按钮
	public GameObject m_confirmBtn;	//确定按钮
	public GameObject m_tipsEff;

	private int m_taskId;	//任务id

	/// <summary>
	/// Show sets this from count; here it only feeds the label text.
	/// </summary>
	public int m_needCount = 0;	//当前需要提交的精灵

	/// <summary>
	/// Nothing in this class adds to this list, so Confirm refuses to submit until it is filled
	/// from outside.
	/// </summary>
	public List<long> m_cardSerdIdList = new List<long> {	//选中的卡片服务器ID表

	};
	/// <summary>
	/// Start runs after Create has already called Show, so the buttons get their listeners once the
	/// cards are listed.
	/// </summary>
	void Start() {
		UIEventListener.Get (m_cancelBtn).onClick = CancelListen;
		UIEventListener.Get (m_confirmBtn).onClick = ConfirmListen;
	}
	void OnEnable() {
	}
	void OnDisable() {
	}
	

	/// <summary>
	/// 弹出任务提交界面
	/// </summary>
	/// <param name="cardId">精灵图鉴ID</param>
	/// <param name="count">提交精灵的数量，0为不需要显示该精灵</param>
	/// <param name="taskId">任务id</param>
	public static void Create(int cardId, int count, int taskId) {
		GameObject task = Instantiate (Resources.Load ("CityPrefab/Task/TaskSubmitWindow_UI Root")) as GameObject;
		task.transform.localPosition = new Vector3(0, -500, 0);
		task.transform.localScale = Vector3.one;
		task.SetActive(true);
		task.GetComponent<KKTaskSubmitWindow> ().Show (cardId, count, taskId);
	}

	/// <summary>
	/// 显示该界面
	/// </summary>
	/// <param name="cardId">精灵图鉴ID</param>
	/// <param name="count">提交精灵的数量，0为不需要显示该精灵</param>
	/// <param name="taskId">任务id</param>
	void Show(int cardId, int count, int taskId) {
		m_taskId = taskId;
		m_needCount = count;
		m_submitNumLabel.text = string.Format(Localization.Get ("SUBMIT_PET_NUM"), count);

		// With cardId 0 only the count label is set: no cards are listed and the tips effect stays
		// as it is.
		if (cardId != 0) {
			List<Card> cardList = new List<Card>();//查询出该卡的所有
			// Copies the manager's list so the removals below do not touch it.
			for(int i=0;i<KKCharacterDataMgr.SharedInstance().GetPbCardList(cardId).Count;i++)
			{
				cardList.Add(KKCharacterDataMgr.SharedInstance().GetPbCardList(cardId)[i]);
			}
			KKTeamsData.TeamInfo teamInfo = KKTeamsData.SharedInstance().GetPveTeamInfo();
			List<Card> pveCardCharacterId = new List<Card>();
			for (int i=0;i<teamInfo.m_heroList.Count;i++) {
				long index = teamInfo.m_heroList[i+1];
				if(index > 0)
				{
					pveCardCharacterId.Add(KKCharacterDataMgr.SharedInstance().GetPbCharacter(index));
				}
			}
			// Collects cards that are also in the PvE team, matched by id.
			List<Card> tempCardList = new List<Card>();
			for(int i=0;i<cardList.Count;i++)
			{
				for(int j=0;j<pveCardCharacterId.Count;j++)
				{
					if(cardList[i].id == pveCardCharacterId[j].id)
					{
						tempCardList.Add(cardList[i]);
					}
				}
			}
			// Walking backwards keeps Remove from skipping entries; with ids [5,7,9] and 7 in the
			// team, cardList ends as [5,9].
			for (int i = cardList.Count - 1; i >= 0; i--) {
				for (int j = 0; j < tempCardList.Count; j++) {
					if(cardList[i].id == tempCardList[j].id) {
						cardList.Remove(cardList[i]);
						break;
					}
				}
			}
			tempCardList.Clear ();
			// Same filtering again for the real PvP team; tempCardList was cleared so PvE matches
			// do not carry over.
			List<Card> pvpCardCharacterId = new List<Card>();
			for (int index=0;index<KKTeamsData.SharedInstance().GetRealPvpTeamCardList().Count;index++) {
				pvpCardCharacterId.Add(KKTeamsData.SharedInstance().GetRealPvpTeamCardList()[index]);
			}
			for (int i=0;i<cardList.Count;i++) {
				for( int j=0;j<pvpCardCharacterId.Count;j++) {
					if(cardList[i].id == pvpCardCharacterId[j].id) {
						tempCardList.Add(cardList[i]);
					}
				}
			}
			for(int x=cardList.Count-1;x>=0;x--) {
				for(int y=0;y<tempCardList.Count;y++) {
					if(cardList[x].id == tempCardList[y].id) {
						cardList.Remove(cardList[x]);
						break;
					}
				}
			}
			// Each card left gets its own item built from the m_cardItem prototype.
			for (int i=0; i < cardList.Count; i++) {
				GameObject card = GameObject.Instantiate(m_cardItem);
				card.transform.parent = m_cardItemNode.transform;
				card.transform.localPosition = Vector3.zero;
				card.transform.localScale = Vector3.one;
				card.SetActive(true);
				KKTaskSubmitCardItem cardItem = card.GetComponent<KKTaskSubmitCardItem>();
				cardItem.Create(cardList[i]);
			}
			// Makes the grid lay out the new items.
			m_cardItemNode.repositionNow = true;

			if (KKCityTaskWindow.getInstance ().MainTask.model.questId ==200100004) {
				m_tipsEff.SetActive(true);
			}
		}
	}

	void CancelListen(GameObject go) {
		KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.Normal;
		Destroy(this.gameObject);
	}

	void ConfirmListen(GameObject go) {
		if(m_cardSerdIdList == null || m_cardSerdIdList.Count <= 0) {
			KKPopupWindow.ShowPopupWindow(Localization.Get ("No_Choice_Pet"));
			return;
		}
		TaskData taskData = KKCityTaskWindow.getInstance().MainTask.data;
		Singleton<KKTaskController>.GetInstance().CompleteTask(taskData, false, m_cardSerdIdList);
		Destroy (this.gameObject);
	}
}
