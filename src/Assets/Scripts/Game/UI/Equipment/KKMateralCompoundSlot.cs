/*
 * Shows how much of one crafting material is owned against how much is needed, and reports clicks
 * to listeners. While enabled it listens for CST_MATERAL_NUM_SUBTRACT. It refreshes its label from
 * KKItemDataMgr on enable and rewrites the label when the matching item is spent.
 */
using UnityEngine;

public class KKMateralCompoundSlot : KKUIItemBaseSlot
{

    public UILabel m_MateralNameLabel;

    private int m_currTempAmount;//保存临时材料数

    public int m_needmateralNum;//是否满足精炼所需材料数

    public override void Init()
    {
        
    }

    public override void Deinit()
    {
       
    }

    void OnEnable()
    {
        // Paired with the RemoveListener in OnDisable, so only enabled slots react to subtract
        // messages.
        Messenger.AddListener<long>(KKMacro.CST_MATERAL_NUM_SUBTRACT, MateralnumSubtract);
        
        if (!IsEmpty())
        {
            var item = KKItemDataMgr.SharedInstance().GetPbItemInfo(GetItemSerId());
            int take = 0;
            // A missing item counts as zero, so with 3 needed the label shows 0/3 in red markup.
            if (item != null) take = item.itemCount;
            if (take < m_needmateralNum)
                SetAmountLabelEx(string.Format("[ff0000]{0}[-]/{1}", take, m_needmateralNum));
            else
                SetAmountLabelEx(take + "/" + m_needmateralNum);
        }
    }

    void OnDisable()
    {
        Messenger.RemoveListener<long>(KKMacro.CST_MATERAL_NUM_SUBTRACT, MateralnumSubtract);
    }

    public override void ClickHandler()
    {
        Messenger.Broadcast<KKUIItemBaseSlot>(KKMacro.CST_NEED_COMPOUND_EQUIPMENTCLICK, this);
    }

    void MateralnumSubtract(long serId)
    {
        if (m_itemData.m_pbItem.itemId == serId)
        {
            // Shows what is left after taking m_needmateralNum: 5 owned with 2 needed gives 3/2,
            // while 3 owned gives 1, which is below 2, so the label changes to the localized
            // shortage text.
            m_currTempAmount = KKItemDataMgr.SharedInstance().GetPbItemInfo(m_itemData.m_pbItem.itemId).itemCount - m_needmateralNum;
            SetAmountLabelEx(m_currTempAmount + "/" + m_needmateralNum);
            if (m_currTempAmount < m_needmateralNum)
            {
                this.GetIconSetCS().m_amountLabel.color = new Color(1, 1, 1);
                this.GetIconSetCS().m_amountLabel.text = string.Format(Localization.Get("NOT_ENOUGH_MATERIAL"), m_currTempAmount, m_needmateralNum);
            }
        }
    }

    public void SetAmountLabelEx(string text)
    {
        GetIconSetCS().m_amountLabel.text = text;
    }
}
