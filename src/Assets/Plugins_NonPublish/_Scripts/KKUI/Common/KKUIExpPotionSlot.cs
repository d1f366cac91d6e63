/*
 * Runs an experience-potion slot that uses up one potion per tap, or keeps using them while held.
 * The m_eatingCallBack must approve each use. The label counts down the copies left.
 */
using UnityEngine;
using System.Collections;

public class KKUIExpPotionSlot : KKUIItemBaseSlot
{
    /// <summary>
    /// Counts potions used so far; it never exceeds GetItemAmount.
    /// </summary>
    public int m_eatingCount;
	UIDragScrollView m_dragScrollView;
    public BoolCallback<KKUIExpPotionSlot> m_eatingCallBack;

    public override void Init()
    {
        base.Init();
        m_eSlotType = KKUIItemBaseSlot.SlotType.E_TYPE_EXP_POTION;
		m_dragScrollView = GetComponent<UIDragScrollView>();
    }

    public override void ClickHandler()
    {
        // Example: amount 5 and two already used show 3 left; a third approved use shows 2.
        if (!IsEmpty() && m_eatingCount < GetItemAmount() && m_eatingCallBack(this))
        {
            m_eatingCount++;
            SetAmountLabelText(GetItemAmount()-m_eatingCount);
        }
    }

    public static KKUIExpPotionSlot CreateByInfo(protocol.ItemMsg itemInfo)
    {
        GameObject go = Instantiate(Resources.Load("Backpack/UIExpPotionSlot")) as GameObject;
        KKUIExpPotionSlot slot = go.GetComponent<KKUIExpPotionSlot>();
        slot.Create(itemInfo);

        return slot;
    }

	public override void OnPressDown ()
	{
		OnPressProc(true);
	}

	public override void OnPressUp ()
	{
		OnPressProc(false);
	}

	void OnPressProc(bool isPress)
	{
		if (isPress)
		{
			// Restarting by string name cancels any running repeat before starting a new one.
			StopCoroutine("DoLongpressProc");
			StartCoroutine("DoLongpressProc");
		}
		else
		{
			StopCoroutine("DoLongpressProc");
			// Drag scrolling is turned back on at release, having been disabled while the repeat
			// ran.
			m_dragScrollView.enabled = true;
		}
	}

	void OnDragProc(GameObject go, Vector2 delta)
	{
		StopCoroutine("DoLongpressProc");
	}

	IEnumerator DoLongpressProc()
	{
		// After a 0.3 s hold, one use fires every 0.1 s. Holding for 1 s gives about 8 uses.
		yield return new WaitForSeconds(0.3f);
		m_dragScrollView.enabled = false;
		while(true)
		{
			ClickHandler();
			yield return new WaitForSeconds(0.1f);
		}
	}

    /// <summary>
    /// Overrides the base handler with an empty body.
    /// </summary>
    public override void LongPressed( KKUIItemBaseSlot slot, bool isHilited )
    {
        
    }
}
