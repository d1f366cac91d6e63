/*
 * Keeps a stack of UI windows under the KKUISystem parent transform and shows only the top one.
 * Creating a window pushes it, then hides and focuses out the previous top; closing the top window
 * shows and focuses in the one below. The static entry points forward to the instance set in Awake
 * and do nothing, or return false, before Awake or after OnDestroy. Messenger events drive
 * close-all, visibility and hide-top. The manager's own GameObject is deactivated when the stack
 * empties through a close and reactivated when a window is created.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class KKUIWindowMgr : MonoBehaviour
{
	public GameObject m_wndRoot;
	public Camera m_camera;

	//单例实例
	private static KKUIWindowMgr m_self;
	/// <summary>
	/// Holds the id of the current top window. It becomes E_WINDOW_ID_MAX when a close empties the
	/// stack or when CloseAll runs.
	/// </summary>
	public static KKWindowID m_staCurrWindowId;

    //窗口栈, 记录当前出现的所有窗口
    KKStack<KKUIWindow> m_wndStack = new KKStack<KKUIWindow>();

	/// <summary>
	/// Returns null before Awake or after OnDestroy.
	/// </summary>
	public static KKUIWindowMgr SharedInstance()
	{
		return m_self;
	}

	/// <summary>
	/// Integer division on the 1280x720 base: size 4 gives height 180 and width 320, and size 3
	/// gives 240 and 426. A size of 0 throws DivideByZeroException.
	/// </summary>
	public void SetUICameraSize(int size)
	{
		UIRoot root = GetComponent<UIRoot>();
		root.minimumHeight = 720/size;
		root.manualHeight = 720/size;
		root.maximumHeight = 720/size;
		root.manualWidth = 1280 / size;
		m_camera.orthographicSize = size;
	}

    public void ResetUICameraSize()
    {
        SetUICameraSize(4);
    }

	void Awake()
	{
        //设置单例
        m_self = this;

        //设置不销毁且不自动隐藏, 设置为隐藏根结点, 这样只有当有窗口存在(可见)的时候, 才显示控件
        DontDestroyOnLoad(gameObject);

		Resources.UnloadUnusedAssets();

		Messenger.AddListener(KKMacro.CST_UIWINDOW_CLOSE_ALL, CloseAll);
		Messenger.MarkAsPermanent(KKMacro.CST_UIWINDOW_CLOSE_ALL);

		Messenger.AddListener<bool>(KKMacro.CST_UIWINDOW_VISABLE, SetVisable);
		Messenger.MarkAsPermanent(KKMacro.CST_UIWINDOW_VISABLE);

		Messenger.AddListener<bool>(KKMacro.CST_UIWINDOW_HIDE_TOP_WINDOW, HideTopWindow);
		Messenger.MarkAsPermanent(KKMacro.CST_UIWINDOW_HIDE_TOP_WINDOW);

		// This must run before any window is created, because _CreateWindow parents new windows to
		// the parentTran set up here.
		KKSingleton<KKUISystem>.Instance.Init(GameObject.Find("Camera/ChildRoot").transform);

		// The root stays inactive until _CreateWindow pushes the first window.
		gameObject.SetActive(false);
	}

	// Use this for initialization
	void Start () {
        KKAppManager.SetCameraViewportRect(m_camera);
	}

    void TestCase_CreateWindowA()
    {
        GameObject go = (GameObject.Instantiate(Resources.Load("windows/WindowA")) as GameObject);

        if (!CreateWindow((int)KKWindowID.E_WINDOW_ID_STARTUP, go))
        {
            Debug.Log("Create WindowA failed");
            // Destroys the instantiated prefab when creation fails, so it does not stay in the
            // scene outside the stack.
            Destroy(go);
        }
    }

	void OnDestroy()
	{
		Messenger.RemoveListener(KKMacro.CST_UIWINDOW_CLOSE_ALL, CloseAll);
		Messenger.RemoveListener<bool>(KKMacro.CST_UIWINDOW_VISABLE, SetVisable);
		Messenger.RemoveListener<bool>(KKMacro.CST_UIWINDOW_HIDE_TOP_WINDOW, HideTopWindow);
		m_self = null;
	}

	//创建窗口
	private bool _CreateWindow(int wndID, GameObject go)
	{
		// A null go returns false and leaves the stack untouched. Otherwise any window with the
		// same id is closed first, so each id appears at most once. If that window was the top
		// one, the window below is briefly refocused and then hidden again below.
		if (go != null) {

            //先判断该窗口是否存在, 不存在则创建窗口, 查找该窗口到窗口栈, 将其删除, 再新建新的窗口放入栈
            _CloseWindow(wndID);

            //判断是否取得KKUIWindow类
            KKUIWindow wnd = go.GetComponent<KKUIWindow>();
            
            //不存在KKUIWindow结点, 添加该结点
			if (wnd == null) {
				wnd = go.AddComponent<KKUIWindow>();
			}

            if (wnd != null)
            {
                //添加新窗口结点
                go.transform.parent = KKSingleton<KKUISystem>.Instance.parentTran;
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                go.SetActive(true);

                //如果当前栈为非空, 将栈顶窗口设置为不可见
                if (m_wndStack.GetStackSize() > 0)
                {
                    //得到栈顶窗口
                    KKUIWindow top_wnd = m_wndStack.GetTop();
					// The old top gets FOCUSOUT before it is hidden, so only the new window is
					// visible.
					top_wnd.MsgProc((int)KKMsgID.E_MSG_ID_FOCUSOUT, null);
					top_wnd.gameObject.SetActive(false);
                }

				//入栈
				wnd.WndID = wndID;
				// The window is pushed before CREATE and FOCUSIN, so it is already the stack top
				// while it handles them.
				m_wndStack.Push(wnd);
				wnd.MsgProc((int)KKMsgID.E_MSG_ID_CREATE, null);
				wnd.MsgProc((int)KKMsgID.E_MSG_ID_FOCUSIN, null);

				m_staCurrWindowId = (KKWindowID)wndID;
                // Reactivates the root, which the _CloseWindow call above deactivates if replacing
                // the window emptied the stack.
                gameObject.SetActive(true);
				return true;
            }
        }

        return false;
    }

    public static bool CreateWindow(int wndID, GameObject go)
    {
        if (m_self != null)
        {
			// The broadcast is sent before creation, even when go is null and creation then fails.
			Messenger.Broadcast(KKMacro.CST_UIWINDOW_CREATE);
            return m_self._CreateWindow(wndID, go);
        }

        return false;
    }

	public static bool CreateWindow(KKWindowID wndID, GameObject go)
	{		
		return CreateWindow((int)wndID, go);
	}

    //关闭窗口
    private void _CloseWindow(int wndID)
    {
		// Searches from the bottom of the stack and removes only the first match. An unknown id
		// changes nothing.
		bool isTopClose = false;
        //去当前窗口栈中查找wndId(当前关闭的窗口栈顶是否是最上面的那个窗口)
        for (int i = 0; i < m_wndStack.GetDataList().Count; i++)
        {
            KKUIWindow wnd = m_wndStack.GetDataList()[i];

            //从窗口栈中删除与消息号相对应的窗口
            if (wnd.WndID == wndID)
            {
				//要删除的是否是最顶上的窗口
				if(i == m_wndStack.GetDataList().Count - 1)
				{
					isTopClose = true;
				}

				// The window is removed before CLOSE, so its handler sees a stack without it.
				// Object.Destroy takes effect at the end of the frame.
				m_wndStack.Remove(i);
				wnd.MsgProc((int)KKMsgID.E_MSG_ID_CLOSE, null);

				//销毁窗口
                UnityEngine.Object.Destroy(wnd.gameObject);

                break;
            }
        }

		if(isTopClose)
		{
			if(m_wndStack.GetStackSize() > 0)
			{
				KKUIWindow top_wnd = m_wndStack.GetTop();
				m_staCurrWindowId = (KKWindowID)top_wnd.WndID;
				top_wnd.gameObject.SetActive(true);
				top_wnd.MsgProc((int)KKMsgID.E_MSG_ID_FOCUSIN, null);
			}
			else
			{
				//delay send event, fix the bug that close startup window, open windows not visable until mouse hover.
				m_staCurrWindowId = KKWindowID.E_WINDOW_ID_MAX;
				// Invoke calls the method by name after 0.001 seconds, so the broadcasts happen
				// after this close call has returned.
				Invoke("DelayToSendTutorialMsg", 0.001f);
			}
		}

        if (IsEmpty())
        {
            gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// Sends three notifications after a close has emptied the stack. The tutorial-finished message
	/// carries null info.
	/// </summary>
	private void DelayToSendTutorialMsg()
	{
		Messenger.Broadcast(KKMacro.CST_UIWINDOW_EMPTY_BY_CLOSE);
		Messenger.Broadcast<LocalDataProto.KKTutorialInfo>(KKMacro.CST_FINISHED_TUTORIAL, null);
        Messenger.Broadcast(KKMacro.CST_FINISHED_WEAK_TUTORIAL);
	}

	public static void CloseWindow(KKWindowID wndID)
	{
		CloseWindow((int)wndID);
	}

	/// <summary>
	/// Removes and destroys the window like _CloseWindow. It does not restore the next window,
	/// update m_staCurrWindowId or deactivate the root when the stack empties.
	/// </summary>
	private void _DestroyWindow(int wndID)
	{
		for (int i = 0; i < m_wndStack.GetDataList().Count; i++)
		{
			KKUIWindow wnd = m_wndStack.GetDataList()[i];

			//从窗口栈中删除与消息号相对应的窗口
			if (wnd.WndID == wndID)
			{
				m_wndStack.Remove(i);
				wnd.MsgProc((int)KKMsgID.E_MSG_ID_CLOSE, null);

				//销毁窗口
				UnityEngine.Object.Destroy(wnd.gameObject);

				break;
			}
		}
	}

	public static void DestroyWindowOnly(KKWindowID wndID)
	{
		if(m_self != null)
		{
			m_self._DestroyWindow((int)wndID);
		}
	}

	public static void CloseWindow(int wndID)
	{
		if(m_self != null)
		{
			m_self._CloseWindow(wndID);
		}
	}

	//判断当前窗口栈中是否有指定窗口
	private bool _IsExist(int wndID)
	{
		// Linear scan; true on the first matching id.
		foreach(KKUIWindow wnd in m_wndStack.GetDataList()){
			if(wnd.WndID == wndID)
			{
				return true;
			}
		}
		return false;	
	}

    //关闭所有窗口
    private void CloseAll()
    {
        // Sends CLOSE to each window from bottom to top. DestroyImmediate removes the objects
        // before UnloadUnusedAssets runs. The stack is cleared only after the loop, so the list is
        // not changed while it is being iterated. The root's active state is left unchanged.
        for (int i = 0; i < m_wndStack.GetDataList().Count; i++)
        {
            KKUIWindow wnd = m_wndStack.GetDataList()[i];
			wnd.MsgProc((int)KKMsgID.E_MSG_ID_CLOSE, null);
            DestroyImmediate(wnd.gameObject);
        }

        m_wndStack.Clear();

		//卸载无用资源
		Resources.UnloadUnusedAssets();

		m_staCurrWindowId = KKWindowID.E_WINDOW_ID_MAX;
    }

    //设置可见
    private void SetVisable(bool visable)
    {
        // Showing activates the root only while windows exist. Hiding always deactivates it. The
        // windows' own active states are left unchanged.
        if (visable)
        {
            if (!IsEmpty())
            {
               gameObject.SetActive(visable);
            }
        }
        else
        {
            gameObject.SetActive(visable);
        }
    }

    private void HideTopWindow(bool hide)
    {
        if (m_wndStack.GetStackSize() > 0)
        {
            //得到栈顶窗口
            KKUIWindow top_wnd = m_wndStack.GetTop();

            // An empty stack makes this a no-op. Unhiding restores the current id and sends
            // FOCUSIN, but hiding sends no FOCUSOUT.
            if (!hide)
            {
				m_staCurrWindowId = (KKWindowID)top_wnd.WndID;
                top_wnd.gameObject.SetActive(true);
				top_wnd.MsgProc((int)KKMsgID.E_MSG_ID_FOCUSIN, null);
            }
            else
            {
                top_wnd.gameObject.SetActive(false);
            }
		}
	}

    //判断窗口栈是否为空
    public bool IsEmpty()
    {
        if (m_wndStack.GetStackSize() <= 0)
        {
            return true;
        }

        return false;
    }
}
