/*
 * Shows up to three interaction buttons that follow a target transform, and runs the callback
 * paired with whichever button is clicked. ShowInteractionBtn stores the callbacks, sets the
 * follow target to the given transform and picks each button's sprite from its InteractionType,
 * hiding any button given None. All three buttons share one click handler, which may first hide
 * them all and then dispatches by comparing the clicked object.
 */
using UnityEngine;

public class KKInteractionBase : KKShowControllerBase
{
	public enum InteractionType
	{
		None,
		Dialog,
		PickUpItem,
		TriggerEvent,
		Fishing,
		AddFriend,
		CheckPlayerInfo,
		InteractionVs,
		CheckPoint
	}

	public UISprite IntercationBtn1;

	public UISprite IntercationBtn2;

	public UISprite IntercationBtn3;

	private Callback m_Interaction1;

	private Callback m_Interaction2;

	private Callback m_Interaction3;

	/// <summary>
	/// Whether a click hides all buttons; every ShowInteractionBtn call sets it again.
	/// </summary>
	private bool m_isHide = true;

	protected override void OnAwake()
	{
		UIEventListener.Get(this.IntercationBtn1.gameObject).onClick = new UIEventListener.VoidDelegate(this.ClickIntercationBtn);
		UIEventListener.Get(this.IntercationBtn2.gameObject).onClick = new UIEventListener.VoidDelegate(this.ClickIntercationBtn);
		UIEventListener.Get(this.IntercationBtn3.gameObject).onClick = new UIEventListener.VoidDelegate(this.ClickIntercationBtn);
	}

	/// <summary>
	/// Button 2 is the main one and its type is required; buttons 1 and 3 default to None and so
	/// stay hidden unless given.
	/// </summary>
	public void ShowInteractionBtn(Transform showPoint, KKInteractionBase.InteractionType interactionType2, Callback interaction2 = null, KKInteractionBase.InteractionType interactionType1 = KKInteractionBase.InteractionType.None, Callback interaction1 = null, KKInteractionBase.InteractionType interactionType3 = KKInteractionBase.InteractionType.None, Callback interaction3 = null, bool isHide = true)
	{
		// For any type but PickUpItem, this overwrites the local position of the passed transform
		// to two units up.
		if (interactionType2 != KKInteractionBase.InteractionType.PickUpItem)
		{
			showPoint.localPosition = new Vector3(0f, 2f, 0f);
		}
		this.m_isHide = isHide;
		this.m_FollowTarget = showPoint;
		base.ResetPos();
		this.m_Interaction1 = interaction1;
		this.m_Interaction2 = interaction2;
		this.m_Interaction3 = interaction3;
		this.SetInteractionBtn(this.IntercationBtn1, interactionType1);
		this.SetInteractionBtn(this.IntercationBtn2, interactionType2);
		this.SetInteractionBtn(this.IntercationBtn3, interactionType3);
	}

	private void SetInteractionBtn(UISprite targetSprite, KKInteractionBase.InteractionType targerInteractionType)
	{
		if (targerInteractionType == KKInteractionBase.InteractionType.None)
		{
			targetSprite.gameObject.SetActive(false);
			return;
		}
		string interactionSpriteName = this.GetInteractionSpriteName(targerInteractionType);
		// Every named type maps to a sprite, so only a value outside the enum lands here; the
		// button then keeps its previous sprite and visibility.
		if (string.IsNullOrEmpty(interactionSpriteName))
		{
			return;
		}
		targetSprite.spriteName = interactionSpriteName;
		targetSprite.gameObject.SetActive(true);
	}

	private string GetInteractionSpriteName(KKInteractionBase.InteractionType interactionType)
	{
		string text = string.Empty;
		switch (interactionType)
		{
		case KKInteractionBase.InteractionType.Dialog:
			text = "dialog_bg";
			break;
		case KKInteractionBase.InteractionType.PickUpItem:
			text = "pickup_bg";
			break;
		case KKInteractionBase.InteractionType.TriggerEvent:
			text = "exclamation_bg";
			break;
		case KKInteractionBase.InteractionType.Fishing:
			text = "fishing_bg";
			break;
		case KKInteractionBase.InteractionType.AddFriend:
			text = "addfriend_bg";
			break;
		case KKInteractionBase.InteractionType.CheckPlayerInfo:
			text = "checkplayer_bg";
			break;
		case KKInteractionBase.InteractionType.InteractionVs:
			text = "vs_bg";
			break;
		case KKInteractionBase.InteractionType.CheckPoint:
			text = "make_point";
			break;
		}
		return text;
	}

	/// <summary>
	/// Passing false leaves the buttons as they are; ClickIntercationBtn passes m_isHide here.
	/// </summary>
	public void HideInteractionBtn(bool close = true)
	{
		if (!close)
		{
			return;
		}
		this.IntercationBtn1.gameObject.SetActive(false);
		this.IntercationBtn2.gameObject.SetActive(false);
		this.IntercationBtn3.gameObject.SetActive(false);
	}

	protected override void OnHide()
	{
		this.HideInteractionBtn(true);
	}

	private void ClickIntercationBtn(GameObject go)
	{
		// Hiding runs before the callback, so a callback that calls ShowInteractionBtn again can
		// show new buttons without them being hidden afterwards.
		this.HideInteractionBtn(this.m_isHide);
		if (go == this.IntercationBtn1.gameObject)
		{
			if (this.m_Interaction1 != null)
			{
				this.m_Interaction1();
			}
		}
		else if (go == this.IntercationBtn2.gameObject)
		{
			if (this.m_Interaction2 != null)
			{
				this.m_Interaction2();
			}
		}
		else if (go == this.IntercationBtn3.gameObject && this.m_Interaction3 != null)
		{
			this.m_Interaction3();
		}
	}
}
