/*
 * Shows a full-screen lock window that survives scene loads for a set number of seconds, then
 * deactivates it. Create loads the prefab on first use, and its Awake sets the static instance
 * during Instantiate. Later calls reuse that instance, and Hide ends the lock early.
 */
using UnityEngine;

public class KKLockScreenWindow : MonoBehaviour
{
	//可选
	public float m_lockTime;

	private static KKLockScreenWindow m_self;

	private void Awake()
	{
		DontDestroyOnLoad(this.gameObject);
		m_self = this;
	}
	private void OnDestroy()
	{
		m_self = null;
	}

	public void StartLock(float lockTime)
	{
		this.m_lockTime = lockTime;
		this.gameObject.SetActive(true);
		// Cancelling first makes each call restart the timer: calling with 2 and then with 3 hides
		// the window 3 seconds after the second call.
		CancelInvoke("UnactiveWindow");
		Invoke("UnactiveWindow",lockTime);
	}

	//////////////////////////////////////////////
	/// <summary>
	/// 关闭这个锁屏窗口
	/// </summary>
   void UnactiveWindow()
	{
		CancelInvoke("UnactiveWindow");
		this.gameObject.SetActive(false);
	}
	

	
	/////////////////////////////////////////////////
	/// <summary>
	/// 通过这个static变量初始化所有的东西
	/// </summary>
	/// <param name="lockTime"></param>
	public static void Create(float lockTime)
	{
		if(lockTime>0)
		{
			if(m_self==null)//未赋值则实例化
			{
				GameObject go= GameObject.Instantiate(Resources.Load("CommonWindows/LockScreenWindow_UI Root")) as GameObject;
				go.transform.position=new Vector3(87,-1001,-1001);
					
				//这里已经赋予了m_self
				m_self.StartLock(lockTime);	
			}
			m_self.StartLock(lockTime);	
		}
	}
	
	public static void Hide(){
		if(m_self!=null){
			m_self.UnactiveWindow();
		}
	}
}
