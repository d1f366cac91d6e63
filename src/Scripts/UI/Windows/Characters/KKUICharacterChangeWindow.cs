/*
 * Lets the player pick a character to swap in during battle. Create loads the window prefab from
 * Resources, and Show stores the callbacks and adds one list item per entity to the grid.
 * ShowSkillPanel swaps the list for the skill panel, and Replace destroys the window and passes
 * the panel's current entity and the baton-pass entity to the confirm callback. Close runs the
 * cancel callback. A real-time PVP timeout destroys the window with no callback at all.
 */
using UnityEngine;
using System.Collections.Generic;


public class KKUICharacterChangeWindow : MonoBehaviour 
{
	public UIGrid m_gridCS;
	public GameObject m_closeBtn;
	
	public KKUICharacterUseItemSkillPanel m_skillPanelCS;
	
	public GameObject m_pmListPanel;
	public GameObject m_skillPanelCloseBtn;
	public GameObject m_skillPanelReplaceBtn;
	public Camera m_camera;
	private Callback<KKCharacterEntity,KKCharacterEntity> m_confirmCallBack ;
	private Callback m_cancelCallBack;
	private KKCharacterEntity m_batonPassEntity;
	
	private void Awake()
	{
		UIEventListener.Get(m_closeBtn).onClick = CloseWindow;
		
		UIEventListener.Get(m_skillPanelCloseBtn).onClick = CloseSkillPanel;
		UIEventListener.Get(m_skillPanelReplaceBtn).onClick = ReplaceEvent;

		// The listener added here is removed in OnDestroy, so a destroyed window is never called
		// back.
		Messenger.AddListener(KKMacro.RTP_OP_TIME_OUT, RealPvpOpTimeOutProc );
		
		m_camera.gameObject.AddComponent<KKUIPopupAnimation>();
	}
	
	private void OnDestroy()
	{
		Messenger.RemoveListener(KKMacro.RTP_OP_TIME_OUT, RealPvpOpTimeOutProc );
	}
	
	private void RealPvpOpTimeOutProc ( )
	{
		Destroy(gameObject);
	}
	
	public void CloseWindow(GameObject go)
	{
		// Unity's Destroy takes effect at the end of the frame, so the callback below still runs
		// on a live object.
		Destroy(gameObject);
		if(m_cancelCallBack != null)
		{
			m_cancelCallBack();
		}
	}
	
	public void ReplaceEvent(GameObject go)
	{
		Destroy(gameObject);
		if(m_confirmCallBack != null)
		{
			m_confirmCallBack(m_skillPanelCS.m_currEntity,m_batonPassEntity);
		}
	}
	
	public void Show (List<KKCharacterEntity> entityList,Callback<KKCharacterEntity,KKCharacterEntity> confirmCallBack,Callback cancelCallback, KKCharacterEntity enemyEntity, KKCharacterEntity batonPassEntity)
	{
		m_confirmCallBack = confirmCallBack;
		m_cancelCallBack = cancelCallback;
		m_batonPassEntity = batonPassEntity;
		
		// With a baton-pass entity the close button is hidden, so the player must confirm a
		// replacement instead of cancelling.
		if(m_batonPassEntity != null)
			m_closeBtn.SetActive(false);
		
		for(int i=0;i<entityList.Count;++i)
		{
			KKUICharacterItemUsingListItem listItem = KKUICharacterItemUsingListItem.Create(entityList[i], null,m_gridCS.transform, enemyEntity);
		}
		
		m_gridCS.repositionNow = true;
	}

	public void ShowSkillPanel(KKCharacterEntity entity,KKUIItemBaseItem itemInfo, KKCharacterEntity opponentEntity)
	{
		// A dead entity only raises a popup, and the list panel stays visible.
		if(entity.IsDead())
		{
			KKPopupWindow.ShowPopupWindow(Localization.Get("BATTLE_TIP_004"));
			return;
		}
		
		m_pmListPanel.SetActive(false);
		m_skillPanelCS.gameObject.SetActive(true);
		m_skillPanelCS.Show(entity, itemInfo, true, opponentEntity);
		
	}

	void CloseSkillPanel(GameObject go)
	{
		m_pmListPanel.SetActive(true);
		m_skillPanelCS.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// The shorter overloads pass null for the enemy and baton-pass entities.
	/// </summary>
	public static KKUICharacterChangeWindow Create ( List<KKCharacterEntity> entityList,Callback<KKCharacterEntity,KKCharacterEntity> confirmCallBack,Callback cancelCallback )
	{
		return Create(entityList,confirmCallBack,cancelCallback,null,null);
	}
	public static KKUICharacterChangeWindow Create ( List<KKCharacterEntity> entityList,Callback<KKCharacterEntity,KKCharacterEntity> confirmCallBack,Callback cancelCallback, KKCharacterEntity enemyEntity )
	{
		return Create(entityList,confirmCallBack,cancelCallback,enemyEntity,null);
	}
	public static KKUICharacterChangeWindow Create ( List<KKCharacterEntity> entityList,Callback<KKCharacterEntity,KKCharacterEntity> confirmCallBack,Callback cancelCallback, KKCharacterEntity enemyEntity, KKCharacterEntity batonPassEntity)
	{
		GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("CommonWindows/CharacterChangeWindow_UIRoot"));
		KKUICharacterChangeWindow cs = go.GetComponent<KKUICharacterChangeWindow>();
		cs.Show(entityList,confirmCallBack,cancelCallback,enemyEntity,batonPassEntity);
		return cs;
	}
}
