/*
 * Runs queued callbacks one at a time. Pushing into an empty list invokes the callback at once.
 * Later pushes wait until FinishToNext drops the finished head and invokes the next one.
 */
using System.Collections.Generic;
using TorvoNia;

	
	public class KKEventQueue : Singleton<KKEventQueue>
	{
		public delegate bool DEvent();
		protected List<DEvent> list = new List<DEvent>();
		
		public int Size()
		{
			return list.Count;
		}
		public int Push(DEvent e)
		{
			if(e == null)
				return 0;
			list.Add(e);
			// A size of 1 means the queue was empty, so only then is the new head started;
			// otherwise the running head stays untouched.
			int size = Size();
			if(size == 1)
			{
				ActionFrist();
			}
			return size;
		}
		public bool FinishToNext()
		{
			int size = Size();
			if(size <= 0)
				return false;
			list.RemoveAt(0);
			return ActionFrist();
		}
		
		protected bool ActionFrist()
		{
			int size = Size();
			if(size <= 0)
				return false;
			DEvent e = list[0];
			// The callback's bool result is ignored, and the head stays in the list until
			// FinishToNext removes it.
			e.Invoke();
			return true;
		}
	}
