/*
 * Slot that toggles a creature in or out of the set of materials. Each toggle sets the state,
 * shows or hides the check mark, and broadcasts the slot with true or false on the add-eating-item
 * message.
 */
using UnityEngine;

// 进阶面板里可被吃掉的精灵格子：点击选中/取消，作为进阶材料
public class KKUICharacterEatingSlot : KKUICharacterBaseSlot
{
    public enum EatingState
    {
        E_STATE_NONE,
        E_STATE_PREPARE_EATING,     // 已选为材料
    }

    public GameObject m_checkSprite;    // 选中标记
    [HideInInspector]
    public EatingState m_state = EatingState.E_STATE_NONE;
    [HideInInspector]
    public KKUICharacterImprovePanel m_improvePanel;

    public override void Init()
    {
        base.Init();
        SetLongPressable(false);
    }

    public override void ClickHandler()
    {
        // 确认面板里的格子只做展示
        if (m_improvePanel == null || IsEmpty())
        {
            return;
        }

        if (m_state == EatingState.E_STATE_PREPARE_EATING)
        {
            UndoPrepareEating();
        }
        else
        {
            DoPrepareEating();
        }
    }

    public void DoPrepareEating()
    {
        // There is no state check here; ClickHandler only calls this from the unselected state.
        m_state = EatingState.E_STATE_PREPARE_EATING;
        m_checkSprite.SetActive(true);
        Messenger.Broadcast<KKUICharacterEatingSlot, bool>(KKMacro.CST_CHARACTER_ADD_EATING_ITEM, this, true);
    }

    public void UndoPrepareEating()
    {
        // Undo on an unselected slot does nothing, so no removal message is sent for it.
        if (m_state == EatingState.E_STATE_NONE)
        {
            return;
        }
        m_state = EatingState.E_STATE_NONE;
        m_checkSprite.SetActive(false);
        Messenger.Broadcast<KKUICharacterEatingSlot, bool>(KKMacro.CST_CHARACTER_ADD_EATING_ITEM, this, false);
    }
}
