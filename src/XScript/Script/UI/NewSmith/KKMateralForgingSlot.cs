/*
 * Shows a forging material's remaining stock: while enabled it listens for a material-subtract
 * message carrying an item id, and on a match recomputes stock minus need, updates the amount
 * label and records the result in the smith panel's list.
 */
using UnityEngine;
public class KKMateralForgingSlot : KKUIItemBaseSlot
{
    public UILabel m_MateralNameLabel;
    private int m_currTempAmount;
    public int m_needmateralNum;
    private static KKMateralForgingSlot m_self;
    
    public override void Init()
    {
        base.Init();
    }

    public static KKMateralForgingSlot GeiInstance()
    {
        return m_self;
    }
    public override void Deinit()
    {
        base.Deinit();
    }

    void OnEnable()
    {
        Messenger.AddListener<long>(KKMacro.CST_MATERAL_NUM_SUBTRACT, MateralnumSubtract);
    }

    void OnDisable()
    {
        // Pairs with OnEnable so a disabled slot stops reacting to the message.
        Messenger.RemoveListener<long>(KKMacro.CST_MATERAL_NUM_SUBTRACT, MateralnumSubtract);
    }
    public override void ClickHandler()
    {
        return;
    }

    void MateralnumSubtract(long serId)
    {
        if (m_itemData.m_pbItem.itemId == serId)
        {
            // Example: 10 in stock with 4 needed gives 6, shown as "6/4"; 5 in stock gives 1,
            // below 4, so the not-enough text replaces it.
            m_currTempAmount = KKItemDataMgr.SharedInstance().GetPbItemInfo(m_itemData.m_pbItem.itemId).itemCount - m_needmateralNum;
            SetAmountLabelEx(m_currTempAmount + "/" + m_needmateralNum);
            if (m_currTempAmount < m_needmateralNum)
            {
                GetIconSetCS().m_amountLabel.color = new Color(1, 1, 1);
                GetIconSetCS().m_amountLabel.text = string.Format(Localization.Get("NOT_ENOUGH_MATERIAL"), m_currTempAmount, m_needmateralNum);
            }
            // Each matching message appends another entry.
            KKSmithPannel.GetInstance().m_haveMateraialNumList.Add(m_currTempAmount);
        }
    }

    public void SetAmountLabelEx(string text)
    {
        GetIconSetCS().m_amountLabel.text = text;
    }
}
