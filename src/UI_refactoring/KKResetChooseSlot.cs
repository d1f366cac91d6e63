/*
 * A card slot that, on click, forwards to one of three open handlers on the reset exchange panel,
 * chosen by its GameObject's name; Init and Deinit only defer to the base slot.
 */
using UnityEngine;

/// <summary>
/// 重置选择的格子
/// </summary>
public class KKResetChooseSlot : KKUICharacterBaseSlot {

    /// <summary>
    /// 重置交换的窗口
    /// </summary>
    public KKResetExchangePanel m_resetExchangePanel;

    public override void Init() {
        base.Init();
    }

    public override void Deinit() {
        base.Deinit();
    }

    /// <summary>
    /// 根据格子名称打开对应的选择
    /// </summary>
    public override void ClickHandler() {
        // Names must match these strings exactly; any other name does nothing. null is passed as
        // the clicked object.
        switch (name) {
            case "UIChooseCardSlot (1)":
                m_resetExchangePanel.AddShowListen01(null);
                break;
            case "UIChooseCardSlot (2)":
                m_resetExchangePanel.AddShowListen02(null);
                break;
            case "UIChooseCardSlot (3)":
                m_resetExchangePanel.AddShowListen03(null);
                break;
        }
    }
}
