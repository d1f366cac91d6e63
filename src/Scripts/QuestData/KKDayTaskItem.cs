/*
 * Builds one task row and handles its clicks. ResetView clears and rebuilds the award view, shows
 * progress and the icon, then picks a button mode from the task state, the progress ratio and
 * whether the target can be jumped to. That mode decides whether the button is enabled, clickable
 * and grayed, and whether the ok sprite replaces it.
 */
using protocol;
using LocalDataProto;
using TorvoNia;
using UnityEngine.Events;
using UnityEngine;



	public class  KKDayTaskItem : KKTaskItem
	{
		public UIGrid 		m_awardGrid;


		/// <summary>
		/// Asks the controller to complete this task, then rechecks the red-point indicators.
		/// </summary>
		protected override void OnBtnClick_DoComponent (GameObject obj)
		{
			Debug.Log("OnBtnClick_DoComponent");			
			KKTaskController.GetInstance().CompleteTask(this.m_data, true, null);
			KKTaskController.GetInstance().CheckRedPoint();
		}
		protected override void OnBtnClick_Running(GameObject obj)
		{
			// Closes the task window only when the jump succeeds, so a failed jump leaves the list
			// open.
			if(KKTaskController.JumpToTaskTarget(this.model))
			{
				KKTaskWindow.GetInstance().CloseWindow(null);
			}
		}
		
		
		public override bool ResetView ()
		{
			// Returns false early, before touching awards or buttons, when the base reset fails.
			if(! base.ResetView())
				return false;
			this.ChangeContext();
			// Clears old award children first, so repeated resets don't stack award views.
			KKCommon.DestroyAllChildren(this.m_awardGrid.gameObject);
			GameObject awardObj = KKCommon.CreateAwardView(this.model.questDrop, 130, 1);
			awardObj.transform.parent = this.m_awardGrid.transform;
			awardObj.transform.localScale = new Vector3(1f, 1f, 1f);
			awardObj.transform.localPosition = this.m_awardGrid.transform.localPosition;
			
			
			int progress = this.m_data.progress;
			int target = this.data.target;
			// A target of zero or less yields 0 instead of dividing by zero; progress 3 and target
			// 5 give 0.6.
			float percent = target <= 0 ? 0f : (float) (progress) / target;
			if(this.progressLabel != null)
			{
				// The string "\\" is one backslash, so the label reads like 3\5.
				this.progressLabel.text = progress +  "\\" + target;
			}
			string iconName = KKTaskJump.getIconName(this.m_data);
			this.m_itemIcon.spriteName = iconName;
			
			
			bool bBtnEnable = false;
			int bntType = 1;
			int state = this.m_data.state;
			// State 0 enables the button in mode 3 once percent reaches 1, otherwise mode 1; state
			// 1 gives a disabled mode 2; any other state gives a disabled mode 1.
			switch(state)
			{
			case(0):
				bBtnEnable = true;
				bool isEnd = percent >= 1;
				bntType = isEnd ? 3 : 1;
				break;
			case(1):
				bBtnEnable = false;
				bntType = 2;
				break;
			default:
				bBtnEnable = false;
				bntType = 1;
				break;
			}
			
			if(!KKTaskController.ChechJump(this.model))
			{
				// Modes 2 and 3 survive a failed jump check, so tasks that reached their target
				// still show that; the rest drop to a disabled mode 0.
				if (bntType != 3 && bntType != 2)
				{
					bntType = 0;					
					bBtnEnable = false;
				}
			}
			
			this.m_taskBtn.isEnabled = bBtnEnable;
			KKTaskBtn.setBtnActive(this.m_taskBtn.gameObject, bntType);

			// Mode 0 turns off the collider and grays the background; every other mode turns the
			// collider back on and restores the atlas.
			if (bntType == 0)
			{
				// 解除界面按钮功能
				this.m_taskBtn.gameObject.transform.GetComponent<BoxCollider>().enabled = false;
				Transform background = this.m_taskBtn.gameObject.transform.Find("Background");
				if (background != null)
				{
					background.GetComponent<UISprite>().SetGray();
				}
			}
			else
			{
				this.m_taskBtn.gameObject.transform.GetComponent<BoxCollider>().enabled = true;
				Transform background = this.m_taskBtn.gameObject.transform.Find("Background");
				if (background != null)
				{
					background.GetComponent<UISprite>().ResetOriginAtlas();
				}
			}

			if (this.m_okSprite != null) 
			{
				// Mode 2 hides the button and shows the ok sprite in its place.
				bool bShowOk = bntType == 2; // 完成，还没领取奖励
				this.m_taskBtn.gameObject.SetActive(!bShowOk);
				this.m_okSprite.SetActive( bShowOk);
			}
		
			return true;
		}
		
	}
