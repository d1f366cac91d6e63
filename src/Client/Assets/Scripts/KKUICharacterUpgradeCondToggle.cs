using UnityEngine;
using protocol;
using KKSingleton;

public class KKUICharacterUpgradeCondToggle : MonoBehaviour {

    public UILabel m_conditionLabel;
}
