/*
 * Shows a loading window while a scene loads. The static LoadingScene method records the scene
 * name and creates the window prefab. Start then begins loading that scene and runs a coroutine
 * that copies progress into the slider and the percent label each frame. Once progress reaches 1,
 * the window destroys itself. While the window is enabled, mStaIsLoadingNow is true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AsyncLoadingScene : MonoBehaviour
{
	AsyncOperation m_async;

	[HideInInspector]
	public float m_percent = 0;

	[HideInInspector]
	public static string m_staSceneName = string.Empty;

	[HideInInspector]
	public static AsyncLoadingScene m_instance;

	[HideInInspector]
    public float m_loadTimeThd = 60;

    float m_startTime = 0;

	public UILabel mTipLabel;

	bool m_isFail;

    public static bool mStaIsLoadingNow;

	void OnEnable()
	{
		mStaIsLoadingNow = true;
	}

	void OnDisable()
	{
		mStaIsLoadingNow = false;
	}

	void Awake()
	{
		Camera camera = transform.root.GetComponentInChildren<Camera>();
		KKAppManager.SetCameraViewportRect(camera);
	}

	// Use this for initialization
	void Start () 
	{
        m_loadTimeThd = 16;

        m_startTime = Time.time;
		StartCoroutine (loadScene ());
		m_instance = this;
		m_isFail = false;
		// Range excludes 8, so the tip key is one of LOADING_SCENE_TIP_1 through
		// LOADING_SCENE_TIP_7.
		int rand = UnityEngine.Random.Range(1, 8); // [inclusive, exclusive)
		mTipLabel.text = Localization.Get(string.Format("LOADING_SCENE_TIP_{0}", rand));
		StartCoroutine("OnProgress");
	}
	
	void OnDestroy()
	{
		m_instance = null;
	}

	IEnumerator OnProgress()
	{
		while (true)
		{

			if (m_async != null)
			{
				m_percent = m_async.progress;
			}
			else
			{
				m_percent = 0.0f;
			}

			//UI
			m_loadingPercent.value = m_percent;
			m_percentLabel.text = string.Format("{0}%", (int)(m_percent * 100));
			// The loop ends only when progress reaches 1; one more frame then passes before the
			// window is destroyed.
			if (m_percent >= 1.0f) break;
			//NOTICE:   return null;  = wait for updating (e.g. ProgressBar)
			yield return null;
		}
		yield return null;   
		GameObject.Destroy(gameObject);
	}

	IEnumerator loadScene()
	{
		m_async = SceneManager.LoadSceneAsync(m_staSceneName);
		yield return m_async;
	}

	public static GameObject LoadingScene(string name)
	{
		// The name has to be set before Instantiate, because the new window's Start reads it to
		// begin loading.
		m_staSceneName = name;
		GameObject loading = (GameObject.Instantiate(Resources.Load("Windows/LoadingSceneWindow")) as GameObject);

		loading.transform.position = new Vector3(0, 0, -999);

		loading.transform.localPosition = new Vector3(-999, -999, -999);

		return loading;
	}

	public UISlider m_loadingPercent;
	public UILabel m_percentLabel;
	public UITexture m_bgTex;
}
