/*
 * Last-in, first-out stack backed by a List, with the top at the end of the list and m_top
 * tracking its count.
 */
using System.Collections.Generic;
using UnityEngine;

public class KKStack<T>
{
	/// <summary>
	/// Every method here keeps this equal to the list's count.
	/// </summary>
	private int m_top;

	private List<T> m_dataList = new List<T>();

	public int GetStackSize()
	{
		return this.m_top;
	}

	public void Push(T data)
	{
		this.m_dataList.Add(data);
		this.m_top++;
	}

	public T Pop()
	{
		// Popping an empty stack throws rather than returning a default value.
		if (this.m_top == 0)
		{
			throw new UnityException("the stack is empty");
		}
		this.m_top--;
		T result = this.m_dataList[this.m_top];
		this.m_dataList.RemoveAt(this.m_top);
		return result;
	}

	public void Remove(T data)
	{
		// Removes the first equal element anywhere in the stack, not just the top; no match
		// changes nothing.
		if (this.m_dataList.Remove(data))
		{
			this.m_top--;
		}
	}

	public void Remove(int index)
	{
		// Out-of-range indexes are ignored silently.
		if (index >= 0 && index < this.m_top)
		{
			this.m_dataList.RemoveAt(index);
			this.m_top--;
		}
	}

	public bool Swap(int src, int dest)
	{
		bool result;
		if (src < this.m_top && src >= 0 && dest < this.m_top && dest >= 0 && src != dest)
		{
			T value = this.m_dataList[src];
			this.m_dataList[src] = this.m_dataList[dest];
			this.m_dataList[dest] = value;
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	public bool IsEmpty()
	{
		return (this.m_top == 0) ? true : false;
	}

	public void Clear()
	{
		this.m_top = 0;
		this.m_dataList.Clear();
	}

	public List<T> GetDataList()
	{
		// Returns the live internal list; adding or removing through it leaves m_top unchanged.
		return this.m_dataList;
	}

	public T GetTop()
	{
		if (this.m_top == 0)
		{
			throw new UnityException("the stack is empty");
		}
		return this.m_dataList[this.m_top - 1];
	}
}
