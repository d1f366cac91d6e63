// 关卡准备/详情里展示敌方精灵的格子，只看不拖
public class KKUICharacterEnemySlot : KKUICharacterBaseSlot
{
    /// <summary>
    /// Calls the base setup first, then turns off long press and double click.
    /// </summary>
    public override void Init()
    {
        base.Init();
        SetLongPressable(false);
        m_canDoubleClick = false;
    }
}
