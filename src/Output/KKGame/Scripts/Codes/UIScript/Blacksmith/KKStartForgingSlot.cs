/*
 * Trade slot that, while initialized, is the static instance and listens for the show-item message
 * with an empty handler. Replace returns false and clicks do nothing, so it ignores swaps and
 * presses.
 */
using protocol;

/// <summary>
/// 类名：交易Slot
/// 职责：管理交易用到的Slot
/// </summary>
public class KKStartForgingSlot : KKUIItemBaseSlot
{

    static KKStartForgingSlot m_self = null;

    public override void Init()
    {
        base.Init();
        // Deinit must remove this same method, or the messenger keeps calling a deinitialized
        // slot.
        Messenger.AddListener<KKUIItemBaseSlot>(KKMacro.CST_TRADE_SHOW_ITEM_ON, this.ShowTradingItem);
		m_self = this;
    }
    
    /// <summary>
    /// Null before Init and after Deinit.
    /// </summary>
    public static KKStartForgingSlot GeiInstance()
	{
        return m_self;
    }

    public override void Deinit()
    {
        base.Deinit();
        Messenger.RemoveListener<KKUIItemBaseSlot>(KKMacro.CST_TRADE_SHOW_ITEM_ON, this.ShowTradingItem);
		m_self = null;
    }
    /// <summary>
    /// 替换交易Slot，不执行任何操作
    /// </summary>
    /// <param name="slot"></param>
    /// <returns></returns>
    public override bool Replace( KKUIItemBaseSlot slot)
    {
        return false;
    }

    /// <summary>
    /// 点击不执行任何操作
    /// </summary>
    public override void ClickHandler()
    {
    }

    private void ShowTradingItem( KKUIItemBaseSlot slot)
    {
    }
}
