/*
 * Shows a story text window loaded from a Resources prefab and kept across scene loads; the most
 * recently started instance is held in a static reference. On Start it tweens the tips panel's
 * alpha to 1 over two seconds, shows the text label and, once the label is taller than 500, moves
 * it toward a point 50 units higher. Calling DestroyDramaWindow or clicking the cover background
 * runs a one-second panel tween whose finish destroys the window and then runs the callback given
 * to CreateDramaWindow.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class KKDramaWindow : MonoBehaviour {

	public UIPanel m_tipsPanel;
	
	public UILabel m_context;

	private static KKDramaWindow m_self;

	public Callback m_finishedCallback;

	public GameObject m_coverBackGround;

	public static KKDramaWindow GetInstance()
	{
		return m_self;
	}

	// Use this for initialization
	void Start () 
	{
		m_self = this;
        DontDestroyOnLoad(this.gameObject);
		ShowTipsPanel();
        UIEventListener.Get(m_coverBackGround).onClick = CoverBgListen;
	}

	/// <summary>
	/// Reuses the held window if there is one, only reactivating it and swapping in the new
	/// callback; otherwise it instantiates the prefab, whose Start then stores it as the instance.
	/// </summary>
	public static void CreateDramaWindow(Callback finishedCallback)
	{
		if (m_self != null)
		{
			m_self.gameObject.SetActive(true);
			m_self.m_finishedCallback = finishedCallback;
		}
		else
		{
			GameObject prefab = (GameObject)GameObject.Instantiate(Resources.Load("Story/DramaWindow_UI Root"));
			prefab.transform.localScale = Vector3.one;
			prefab.SetActive(true);
			prefab.GetComponent<KKDramaWindow>().m_finishedCallback = finishedCallback;
		}
	}
	
	void ShowTipsPanel()
	{
		NGUIPanelTweenAlpha tweenAlpha = m_tipsPanel.gameObject.AddComponent<NGUIPanelTweenAlpha>();
		tweenAlpha.m_toAlpha = 1f;
		tweenAlpha.m_time = 2f;
		tweenAlpha.m_uiPanelCS = m_tipsPanel;
		Invoke("ShowContext", 0f);
	}

	void ShowContext()
	{	
		m_context.gameObject.SetActive(true);
		StartCoroutine("MoveTextLabel");
	}
	
	IEnumerator MoveTextLabel()
	{
		while(true)
		{
			// Checks once a second, and the loop ends after the first move, so the label is moved
			// at most once per coroutine run.
			yield return new WaitForSeconds(1f);
			if (m_context.height > 500)
			{
				KKMoveTowards.Create(m_context.gameObject, 200f, 0f, new Vector3(m_context.transform.localPosition.x, m_context.transform.localPosition.y + 50f, 0f), null, true);
				break;
			}
		}
	}
	public void DestroyDramaWindow()
	{
		Invoke("DelayDestroyDramaWindow", 0f);
	}

	/// <summary>
	/// The tween's finish callback is DestroyPanel, so the window object is destroyed before the
	/// stored callback runs.
	/// </summary>
	void DelayDestroyDramaWindow()
	{
		NGUIPanelTweenAlpha tweenAlpha = m_tipsPanel.gameObject.AddComponent<NGUIPanelTweenAlpha>();
		tweenAlpha.m_time = 1f;
		tweenAlpha.m_uiPanelCS = gameObject.GetComponent<UIPanel>();
		tweenAlpha.m_finishedCallback = DestroyPanel;
	}

	void DestroyPanel()
	{
		GameObject.Destroy(gameObject);
		if (m_finishedCallback != null)
		{
			m_finishedCallback();
		}
	}

	private void CoverBgListen(GameObject go)
	{
		DelayDestroyDramaWindow();
	}
}
