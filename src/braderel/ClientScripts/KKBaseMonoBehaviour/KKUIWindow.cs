/*
 * Base window component that stores an integer window ID and offers an empty message handler that
 * derived windows can override.
 */
using System;
using UnityEngine;

// 窗口基类
public class KKUIWindow : MonoBehaviour
{
    protected int m_wndID;

	[HideInInspector]
	public int WndID { 
		get{
			return m_wndID;
		}
		set{
			m_wndID = value;
		}
	}

	public virtual void MsgProc(int msgID, UnityEngine.Object userData) {}
}
