/*
 * Shows a countdown on a city reward button, filled from KKGetHeroData or later through SetTime.
 * The button hides itself when the remaining time is -1. Awake sends clicks to an activity UI and
 * stores a static instance for Instance(); OnDestroy clears it. Update counts elapsed real time
 * down in whole seconds, and ShowLeftTime shows either claimable text, a day count, or an HH:MM:SS
 * clock.
 */
using UnityEngine;


public class KKCityRewardBtn : MonoBehaviour {

	public UILabel m_tips;
	public UILabel m_time;
	public UISprite m_backgound;

	/// <summary>
	/// Seconds left on the countdown; -1 means the button is hidden.
	/// </summary>
	private int m_leftTime;
	private float m_currentTime;
	/// <summary>
	/// A Time.realtimeSinceStartup timestamp of the last decrement, which Update compares against.
	/// </summary>
	private float m_lastTime;
	private static KKCityRewardBtn m_self;



	public KKCityRewardBtn()
	{
	}

	void Awake()
	{
		UIEventListener.Get(this.gameObject).onClick = this.HandleOnClickCb;
		m_self = this;
	}

	// Use this for initialization
	void Start () 
	{
		if(KKGetHeroData.GetInstance().m_getHeroRemainTime == -1)
		{
			this.gameObject.SetActive(false);
		}else
		{
			m_lastTime = KKGetHeroData.GetInstance().m_getHerolastTime;
			m_leftTime = KKGetHeroData.GetInstance().m_getHeroRemainTime;
			if(KKGetHeroData.GetInstance().m_id == 2)
			{
				m_backgound.spriteName = "reward_getPk";
			}else if(KKGetHeroData.GetInstance().m_id == 7)
			{
				m_backgound.spriteName = "reward_getKb";
			}

			ShowLeftTime(m_leftTime);
		}
	}


	void OnDestroy()
	{
		m_self = null;
	}


	// Update is called once per frame
	void Update () 
	{
		m_currentTime = Time.realtimeSinceStartup;
		if(m_currentTime - m_lastTime >= 1 && m_leftTime > 0)
		{
			// Takes off only whole seconds, then resets the timestamp to now. For example, 1.4 s
			// elapsed removes 1 from m_leftTime.
			m_leftTime -= (int)(m_currentTime - m_lastTime);
			m_lastTime = Time.realtimeSinceStartup;
			ShowLeftTime(m_leftTime);
		}
	}


	public static KKCityRewardBtn Instance()
	{
		return m_self;
	}

	public void HandleOnClickCb(GameObject go)
	{
		KKSingleton<KKUIDataMgr>.Instance.OpenUI(OpenUIStyle.OPENUI_ACTIVITY_HAPPLY);
	}

	private void ShowLeftTime(int lefttime)
	{
		int HOUR = 60 * 60;
		int MINUTE = 60;
		int DAY = 24 * 60 * 60;
		int hleftsec =  0;
		int dayleft = 0;
		int hour = 0;
		int minute = 0;
		int sec =0;
		// Splits seconds into parts. For example, 90061 gives dayleft 1 with 3661 left over, which
		// becomes hour 1, minute 1, sec 1.
		dayleft = lefttime / DAY;
		hleftsec = lefttime - dayleft * DAY;

		hour = hleftsec / HOUR;
		hleftsec = hleftsec - hour * HOUR;
		minute = hleftsec / MINUTE;
		sec = hleftsec - minute * MINUTE;

		// Once the time runs out, the clock is hidden and the tips label shows the claimable text
		// instead.
		if(lefttime <= 0)
		{
			if(m_time.gameObject.activeSelf)
			{
				m_time.gameObject.SetActive(false);
			}
			if(!m_time.gameObject.activeSelf)
			{
				m_tips.gameObject.SetActive(true);
			}
			m_tips.text = Localization.Get("TASK_CANGET");
			return;
		}

		if(dayleft > 0)
		{
			if(m_time.gameObject.activeSelf)
			{
				m_time.gameObject.SetActive(false);
			}
			if(!m_time.gameObject.activeSelf)
			{
				m_tips.gameObject.SetActive(true);
			}

			// Adds one to count any partial day. For example, 90061 seconds shows 2 days.
			m_tips.text = string.Format(Localization.Get("LEFT_DAYS"), dayleft+1);
		}else
		{
			if(!m_time.gameObject.activeSelf)
			{
				m_time.gameObject.SetActive(true);
			}
			if(m_time.gameObject.activeSelf)
			{
				m_tips.gameObject.SetActive(false);
			}
			// Under a day it shows a zero-padded clock. For example, 3725 shows 01:02:05.
			m_time.text = string.Format("{0:D2}:{1:D2}:{2:D2}", hour, minute, sec);
		}
	}

	/// <summary>
	/// lasttime must be a realtimeSinceStartup value for Update's comparison to work. Only types 2
	/// and 7 change the sprite. The labels are not refreshed here; that happens on the first Update
	/// after a second has passed.
	/// </summary>
	public void SetTime(int lefttime, float lasttime, int type)
	{
		m_lastTime = lasttime;
		m_leftTime = lefttime;
		if(m_leftTime == -1)
		{
			this.gameObject.SetActive(false);
		}else
		{
			this.gameObject.SetActive(true);
		}

		if(type == 2)
		{
			m_backgound.spriteName = "reward_getPk";
		}else if(type == 7)
		{
			m_backgound.spriteName = "reward_getKb";
		}
	}
}
