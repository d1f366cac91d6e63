/*
 * Another interaction-button variant that exposes its latest awakened instance through static
 * Instance.
 */
using UnityEngine;

public class KKSelfInteractionContrtller : KKInteractionBase
{
	public static KKSelfInteractionContrtller Instance
	{
		get;
		private set;
	}

	protected override void OnAwake()
	{
		base.OnAwake();
		KKSelfInteractionContrtller.Instance = this;
	}
}
