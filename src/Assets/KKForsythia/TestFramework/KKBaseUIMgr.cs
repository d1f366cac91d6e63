/*
 * Base class whose five virtual lifecycle methods do nothing, for subclasses to override.
 */
using UnityEngine;

public class KKBaseUIMgr {

	public virtual void Init()
	{
		return;
	}

	public virtual void Open()
	{
		return;
	}

	public virtual void Reset()
	{
		return;
	}

	public virtual void Destroy()
	{
		return;
	}
	

	public virtual void Close()
	{
		return;
	}


}
