/*
 * Detail panel for the selected main task, showing its description, its reward view and a claim
 * button. Selecting a row moves the highlight sprite from the previous row to the new one, then
 * stores the row's data and model and rebuilds the view. Clicking the button starts pathfinding
 * for the stored task and closes the task window.
 */
using protocol;
using UnityEngine;



	public class KKMainTaskPanel : MonoBehaviour
	{
		private TaskData m_data;
		private KKTaskModel m_model;
		
		public UILabel 	m_textLabel;
		public UIButton 	m_getAwardBtn;
		public GameObject 	m_awardGrid;
		
		public TaskData showData
		{
			get { return m_data; }
		}
		public bool isEmpty
		{
			get { return this.m_data == null; }
		}
		
		KKMainTaskItem	_prevItem = null;
		
		void Awake()
		{
			UIEventListener.Get(this.m_getAwardBtn.gameObject).onClick = OnGetAward;
		}
		
		void Update () 
		{
		}
		
		/// <summary>
		/// A null item clears the panel to placeholder text with a greyed, disabled button. An item
		/// that is not a main-task row returns false and leaves the panel unchanged.
		/// </summary>
		public bool ShowTastInfo(KKTaskItem taskItem)
		{
			if(taskItem == null)
			{
				m_textLabel.text = Localization.Get("TASK_TEXT_NULL");
				KKCommon.SetAllSpriteGray(this.m_getAwardBtn.gameObject, "RedPoint");
				this.m_getAwardBtn.isEnabled = false;
				return true;
			}
			
			KKMainTaskItem taskItem2 = taskItem as KKMainTaskItem;
			if(taskItem2 == null)
			{
				return false;
			}
			
			
			// Remembering the previous row keeps at most one click highlight visible.
			if(this._prevItem != null)
			{
				if (this._prevItem.m_clickSprite != null)
				{
					this._prevItem.m_clickSprite.gameObject.SetActive(false);
				}
				_prevItem = null;
			}
			if(taskItem2.m_clickSprite != null)
			{
				taskItem2.m_clickSprite.gameObject.SetActive(true);
			}
			_prevItem = taskItem2;
			
			
			
			return ShowTastInfo(taskItem.data, taskItem.model);
		}
		
		public bool ShowTastInfo(TaskData data, KKTaskModel model)
		{
			if(data == null)
				return false;
			// When no model is supplied, it is looked up by the task id.
			if(model == null)
				model = KKTaskModelManager.GetInstance().Get(data.taskId);
			
			m_data = data;
			m_model = model;
			
			ResetView();
			return true;
		}
		
		public void ResetView()
		{
			if(this.m_model == null || this.m_data == null)
				return ;
			
			this.m_textLabel.text = this.m_model.questDescription;
			
			
			// Old rewards are destroyed first so repeated selections do not stack award views.
			KKCommon.DestroyAllChildren(this.m_awardGrid.gameObject);
			GameObject awardObj = KKCommon.CreateAwardView(this.m_model.questDrop, 95, 0);
			awardObj.transform.parent = this.m_awardGrid.transform;
			awardObj.transform.localScale = new Vector3(1f, 1f, 1f);
			awardObj.transform.localPosition = new Vector3(0f, 0f, 0f);
			
			
			bool bBtnEnable = false;
			int btnType = 1;
			int state = this.m_data.state;
			// State 0 with progress 3 and target 5 gives a disabled type-1 button; at progress 5
			// it becomes enabled with type 3. State 1 gives a disabled type 2, and any other state
			// gives a disabled type 1.
			switch(state)
			{
			case(0):
				bool isEnd = this.m_data.progress >= this.m_data.target;
				bBtnEnable = isEnd;
				btnType = isEnd ? 3 : 1;					
				break;
			case(1):
				bBtnEnable = false;
				btnType = 2;
				break;
			default:
				bBtnEnable = false;
				btnType = 1;
				break;
			}
			
			this.m_getAwardBtn.isEnabled = bBtnEnable;
			KKTaskBtn.setBtnActive(this.m_getAwardBtn.gameObject, btnType);
			
			// Rewards and the button are greyed whenever the button is disabled, and restored when
			// it is enabled.
			if(!bBtnEnable)			
			{
				KKCommon.SetAllSpriteGray(awardObj, null);
				KKCommon.SetAllSpriteGray(this.m_getAwardBtn.gameObject, "RedPoint");
			}
			else
			{
				KKCommon.ResetAllSpriteGray(awardObj, null);
				KKCommon.ResetAllSpriteGray(this.m_getAwardBtn.gameObject, "RedPoint");
			}
		}
		
		public void OnGetAward(GameObject obj)
		{
			if(this.m_data == null)
				return ;
			KKTaskController.GetInstance().TaskPathFinding(this.m_data);
			KKTaskWindow.GetInstance().CloseWindow(null);
		}
		
	}
