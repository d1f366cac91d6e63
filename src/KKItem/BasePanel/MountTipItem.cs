/*
 * Sets the tip text and shows Guo when the condition is met.
 */
using UnityEngine;

public class MountTipItem : MonoBehaviour {

    public UILabel LbTip;
    public GameObject Guo;

    public void Init(string str, bool isMeet)
    {
        LbTip.text = str;
        Guo.SetActive(isMeet);
    }
}
