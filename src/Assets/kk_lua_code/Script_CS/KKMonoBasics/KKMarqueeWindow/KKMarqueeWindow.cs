/*
 * Plays queued marquee messages one at a time. Create instantiates or reactivates the window and
 * then queues text. StartMarquee turns the head of the queue into a scrolling KKMarqueeItem and
 * then stops itself, and the item restarts it through SecondStartMarquee once it has scrolled off.
 * When the queue is empty and no item remains, the background is hidden. The window's camera is
 * turned off while a battle scene is open.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class KKMarqueeWindow : MonoBehaviour
{

	public GameObject m_marqueeItem;
	public GameObject m_marqueeNode;
	public static KKMarqueeWindow m_self;
	public List<string> m_marqueeContentList = new List<string>();
	public GameObject m_marqueeBackGround;

	private GameObject maquee;
	private Camera m_camera;

	public static KKMarqueeWindow GetInstance()
	{
		return m_self;
	}

	void OnDestroy()
	{
		m_self = null;
		Messenger.RemoveListener(KKMacro.CST_BATTLE_OPEN_SCENE,DoOpenBattleSceneEvent);
		Messenger.RemoveListener(KKMacro.CST_BATTLE_CLOSE_SCENE,DoCloseBattleSceneEvent);
	}

	void Awake()
	{
		m_self = this;
		m_camera = transform.root.GetComponentInChildren<Camera>();
	}

	// Use this for initialization
	void OnEnable ()
	{
		StartCoroutine("StartMarquee");
		Messenger.AddListener(KKMacro.CST_BATTLE_OPEN_SCENE,DoOpenBattleSceneEvent);
		Messenger.AddListener(KKMacro.CST_BATTLE_CLOSE_SCENE,DoCloseBattleSceneEvent);
	}
	
	void DoOpenBattleSceneEvent()
	{
		m_camera.enabled = false;
	}
	
	void DoCloseBattleSceneEvent()
	{
		m_camera.enabled = true;
	}
	
	IEnumerator StartMarquee()
	{
		while(true){
			if(m_marqueeContentList.Count > 0)
			{
				CancelInvoke("Hide");

				m_marqueeBackGround.SetActive(true);
				m_marqueeBackGround.transform.localPosition = new Vector3(0,150,0);
				maquee = GameObject.Instantiate(m_marqueeItem) as GameObject;
				maquee.transform.parent = m_marqueeNode.transform;
				// The item starts at x = 250 and removes itself past -(250 + label width). A
				// 100-wide label therefore travels 600 units, which takes 300 frames at 2 units
				// per frame.
				maquee.transform.localPosition = new Vector3(250,-7,0);
				maquee.transform.localScale = Vector3.one;
				maquee.SetActive(true);
				maquee.GetComponentInChildren<UILabel>().text = m_marqueeContentList[0];
		
				// After dequeuing, the loop stops itself by name, so only one item scrolls at a
				// time until that item calls SecondStartMarquee.
				m_marqueeContentList.Remove(m_marqueeContentList[0]);
				//删除携程重启携程
				StopCoroutine("StartMarquee");
			}else if(m_marqueeContentList.Count == 0 && maquee == null){
				CancelInvoke("Hide");
				Invoke("Hide",0);
			}
			yield return true;
		}
	}

	public void SecondStartMarquee()
	{
		StartCoroutine("StartMarquee");
	}

	void Hide()
	{
		m_marqueeBackGround.SetActive(false);
	}

	void _AddTipContent(string content)
	{
		m_marqueeContentList.Add(content);
	}

	/////////////////////////////////////////////////
	/// <summary>
	/// 通过这个static变量初始化所有的东西
	/// </summary>
	public static void Create(string content , int repeat)
	{
		if(GetInstance() == null)
		{
			GameObject go= (GameObject)GameObject.Instantiate(Resources.Load("CommonWindows/MarqueeWindow_UI Root"));
			go.transform.localPosition=new Vector3(0,5000,0);
			go.transform.localScale = Vector3.one;
			AddTipContent(content , repeat);
		}
		else//有实例化就更新全局变量
		{
			GetInstance().gameObject.SetActive(true);
			AddTipContent(content , repeat);
		}

		if(KKBattleEntityManager.GetInstance()!=null){
			GetInstance().m_camera.enabled = false;
		}
	}

	public static void AddTipContent(string content , int repeat)
	{
		// A repeat of 0 or 1 queues the text once, and n greater than 1 queues it n times. A
		// negative repeat queues nothing, and nothing is queued when no instance exists.
		if(repeat == 0)
		{
			if(m_self != null)
			{
				m_self._AddTipContent(content);
			}
		}
		else if(repeat >= 1)
		{
			for(int i=0 ; i<repeat ; i++)
			{
				if(m_self != null)
				{
					m_self._AddTipContent(content);
				}
			}
		}
	}
}
