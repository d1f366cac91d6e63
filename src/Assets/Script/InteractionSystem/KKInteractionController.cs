/*
 * Interaction-button variant that exposes its latest awakened instance through the static
 * Instance.
 */
using UnityEngine;

public class KKInteractionController : KKInteractionBase
{
	public static KKInteractionController Instance
	{
		get;
		private set;
	}

	protected override void OnAwake()
	{
		base.OnAwake();
		KKInteractionController.Instance = this;
	}
}
