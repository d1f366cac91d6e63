// 图鉴/召唤列表里展示精灵的格子，点击由所在条目处理
public class KKUICharacterHandbookSlot : KKUICharacterBaseSlot
{
    public override void Init()
    {
        base.Init();
        // The handbook type makes the icon set hide the level label.
        m_eSlotType = SlotType.E_TYPE_HANDBOOK;
        SetLongPressable(false);
    }
}
