/*
 * Shows one main-task row in the task list. On Start it fills its reward node with icons built
 * from the task's drop table. ResetView picks the button look from the task state. Clicking the
 * row sends it to the window's main task panel, and both action buttons start pathfinding for the
 * task and close the window. GetLockString builds the unlock-requirement text for a task id.
 */
using protocol;
using LocalDataProto;
using TorvoNia;
using UnityEngine.Events;
using UnityEngine;

	
	public class KKMainTaskItem : KKTaskItem
	{
		
		public UISprite 	m_lockSprite;
		public UILabel 	m_lockText;
		public UISprite 	m_clickSprite;
		
		/// <summary>
		/// The base click handling runs first; the panel is updated only while the controller has a
		/// view open.
		/// </summary>
		public override void OnClick (GameObject obj)
		{
			base.OnClick(obj);
			
			if(KKTaskController.GetInstance().view != null)
			{
				KKTaskController.GetInstance().view.m_mainTaskPanel.ShowTastInfo(this);
			}
		}
		public override void Start()
		{
			base.Start();
			
			this.GetRewardItem();
		}
		
		/// <summary>
		/// Makes one icon prefab under the reward node for each entry in the task's drop list,
		/// scaled to 0.7, carrying that entry's item id and amount. Icons are greyed when the task
		/// state is 2.
		/// </summary>
		void GetRewardItem()
		{
			KKTaskModel taskInfo = null;
			if(this.m_data != null) 
				taskInfo = KKTaskModelManager.GetInstance().Get(this.m_data.taskId);
			
			int dropId = taskInfo.questDrop;
			
			KKLocalItemDrop dropItem = KKItemDataMgr.SharedInstance().GetDropInfo(dropId);
			
			for (int i = 0; i < dropItem.m_dropInfoList.Count; i++)
			{
				GameObject itemChild = GameObject.Instantiate(Resources.Load("Windows/KKItemIcon")) as GameObject; 
				
				itemChild.transform.parent = this.m_rewardItemNode.transform;
				itemChild.transform.localPosition = Vector3.zero;
				itemChild.transform.localScale = new Vector3(0.7f, 0.7f, 0);
				
				KKRegnRun itemIcon = itemChild.GetComponent<KKRegnRun>();
				
				KKUIItemBaseItem item = new KKUIItemBaseItem();
				 
				ItemMsg pbitem = new ItemMsg();
				pbitem.itemId = dropItem.m_dropInfoList[i].m_itemId;
				KKLocalItemInfo itemInfo = KKItemDataMgr.SharedInstance().GetLocalItemInfo(dropItem.m_dropInfoList[i].m_itemId);
				pbitem.itemCount = dropItem.m_dropInfoList[i].m_amount;
				
				item.m_pbItem = pbitem;
				item.m_iconName = "test01";
				item.m_localItem = itemInfo;
				
				itemIcon.m_itemData = item;
				itemIcon.CreateIconSet();
		
				// 判断领取状态
				if(m_data.state == 2)
				{
					itemChild.transform.Find("UIItemIconSet(Clone)").GetComponent<KKUIItemIconSet>().SetIconGray();
					itemChild.transform.Find("BgSprite").GetComponent<UISprite>().SetGray();
				}
			}
			// This flag asks the reward grid to lay out the children that were just added.
			m_rewardItemNode.repositionNow = true;
		}
		protected override void OnBtnClick_DoComponent (GameObject obj)
		{			
			KKTaskController.GetInstance().TaskPathFinding(this.data);
			KKTaskWindow.GetInstance().CloseWindow(null);
		}
		protected override void OnBtnClick_Running(GameObject obj)
		{
			KKTaskController.GetInstance().TaskPathFinding(this.data);
			KKTaskWindow.GetInstance().CloseWindow(null);
		}
		public override bool ResetView ()
		{
			if (!base.ResetView())
				return false;
			
			// Only states 0 and 2 change the button; any other state keeps whatever the base left
			// before ChangeContext runs.
			switch (this.m_data.state)
			{
			case (0):
				KKTaskBtn.setBtnActive(this.m_taskBtn.gameObject, 0);
				break;
				
			case (2):
				KKTaskBtn.setBtnActive(this.m_taskBtn.gameObject, 2);
				this.SetLockState();
				break;
			}
			
			this.ChangeContext();
			return true;
		}
		
		void SetLockState()
		{
			base.transform.Find("ItemFrame").GetComponent<UISprite>().SetGray();
			base.transform.Find("Reward/Bg").GetComponent<UISprite>().SetGray();
		}
		 
		/// <summary>
		/// An unknown id gives the "cannot be opened" text. For example, a prerequisite quest named
		/// X plus questNeedLv 10 yields "need to complete "X" and character level 10".
		/// </summary>
		public static string GetLockString(int taskId)
		{
			KKTaskModel data = KKTaskModelManager.GetInstance().Get(taskId);
			if(data == null)
				return "不可开启。";
			
			string result = "需";
			int num = 0;
			int new_taskid = data.preQuestId;
			int level = data.questNeedLv;
			if(new_taskid > 0)
			{
				KKTaskModel new_taskData = KKTaskModelManager.GetInstance().Get(new_taskid);
				if(new_taskData != null)
				{
					result += "完成\"" + new_taskData.questName + "\"";
					++ num;
				}
			}
			if(level > 0)
			{
				// num counts the clauses already written, so the "and" joiner appears only when a
				// prerequisite quest name came first.
				if(num > 0)
				{
					result += "和";
				}
				result += "角色等级" + level + "级";
				++ num;
			}
			return result;
		}
	}
