/*
 * On start, passes false to this slot's amount-label and level-label hide calls.
 */
using UnityEngine;

public class KKMapCharacterTips : KKUICharacterBaseSlot
{
    private void Start()
    {
        HideAmountLabel(false);
        HideLvLabel(false);
    }
}
