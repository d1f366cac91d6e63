/*
 * Holds only the label that displays an upgrade condition.
 */
using UnityEngine;
using protocol;

public class KKUICharacterUpgradeCondToggle : MonoBehaviour {

    public UILabel m_conditionLabel;
}
