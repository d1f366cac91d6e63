/*
 * Character slot for training preparation: clicking it broadcasts its item id, and the slot whose
 * id matches relays a training-character-off message. Replacing and long-pressing are turned off.
 */
using UnityEngine;

public class KKReadyTrainingSlot : KKUICharacterBaseSlot
{
    public override void Init()
    {
        base.Init();
        // The RemoveListener call in Deinit undoes this registration.
        Messenger.AddListener<long>(KKMacro.CST_TRAINING_SHOW_ITEM_OFF, TrainingShowOff);
        SetLongPressable(false);
    }

    public override void Deinit()
    {
        base.Deinit();
        Messenger.RemoveListener<long>(KKMacro.CST_TRAINING_SHOW_ITEM_OFF, TrainingShowOff);
    }

    public override bool Replace(KKUICharacterBaseSlot slot)
    {
        return false;
    }

    public override void ClickHandler()
    {
        if (this != IsEmpty())
        {
            Messenger.Broadcast<long>(KKMacro.CST_TRAINING_SHOW_ITEM_OFF, GetItemSerId());
        }
    }

    void TrainingShowOff(long serdId)
    {
        // Every registered slot receives the broadcast, but only the one holding this item passes
        // it on.
        if (serdId == GetItemSerId())
        {
            Messenger.Broadcast<long>(KKMacro.CST_TRAININGCHARACTER_OFF, serdId);
        }
    }
}
